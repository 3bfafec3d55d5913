// Stand-in for IronOcr: installation settings (where tessdata is looked for, file logging) and the licence key.
using System;
using System.IO;

namespace IronOcr
{
    public static class Installation
    {
        [Flags]
        public enum LoggingModes
        {
            None = 0,
            File = 1,
        }

        /// <summary>Folder searched first for tessdata/eng.traineddata.</summary>
        public static string InstallationPath { get; set; }

        public static string LogFilePath { get; set; }

        public static LoggingModes LoggingMode { get; set; }

        private static readonly object LogLock = new object();

        internal static void Log(string message)
        {
            if ((LoggingMode & LoggingModes.File) == 0 || string.IsNullOrEmpty(LogFilePath))
            {
                return;
            }

            lock (LogLock)
            {
                File.AppendAllText(LogFilePath, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
        }

        /// <summary>
        /// tessdata beside the installation path, else TESSDATA_PREFIX, else Debian's tesseract-ocr data folder.
        /// </summary>
        internal static string FindTessdata(string language)
        {
            var candidates = new[]
            {
                string.IsNullOrEmpty(InstallationPath) ? null : Path.Combine(InstallationPath, "tessdata"),
                Environment.GetEnvironmentVariable("TESSDATA_PREFIX"),
                "/usr/share/tesseract-ocr/5/tessdata",
                "/usr/share/tesseract-ocr/4.00/tessdata",
            };
            foreach (var dir in candidates)
            {
                if (!string.IsNullOrEmpty(dir) && File.Exists(Path.Combine(dir, language + ".traineddata")))
                {
                    return dir;
                }
            }

            throw new FileNotFoundException("No tessdata folder holds " + language + ".traineddata (install tesseract-ocr-" + language + ").");
        }
    }

    /// <summary>
    /// The licence key a host sets. This stand-in knows no valid key: the value is kept and nothing treats it as a licence.
    /// </summary>
    public static class License
    {
        public static string LicenseKey { get; set; }
    }
}
