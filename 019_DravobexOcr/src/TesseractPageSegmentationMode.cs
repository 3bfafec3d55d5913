namespace Dravobex.Ocr
{
    /// <summary>
    /// Tesseract page segmentation mode mirroring Tesseract's PSM values.
    /// </summary>
    public enum TesseractPageSegmentationMode
    {
        //     0    Orientation and script detection (OSD) only.
        OsdOnly = 0,

        //     1    Automatic page segmentation with OSD.
        AutoOsd = 1,

        //     2    Automatic page segmentation, but no OSD, or OCR.
        AutoOnly = 2,

        //     3    Fully automatic page segmentation, but no OSD.
        Auto = 3,

        //     4    Assume a single column of text of variable sizes.
        SingleColumn = 4,

        //     5    Assume a single uniform block of vertically aligned text.
        SingleBlockVertText = 5,

        //     6    Assume a single uniform block of text.
        SingleBlock = 6,

        //     7    Treat the image as a single text line.
        SingleLine = 7,

        //     8    Treat the image as a single word.
        SingleWord = 8,

        //     9    Treat the image as a single word in a circle.
        CircleWord = 9,

        //    10    Treat the image as a single character.
        SingleChar = 10,

        //    11    Sparse text. Find as much text as possible in no particular
        //    order.
        SparseText = 11,

        //    12    Sparse text with OSD.
        SparseTextOsd = 12,

        //    13    Raw line. treat the image as a single text line, bypassing
        //    hacks that are Tesseract-specific.
        RawLine = 13
    }
}
