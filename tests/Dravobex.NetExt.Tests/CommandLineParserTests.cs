/*
 * A parameter before any switch, and the word after a bare slash, belong to no pair. A switch may
 * start with a slash or a dash, and the quotes around a quoted parameter are removed.
 */
using System.Linq;
using Dravobex.NetExt.Text;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class CommandLineParserTests
	{
		[Fact]
		public void GroupsParametersUnderTheirSwitch()
		{
			var parser = new CommandLineParser(new[] { "orphan", "/in", "\"a b.txt\"", "x", "-v", "/", "lost", "/out", "o" });
			CLPair[] pairs = parser.CLPairs;

			Assert.Equal(new[] { "in", "v", "out" }, pairs.Select(p => p.sSwitch).ToArray());
			Assert.Equal(new[] { "a b.txt", "x" }, pairs[0].parameters);
			// -v is followed directly by the next switch, so its list is empty rather than null.
			Assert.Empty(pairs[1].parameters);
			Assert.Equal(new[] { "o" }, pairs[2].parameters);
		}
	}
}
