using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.CheckedOut
{
    /// <summary>
    /// Names a checked-out document where lists show it.
    /// </summary>
    public static class CheckedOutHelper
    {
        /// <summary>
        /// The file name of the document's current version.
        /// </summary>
        public static string GetDocumentCheckedOutName(DocumentVersionFile currentVersionFile)
        {
            return currentVersionFile.BaseName;
        }
    }
}
