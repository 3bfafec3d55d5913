namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Error codes of the document viewer and append/replace endpoints; the client keys its
    /// messages by them.
    /// </summary>
    public static class MessageKeys
    {
        public const string DOC_VIEWER_ACCESS_DENIED = "DOC_VIEWER_ACCESS_DENIED";
        public const string DOCUMENT_IS_CHECKED_OUT = "DOCUMENT_IS_CHECKED_OUT";
        public const string CANNOT_REPLACE_INCOMPATIBLE_FILE = "CANNOT_REPLACE_INCOMPATIBLE_FILE";
    }
}
