/*
 * Builds test pages as PNG files in the temp folder and returns their paths. TextPage prints Lines
 * on a 1400 by 700 white bitmap and can rotate or flip it. BarcodePage paints a ZXing bit matrix
 * at a fixed offset on an 800 by 400 page. Both go through Save, which picks a random file name;
 * nothing here deletes the files.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;

namespace Dravobex.Ocr.Tests
{
    /// <summary>Draws the pages the tests read: printed lines of text, or a barcode, black on white, saved as PNG.</summary>
    internal static class TestImages
    {
        /// <summary>
        /// The recognition tests look for the first line as a whole and for a phrase at the end of
        /// the second.
        /// </summary>
        internal static readonly string[] Lines =
        {
            "INVOICE 4711 SURVEY",
            "The quick brown fox jumps over the lazy dog.",
            "Payment is due within thirty days of receipt.",
            "Please quote the invoice number with payment.",
        };

        internal static string TextPage(RotateFlipType turn = RotateFlipType.RotateNoneFlipNone)
        {
            using (var page = new Bitmap(1400, 700))
            {
                using (var g = Graphics.FromImage(page))
                using (var font = new Font(FontFamily.GenericSansSerif, 28))
                {
                    g.Clear(Color.White);
                    for (int i = 0; i < Lines.Length; i++)
                    {
                        // Lines start at x 60 and sit 120 pixels apart from y 80, so the fourth
                        // starts at y 440, well inside the 700-pixel height.
                        g.DrawString(Lines[i], font, Brushes.Black, 60, 80 + i * 120);
                    }
                }
                // The turn is applied after drawing. Rotate90FlipNone therefore yields a 700 by
                // 1400 page with the same text turned a quarter clockwise.
                page.RotateFlip(turn);
                return Save(page);
            }
        }

        internal static string BarcodePage(BarcodeFormat format, string text)
        {
            var matrix = new MultiFormatWriter().encode(text, format, 500, 160);
            using (var page = new Bitmap(800, 400))
            {
                using (var g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    // The loops go by the matrix's own Width and Height, and each set cell becomes
                    // one black pixel offset by 150 right and 120 down.
                    for (int y = 0; y < matrix.Height; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y]) g.FillRectangle(Brushes.Black, 150 + x, 120 + y, 1, 1);
                }
                return Save(page);
            }
        }

        private static string Save(Bitmap page)
        {
            // A random file name gives each page its own file, so pages from different tests do
            // not overwrite one another.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            page.Save(path, ImageFormat.Png);
            return path;
        }
    }
}
