using System;
using System.Collections;

namespace Dravobex.NetExt.Collections
{
    /// <summary>
    /// Implements IComparer support for sorting strings by date.
    /// </summary>
    public sealed class StringDateTimeComparer : IComparer {

        #region construction

        /// <summary>
        /// Default construction. Prevent outside instantiation because there is a read-only default instance that is intended to be used.
        /// </summary>
        private StringDateTimeComparer() {
        }

        #endregion //construction

        #region accessors

        /// <summary>
        /// Returns the default instance of this IComparer.
        /// </summary>
        /// <value>The default <see cref="T:System.Collections.IComparer" />.</value>
        public static IComparer Default { get { return _default; } }
        #endregion //accessors

        #region IComparer implementation

        /// <summary>
        /// Compares objects x and y of type <see cref="T:System.String" />
        /// or otherwise uses <see cref="Comparer.Default"/> if they are 
        /// not strings.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>https://msdn.microsoft.com/en-us/library/system.collections.icomparer.compare.aspx#Return_Value</returns>
        /// <exception cref="T:System.ArgumentException">x and y are of different types and neither one can handle the comparison.</exception>
        /// <seealso cref="M:System.Collections.IComparer.Compare(System.Object,System.Object)"/>
        public int Compare(object x, object y) {
            // Nulls sort first and two nulls are equal. A pair that is not two strings goes to
            // Comparer.Default, which throws ArgumentException when neither side is IComparable.
            if ((x == null) && (y == null)) return 0;
            if (x == null) return -1;
            if (y == null) return +1;

            if ((x is string) && (y is string))
                return Compare((string) x, (string) y);
            else
                return Comparer.Default.Compare(x, y);
        }

        /// <summary><![CDATA[
        /// Compare two strings as if they were the strings representation
        /// of date/time values. If the strings cannot be converted to date/time 
        /// values, this method will simply return the result of the <see cref="StringLogicalComparer"/>
        /// comparison of the two strings.
        /// ]]></summary>
        ///
        /// <param name="s1"><![CDATA[Left side of comparison (i.e. {0})]]></param>
        /// <param name="s2"><![CDATA[Right side of comparison (i.e. {1})]]></param>
        ///
        /// <returns><![CDATA[
        /// > 0 if s1 &gt; s2,
        /// 0 if s1 == s2 or both s1 and s2 are null
        /// &lt; 0 if s1 &lt; s2
        /// ]]></returns>
        public static int Compare(string s1, string s2) {
            //Treat nulls as the smallest possible value
            if ((s1 == null) || (s1.Length == 0)) {
                // An empty string counts as null here, so "" and null compare equal and both sort
                // before any text.
                if ((s2 == null) || (s2.Length == 0))
                    return 0;
                else
                    return -1;
            }
            if ((s2 == null) || (s2.Length == 0))
                return 1;

            DateTime dt1;
            DateTime dt2;

            // DateTime.TryParse reads the text with the current culture, so the same strings can
            // order differently under other regional settings.
            var s1IsDate = DateTime.TryParse(s1.ToString(), out dt1);
            var s2IsDate = DateTime.TryParse(s2.ToString(), out dt2);
            // Date order is used only when both sides parse. If either fails, the pair is ordered
            // as logical text instead.
            if (s1IsDate && s2IsDate)
                return dt1.CompareTo(dt2);

            return StringLogicalComparer.Compare(s1, s2);
        }
        #endregion //IComparer implementation


        /// <summary>
        /// The class keeps no state, so this one shared instance serves every caller.
        /// </summary>
        private static readonly IComparer _default = new StringDateTimeComparer();
    }

    /// <summary>
    /// Wraps an existing IEnumerable instance. This class allows you to define
    /// a class that accepts an IEnumerable as an argument but does not permit
    /// the calling code to cast the argument back to the underlying type.
    /// </summary>
    public class EnumerableCollection : IEnumerable {
        #region member fields

        private IEnumerator enumerator;

        #endregion //member fields
        #region construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="enumerable">The enumerable collection to wrap.</param>
        public EnumerableCollection(IEnumerable enumerable) {
            // A null source is rejected at construction rather than on first enumeration.
            if (enumerable == null) throw new ArgumentNullException("enumerable");
            enumerator = enumerable.GetEnumerator();
        }

