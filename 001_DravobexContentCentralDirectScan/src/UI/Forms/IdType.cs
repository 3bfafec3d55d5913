/*
 * Distinguishes document identifiers from user identifiers; Document is the zero default.
 */
namespace Dravobex.ContentCentral.DirectScanAgent.UI.Forms
{
    public enum IdType
    {
        Document = 0,
        User = 1
    }
}
