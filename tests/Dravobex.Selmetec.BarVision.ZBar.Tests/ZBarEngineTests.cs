/*
 * Registers one shared ZBarEngine with BarcodeEngines in the static constructor. It checks that
 * the engine's native library loads, and that BarVisionReader then reads a QR code and an ITF code
 * and reports zbar in Source.
 */
using Dravobex.Selmetec.BarVision.Engines;
using Dravobex.Selmetec.BarVision.Tests;
using Dravobex.Selmetec.BarVision.ZBar;
using Xunit;
using ZXing;

namespace Dravobex.Selmetec.BarVision.ZBar.Tests
{
    public class ZBarEngineTests
    {
        /// <summary>
        /// The instance that is registered is the same one inspected below, so IsAvailable
        /// describes the engine the readers use.
        /// </summary>
        private static readonly ZBarEngine Engine = new ZBarEngine();

        static ZBarEngineTests()
        {
            // As a host does: once, before readers are built.
            BarcodeEngines.Register(Engine);
        }

        [Fact]
        public void NativeLibraryResolvesThroughTheDllMap()
        {
            // UnavailableReason is the assertion message, so a failed load shows its cause.
            Assert.True(Engine.IsAvailable, Engine.UnavailableReason);
        }

        [Fact]
        public void RegisteredEngineReadsAPageThroughTheReader()
        {
            using (var reader = new BarVisionReader())
            {
                var qr = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.QR_CODE, "hello qr", width: 200, height: 200)));
                Assert.Equal("hello qr", qr.Value);
                Assert.Equal(Symbology.QrCode, qr.Symbology);
                Assert.StartsWith("zbar", qr.Source);

                var itf = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.ITF, "12345670")));
                Assert.Equal(Symbology.Interleaved2Of5, itf.Symbology);
                // A built-in decoder also reads this ITF value, as BarVisionReaderTests shows. So
                // two readers agree here, which is expected to give High confidence.
                Assert.Equal(ConfidenceLevel.High, itf.Confidence);
            }
        }
    }
}