        #endregion //construction

        #region IEnumerable implementation

        /// <summary>
        /// Implements GetEnumerator()
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator() {
            return enumerator;
        }

        #endregion //IEnumerable implementation
    }

    /// <summary>
    /// Implements IComparer support for sorting numeric strings.
    /// </summary>
    public sealed class StringNumericComparer : IComparer {
        #region construction

        /// <summary>
        /// Default construction. Prevent outside instantiation because there is a read-only default instance that is intended to be used.
        /// </summary>
        private StringNumericComparer() {
        }

        #endregion //construction

        #region accessors

        /// <summary>
        /// Returns the default instance of this IComparer.
        /// </summary>
        /// <value>The default <see cref="T:System.Collections.IComparer" />.</value>
        public static IComparer Default { get { return _default; } }
        #endregion //accessors

        #region IComparer implementation

        /// <summary>
        /// Compares objects x and y of type <see cref="T:System.String" />
        /// or otherwise uses <see cref="Comparer.Default"/> if they are 
        /// not strings.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>https://msdn.microsoft.com/en-us/library/system.collections.icomparer.compare.aspx#Return_Value</returns>
        /// <exception cref="T:System.ArgumentException">x and y are of different types and neither one can handle the comparison.</exception>
        /// <seealso cref="M:System.Collections.IComparer.Compare(System.Object,System.Object)"/>
        public int Compare(object x, object y) {
            if ((x == null) && (y == null)) return 0;
            if (x == null) return -1;
            if (y == null) return +1;

            if ((x is string) && (y is string))
                return Compare((string) x, (string) y);
            else
                return Comparer.Default.Compare(x, y);
        }

