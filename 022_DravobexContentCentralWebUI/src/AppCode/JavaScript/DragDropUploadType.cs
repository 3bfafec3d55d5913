namespace Dravobex.ContentCentral.WebUI.AppCode.JavaScript
{
    /// <summary>
    /// Simple or full drag-and-drop upload behaviour.
    /// </summary>
    public enum DragDropUploadType
    {
        Simple,
        Full,
    }
}
