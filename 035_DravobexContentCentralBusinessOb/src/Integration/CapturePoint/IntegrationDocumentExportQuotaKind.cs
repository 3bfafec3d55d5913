namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Which document-export limit was reached: storage frees up as pending exports finish,
    /// history (retained export identities) does not.
    /// </summary>
    public enum IntegrationDocumentExportQuotaKind
    {
        StorageQuota,
        HistoryQuota
    }
}