        /// <summary><![CDATA[
        /// Compare two strings as if they were numeric values.
        /// ]]></summary>
        ///
        /// <param name="s1"><![CDATA[Left side of comparison (i.e. {0})]]></param>
        /// <param name="s2"><![CDATA[Right side of comparison (i.e. {1})]]></param>
        ///
        /// <returns><![CDATA[
        /// > 0 if s1 &gt; s2,
        /// 0 if s1 == s2 or both s1 and s2 are null
        /// &lt; 0 if s1 &lt; s2
        /// ]]></returns>
        public static int Compare(string s1, string s2) {
            //Treat nulls as the smallest possible value
            if ((s1 == null) || (s1.Trim().Length == 0)) {
                // Null, empty and whitespace-only values are all equal and sort before any number.
                if ((s2 == null) || (s2.Trim().Length == 0))
                    return 0;
                else
                    return -1;
            }
            if ((s2 == null) || (s2.Trim().Length == 0))
                return 1;

            // Trimming keeps index 0 on the first real character for the sign test below.
            s1 = s1.Trim();
            s2 = s2.Trim();

            bool isPositiveNumber1 = true;
            bool isPositiveNumber2 = true;

            //Note: a leading '-' or parenthesis marks a negative number; any other
            //leading symbol is simply dropped. The symbol is removed from this point on.
            if (!char.IsDigit(s1[0])) {
                // Only one leading character is inspected. For example, "(12)" and "(12" both give
                // "12" marked negative, while "$12" gives "12" positive.
                switch (s1[0]) {
                    case '-':
                        isPositiveNumber1 = false;
                        s1 = s1.Substring(1);
                        break;
                    case '(':
                        isPositiveNumber1 = false;
                        if (s1.EndsWith(")", StringComparison.InvariantCulture))
                            s1 = s1.Substring(1, s1.Length - 2);

                        else
                            s1 = s1.Substring(1);
                        break;
                    default:
                        s1 = s1.Substring(1);
                        break;
                }
            }

            if (!char.IsDigit(s2[0])) {
                switch (s2[0]) {
                    case '-':
                        isPositiveNumber2 = false;
                        s2 = s2.Substring(1);
                        break;
                    case '(':
                        isPositiveNumber2 = false;
                        if (s2.EndsWith(")", StringComparison.InvariantCulture))
                            s2 = s2.Substring(1, s2.Length - 2);

                        else
                            s2 = s2.Substring(1);
                        break;
                    default:
                        s2 = s2.Substring(1);
                        break;
                }
            }

            // Opposite signs decide the result at once: any positive value is greater than any
            // negative one, whatever the digits.
            if (isPositiveNumber1 && (isPositiveNumber2 == false))
                return 1;

            if ((isPositiveNumber1 == false) && isPositiveNumber2)
                return -1;

            var i1 = 0;
            var i2 = 0;
            var result = 0;
            var decimalPointIndex1 = 0;
            var decimalPointIndex2 = 0;
            var p1Length = 0;
            var p2Length = 0;
            var maxLength = 0;

            // Without a '.', the whole text is the integer part.
            decimalPointIndex1 = s1.IndexOf(".", StringComparison.InvariantCulture);
            decimalPointIndex2 = s2.IndexOf(".", StringComparison.InvariantCulture);
            if (decimalPointIndex1 < 0)
                decimalPointIndex1 = s1.Length;

            if (decimalPointIndex2 < 0)
                decimalPointIndex2 = s2.Length;

            // Skip leading zeros
            while ((i1 < decimalPointIndex1) && (s1[i1] == '0'))
                i1++;

            while ((i2 < decimalPointIndex2) && (s2[i2] == '0'))
                i2++;

            // Integer parts are compared first by digit count after leading zeros. For example,
            // "007" against "12" gives lengths 1 and 2, so 7 sorts first.
            p1Length = decimalPointIndex1 - i1;
            p2Length = decimalPointIndex2 - i2;

            if (p1Length != p2Length) {
                // For two negatives every result is negated, so the larger magnitude sorts lower:
                // "-12" before "-7".
                if (isPositiveNumber1) return (p1Length - p2Length);

                return -(p1Length - p2Length);
            }

            // With equal digit counts, the first differing digit decides. The return is the raw
            // character difference, not just -1 or +1, so callers must test only its sign.
            while (i1 < decimalPointIndex1) {
                result = s1[i1] - s2[i2];
                if (result != 0) {
                    if (isPositiveNumber1) return result; return -result;
                }
                i1++;
                i2++;
            }

            // Keep the fractional part from the '.' on. Trailing zeros are then dropped, so "1.50"
            // equals "1.5" and "1.0" equals "1".
            s1 = s1.Substring(decimalPointIndex1);
            s2 = s2.Substring(decimalPointIndex2);

            s1 = s1.TrimEnd('0');
            s2 = s2.TrimEnd('0');

            s1 = s1.TrimStart('.');
            s2 = s2.TrimStart('.');

            p1Length = s1.Length;
            p2Length = s2.Length;

            if (p1Length != p2Length) {
                if (isPositiveNumber1) return p1Length - p2Length;

                return -(p1Length - p2Length);
            }

            // Both fractional parts have this length here, so one bound serves both strings.
            maxLength = p1Length;

            i1 = 0;
            i2 = 0;

            while (i1 < maxLength) {
                result = s1[i1] - s2[i2];
                if (result != 0) {
                    if (isPositiveNumber1) return result; return -result;
                }
                i1++;
                i2++;
            }

            return 0; // equal
        }

        #endregion //IComparer implementation


        /// <summary>
        /// The class keeps no state, so this one shared instance serves every caller.
        /// </summary>
        private static readonly IComparer _default = new StringNumericComparer();
    }

    /// <summary>
    /// Implements IComparer support for sorting strings logically.
    /// </summary>
    public sealed class StringLogicalComparer : IComparer {

        #region construction

        /// <summary>
        /// Default construction. Prevent outside instantiation because there is a read-only default instance that is intended to be used.
        /// </summary>
        private StringLogicalComparer() {
        }

        #endregion //construction

        #region accessors

        /// <summary>
        /// Returns the default instance of this IComparer.
        /// </summary>
        /// <value>The default <see cref="T:System.Collections.IComparer" />.</value>
        public static IComparer Default { get { return _default; } }
        #endregion //accessors

        #region IComparer Implementation

        /// <summary>
        /// Compares objects x and y of type <see cref="T:System.String" />
        /// or otherwise uses <see cref="Comparer.Default"/> if they are 
        /// not strings.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>https://msdn.microsoft.com/en-us/library/system.collections.icomparer.compare.aspx#Return_Value</returns>
        /// <exception cref="T:System.ArgumentException">x and y are of different types and neither one can handle the comparison.</exception>
        /// <seealso cref="M:System.Collections.IComparer.Compare(System.Object,System.Object)"/>
        public int Compare(object x, object y) {
            // Nulls sort first. A pair that is not two strings goes to Comparer.Default, which may
            // throw ArgumentException.
            if ((x == null) && (y == null)) return 0;
            if (x == null) return -1;
            if (y == null) return +1;

            if ((x is string) && (y is string))
                return Compare((string)x, (string)y);
            else
                return Comparer.Default.Compare(x, y);
        }

