/*
 * Registers a GdPictureEngine with BarcodeEngines before any test in the class runs. It then
 * checks that BarVisionReader reads QR and EAN-13 codes through that engine and names it in
 * Source. It also checks that an engine built with no arguments reports itself unavailable and
 * reads nothing.
 */
using System;
using Dravobex.Selmetec.BarVision.Engines;
using Dravobex.Selmetec.BarVision.GdPicture;
using Dravobex.Selmetec.BarVision.Tests;
using Xunit;
using ZXing;

namespace Dravobex.Selmetec.BarVision.GdPicture.Tests
{
    public class GdPictureEngineTests
    {
        /// <summary>
        /// A static constructor runs once, before the class's first test, so the engine is
        /// registered before any reader here is created.
        /// </summary>
        static GdPictureEngineTests()
        {
            // As a host whose SDK licence is registered elsewhere does: once, before readers are built.
            BarcodeEngines.Register(new GdPictureEngine(null, TimeSpan.FromSeconds(20), hostRegisteredLicense: true));
        }

        [Fact]
        public void RegisteredEngineReadsWhatTheCoreCannot()
        {
            using (var reader = new BarVisionReader())
            {
                // A 200 by 200 area suits the square QR symbol. The TestPages default of 400 by
                // 150 is kept for the linear EAN-13.
                var qr = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.QR_CODE, "hello qr", width: 200, height: 200)));
                Assert.Equal("hello qr", qr.Value);
                Assert.Equal(Symbology.QrCode, qr.Symbology);
                // StartsWith lets Source carry more than the engine's own name.
                Assert.StartsWith("gdpicture", qr.Source);

                var ean = Assert.Single(reader.Read(TestPages.Draw(BarcodeFormat.EAN_13, "5901234123457")));
                Assert.Equal(Symbology.Ean13, ean.Symbology);
            }
        }

        [Fact]
        public void WithoutAKeyOrAHostLicenceTheEngineIsUnavailable()
        {
            using (var engine = new GdPictureEngine())
            {
                Assert.False(engine.IsAvailable);
                // An unavailable engine is expected to return an empty result from Read rather
                // than throw.
                Assert.Empty(engine.Read(TestPages.Draw(BarcodeFormat.QR_CODE, "hello qr", width: 200, height: 200), Symbology.QrCode));
            }
        }
    }
}
