using System;
using System.Diagnostics;
using System.Globalization;

namespace Dravobex.Ocr
{
    /// <summary>
    /// Host-settable callbacks used by the library and its worker. Both start with a working default.
    /// </summary>
    public static class Configuration
    {
        /// <summary>Receives exceptions that are handled but worth recording. Defaults to the trace log.</summary>
        public static ExceptionLoggerDelegate ExceptionLogger = ex => Trace.TraceError(ex.ToString());

        /// <summary>Tells whether a word is a date, and in which format. Defaults to the current culture's date patterns.</summary>
        public static DateFormatParserDelegate DateFormatParser = ParseDateWithCurrentCulture;

        private static bool ParseDateWithCurrentCulture(string text, out DateTime parsedDate, out string dateFormat)
        {
            foreach (string pattern in CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns('d'))
            {
                if (DateTime.TryParseExact(text, pattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedDate))
                {
                    dateFormat = pattern;
                    return true;
                }
            }

            parsedDate = default(DateTime);
            dateFormat = null;
            return false;
        }
    }
}
