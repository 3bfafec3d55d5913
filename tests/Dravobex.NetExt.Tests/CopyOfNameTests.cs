/*
 * Names match without regard to case: "copy of report" blocks the second choice, so the first free
 * numbered form is (3). A name that is not in the list comes back unchanged.
 */
using Dravobex.NetExt.Text;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class CopyOfNameTests
	{
		[Fact]
		public void CopyOfNameSkipsNamesInUse()
		{
			Assert.Equal("Copy of Report", CopyOfName.GetCopyOfName(new[] { "Report" }, "report"));
			Assert.Equal("Copy (3) of Report", CopyOfName.GetCopyOfName(new[] { "Report", "copy of report", "Copy (2) of Report" }, "Report"));
			Assert.Equal("Unknown", CopyOfName.GetCopyOfName(new[] { "Report" }, "Unknown"));
		}

		[Fact]
		public void GenerationNameBumpsTheSuffixBeforeTheExtension()
		{
			Assert.Equal("a-1.txt", CopyOfName.GetGenerationName(new[] { "a.txt" }, "a.txt", null));
			Assert.Equal("a-2.txt", CopyOfName.GetGenerationName(new[] { "a.txt", "a-1.txt" }, "a.txt", null));
			// The third argument pads the generation number, here to three digits; null leaves it
			// unpadded.
			Assert.Equal("a-001.txt", CopyOfName.GetGenerationName(new[] { "a.txt" }, "a.txt", 3));
		}
	}
}
