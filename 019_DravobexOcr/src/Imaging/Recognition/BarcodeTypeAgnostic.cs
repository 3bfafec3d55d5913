/*
 * Converts barcode symbology values between BarcodeTypeAgnosticType, IronOCR's
 * OcrResult.BarcodeEncoding and GdPicture's Barcode1DReaderType, so readings from either engine
 * can be stored and reported in one form. BarcodeTypeAgnosticType has more members than
 * BarcodeEncoding, so ToIronOcr is many-to-one and FromIronOcr picks one representative for each
 * encoding. GdPicture readings enter through FromGdPicture and leave through ToIronOcr. Values a
 * method has no case for fall back to BT_UnknownType or NoBarcode rather than throwing.
 */
using GdPicture14;

using IronOcr;

namespace Dravobex.Ocr.Imaging.Recognition
{
    /// <summary>
    /// GdPictureHandledTypes is combined with bitwise OR, so membership is tested with a bit mask;
    /// its thirteen members are exactly the values FromGdPicture can return apart from
    /// BT_UnknownType, with BT_Check_Codabar standing for Codabar rather than BT_Codabar.
    /// </summary>
    internal class BarcodeTypeAgnostic
    {
        /// <summary>
        /// This is the list of all barcodes GdPicture honours
        /// </summary>
        /// <remarks>
        /// This is untested: BT_Check_Code39, BT_Check_Interleaved25, BT_Check_Codabar, BT_Patch
        /// </remarks>
        public const BarcodeTypeAgnosticType GdPictureHandledTypes =
            BarcodeTypeAgnosticType.BT_Code39 |
            BarcodeTypeAgnosticType.BT_Interleaved25 |
            BarcodeTypeAgnosticType.BT_EAN13 |
            BarcodeTypeAgnosticType.BT_Code128 |
            BarcodeTypeAgnosticType.BT_EAN8 |
            BarcodeTypeAgnosticType.BT_Check_Codabar |
            BarcodeTypeAgnosticType.BT_UPCA |
            BarcodeTypeAgnosticType.BT_UPCE |
            BarcodeTypeAgnosticType.BT_Industrial25 |
            BarcodeTypeAgnosticType.BT_IATA25 |
            BarcodeTypeAgnosticType.BT_Matrix25 |
            BarcodeTypeAgnosticType.BT_Code93 |
            BarcodeTypeAgnosticType.BT_Inverted25;

