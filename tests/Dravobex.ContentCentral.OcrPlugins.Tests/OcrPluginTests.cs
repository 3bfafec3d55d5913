/*
 * Runs the OCR plug-in loader against an in-memory database and a page drawn in memory. The page's
 * letters are read back from the returned XML and joined into a string. A second test checks that
 * choosing an unknown plug-in throws and leaves the current choice as it was. DrawnPage produces
 * the page image that PerformPageOcr receives.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.Tests;
using Xunit;

namespace Dravobex.ContentCentral.OcrPlugins.Tests
{
    public class OcrPluginTests
    {
        [Fact]
        public void TheLoaderFindsTheDravobexPluginAndReadsADrawnPage()
        {
            // The plug-in reads its OCR settings; the test database has none, so the defaults apply.
            InMemoryDatabase.Install();
            // Swaps in a handler that does nothing, so anything the plug-in writes to the event
            // log during the test is dropped.
            TheSystem.WriteEventLogEntryHandler = (message, type) => { };

            var plugin = new OcrPlugin();

            Assert.Contains("Dravobex OCR", plugin.PlugNames);
            Assert.Equal("Dravobex OCR", plugin.CurrentPluginName);
            using (var page = DrawnPage("INVOICE 4711"))
            {
                XElement letters = plugin.PerformPageOcr(page, page, false);

                // Each letter element holds a decimal character code. Casting each code back to
                // char rebuilds the recognised text in document order.
                string text = new string(letters.Descendants("letter").Select(l => (char)int.Parse(l.Value)).ToArray());
                Assert.Contains("INVOICE 4711", text);
                Assert.All(letters.Descendants("letter"), l => Assert.True(int.Parse(l.Attribute("xDim").Value) >= 0));
            }
        }

        [Fact]
        public void ChoosingAPluginThatIsNotThereFails()
        {
            var plugin = new OcrPlugin();

            // The FileNotFoundException shows that SetPlugin fails when no plug-in has the
            // requested name. The next assert shows the earlier selection survives the failure.
            Assert.Throws<FileNotFoundException>(() => plugin.SetPlugin("Another OCR"));
            Assert.Equal("Dravobex OCR", plugin.CurrentPluginName);
        }

        /// <summary>
        /// Draws black sans-serif text onto a white 1275 by 500 pixel bitmap at 150 dpi, which
        /// makes a page 8.5 inches wide. It returns the image as PNG in a stream the caller must
        /// dispose.
        /// </summary>
        private static MemoryStream DrawnPage(string text)
        {
            using (var page = new Bitmap(1275, 500))
            {
                page.SetResolution(150, 150);
                using (var g = Graphics.FromImage(page))
                using (var font = new Font(FontFamily.GenericSansSerif, 28))
                {
                    g.Clear(Color.White);
                    g.DrawString(text, font, Brushes.Black, 80, 150);
                }
                var stream = new MemoryStream();
                // Save writes the encoded PNG into the stream, so the stream stays usable after
                // the bitmap is disposed at the end of the using block.
                page.Save(stream, ImageFormat.Png);
                // Rewinds the stream so the plug-in reads the PNG from its first byte rather than
                // from the end where Save left it.
                stream.Position = 0;
                return stream;
            }
        }
    }
}
