/*
 * Produces a name that is not yet in a list, either as a "Copy of" variant or by adding or raising
 * a numeric dash suffix before the last extension. The name-based overloads use the first match
 * that ignores case and return the input unchanged if none is found; the index overloads do the
 * work.
 */
using System;

namespace Dravobex.NetExt.Text
{
	public class CopyOfName
	{
		private CopyOfName() { }

		public static string GetCopyOfName(string[] all, string current)
		{
			int idx = -1;
			foreach (string s in all)
			{
				idx++;
				if (String.Compare(s, current, true) == 0)
				{
					return GetCopyOfName(all, idx);
				}
			}
			return current;
		}
		public static string GetCopyOfName(string[] all, int currentIndex)
		{
			string currentName = all[currentIndex];
			string copyOfCurrent = "Copy of " + currentName;
			if (!NameExists(all, copyOfCurrent))
			{
				return copyOfCurrent;
			}
			int counter = 2;
			do
			{
				// Counting starts at 2, so the names after "Copy of A" are "Copy (2) of A", "Copy
				// (3) of A" and so on.
				copyOfCurrent = "Copy (" + Convert.ToString(counter++) + ") of " + currentName;
			}
			while (NameExists(all, copyOfCurrent));
			return copyOfCurrent;
		}

		public static string GetGenerationName(string[] all, string current, int? zeroPad)
		{
			int idx = -1;
			foreach (string s in all)
			{
				idx++;
				if (String.Compare(s, current, true) == 0)
				{
					return GetGenerationName(all, idx, zeroPad);
				}
			}
			return current;
		}
		public static string GetGenerationName(string[] all, int currentIndex, int? zeroPad)
		{
			System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
			// Matches digits after a dash that sit before the final dot or at the end, such as the
			// 3 in report-3.txt or build-3.
			string pattern = @"
										(?<=-)			#? find dash
										(?<Num>\d+)		#? capture number
										(?=\.				#? if a . follows number
										(?!.+\.)			#? and no . follows again
										|$)				#? or end of string";
			System.Text.RegularExpressions.Regex reSuffix = new System.Text.RegularExpressions.Regex(pattern, options);

			string origName = all[currentIndex];
			string testName = origName;
			// userNum stays positive while probing in steps of cfgCopyOfIncrement and becomes -1
			// once a probed name is free; after that, gen counts up by one on each pass.
			long gen = 1;
			long cfgCopyOfIncrement = 100;
			long userNum = 1;

			do
			{
				System.Text.RegularExpressions.Match m = reSuffix.Match(testName);
				if (m.Success)
				{
					if (Int64.TryParse(m.Groups["Num"].Value, out gen))
					{
						if (userNum == -1)
						{
							gen++;
						}
						else
						{
							// Example with all = {report-5.txt}: that name exists, so userNum
							// becomes 101 and the name becomes report-101.txt, which is free. Then
							// gen = 101 - 100 = 1 and report-1.txt is returned.
							if (NameExists(all, testName))
							{
								userNum += cfgCopyOfIncrement;
							}
							else
							{
								if (userNum >= cfgCopyOfIncrement)
								{
									gen = userNum - cfgCopyOfIncrement;
								}
								userNum = -1;
							}
						}
						string sGenValue;
						if (userNum == -1)
							sGenValue = gen.ToString();
						else
							sGenValue = userNum.ToString();

						if (zeroPad != null) sGenValue = sGenValue.PadLeft((int)zeroPad, '0');
						testName = reSuffix.Replace(testName, sGenValue);
					}
					else
					{
						// Reached when the captured digits are too large for a long.
						throw new ApplicationException("Failed to append generation to name");
					}
				}
				else
				{
					// Without a dash number, gen is inserted before the extension, so report.txt
					// becomes report-1.txt; the next pass then matches that suffix.
					string sGenValue = gen.ToString();
					if (zeroPad != null) sGenValue = sGenValue.PadLeft((int)zeroPad, '0');
					string ext = System.IO.Path.GetExtension(testName);
					testName = System.IO.Path.ChangeExtension(testName, null);
					testName = testName + "-" + sGenValue + ext;
					gen++;
				}
			}
			while (userNum > -1 || NameExists(all, testName));
			return testName;
		}

		private static bool NameExists(string[] all, string test)
		{
			foreach (string s in all)
			{
				if (String.Compare(s, test, true) == 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
