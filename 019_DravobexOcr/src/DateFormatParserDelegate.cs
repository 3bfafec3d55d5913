using System;

namespace Dravobex.Ocr
{
    /// <summary>
    /// Host-supplied callback used during extraction to detect whether a text block
    /// contains a date (and which date format).
    /// </summary>
    public delegate bool DateFormatParserDelegate(string text, out DateTime parsedDate, out string dateFormat);
}
