/*
 * Registers a ZXingEngine with BarcodeEngines once, in the static constructor, and checks three
 * things through BarVisionReader. The engine adds symbologies the built-in decoders lack.
 * Agreement with a built-in decoder merges both reads into one barcode of High confidence. The
 * Symbologies option filters what is reported.
 */
using System.Linq;
using Dravobex.Selmetec.BarVision.Engines;
using Dravobex.Selmetec.BarVision.Tests;
using Dravobex.Selmetec.BarVision.ZXing;
using Xunit;
using ZXing;

namespace Dravobex.Selmetec.BarVision.ZXing.Tests
{
    public class ZXingEngineTests
    {
        static ZXingEngineTests()
        {
            // As a host does: once, before readers are built.
            BarcodeEngines.Register(new ZXingEngine());
        }

        [Fact]
        public void RegisteredEngineReadsWhatTheCoreCannot()
        {
            using (var reader = new BarVisionReader())
            {
                var qr = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.QR_CODE, "hello qr", width: 200, height: 200)));
                Assert.Equal("hello qr", qr.Value);
                Assert.Equal(Symbology.QrCode, qr.Symbology);
                Assert.StartsWith("zxing", qr.Source);

                var ean = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.EAN_13, "5901234123457")));
                Assert.Equal(Symbology.Ean13, ean.Symbology);
            }
        }

        [Fact]
        public void AgreementWithABuiltInDecoderRaisesConfidenceToHigh()
        {
            using (var reader = new BarVisionReader())
            {
                // The built-in Code 128 decoder and ZXing both read this page, yet only one
                // barcode is expected back.
                var barcode = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.CODE_128, "SURVEY-12345")));
                Assert.Equal(ConfidenceLevel.High, barcode.Confidence);
                // Source joins the agreeing readers with +, and sorting the parts makes the check
                // independent of their order.
                Assert.Equal(new[] { "barvision.code128", "zxing" }, barcode.Source.Split('+').OrderBy(s => s));
            }
        }

        [Fact]
        public void OnlyRequestedSymbologiesAreReported()
        {
            var page = TestPages.Draw(BarcodeFormat.QR_CODE, "hello qr", width: 200, height: 200);
            // AllLinear leaves out the two-dimensional QR code, so a symbol the registered engine
            // can read is still not reported.
            using (var reader = new BarVisionReader(new BarVisionOptions { Symbologies = Symbology.AllLinear }))
                Assert.Empty(reader.Read(page));
        }
    }
}
