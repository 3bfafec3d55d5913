/*
 * Performs once-per-process setup: reads an optional appsettings.json overlaid by environment
 * variables, turns on file logging when the OCR section asks for it, then calls IronOcrUtil.Init.
 * It also exposes folder paths derived from the executing assembly's location.
 */
using System.IO;

using Dravobex.Ocr.Imaging.Recognition;

using IronOcr;

using Microsoft.Extensions.Configuration;

namespace Dravobex.Ocr
{
    internal static class Session
    {
        private static IConfigurationRoot _configuration;
        private static object _isInitializedLockObj = new object();
        private static bool _isInitialized = false;

        public static readonly string InstanceWorkingFolderPath = (new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;

        // Workaround until multiple instances are handled at the GdPictureConversionFactory level
        public static readonly string GdPictureOcrWorkingFolderPath = Path.Combine(InstanceWorkingFolderPath, "GDP", "OCR");

        /// <summary>
        /// The flag is checked before and inside the lock and set before any setup runs, so only
        /// the first caller builds the configuration.
        /// </summary>
        internal static void Initialize()
        {
            if (_isInitialized) return;
            lock (_isInitializedLockObj)
            {
                if (_isInitialized) return;
                _isInitialized = true;
            }

            // Base path is the current directory, which may differ from InstanceWorkingFolderPath;
            // environment variables come last, so one such as OCR__EnableLogging overrides the
            // JSON value.
            _configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", true, true)
                .AddEnvironmentVariables()
                .Build();

            var configuration = _configuration.GetSection("OCR");

            // Missing or false skips this; File is OR-ed in, so modes already set stay on.
            if (configuration.GetValue<bool?>("EnableLogging") == true)
            {
                var logFilePath = configuration.GetValue<string>("LogFilePath");
                if (!string.IsNullOrEmpty(logFilePath))
                {
                    Installation.LogFilePath = logFilePath;
                    Installation.LoggingMode |= Installation.LoggingModes.File;
                }
            }

            IronOcrUtil.Init();
        }
    }
}
