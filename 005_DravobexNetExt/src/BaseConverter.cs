/*
 * Converts non-negative whole numbers between bases 2 to 36, using the digits 0-9 then A-Z. A
 * string in one base is parsed to an int by ToBase10 and then written out in the target base by
 * ToBase. An out-of-range base gives an empty string or 0.
 */
using System;

namespace Dravobex.NetExt
{
    public static class BaseConverter
    {
        /// <summary>
        /// A character's position in this string is its digit value, so its length of 36 sets the
        /// highest allowed base.
        /// </summary>
        static readonly string CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static string ToBase(string number, int start_base, int target_base)
        {
            number = number.ToUpper();
            int base10 = ToBase10(number, start_base);
            string output = ToBase(base10, target_base);
            return output;
        }

        public static string ToBase(int base10_number, int target_base)
        {
            int number = base10_number;
            string output = "";
            if (target_base < 2 || target_base > CharSet.Length)
            {
                return output; // invalid params
            }
            else if (number < 0)
            {
                return output; // invalid param; no negatives
            }
            else if (target_base == 10)
            {
                return number.ToString();
            }
            else
            {
                // Zero needs an explicit digit, because the loop below never runs for it.
                if (number == 0)
                    output = "0";

                while (number > 0)
                {
                    // Digits are produced least significant first and prepended. For example, 255
                    // in base 16: 255 % 16 = 15 gives F and 255 / 16 = 15, then 15 gives F and
                    // leaves 0, so the result is "FF".
                    int digit = number % target_base; // target base value of least significant digit
                    number = number / target_base; // result after truncation

                    output = CharSet.Substring(digit, 1) + output;
                }
            }
            return output;
        }

        public static int ToBase10(string number, int start_base)
        {
            int output = 0;
            number = number.ToUpper();
            if (start_base < 2 || start_base > CharSet.Length)
            {
                return output; // invalid params
            }
            else if (start_base == 10)
            {
                return Convert.ToInt32(number, start_base);
            }
            else
            {
                for (int x = 0; x < number.Length; x++)
                {
                    char ch = number[x];
                    int chvalue = CharSet.IndexOf(ch);
                    if (chvalue < 0)
                        return 0; // Invalid character; abort

                    // Each digit is weighted by the base raised to its distance from the right
                    // end, so "1F" in base 16 is 1*16 + 15*1 = 31.
                    output += chvalue * Convert.ToInt32(Math.Pow(start_base, number.Length - x - 1));
                }
            }
            return output;
        }
    }
}
