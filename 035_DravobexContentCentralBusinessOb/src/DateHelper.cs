using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class DateHelper
    {
        #region ParseAsDate
        /// <summary>
        /// DateTime.Parse with the current culture is tried first; the digit-only fallback runs
        /// only when it fails. Only 'm', 'd' and 'y' in format count, in any case, and only their
        /// first occurrence sets the order. With format "MM/dd/yyyy", "12.31.2024" gives digits
        /// "12312024", which parses as 2024-12-31.
        /// </summary>
        public static DateTime ParseAsDate(this string input, string format)
        {
            try
            {
                return DateTime.Parse(input);
            }
            catch { }

            // First, remove anything that isn't a number.
            string numbers = Regex.Replace(input, @"\D", string.Empty);

            // Next, if we have an 8 or 6 digit date convert it to a date.
            if (numbers.Length != 8 && numbers.Length != 6)
            {
                throw new FormatException("String was not recognized as a valid DateTime");
            }

            // Convert the format into the order of the date parts.
            List<char> parts = new List<char>();
            // Repeated letters are ignored, so "mm/dd/yyyy" yields the order m, d, y.
            foreach (char c in format.ToLower().ToCharArray())
            {
                if (c == 'm' || c == 'd' || c == 'y')
                {
                    if (!parts.Contains(c)) { parts.Add(c); }
                }
            }

            // If we don't have all three parts we have an invalid format.
            if (parts.Count != 3) { throw new FormatException("String was not recognized as a valid DateTime"); }

            // Finally, parse out the date portions.
            int m = 0;
            int d = 0;
            int y = 0;
            int pos = 0;

            for (int i = 0; i < 3; i++)
            {
                switch (parts[i])
                {
                    case 'm':
                        m = int.Parse(numbers.Substring(pos, 2));
                        pos += 2;

                        continue;
                    case 'd':
                        d = int.Parse(numbers.Substring(pos, 2));
                        pos += 2;

                        continue;
                    case 'y':
                        if (numbers.Length == 6)
                        {
                            // A two-digit year always lands in 2000–2099, e.g. "24" becomes 2024.
                            y = int.Parse(numbers.Substring(pos, 2)) + 2000;
                            pos += 2;
                        }
                        else
                        {
                            y = int.Parse(numbers.Substring(pos, 4));
                            pos += 4;
                        }

                        continue;
                }
            }

            // One more sanity check and we are good to go.
            if (y == 0 || m == 0 || d == 0) { throw new FormatException("String was not recognized as a valid DateTime"); }

            DateTime parsedDate = new DateTime(y, m, d);

            return parsedDate;
        }
        #endregion

        #region RemoveEditing
        /// <summary>
        /// For a numeric format, only ASCII digits are kept: with "(999) 999-9999", "(555)
        /// 555-1234" becomes "5555551234". Otherwise, only the listed punctuation characters that
        /// also appear in format are removed: with "AAA-999", "ABC-123" becomes "ABC123".
        /// </summary>
        public static string RemoveEditing(this string input, string format)
        {
            if (IsNumericFormat(format))
            {
                input = ToNumeric(input);
                return input;
            }
            else
            {
                char[] formatCharacters = new char[] { '-', '/', '\\', '(', ')', ':', '[', ']', '{', '}', '_', ',', ' ' };
                StringBuilder characters = new StringBuilder();

                // Pull all of the non-numeric characters out of the format string.
                foreach (char formatCharacter in formatCharacters)
                {
                    if (format.IndexOf(formatCharacter) != -1) { characters.Append(formatCharacter); }
                }

                // Get out if there are no characters to remove.
                if (characters.Length == 0) { return input; }

                // Remove the characters.
                string[] strings = input.Split(characters.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                StringBuilder rv = new StringBuilder();
                foreach (string s in strings) { rv.Append(s); }

                return rv.ToString();
            }
        }

        /// <summary>
        /// a numeric format gets the numbers with no characters
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private static bool IsNumericFormat(string format)
        {
            // A format with numbers and letters is not a numeric format
            if (format.IndexOf('#') == -1 && format.IndexOf('9') == -1) { return false; }
            // Any letter placeholder makes the format non-numeric, even when it also contains '#'
            // or '9'.
            if (format.IndexOf('L') >= 0) { return false; }
            if (format.IndexOf('?') >= 0) { return false; }
            if (format.IndexOf('A') >= 0) { return false; }
            if (format.IndexOf('a') >= 0) { return false; }

            return true;
        }

        /// <summary>
        /// Converts all chars input parameter to the numeric-only version; 
        /// ie "555-555-5555" becomes "5555555555"
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string ToNumeric(string input)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (c >= '0' && c <= '9')
                    sb.Append(c);
            }

            return sb.ToString();
        }
        #endregion
        #region GetMinTSqlDateUtc
        /// <summary>
        /// Returns 1753-01-01 00:00:00 UTC
        /// </summary>
        /// <returns></returns>
        public static DateTime GetMinimumTSqlDateUtc()
        {
            // 1753-01-01 is the earliest value a SQL Server datetime column accepts.
            return new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }
        #endregion
    }
}
