/*
 * Serializable OCR engine settings that travel inside requests to the worker process and convert
 * to the IronOcr configuration type by an explicit cast. Clone copies every setting into a new
 * instance with its own variables dictionary.
 */
using System;
using System.Collections.Generic;
using Dravobex.Ocr.Imaging.Recognition;

namespace Dravobex.Ocr;

/// <summary>
/// Leaving a property null or empty string (or false where appropriate) means that it should not be overridden
/// when this instance is applied to overriding values.
/// </summary>
[Serializable]
public class TesseractConfiguration
{
    public bool RenderHocr;

    public bool RenderSearchablePdf;

    public bool ReadBarCodes;

    public bool ReadDataTables;

    public string WhiteListCharacters { get; set; }

    public string BlackListCharacters { get; set; }

    /// <summary>
    /// Defaults to AutoOsd. The cast to IronOcr's enum goes by numeric value, so the two enums must
    /// keep matching member values.
    /// </summary>
    public TesseractPageSegmentationMode PageSegmentationMode = TesseractPageSegmentationMode.AutoOsd;

    public Dictionary<string, object> TesseractVariables = new Dictionary<string, object>();

    public static explicit operator IronOcr.TesseractConfiguration(TesseractConfiguration b)
    {
        // The conversion assigns the same TesseractVariables dictionary instance rather than a
        // copy of it.
        return new IronOcr.TesseractConfiguration
        {
            RenderHocr = b.RenderHocr,
            RenderSearchablePdf = b.RenderSearchablePdf,
            PageSegmentationMode = (IronOcr.TesseractPageSegmentationMode)b.PageSegmentationMode,
            ReadBarCodes = b.ReadBarCodes,
            ReadDataTables = b.ReadDataTables,
            TesseractVariables = b.TesseractVariables,
            WhiteListCharacters = b.WhiteListCharacters,
            BlackListCharacters = b.BlackListCharacters
        };
    }

    /// <summary>
    /// Builds a new dictionary from TesseractVariables, so adding or removing keys on the clone
    /// leaves the source untouched. The stored values themselves are shared.
    /// </summary>
    public TesseractConfiguration Clone()
    {
        return new TesseractConfiguration
        {
            RenderSearchablePdf = RenderSearchablePdf,
            RenderHocr = RenderHocr,
            PageSegmentationMode = PageSegmentationMode,
            ReadBarCodes = ReadBarCodes,
            ReadDataTables = ReadDataTables,
            TesseractVariables = new Dictionary<string, object>(TesseractVariables),
            WhiteListCharacters = WhiteListCharacters,
            BlackListCharacters = BlackListCharacters
        };
    }
}
