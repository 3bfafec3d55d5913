namespace Dravobex.ContentCentral.WebUI.AppCode.JavaScript
{
    /// <summary>
    /// Simple or full drag-and-drop upload behaviour, or a single upload button on a web page.
    /// </summary>
    public enum DragDropUploadType
    {
        Simple,
        Full,
        WebPageButton,
    }
}