        /// <summary>
        /// Compares two string objects and uses <see cref="M:Dravobex.NetExt.Collections.StringLogicalComparer.CompareNumbers(System.String,System.Int32,System.Int32@,System.String,System.Int32,System.Int32@)"/>
        ///  to properly sort numbers in a string.
        /// </summary>
        /// <param name="s1">The first string object to compare.</param>
        /// <param name="s2">The second string object to compare</param>
        /// <returns>https://msdn.microsoft.com/en-us/library/system.collections.icomparer.compare.aspx#Return_Value</returns>
        public static int Compare(string s1, string s2) {
            //Treat nulls as the smallest possible value
            if ((s1 == null) || (s1.Length == 0)) {
                // Empty text is treated like null and sorts first.
                if ((s2 == null) || (s2.Length == 0))
                    return 0;
                else
                    return -1;
            }
            if ((s2 == null) || (s2.Length == 0))
                return 1;

            int len1 = s1.Length;
            int len2 = s2.Length;

            //Strings starting with a letter or digit sort after those that don't
            bool v1 = Char.IsLetterOrDigit(s1[0]);
            bool v2 = Char.IsLetterOrDigit(s2[0]);
            // This check runs before the walk and changes its outcome for digits. For example,
            // "_1" sorts before "1" here, while the walk alone would put the digit first.
            if (v1 && !v2)
                return 1;
            if (!v1 && v2)
                return -1;

            char c1, c2;
            var i1 = 0;
            var i2 = 0;
            int result;

            /* Walk through two the strings with two markers.*/
            do {
                c1 = s1[i1];
                c2 = s2[i2];

                /* If both characters are a digit (0 - 9) then collect 
                 * the whole numbers and compare them as NUMBERS*/
                if (Char.IsDigit(c1) && Char.IsDigit(c2)) {
                    // CompareNumbers leaves i1 and i2 on the last digit of each run, so the
                    // increments below step past the whole number.
                    result = CompareNumbers(s1, len1, ref i1, s2, len2, ref i2);

                    // Zero means both runs have the same digits and the same total length, so the
                    // walk goes on after them.
                    if(result != 0) return result;
                }
                else {
                    // A digit against a non-digit: the digit sorts first, so "a1" comes before
                    // "ab".
                    if (Char.IsDigit(c1))
                        return -1;

                    if (Char.IsDigit(c2))
                        return +1;

                    if (c1 != c2) {
                        /* If both characters are letters then compare them
                         * disregarding case. */
                        if (Char.IsLetter(c1) && Char.IsLetter(c2)) {
                            // Case is ignored only between two letters, using the current
                            // culture's upper case; "a" and "A" compare equal.
                            c1 = Char.ToUpper(c1);
                            c2 = Char.ToUpper(c2);

                            result = c1 - c2;

                            if(result != 0) return result;
                        }
                        /* If neither character is a letter compare them as CHARS. */
                        else if ((Char.IsLetter(c1) == false) && (Char.IsLetter(c2) == false)) {
                            // Two non-letters, neither of them a digit at this point, compare by
                            // UTF-16 code.
                            result = c1 - c2;

                            if(result != 0) return result;
                        }
                        /* Non-letters sort before letters. */
                        else {
                            // A non-letter against a letter: the non-letter sorts first, so "a-"
                            // comes before "aa".
                            if (Char.IsLetter(c1))
                                return +1;
                            else if (Char.IsLetter(c2))
                                return -1;
                        }
                    }
                }

                i1++;
                i2++;

                // When every compared character matched, the shorter string sorts first: "abc"
                // before "abcd".
                if (i1 >= len1) {
                    if (i2 >= len2) {
                        return 0; // The two strings have compared perfectly from 0 to i-1
                    }

                    return -1; // First string has less characters than the second one
                }
            } while (i2 < len2);

            return +1; //The parameter string s1 has more characters than s2
        }

