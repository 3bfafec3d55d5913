using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// The shared error-code table: the fixed text a client is shown for a code, so that no
    /// exception detail reaches it.
    /// </summary>
    public static class ErrorCodes
    {
        public const string ApiConnectionServiceUserReadOnly = "API_CONNECTION_SERVICE_USER_READ_ONLY";

        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            { ApiConnectionServiceUserReadOnly, "This account belongs to an API connection and cannot be edited." },
            { "CHECKOUT_NO_PERMISSION", "You do not have permission to check out this document." },
            { "CHECKOUT_ON_APPROVAL_PROCESS", "The document is in an approval process and cannot be checked out." },
            { "DOCUMENT_CHECKED_OUT", "The document is checked out" },
            { "DOWNLOAD_ERROR", "The document could not be downloaded." },
            { "GET_DOCUMENT_INFO_APPEND_REPLACE_FAIL", "The document information for appending or replacing could not be loaded." },
            { "INCOMPATIBLE_FILE_TYPE", "The file type is not compatible with the document." },
            { "INTERNAL_ERROR", "An internal error occurred." },
            { "INVALID_DOCUMENT_ID", "The document id is not valid." },
            { "LOOKUP_ERROR", "The lookup values could not be loaded." },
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
