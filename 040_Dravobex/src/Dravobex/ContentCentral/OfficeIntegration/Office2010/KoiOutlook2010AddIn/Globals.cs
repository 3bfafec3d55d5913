namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    /// <summary>
    /// The add-in object and the runtime's factory, set when the add-in is created, for the
    /// ribbons to reach.
    /// </summary>
    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Outlook.Factory Factory { get; set; }
    }
}