        /// <summary>
        /// Compares two strings (i1 and i2) that contain numbers.
        /// </summary>
        /// <param name="s1"><see cref="M:Dravobex.NetExt.Collections.StringLogicalComparer.Compare(System.String,System.String)"/> method c1.</param>
        /// <param name="s1Length">The string length of s1.</param>
        /// <param name="i1">The index i1 that is found in <see cref="M:Dravobex.NetExt.Collections.StringLogicalComparer.Compare(System.String,System.String)"/>.</param>
        /// <param name="s2">The method <see cref="M:Dravobex.NetExt.Collections.StringLogicalComparer.Compare(System.String,System.String)"/> method c2.</param>
        /// <param name="s2Length">The string length of s2.</param>
        /// <param name="i2">The index i2 that is found in <see cref="M:Dravobex.NetExt.Collections.StringLogicalComparer.Compare(System.String,System.String)"/>.</param>
        /// <returns>https://msdn.microsoft.com/en-us/library/system.collections.icomparer.compare.aspx#Return_Value</returns>
        private static int CompareNumbers(string s1, int s1Length, ref int i1, string s2, int s2Length, ref int i2) {
            // Precondition: s1[i1] and s2[i2] are digits at the start of each run.
            var nzStart1 = i1;
            var nzStart2 = i2; // nz = non zero

            var end1 = i1;
            var end2 = i2;

            ScanNumber(s1, s1Length, i1, ref nzStart1, ref end1);
            ScanNumber(s2, s2Length, i2, ref nzStart2, ref end2);

            // The run starts are kept for the whole-length tie-break below, and i1 and i2 are
            // moved to the last digit for the caller.
            var tempInt1 = i1;
            var tempInt2 = i2;
            i1 = end1 - 1;
            i2 = end2 - 1;

            // Leading zeros do not count. For "0042" starting at 0, nzStart is 2 and end is 4,
            // giving length 2.
            var nzLength1 = end1 - nzStart1;
            var nzLength2 = end2 - nzStart2;

            //The number with more significant digits is the greater one
            if (nzLength1 != nzLength2)
                return (nzLength1 < nzLength2) ? -1 : +1;

            var result = 0;
            var j1 = nzStart1;
            var j2 = nzStart2;

            // The significant lengths are equal here, so j2 stays in range while j1 walks to the
            // last digit. An all-zero run has length 0 and skips the loop.
            while (j1 <= i1) {
                result = s1[j1] - s2[j2];
                if (result != 0) return result;
                j1++;
                j2++;
            }

            //The two numbers are the same, now compare the whole lengths

            nzLength1 = end1 - tempInt1;
            nzLength2 = end2 - tempInt2;

            // The values are the same, so the run with more leading zeros sorts first: "007", then
            // "07", then "7".
            if (nzLength1 == nzLength2)
                return 0;

            if (nzLength1 > nzLength2)
                return -1;

            return +1;
        }

        /// <summary>
        /// Directly appends any number (i.e. 0 - 9).
        /// </summary>
        /// <param name="s">Used to determine nzStart and end.</param>
        /// <param name="length">The length of string s.</param>
        /// <param name="start">The index from which to scan from to begin the process.</param>
        /// <param name="nzStart">Used to find a non-zero.</param>
        /// <param name="end">Used to find the end of number.</param>
        private static void ScanNumber(string s, int length, int start, ref int nzStart, ref int end) {
            // Precondition: s[start] is a digit. On return, end is one past the last digit, and
            // nzStart is the first non-zero digit, or end when all the digits are zero.
            nzStart = start;
            end = start;
            bool countZeros = true;

            char c = s[end];

            /* Skip over leading zeros to find a non-zero and find the end of the number.*/
            do {
                // Once a non-zero digit is seen, later zeros are part of the value and are no
                // longer skipped.
                if (countZeros) {
                    if ('0' == c)
                        nzStart++;
                    else
                        countZeros = false;
                }

                end++;
                // Stop at the end of the string before reading past it.
                if (end >= length)
                    break; // done
                c = s[end];
            } while (Char.IsDigit(c));
        }
        #endregion //IComparer Implementation


        /// <summary>
        /// The class keeps no state, so this one shared instance serves every caller.
        /// </summary>
        private static readonly IComparer _default = new StringLogicalComparer();
    }
}
