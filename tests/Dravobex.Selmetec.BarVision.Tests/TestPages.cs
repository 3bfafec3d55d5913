/*
 * Makes a white GrayImage of the page size and blackens each set cell of a ZXing bit matrix
 * encoding the text, placed at left, top. Pixels are one byte each, stored row by row.
 */
using Dravobex.Selmetec.BarVision;
using ZXing;

namespace Dravobex.Selmetec.BarVision.Tests
{
    /// <summary>Draws barcode pages with ZXing's writer, black on a white page.</summary>
    internal static class TestPages
    {
        internal static GrayImage Draw(BarcodeFormat format, string text, int pageWidth = 600, int pageHeight = 300,
            int left = 50, int top = 50, int width = 400, int height = 150)
        {
            var pixels = new byte[pageWidth * pageHeight];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = 255;

            var matrix = new MultiFormatWriter().encode(text, format, width, height);
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    if (matrix[x, y]) pixels[(top + y) * pageWidth + left + x] = 0;
            return new GrayImage(pixels, pageWidth, pageHeight);
        }
    }
}
