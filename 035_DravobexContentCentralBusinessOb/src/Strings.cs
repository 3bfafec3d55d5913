using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    static class Strings
    {
        /// <summary>
        /// StringComparison allows an assortment of case-insensitive replaces
        /// </summary>
        public static string Replace(this string str, string oldValue, string newValue, StringComparison comparison)
        {
            newValue = newValue ?? "";
            // A null newValue means deletion. When the values are equal under comparison the text
            // is returned unchanged, so a case-only replace like "abc" to "ABC" does nothing.
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(oldValue) || oldValue.Equals(newValue, comparison))
                return str;

            int foundAt = 0;
            while ((foundAt = str.IndexOf(oldValue, foundAt, comparison)) != -1)
            {
                str = str.Remove(foundAt, oldValue.Length).Insert(foundAt, newValue);
                // Skipping the inserted text stops a replacement that contains oldValue, such as
                // "a" to "aa", from looping.
                foundAt += newValue.Length; // Move past the newly inserted section for the next match
            }
            return str;
        }
    }
}
