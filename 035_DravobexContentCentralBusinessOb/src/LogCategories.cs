namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Names of the log categories that LogHelper entries are written under.
    /// </summary>
    public static class LogCategories
    {
        public const string Workflow = "Workflow";
    }
}
