// Stand-in for IronOcr: the settings of one IronTesseract, applied to the Tesseract engine on each Read.
using System.Collections.Generic;

namespace IronOcr
{
    /// <summary>Tesseract's page segmentation modes, by their Tesseract numbers.</summary>
    public enum TesseractPageSegmentationMode
    {
        OsdOnly = 0,
        AutoOsd = 1,
        AutoOnly = 2,
        Auto = 3,
        SingleColumn = 4,
        SingleBlockVertText = 5,
        SingleBlock = 6,
        SingleLine = 7,
        SingleWord = 8,
        CircleWord = 9,
        SingleChar = 10,
        SparseText = 11,
        SparseTextOsd = 12,
        RawLine = 13,
    }

    public class TesseractConfiguration
    {
        public bool RenderHocr { get; set; }

        public bool RenderSearchablePdf { get; set; }

        public bool ReadBarCodes { get; set; }

        /// <summary>Accepted for the callers' sake; this stand-in has no table model, so nothing more is read.</summary>
        public bool ReadDataTables { get; set; }

        public string WhiteListCharacters { get; set; }

        public string BlackListCharacters { get; set; }

        public TesseractPageSegmentationMode PageSegmentationMode { get; set; } = TesseractPageSegmentationMode.Auto;

        public Dictionary<string, object> TesseractVariables { get; set; } = new Dictionary<string, object>();
    }
}
