/*
 * Runs each DocumentRecognition external call on pages drawn by TestImages. It covers text
 * extraction with confidence and word boxes, an exception for a missing image, and one merged
 * barcode with its type and position. It also covers page orientation, layout files written and
 * reopened with hOCR and PDF output, and reading through OcrEngine's out-of-process proxy.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Dravobex.Ocr.Imaging;
using Dravobex.Ocr.Imaging.Recognition;
using Xunit;

namespace Dravobex.Ocr.Tests
{
    /// <summary>Each request goes through CrossProcess to the worker program and back.</summary>
    public class DocumentRecognitionTests
    {
        [Fact]
        public void ExtractTextReturnsTheWordsWithTheirConfidence()
        {
            var document = DocumentRecognition.Instance.ExtractTextExternal(new OcrInput(new[] { TestImages.TextPage() }));

            var blocks = Assert.Single(document.Pages).Text;
            string text = string.Join(" ", blocks.Select(b => b.RecognizedText));
            // TextPage prints TestImages.Lines, so the first line and a phrase from the second are
            // expected in the block text joined with spaces.
            Assert.Contains("INVOICE 4711 SURVEY", text);
            Assert.Contains("lazy dog", text);
            // The test expects ConfidenceScoringPercentage on a 0 to 1 scale, and at least 0.8 for
            // clean printed text.
            Assert.All(blocks, b => Assert.InRange(b.ConfidenceScoringPercentage, 0.8f, 1f));
            Assert.All(blocks, b => Assert.True(b.Rectangle.Width > 0 && b.Rectangle.Height > 0));
        }

        [Fact]
        public void AFailureInTheWorkerComesBackAsOperationFailed()
        {
            // No file exists at this path. The failure it causes is expected back as
            // OperationFailedException, not as an empty document.
            var missing = new OcrInput(new[] { Path.Combine(Path.GetTempPath(), "no-such-page.png") });

            Assert.Throws<OperationFailedException>(() => DocumentRecognition.Instance.ExtractTextExternal(missing));
        }

        [Fact]
        public void ExtractBarcodesReadsTheBarcodeOnce()
        {
            var page = TestImages.BarcodePage(ZXing.BarcodeFormat.CODE_128, "SURVEY-4711");

            var document = DocumentRecognition.Instance.ExtractBarcodesExternal(new OcrInput(new[] { page }),
                BarcodeTypeAgnosticType.BT_Autodetect);

            // Both engines find it; the merge keeps one.
            var barcode = Assert.Single(Assert.Single(document.Pages).Barcodes);
            Assert.Equal("SURVEY-4711", barcode.RecognizedText);
            Assert.Equal(BarcodeTypeAgnosticType.BT_Code128, barcode.BarcodeType);
            // The symbol was drawn 500 x 160 at (150, 120), its quiet zone included.
            Assert.InRange(barcode.Rectangle.Left, 150, 250);
            // The symbol box spans x 150 to 650, and the bars may begin and end up to 100 pixels
            // inside it, inside the quiet zone.
            Assert.InRange(barcode.Rectangle.Right, 550, 650);
            // The range allows the 160-pixel-high symbol to be measured up to ten pixels short or
            // one over.
            Assert.InRange(barcode.Rectangle.Height, 150, 161);
        }

        [Fact]
        public void OrientationOfAPageTurnedAQuarterClockwiseIs90()
        {
            var turned = new OcrInput(new[] { TestImages.TextPage(RotateFlipType.Rotate90FlipNone) });

            Assert.Equal(90, DocumentRecognition.Instance.GetImageOrientationExternal(turned));
        }

        [Fact]
        public void ALayoutFileIsCreatedAndReopened()
        {
            var input = new OcrInput(new[] { TestImages.TextPage() });
            // GetTempFileName creates an empty file, and CreateLayoutFilesExternal is expected to
            // write the layout into it.
            string layoutPath = Path.GetTempFileName();
            var config = new TesseractConfiguration { RenderHocr = true, RenderSearchablePdf = true };

            // The out error text becomes the assertion message, so a failure shows the reason.
            Assert.True(DocumentRecognition.Instance.CreateLayoutFilesExternal(
                new[] { new CrossProcess.CreateLayoutFilesRequest.InputWithOutput(input, layoutPath) }, out string error, config), error);

            // The image paths are passed with the layout file to reopen it. result holds the
            // parsed pages used for hOCR and PDF output, and layout exposes ParsedDocument.
            using (var layout = FileBackedReadOnlyLayoutFile.FromFileNoRecovery(layoutPath, input.FilePaths, out var result))
            {
                Assert.Equal("INVOICE 4711 SURVEY", Assert.Single(result.Pages).Lines[0].Text);
                Assert.Contains("ocr_page", result.SaveAsHocrString());
                // The first four bytes of the PDF output are read as ASCII to check the file
                // header.
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(result.SaveAsSearchablePdfBytes(), 0, 4));
                Assert.NotEmpty(Assert.Single(layout.ParsedDocument.Pages).Text);
            }
        }

        [Fact]
        public void TheOutOfProcessEngineReadsThroughLayoutFiles()
        {
            using (var engine = new OcrEngine())
            {
                // Both copies of the text page go into one input, so one result with two pages is
                // expected.
                var input = new CrossProcess.CreateLayoutFilesRequest.Input(new OcrInput(new[] { TestImages.TextPage(), TestImages.TextPage() }));

                // results is whatever the lambda's Read call returns through the proxy handed in
                // by UseIronOcrEngineOutProc.
                var results = engine.UseIronOcrEngineOutProc(new TesseractConfiguration(), proxy => proxy.Read(new[] { input }));

                var pages = Assert.Single(results).Pages;
                Assert.Equal(2, pages.Length);
                Assert.Equal("I", pages[0].Lines[0].Words[0].Characters[0].Text);
            }
        }
    }
}
