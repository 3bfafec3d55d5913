/*
 * Sorts with three string comparers and checks the resulting orders. The logical comparer compares
 * runs of digits by value and letters without case. The numeric comparer reads signs, parentheses,
 * currency symbols and decimals, and the date comparer parses values before falling back to
 * logical order.
 */
using System;
using Dravobex.NetExt.Collections;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class LogicalComparerTests
	{
		[Fact]
		public void LogicalSortOrdersNumbersByValueAndIgnoresLetterCase()
		{
			string[] names = { "file10.txt", "File2.txt", "_readme", "file1.txt", "file02.txt", "file1a.txt" };
			Array.Sort(names, StringLogicalComparer.Default);

			// file1a follows file1, the underscore sorts before letters, and file02 and File2 have
			// equal numbers yet keep a fixed order.
			Assert.Equal(new[] { "_readme", "file1.txt", "file1a.txt", "file02.txt", "File2.txt", "file10.txt" }, names);
			Assert.Equal(0, StringLogicalComparer.Compare("ABC7", "abc7"));
			Assert.True(StringLogicalComparer.Compare(null, "a") < 0);
		}

		[Fact]
		public void NumericSortHandlesSignsParenthesesSymbolsAndDecimals()
		{
			string[] values = { "10", "(3)", "-12", "1.5", "$7", "007.25", "-2.5" };
			Array.Sort(values, StringNumericComparer.Default);

			// (3) sorts between -12 and -2.5, so parentheses read as a negative number, while $7
			// sorts as 7 and 007.25 as 7.25.
			Assert.Equal(new[] { "-12", "(3)", "-2.5", "1.5", "$7", "007.25", "10" }, values);
			// Trailing zeros do not change a decimal's value here.
			Assert.Equal(0, StringNumericComparer.Compare("1.50", "1.5"));
		}

		[Fact]
		public void DateSortComparesParsedDatesAndFallsBackToLogicalOrder()
		{
			string[] dates = { "2024-03-01", "2023-12-31", "2024-01-15" };
			Array.Sort(dates, StringDateTimeComparer.Default);

			Assert.Equal(new[] { "2023-12-31", "2024-01-15", "2024-03-01" }, dates);
			// Strings that do not parse as dates fall back to logical order, where 9 comes before
			// 10.
			Assert.True(StringDateTimeComparer.Compare("item9", "item10") < 0);
		}
	}
}
