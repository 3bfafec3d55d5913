/*
 * Exercises BarVisionReader on pages drawn by TestPages. It covers the built-in decoders for
 * several linear symbologies, a page turned upside down, and choosing a barcode by zone with
 * ZonalSelector. It also covers the statuses for timeout, cancellation, a missing codec, an
 * oversized image and a region outside the page. Each test builds its own reader in a using block.
 */
using System;
using System.Linq;
using System.Threading;
using Dravobex.Selmetec.BarVision.Integration;
using Xunit;
using ZXing;

namespace Dravobex.Selmetec.BarVision.Tests
{
    public class BarVisionReaderTests
    {
        [Theory]
        [InlineData(BarcodeFormat.CODE_39, "ABC123", Symbology.Code39)]
        [InlineData(BarcodeFormat.CODE_128, "SURVEY-12345", Symbology.Code128)]
        [InlineData(BarcodeFormat.CODE_128, "00123456789012", Symbology.Code128)]
        [InlineData(BarcodeFormat.ITF, "12345670", Symbology.Interleaved2Of5)]
        [InlineData(BarcodeFormat.MSI, "123456", Symbology.Msi)]
        public void BuiltInDecodersReadADrawnPage(BarcodeFormat format, string text, Symbology symbology)
        {
            using (var reader = new BarVisionReader())
            {
                var result = reader.Read(TestPages.Draw(format, text));

                Assert.Equal(ReadStatus.Ok, result.Status);
                var barcode = Assert.Single(result);
                Assert.Equal(text, barcode.Value);
                Assert.Equal(symbology, barcode.Symbology);
                // Built-in decoders are expected to name themselves with a barvision. prefix,
                // which sets them apart from registered engines such as zxing or zbar.
                Assert.StartsWith("barvision.", barcode.Source);
            }
        }

        [Fact]
        public void Code128ReadsUpsideDown()
        {
            var page = TestPages.Draw(BarcodeFormat.CODE_128, "Ab-12");
            // Reversing the row-major pixel array turns the page 180 degrees. The last pixel
            // becomes the first, which flips both the row order and each row.
            var turned = new GrayImage(page.ToPackedPixels().Reverse().ToArray(), page.Width, page.Height);

            using (var reader = new BarVisionReader(new BarVisionOptions { Profile = DecodeProfile.Fast }))
                Assert.Equal("Ab-12", Assert.Single(reader.Read(turned)).Value);
        }

        [Fact]
        public void ZonalSelectionTakesTheBarcodeInItsZoneOnly()
        {
            // 100 DPI: the barcode is drawn 3 inches from the left and 2 from the top.
            var page = TestPages.Draw(BarcodeFormat.CODE_39, "ZONE42", pageWidth: 800, pageHeight: 500,
                left: 300, top: 200, width: 300, height: 100);
            using (var reader = new BarVisionReader())
            {
                var barcodes = reader.Read(page);

                // At 100 DPI the zone's 3 and 2 inches become 300 and 200 pixels, the top-left
                // corner where TestPages drew the barcode.
                var inZone = ZonalSelector.Select(barcodes,
                    new RecognitionZone { LeftInches = 3m, TopInches = 2m, Symbology = Symbology.Code39 }, 100f, 100f);
                Assert.Equal("ZONE42", inZone?.Value);
                // The page's top-left corner is far from the barcode, and a Code 128 zone does not
                // match a Code 39 barcode, so both calls select nothing.
                Assert.Null(ZonalSelector.Select(barcodes, new RecognitionZone { LeftInches = 0m, TopInches = 0m }, 100f, 100f));
                Assert.Null(ZonalSelector.Select(barcodes,
                    new RecognitionZone { LeftInches = 3m, TopInches = 2m, Symbology = Symbology.Code128 }, 100f, 100f));
            }

            // With nothing in tolerance, the one barcode that has no location is still taken.
            var unlocalized = Barcode.Create("X1", Symbology.Code39, new BarcodeRegion(0, 0, 800, 500), isUnlocalized: true);
            // 7 and 4 inches at 100 DPI is pixel 700, 400, out of tolerance for any located
            // barcode, yet the single unlocalized barcode is returned.
            Assert.Same(unlocalized, ZonalSelector.Select(new[] { unlocalized }, new RecognitionZone { LeftInches = 7m, TopInches = 4m }, 100f, 100f));
        }

        [Fact]
        public void ExpiredDeadlineAndCancellationEndTheReadWithTheirStatus()
        {
            var page = TestPages.Draw(BarcodeFormat.CODE_39, "ABC123");

            // A one-tick page timeout has passed before decoding can finish, so the read is
            // expected to end as TimedOut.
            using (var reader = new BarVisionReader(new BarVisionOptions { PageTimeout = TimeSpan.FromTicks(1) }))
                Assert.Equal(ReadStatus.TimedOut, reader.Read(page).Status);

            using (var reader = new BarVisionReader())
            {
                // A token created already cancelled ends the read before any barcode is found, so
                // the result is empty as well as Cancelled.
                var result = reader.Read(page, new CancellationToken(true));
                Assert.Equal(ReadStatus.Cancelled, result.Status);
                Assert.Empty(result);
            }
        }

        [Fact]
        public void EncodedBytesWithoutACodecReportNoEngineAvailable()
        {
            // Clearing the static codec list leaves nothing that can turn the encoded bytes into
            // an image.
            ImageCodecs.Clear();
            using (var reader = new BarVisionReader())
                Assert.Equal(ReadStatus.NoEngineAvailable, reader.Read(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, "page.png").Status);
        }

        [Fact]
        public void OversizedPagesAndRegionsOutsideThePageAreRefused()
        {
            var page = TestPages.Draw(BarcodeFormat.CODE_39, "ABC123");

            // The default page is 600 by 300, which is 180,000 pixels, far over the 1000 allowed.
            using (var reader = new BarVisionReader(new BarVisionOptions { MaxImagePixels = 1000 }))
                Assert.Equal(ReadStatus.ImageTooLarge, reader.Read(page).Status);
            // The region starts at x 500 and is 200 wide, so it reaches x 700, past the 600-pixel
            // page width. The page is therefore refused as invalid.
            using (var reader = new BarVisionReader(new BarVisionOptions { RegionOfInterest = new BarcodeRegion(500, 0, 200, 100) }))
                Assert.Equal(ReadStatus.InvalidImage, reader.Read(page).Status);
        }
    }
}
