/*
 * The file has a header, a row with an embedded comma and doubled quotes, a row of empty fields,
 * and a blank line.
 */
using System.IO;
using System.Linq;
using Dravobex.NetExt.IO;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class CsvReaderTests
	{
		[Fact]
		public void ReadsQuotedFieldsLinesAndCounts()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "Name,Note,Amount\n\"Smith, J\",\"say \"\"hi\"\"\",10\n,\"\",\n\n");
			try
			{
				using (var reader = new CsvReader(file))
				{
					Assert.Equal(new[] { "Name", "Note", "Amount" }, reader.GetFirstLine());
					// This count of 3 is one less than the 4 rows that enumeration yields below,
					// so the two cannot stand in for each other.
					Assert.Equal(3, reader.GetLineCount());

					var rows = reader.ToList();
					Assert.Equal(4, rows.Count);
					Assert.Equal(new[] { "Smith, J", "say \"hi\"", "10" }, rows[1]);
					// Unquoted and quoted empty fields both come back as empty strings, not null.
					Assert.Equal(new[] { "", "", "" }, rows[2]);

					// Each enumeration starts again at the first line.
					Assert.Equal("Name", reader.First()[0]);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
