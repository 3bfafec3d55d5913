/*
 * Checks a ZXingCppEngine built without its native library: it reports itself unavailable, names
 * the library in UnavailableReason and returns no barcodes from Read.
 */
using Xunit;

namespace Dravobex.Selmetec.BarVision.ZXingCpp.Tests
{
    public class ZXingCppEngineTests
    {
        [Fact]
        public void WithoutTheNativeLibraryTheEngineSaysWhyAndReadsNothing()
        {
            using (var engine = new ZXingCppEngine())
            {
                Assert.False(engine.IsAvailable);
                Assert.Contains("selmetec-zxingcpp.dll", engine.UnavailableReason);
                Assert.Empty(engine.Read(new GrayImage(new byte[64 * 32], 64, 32), Symbology.AllLinear));
            }
        }
    }
}
