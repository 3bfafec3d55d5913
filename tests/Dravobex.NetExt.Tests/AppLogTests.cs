/*
 * Points AppLog at a fresh temporary file and writes through its three write methods. The first
 * line must end in " Log File" and entries must begin on the third line. Once 2000 more characters
 * are written, a further entry no longer appears in the file.
 */
using System.IO;
using Dravobex.NetExt.Diagnostics;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class AppLogTests
	{
		[Fact]
		public void AppendsEntriesUnderAHeaderUntilTheSizeLimit()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".log");
			// LogFile is set on the type itself, so this changes the target for any other AppLog
			// use in the same process.
			AppLog.LogFile = file;
			try
			{
				AppLog.WriteLine("first", 1);
				AppLog.WriteLineWithTimeStamp("second", 1);
				AppLog.Write(new string('x', 2000), 1);
				AppLog.WriteLine("dropped: the log is full", 1);

				string[] lines = File.ReadAllLines(file);
				Assert.EndsWith(" Log File", lines[0]);
				Assert.Equal("first", lines[2]);
				Assert.EndsWith(" - second", lines[3]);
				Assert.DoesNotContain("dropped", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
