namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// The export results action box; the presenter reads everything it needs from the form data.
    /// </summary>
    public interface ExportResultsView_I : WebUI.Base.IUserControlViewBase
    {
    }
}
