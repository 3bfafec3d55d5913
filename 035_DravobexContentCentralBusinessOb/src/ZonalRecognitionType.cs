namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// What a recognition zone reads: text by OCR, a barcode (of the zone's CustomBarcodeType),
    /// or, for ReadColor, it makes the page be recognised in colour. Stored by name in
    /// DocTypeFieldRecognitionZone.RecognitionType.
    /// </summary>
    public enum ZonalRecognitionType
    {
        Ocr,
        Barcode,
        ReadColor
    }
}
