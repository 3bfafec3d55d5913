/*
 * Makes a two-page PDF with PdfSharp and calls ImageSplitProcessor's private SplitImageByExternal
 * through reflection, collecting each returned page image by index. The test then checks the set
 * of page indexes and each image's leading bytes. It also checks that no worker is left active and
 * that no .gdp file remains beside the PDF.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.CaptureService.JobProcessors;
using Dravobex.ContentCentral.Tests;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Xunit;

namespace Dravobex.ContentCentral.CaptureService.Tests
{
    public class ImageSplitTests
    {
        /// <summary>
        /// With three or more split threads a PDF is split outside the service: CCImageSplitter.exe
        /// runs once per page, beside the service's own files, until it reports the last page.
        /// </summary>
        [Fact]
        public void EachPdfPageIsRenderedByTheExternalSplitter()
        {
            InMemoryDatabase.Install();
            // The file name contains a space, so the path handed to the splitter has one in it.
            string pdf = Path.Combine(TestJobs.NewFolder(), "two pages.pdf");
            using (var document = new PdfDocument())
            {
                for (int i = 0; i < 2; i++)
                {
                    using (XGraphics graphics = XGraphics.FromPdfPage(document.AddPage()))
                    {
                        // Each page gets a filled rectangle so that it has content to render.
                        graphics.DrawRectangle(XBrushes.Black, 72, 72, 200, 100);
                    }
                }
                document.Save(pdf);
            }
            // The first argument is the split thread count, which at 3 sends PDFs to the external
            // splitter.
            var split = new ImageSplitProcessor(3, 75, 200, false, null, null);
            var pages = new Dictionary<int, byte[]>();
            // Pages are keyed by index, so a page delivered twice would make Dictionary.Add throw
            // and fail the test.
            PdfSplitter.HandlePageDelegate handlePage = (image, pageIndex, isTiff) => pages.Add(pageIndex, image);

            // Reflection is needed because the method is not public; the last argument is passed
            // through as given.
            typeof(ImageSplitProcessor).GetMethod("SplitImageByExternal", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(split, new object[] { pdf, handlePage, "bw" });

            Assert.Equal(new[] { 0, 1 }, pages.Keys);
            // Each page image must begin with the same four header bytes.
            Assert.All(pages.Values, image => Assert.Equal(new byte[] { 0x49, 0x49, 0x2A, 0x00 }, new[] { image[0], image[1], image[2], image[3] }));
            Assert.False(split.HasActiveWorkers());
            // No .gdp file may remain in the PDF's folder once splitting has ended.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(pdf), "*.gdp"));
        }
    }
}
