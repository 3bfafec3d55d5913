namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding {
    /// <summary>
    /// How eagerly barcodes are read: Fast prefers the quick decode profile, Thorough the
    /// slower, more careful one. Stored by name in the OCR settings.
    /// </summary>
    public enum BarcodeReadingModeKind {
        Fast,
        Thorough
    }
}
