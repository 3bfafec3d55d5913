// Stand-in for GdPicture.NET 14: the enumerations its callers name (statuses, formats, reader types and modes).
namespace GdPicture14
{
    /// <summary>Outcome of the last call; read back through GetStat().</summary>
    public enum GdPictureStatus
    {
        OK = 0,
        GenericError = 1,
        InvalidParameter = 2,
        OutOfMemory = 3,
        ObjectBusy = 4,
        InsufficientBuffer = 5,
        NotImplemented = 6,
        Win32Error = 7,
        WrongState = 8,
        Aborted = 9,
        FileNotFound = 10,
        ValueOverflow = 11,
        AccessDenied = 12,
        UnknownImageFormat = 13,
        FontFamilyNotFound = 14,
        FontStyleNotFound = 15,
        NotTrueTypeFont = 16,
        UnsupportedGdiplusVersion = 17,
        GdiplusNotInitialized = 18,
        PropertyNotFound = 19,
        PropertyNotSupported = 20,
        ProfileNotFound = 21,
        InvalidLicense = 22,
        UnsupportedImageFormat = 23,
        UnsupportedPixelFormat = 24,
        NotIndexedPixelFormat = 25,
        CanNotCreateFile = 26,
        InvalidBarCode = 27,
        InvalidPDFHandle = 28,
        PdfDocumentMustBeUnencrypted = 29,
        PdfErrorAddingImage = 30,
        EncryptionSchemeNotSupported = 31,
        JBIG2PluginNotLoaded = 32,
        TemplateNotFound = 33,
        OCRDictionaryNotFound = 34,
        OCRTesseractDllRequired = 35,
        OCRUnhandledException = 36,
        Barcode1DReaderPluginNotLoaded = 37,
        Barcode1DReaderUnknownError = 38,
        BarcodeDataMatrixReaderPluginNotLoaded = 39,
        BarcodeDataMatrixReaderUnknownError = 40,
        BarcodeBarcodeLengthMustBe12 = 41,
        BarcodeBarcodeLengthMustBe2 = 42,
        BarcodeBarcodeLengthMustBe5 = 43,
        BarcodeBarcodeLengthMustBe5or6or9or11 = 44,
        BarcodeBarcodeLengthMustBe8or12 = 45,
        BarcodeBarcodeMustBinaryChar = 46,
        BarcodeCanNotDetermineStart = 47,
        BarcodeCouldNotInsertStart = 48,
        BarcodeIllegalUPCA = 49,
        BarcodeInvalidData = 50,
        BarcodeInvalidDestinationSize = 51,
        BarcodeInvalidLength = 52,
        BarcodeInvalidManufacturerCode = 53,
        BarcodeInvalidStart = 54,
        BarcodeInvalidStop = 55,
        BarcodeLengthMustBe11or12 = 56,
        BarcodeLengthMustBe12or13 = 57,
        BarcodeLengthMustBe13or14 = 58,
        BarcodeLengthMustBe7or8 = 59,
        BarcodeLengthMustBeMultipleOf2 = 60,
        BarcodeMustStartWith49 = 61,
        BarcodeMustStartWith978orBadLength = 62,
        BarcodeNoEncodingValueFound = 63,
        BarcodeNoStartInCurrentCodeSet = 64,
        BarcodeNotNumeric = 65,
        BarcodeUnknownStartType = 66,
        InternetConnectError = 67,
        InternetFtpGetFileError = 68,
        InternetFtpWriteFileError = 69,
        InternetHttpInvalidFileLength = 70,
        InternetHttpOpenRequestError = 71,
        InternetHttpQueryError = 72,
        InternetHttpSendRequestError = 73,
        InternetHttpTransferError = 74,
        InternetOpenError = 75,
        TwainError = 76,
        BadTwainState = 77,
        TwainInvalidTransferMode = 78,
        TwainTransferCanceled = 79,
        TwainTransferError = 80,
        WrongGdTwainVersion = 81,
        WIAGenericError = 82,    }

    public enum DocumentFormat
    {
        DocumentFormatUNKNOWN = 0,
        DocumentFormatBMP = 1,
        DocumentFormatJPEG = 2,
        DocumentFormatPNG = 3,
        DocumentFormatTIFF = 4,
        DocumentFormatGIF = 5,
    }

