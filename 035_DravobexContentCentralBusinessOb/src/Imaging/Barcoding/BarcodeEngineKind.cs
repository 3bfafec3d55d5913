namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding {
    /// <summary>
    /// Which engine reads barcodes: the GdPicture reader (Legacy) or BarVision, which falls back
    /// to GdPicture when it finds nothing. Stored by name in the OCR settings.
    /// </summary>
    public enum BarcodeEngineKind {
        Legacy,
        BarVision
    }
}
