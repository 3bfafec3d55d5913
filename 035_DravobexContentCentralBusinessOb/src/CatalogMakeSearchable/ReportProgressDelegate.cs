namespace Dravobex.ContentCentral.BusinessObjects.CatalogMakeSearchable {

    /// <summary>
    /// Any progress handler must match this signature to receive ProgressInfo updates.
    /// </summary>
    public delegate void ReportProgressDelegate(ProgressInfo progressInfo);

}
