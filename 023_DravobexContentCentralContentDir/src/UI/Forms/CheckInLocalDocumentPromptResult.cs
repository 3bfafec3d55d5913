namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    /// <summary>
    /// The user's choice for a changed local document: check it in, discard it (undo the check-out),
    /// or keep editing it.
    /// </summary>
    public enum CheckInLocalDocumentPromptResult
    {
        CheckIn,
        Delete,
        Keep
    }
}
