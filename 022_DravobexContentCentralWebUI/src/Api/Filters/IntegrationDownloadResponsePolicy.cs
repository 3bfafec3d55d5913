using System.IO;
using System.Linq;
using System.Text;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// The file name a download of the integration API announces in its Content-Disposition.
    /// </summary>
    public static class IntegrationDownloadResponsePolicy
    {
        public const string FallbackFilename = "document.bin";

        private const int MaximumLength = 200;

        /// <summary>
        /// The stored name without any path, control characters, characters not allowed in file
        /// names, quotes or semicolons, cut to 200 characters (keeping the extension);
        /// FallbackFilename when nothing is left.
        /// </summary>
        public static string SafeFilename(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return FallbackFilename;
            }

            string name = filename.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);

            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                if (!char.IsControl(c) && !invalid.Contains(c) && c != '"' && c != ';')
                {
                    sb.Append(c);
                }
            }

            name = sb.ToString().Trim().Trim('.');
            if (name.Length > MaximumLength)
            {
                string extension = Path.GetExtension(name);
                if (extension.Length >= MaximumLength)
                {
                    extension = string.Empty;
                }
                name = name.Substring(0, MaximumLength - extension.Length) + extension;
            }

            return name.Length == 0 ? FallbackFilename : name;
        }
    }
}
