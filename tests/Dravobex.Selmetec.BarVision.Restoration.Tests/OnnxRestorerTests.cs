/*
 * Checks an OnnxRestorer pointed at a model file that does not exist. It reports itself
 * unavailable, gives a reason naming the path, and returns null from Restore.
 */
using System.IO;
using Xunit;

namespace Dravobex.Selmetec.BarVision.Restoration.Tests
{
    public class OnnxRestorerTests
    {
        [Fact]
        public void WithoutAModelTheRestorerIsUnavailableAndRestoresNothing()
        {
            // A random name in the temp folder ensures that no model file is found at the path.
            string missingModel = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".onnx");

            using (var restorer = new OnnxRestorer("upscale", missingModel, 2, 8, 256))
            {
                Assert.False(restorer.IsAvailable);
                Assert.Equal("Model file not found: " + missingModel, restorer.UnavailableReason);
                Assert.Null(restorer.Restore(new GrayImage(new byte[64 * 64], 64, 64)));
            }
        }
    }
}
