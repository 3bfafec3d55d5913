namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// A searched field and its canonical value, as written to the search audit log.
    /// </summary>
    public sealed class IntegrationDocumentSearchAuditValue
    {
        public string FieldName { get; set; }
        public string DisplayValue { get; set; }
    }
}