        /// <summary>
        /// Starts from NoBarcode, so a null argument, and any value with no case below such as
        /// BT_Inverted25, comes back as NoBarcode.
        /// </summary>
        public static OcrResult.BarcodeEncoding ToIronOcr(BarcodeTypeAgnosticType? agnosticValue)
        {
            var ret = OcrResult.BarcodeEncoding.NoBarcode;

            if (agnosticValue != null)
            {
                switch (agnosticValue)
                {
                    // Autodetect and UnknownType name no concrete symbology, so they map to
                    // NoBarcode just like null.
                    case BarcodeTypeAgnosticType.BT_Autodetect:
                        ret = OcrResult.BarcodeEncoding.NoBarcode;
                        break;

                    case BarcodeTypeAgnosticType.BT_UnknownType:
                        ret = OcrResult.BarcodeEncoding.NoBarcode;
                        break;

                    case BarcodeTypeAgnosticType.BT_Code39:
                        ret = OcrResult.BarcodeEncoding.Code39;
                        break;
                    // Check-digit and no-asterisk variants collapse onto their base encoding:
                    // BT_Check_Code39, BT_Code39_without_Asterisk and BT_Code39 all become Code39,
                    // so the variant is lost.
                    case BarcodeTypeAgnosticType.BT_Check_Code39:
                        ret = OcrResult.BarcodeEncoding.Code39;
                        break;

                    case BarcodeTypeAgnosticType.BT_Interleaved25:
                        ret = OcrResult.BarcodeEncoding.Interleaved2of5;
                        break;
                    case BarcodeTypeAgnosticType.BT_Check_Interleaved25:
                        ret = OcrResult.BarcodeEncoding.Interleaved2of5;
                        break;

                    case BarcodeTypeAgnosticType.BT_EAN13:
                        ret = OcrResult.BarcodeEncoding.EAN13;
                        break;
                    case BarcodeTypeAgnosticType.BT_Code128:
                        ret = OcrResult.BarcodeEncoding.Code128;
                        break;
                    case BarcodeTypeAgnosticType.BT_EAN8:
                        ret = OcrResult.BarcodeEncoding.EAN8;
                        break;

                    case BarcodeTypeAgnosticType.BT_PDF417:
                        ret = OcrResult.BarcodeEncoding.PDF417;
                        break;

                    // Both Codabar values give Codabar, and FromIronOcr sends Codabar back to
                    // BT_Codabar, so a BT_Check_Codabar from FromGdPicture does not survive a
                    // round trip.
                    case BarcodeTypeAgnosticType.BT_Codabar:
                        ret = OcrResult.BarcodeEncoding.Codabar;
                        break;
                    case BarcodeTypeAgnosticType.BT_Check_Codabar:
                        ret = OcrResult.BarcodeEncoding.Codabar;
                        break;

                    case BarcodeTypeAgnosticType.BT_UPCA:
                        ret = OcrResult.BarcodeEncoding.UPCA;
                        break;
                    case BarcodeTypeAgnosticType.BT_UPCE:
                        ret = OcrResult.BarcodeEncoding.UPCE;
                        break;

                    // These 2-of-5 variants share Interleaved2of5; e.g. BT_IATA25 becomes
                    // Interleaved2of5, which FromIronOcr turns into BT_Interleaved25, not
                    // BT_IATA25.
                    case BarcodeTypeAgnosticType.BT_Industrial25:
                    case BarcodeTypeAgnosticType.BT_IATA25:
                    case BarcodeTypeAgnosticType.BT_Matrix25:
                        ret = OcrResult.BarcodeEncoding.Interleaved2of5;
                        break;

                    case BarcodeTypeAgnosticType.BT_Code93:
                        ret = OcrResult.BarcodeEncoding.Code93;
                        break;
                    case BarcodeTypeAgnosticType.BT_PostNet:
                        ret = OcrResult.BarcodeEncoding.PostNet;
                        break;

                    // UCC128 becomes Code128, and the reverse conversion gives BT_Code128.
                    case BarcodeTypeAgnosticType.BT_UCC128:
                        ret = OcrResult.BarcodeEncoding.Code128;
                        break;

                    // Patch codes have no IronOCR encoding, so they are reported as no barcode.
                    case BarcodeTypeAgnosticType.BT_Patch:
                        ret = OcrResult.BarcodeEncoding.NoBarcode;
                        break;

                    case BarcodeTypeAgnosticType.BT_Code39_without_Asterisk:
                        ret = OcrResult.BarcodeEncoding.Code39;
                        break;

                    // The 2D types map one-to-one and come back unchanged through FromIronOcr.
                    case BarcodeTypeAgnosticType.BT_Aztec:
                        ret = OcrResult.BarcodeEncoding.Aztec;
                        break;

                    case BarcodeTypeAgnosticType.BT_DataMatrix:
                        ret = OcrResult.BarcodeEncoding.DataMatrix;
                        break;

                    case BarcodeTypeAgnosticType.BT_QRCode:
                        ret = OcrResult.BarcodeEncoding.QRCode;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Each encoding listed here maps to a value that ToIronOcr turns back into the same
        /// encoding, so encoding to agnostic to encoding is lossless for these cases; encodings
        /// with no case keep BT_UnknownType.
        /// </summary>
        public static BarcodeTypeAgnosticType FromIronOcr(OcrResult.BarcodeEncoding value)
        {
            var ret = BarcodeTypeAgnosticType.BT_UnknownType;

            switch (value)
            {
                // BT_UnknownType maps back to NoBarcode in ToIronOcr, closing the round trip.
                case OcrResult.BarcodeEncoding.NoBarcode:
                    // Nothing to record
                    ret = BarcodeTypeAgnosticType.BT_UnknownType;
                    break;

                case OcrResult.BarcodeEncoding.Code39:
                    ret = BarcodeTypeAgnosticType.BT_Code39;
                    break;

                // Always BT_Interleaved25, even if the reading started as Industrial, IATA or
                // Matrix 2-of-5.
                case OcrResult.BarcodeEncoding.Interleaved2of5:
                    ret = BarcodeTypeAgnosticType.BT_Interleaved25;
                    break;

                case OcrResult.BarcodeEncoding.EAN13:
                    ret = BarcodeTypeAgnosticType.BT_EAN13;
                    break;

                case OcrResult.BarcodeEncoding.Code128:
                    ret = BarcodeTypeAgnosticType.BT_Code128;
                    break;

                case OcrResult.BarcodeEncoding.EAN8:
                    ret = BarcodeTypeAgnosticType.BT_EAN8;
                    break;

                case OcrResult.BarcodeEncoding.PDF417:
                    ret = BarcodeTypeAgnosticType.BT_PDF417;
                    break;

                // Gives BT_Codabar, while FromGdPicture yields BT_Check_Codabar for the same
                // symbology.
                case OcrResult.BarcodeEncoding.Codabar:
                    ret = BarcodeTypeAgnosticType.BT_Codabar;
                    break;

                case OcrResult.BarcodeEncoding.UPCA:
                    ret = BarcodeTypeAgnosticType.BT_UPCA;
                    break;

                case OcrResult.BarcodeEncoding.UPCE:
                    ret = BarcodeTypeAgnosticType.BT_UPCE;
                    break;

                case OcrResult.BarcodeEncoding.Code93:
                    ret = BarcodeTypeAgnosticType.BT_Code93;
                    break;

                case OcrResult.BarcodeEncoding.PostNet:
                    ret = BarcodeTypeAgnosticType.BT_PostNet;
                    break;

                case OcrResult.BarcodeEncoding.Aztec:
                    ret = BarcodeTypeAgnosticType.BT_Aztec;
                    break;

                case OcrResult.BarcodeEncoding.DataMatrix:
                    ret = BarcodeTypeAgnosticType.BT_DataMatrix;
                    break;

                case OcrResult.BarcodeEncoding.QRCode:
                    ret = BarcodeTypeAgnosticType.BT_QRCode;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Null and reader types with no case give BT_UnknownType, which ToIronOcr turns into
        /// NoBarcode.
        /// </summary>
        public static BarcodeTypeAgnosticType FromGdPicture(Barcode1DReaderType? value)
        {
            var ret = BarcodeTypeAgnosticType.BT_UnknownType;

            if (value != null)
            {
                switch (value)
                {
                    // Every result below is a member of GdPictureHandledTypes.
                    case Barcode1DReaderType.Barcode1DReaderIndustrial2of5:
                        ret = BarcodeTypeAgnosticType.BT_Industrial25;
                        break;

                    // ToIronOcr has no case for BT_Inverted25, so a barcode read this way ends up
                    // as NoBarcode there.
                    case Barcode1DReaderType.Barcode1DReaderInverted2of5:
                        ret = BarcodeTypeAgnosticType.BT_Inverted25;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderInterleaved2of5:
                        ret = BarcodeTypeAgnosticType.BT_Interleaved25;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderIata2of5:
                        ret = BarcodeTypeAgnosticType.BT_IATA25;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderMatrix2of5:
                        ret = BarcodeTypeAgnosticType.BT_Matrix25;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderCode39:
                        ret = BarcodeTypeAgnosticType.BT_Code39;
                        break;

                    // The Codabar reader maps to the check-digit variant; ToIronOcr still gives
                    // Codabar for it.
                    case Barcode1DReaderType.Barcode1DReaderCodabar:
                        ret = BarcodeTypeAgnosticType.BT_Check_Codabar;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderCode128:
                        ret = BarcodeTypeAgnosticType.BT_Code128;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderCode93:
                        ret = BarcodeTypeAgnosticType.BT_Code93;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderEAN13:
                        ret = BarcodeTypeAgnosticType.BT_EAN13;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderUPCA:
                        ret = BarcodeTypeAgnosticType.BT_UPCA;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderEAN8:
                        ret = BarcodeTypeAgnosticType.BT_EAN8;
                        break;

                    case Barcode1DReaderType.Barcode1DReaderUPCE:
                        ret = BarcodeTypeAgnosticType.BT_UPCE;
                        break;
                }
            }

            return ret;
        }
    }
}