    /// <summary>TIFF compressions, by their TIFF tag numbers.</summary>
    public enum TiffCompression
    {
        TiffCompressionNONE = 1,
        TiffCompressionCCITT4 = 4,
    }

    public enum GifCompression
    {
        GifCompressionDefault = 0,
    }

    public enum BitonalReduction
    {
        NearestColor = 0,
        Burkes = 1,
    }

    /// <summary>What a page's colours amount to, as ColorDetection reports it.</summary>
    public enum GdPictureOutputIntent
    {
        Bitonal = 0,
        // Two-tone as well: callers test for either name.
        Monochrome = Bitonal,
        Grayscale = 2,
        Color = 3,
    }

    public enum OCRLanguage
    {
        LanguageOSD = 0,
    }

    /// <summary>1D symbologies, one bit each: a scan for a type looks for that type only, None looks for all.</summary>
    public enum Barcode1DReaderType
    {
        Barcode1DReaderNone = 0,
        Barcode1DReaderIndustrial2of5 = 0x1,
        Barcode1DReaderInverted2of5 = 0x2,
        Barcode1DReaderInterleaved2of5 = 0x4,
        Barcode1DReaderIata2of5 = 0x8,
        Barcode1DReaderMatrix2of5 = 0x10,
        Barcode1DReaderCode39 = 0x20,
        Barcode1DReaderCodabar = 0x40,
        Barcode1DReaderBcdMatrix = 0x80,
        Barcode1DReaderDataLogic2of5 = 0x100,
        Barcode1DReaderCode128 = 0x200,
        Barcode1DReaderCode93 = 0x400,
        Barcode1DReaderEAN13 = 0x800,
        Barcode1DReaderUPCA = 0x1000,
        Barcode1DReaderEAN8 = 0x2000,
        Barcode1DReaderUPCE = 0x4000,
        Barcode1DReaderADD5 = 0x8000,
        Barcode1DReaderADD2 = 0x10000,

        // The short names some callers use for the same types.
        None = Barcode1DReaderNone,
        Standard2of5 = Barcode1DReaderIndustrial2of5,
        Inverted2of5 = Barcode1DReaderInverted2of5,
        Interleaved2of5 = Barcode1DReaderInterleaved2of5,
        Iata2of5 = Barcode1DReaderIata2of5,
        Matrix2of5 = Barcode1DReaderMatrix2of5,
        Code39 = Barcode1DReaderCode39,
        Codabar = Barcode1DReaderCodabar,
        BcdMatrix = Barcode1DReaderBcdMatrix,
        DataLogic2of5 = Barcode1DReaderDataLogic2of5,
        Code128 = Barcode1DReaderCode128,
        Code93 = Barcode1DReaderCode93,
        Ean13 = Barcode1DReaderEAN13,
        UPCA = Barcode1DReaderUPCA,
        Ean8 = Barcode1DReaderEAN8,
        UPCE = Barcode1DReaderUPCE,
        Add5 = Barcode1DReaderADD5,
        Add2 = Barcode1DReaderADD2,
    }

    public enum Barcode1DReaderScanMode
    {
        BestSpeed = 0,
        BestQuality = 1,
    }

    public enum BarcodeQRReaderScanMode
    {
        BestSpeed = 0,
        BestQuality = 1,
    }

    public enum BarcodeDataMatrixReaderScanMode
    {
        BestSpeed = 0,
        BestQuality = 1,
    }

    public enum BarcodePDF417ReaderScanMode
    {
        BestSpeed = 0,
        BestQuality = 1,
    }

    public enum BarcodeAztecReaderScanMode
    {
        BestSpeed = 0,
        BestQuality = 1,
    }

    public enum PatchCodeType
    {
        PatchCodeTypeUnknown = 0,
    }

    /// <summary>Symbologies the 1D writer draws.</summary>
    public enum Barcode1DWriterType
    {
        Code128 = 0,
    }

    /// <summary>How the 1D writer fits the bars into its area: Both stretches them over the whole width.</summary>
    public enum BarcodeAlign
    {
        Both = 0,
    }
}
