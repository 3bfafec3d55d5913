using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// The shared error-code table: the fixed text a client is shown for a code, so that no
    /// exception detail reaches it.
    /// </summary>
    public static class ErrorCodes
    {
        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            { "COPY_ERROR", "The document could not be copied." },
            { "MOVE_ERROR", "The document could not be moved." },
            { "MOVE_IO_ERROR", "The document's file could not be moved. Check that it is not in use and try again." }
        };

        /// <summary>
        /// The standard text of the code; a code without one gets a general message.
        /// </summary>
        public static string GenericMessageFor(string code)
        {
            string message;
            return code != null && Messages.TryGetValue(code, out message)
                ? message
                : "The operation could not be completed.";
        }
    }
}
