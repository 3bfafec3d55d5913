using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security.AntiXss;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Contains security methods for Content Central business objects.  Use this class for sanitizing
    /// values before applying the cleaned up values to objects that are seen across the application and
    /// may be exposed as URLs, etc.
    /// </summary>
    public static class Security
    {


        /// <summary>
        /// Checks whether the specified string is safe from cross-site scripting attacks
        /// XSS - this should be called for any string that will not be HTML encoded before being rendered on a page
        /// </summary>
        /// <param name="s">The string to examine</param>
        /// <returns>True if the string is safe from XSS attacks</returns>
        public static bool StringIsXssSafe(string s) 
        {
            // Empty strings are safe
            if (string.IsNullOrEmpty(s)) return true;

            // Check against our compiled regex patterns
            if (TagOpenRegex.IsMatch(s)) return false;

            // `&colon;`, tab/newline/control entities and whitespace
            // inside the scheme can all smuggle a dangerous URI through
            // a raw prefix check.
            if (ContainsDangerousScheme(s)) return false;

            // The \b keeps names that merely end in "on" out, so "salon=" does not match, while
            // \s* still catches "onclick =" with a space or tab before the equals sign.
            if (EventHandlerRegex.IsMatch(s)) return false;

            // string seems to be safe
            return true;
        }

        /// <summary>
        /// A dangerous scheme is only dangerous once it has been decoded
        /// and with its embedded whitespace/control characters removed -
        /// `java&#x0A;script:` is still `javascript:` to a browser.
        /// </summary>
        private static bool ContainsDangerousScheme(string s)
        {
            // Entities are decoded first so the scheme checks see what a browser would see, and
            // lowercasing lets "JavaScript:" match the lowercase literals below.
            string normalized = HttpUtility.HtmlDecode(s).ToLowerInvariant();
            // These entity names are replaced by hand in case decoding leaves them as text. They
            // are matched in lower case because the string is already lowercased.
            normalized = normalized.Replace("&colon;", ":")
                                   .Replace("&tab;", string.Empty)
                                   .Replace("&newline;", string.Empty);
            // Removing all whitespace and control characters turns "java\nscript:" or "java
            // script:" into "javascript:" before the Contains checks.
            normalized = WhitespaceAndControlRegex.Replace(normalized, string.Empty);

            return normalized.Contains("javascript:")
                || normalized.Contains("vbscript:")
                || normalized.Contains("data:text/html");
        }

        // Matches an HTML tag opening anywhere. Legitimate document content
        // is HTML-encoded before it reaches anything user-visible, so no
        // angle brackets means nothing here is carrying markup.
        private static readonly Regex TagOpenRegex = new Regex(
            @"</?[A-Za-z]",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches an inline event-handler attribute, including the tab or
        /// other whitespace an attacker puts between the name and the `=`.
        /// </summary>
        private static readonly Regex EventHandlerRegex = new Regex(
            @"\bon(error|load|click|dblclick|mouse[a-z]+|key[a-z]+|focus|blur|change|input|submit|reset|select|abort|drag[a-z]*|drop|scroll|wheel|touch[a-z]+|pointer[a-z]+|animation[a-z]+|transition[a-z]+|contextmenu|toggle|copy|cut|paste)\s*=",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex WhitespaceAndControlRegex = new Regex(
            @"[\s\x00-\x1f]+",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);


        /// <summary>
        /// This method takes the specified text and uses it to return a string that is safe from XSS attacks
        /// </summary>
        /// <param name="maximumLength">The maximum wanted length of the encoded text; leave default to allow any length</param>
        /// <returns>An XSS-safe string being a substring of the HTML-encoded text from the first to the number of maximumLength characters</returns>
        public static string MakeStringXssSafe(string text, int maximumLength = Int32.MaxValue)
        {
            // The false argument asks for numeric rather than named entities.
            string encodedText = AntiXssEncoder.HtmlEncode(text, false);
            // The limit counts characters of the encoded output, which can be longer than the
            // input text.
            if (encodedText.Length > maximumLength)
            {
                return encodedText.Substring(0, maximumLength);
            }
            else
            {
                return encodedText;
            }
        }
    }
}
