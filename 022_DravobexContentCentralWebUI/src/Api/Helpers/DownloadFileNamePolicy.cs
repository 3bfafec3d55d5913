/*
 * Turns arbitrary names into filename stems and builds attachment Content-Disposition headers,
 * adding an RFC 5987 UTF-8 form when the name is not plain printable ASCII.
 */
using System.Linq;
using System.Text;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>Produces conservative filenames for downloaded and archived objects.</summary>
    public static class DownloadFileNamePolicy
    {
        public const int MaxStemLength = 100;
        private static readonly char[] InvalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();

        /// <summary>
        /// Whitespace runs collapse to one space, invalid filename characters, double quotes and
        /// control characters become '_', and leading or trailing spaces and dots are trimmed, so "
        /// a/b.. " becomes "a_b". Blank input, or a stem that trims to nothing, returns fallback
        /// unchanged.
        /// </summary>
        public static string SanitizeStem(string value, string fallback)
        {
            if (string.IsNullOrWhiteSpace(value)) return fallback;

            var builder = new StringBuilder(value.Length);
            bool previousWasSpace = false;
            foreach (char character in value)
            {
                // Whitespace is tested before the control-character check, so a tab becomes a
                // space rather than '_'.
                if (char.IsWhiteSpace(character))
                {
                    if (!previousWasSpace) builder.Append(' ');
                    previousWasSpace = true;
                    continue;
                }

                previousWasSpace = false;
                builder.Append(System.Linq.Enumerable.Contains(InvalidFileNameChars, character)
                    || character == '"' || char.IsControl(character) ? '_' : character);
            }

            var stem = builder.ToString().Trim(' ', '.');
            // Spaces or dots exposed by the cut at MaxStemLength are trimmed again, so a long stem
            // can end up shorter than 100.
            if (stem.Length > MaxStemLength)
                stem = stem.Substring(0, MaxStemLength).TrimEnd(' ', '.');
            return stem.Length == 0 ? fallback : stem;
        }

        public static string AttachmentContentDisposition(string fileName)
        {
            // Characters outside printable ASCII, plus quote and backslash, become '_' for the
            // plain filename parameter; filename* is added only when that replacement changed
            // something.
            string ascii = new string(System.Linq.Enumerable.ToArray(
                System.Linq.Enumerable.Select(fileName, c =>
                c >= ' ' && c < 127 && c != '"' && c != '\\' ? c : '_')));
            string header = "attachment;filename=\"" + ascii + "\"";
            return ascii == fileName ? header : header + ";filename*=UTF-8''" + EncodeRfc5987(fileName);
        }

        private static string EncodeRfc5987(string value)
        {
            var result = new StringBuilder();
            // Each UTF-8 byte is kept if it is an attr-char and otherwise written as uppercase
            // %XX, so "é" becomes "%C3%A9" and a space "%20"; bytes of 0x80 and above never match
            // the ranges and are always escaped.
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char character = (char)b;
                bool unreserved = (character >= 'a' && character <= 'z')
                    || (character >= 'A' && character <= 'Z')
                    || (character >= '0' && character <= '9')
                    || "!#$&+-.^_`|~".IndexOf(character) >= 0;
                if (unreserved) result.Append(character);
                else result.Append('%').Append(b.ToString("X2"));
            }
            return result.ToString();
        }
    }
}
