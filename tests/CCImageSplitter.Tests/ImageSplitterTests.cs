/*
 * Starts the splitter executable as a separate process once per page of a freshly drawn two-page
 * PDF, then checks its exit codes and the leading bytes of each image it writes. Split builds the
 * command line and waits for the process to exit. TwoPagePdf supplies the input, with a black
 * rectangle on page one and a red one on page two.
 */
using System.Diagnostics;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Xunit;

namespace Dravobex.ContentCentral.CCImageSplitter.Tests
{
    /// <summary>Runs the program as the capture service does: once per page, until it reports the last page.</summary>
    public class ImageSplitterTests
    {
        /// <summary>
        /// Resolved from the test output folder, so the executable has to be copied there beside
        /// the test assembly.
        /// </summary>
        private static readonly string Program = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CCImageSplitter.exe");

        [Fact]
        public void ATwoPagePdfSplitsIntoTwoImages()
        {
            string pdf = TwoPagePdf();
            string first = pdf + "_1.gdp", second = pdf + "_2.gdp";

            // Exit code 0 on page 1 means more pages follow, and 1 on page 2 marks it as the last
            // of the two.
            Assert.Equal(0, Split(pdf, first, "1", "bw"));
            Assert.Equal(1, Split(pdf, second, "2", "color"));

            // Black only: a 1-bit TIFF. Red: kept in colour as JPEG.
            byte[] tiff = File.ReadAllBytes(first), jpeg = File.ReadAllBytes(second);
            // Only the signature bytes are compared, not the pixels or the bit depth.
            Assert.Equal(new byte[] { (byte)'I', (byte)'I', 42, 0 }, new[] { tiff[0], tiff[1], tiff[2], tiff[3] });
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
        }

        [Fact]
        public void MissingArgumentsEndWithExitCode2()
        {
            Assert.Equal(2, Split(TwoPagePdf(), Path.GetTempFileName(), "1"));
        }

        private static int Split(string pdf, string output, string page, string bitDepth = null)
        {
            // Without a bit depth only three arguments are passed, which is the shape the
            // exit-code-2 test relies on.
            string arguments = bitDepth == null
                ? $"\"{pdf}\" \"{output}\" {page}"
                : $"\"{pdf}\" \"{output}\" {page} {bitDepth} 75 300 false";
            using (var process = Process.Start(new ProcessStartInfo(Program, arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // The redirected error stream is drained before waiting so the child cannot block
                // on a full pipe; the text itself is discarded.
                process.StandardError.ReadToEnd();
                // Fails the test if the process runs longer than two minutes.
                Assert.True(process.WaitForExit(120000));
                return process.ExitCode;
            }
        }

        private static string TwoPagePdf()
        {
            var document = new PdfDocument();
            using (var g = XGraphics.FromPdfPage(document.AddPage()))
            {
                g.DrawRectangle(XBrushes.Black, 72, 72, 300, 120);
            }
            using (var g = XGraphics.FromPdfPage(document.AddPage()))
            {
                g.DrawRectangle(XBrushes.Red, 72, 72, 300, 120);
            }
            // The file gets a random name in the temp folder, and the split images are written
            // next to it with _1.gdp and _2.gdp suffixes.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            document.Save(path);
            return path;
        }
    }
}
