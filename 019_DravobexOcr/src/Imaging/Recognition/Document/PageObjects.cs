/*
 * Defines the block hierarchy built from recognition results: a located block with a bounding
 * rectangle and page section, a text block that classifies its own text on construction, and
 * concrete barcode and paragraph-line blocks. The text block's constructor runs the classification
 * once. It decides whether the text looks like data and whether it is numeric, currency or a date,
 * then stores the outcome in settable properties. Page sections are found by testing the block's
 * rectangle against a caller-supplied list of named regions and merging the flags of every region
 * it touches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Dravobex.Ocr.ExtensionMethods;

namespace Dravobex.Ocr.Imaging.Recognition.Document;

[Serializable]
public abstract class BlockInformation : PageBlockObject
{
    LocationOnPage _locationOnPage;
    Rect _boundRectangle;

    public BlockInformation(Guid id, PolyBlockType blockType, Rect[] rectangles, Rect boundingRectangle)
        : base(id, rectangles, blockType)
    {
        this.BoundingRectangle = boundingRectangle;
    }

    /// <summary>
    /// Starts from an all-clear location and ORs in the key of each section whose rectangle
    /// intersects the given one; for example, touching the left-top and middle-top sections gives H
    /// = Left | Middle, V = Top. An empty list or no intersection leaves both axes zero, which
    /// matches no named flag.
    /// </summary>
    private protected static LocationOnPage DeterminePageSection(KeyValuePair<LocationOnPage, Rect>[] pageSectionList, Rect rectangle)
    {
        LocationOnPage result = new LocationOnPage();

        foreach (var foo in pageSectionList)
        {
            if (rectangle.IntersectsWith_CORRECT(foo.Value))
            {
                result |= foo.Key;
            }
        }

        return result;
    }

    public LocationOnPage LocationOnPage
    {
        get
        {
            return _locationOnPage;
        }
        set
        {
            _locationOnPage = value;
        }
    }

    public Rect BoundingRectangle
    {
        get
        {
            return _boundRectangle;
        }
        set
        {
            _boundRectangle = value;
        }
    }

    /// <summary>
    /// Only the five text kinds are accepted here. The base constructor writes the field directly,
    /// so this check applies to assignments after construction, not to the type passed in.
    /// </summary>
    public override PolyBlockType BlockType
    {
        get
        {
            return base.BlockType;
        }
        set
        {
            switch (value)
            {
                case PolyBlockType.FlowingText:
                case PolyBlockType.HeadingText:
                case PolyBlockType.PullOutText:
                case PolyBlockType.VerticalText:
                case PolyBlockType.CaptionText:
                    base.BlockType = value;
                    break;
                default:
                    throw new ArgumentException("Value must be either bar code or text.");
            }
        }
    }
}

[Serializable]
public abstract class BlockWithTextInformation : BlockInformation
{
    float _confidenceScoringPercentage;
    string _text;
    bool _probablyContainsData;
    IndexFieldTypeType _dataType;
    int? _decimalPlaces;
    string _dateFormat;

    //Continue parsing numeric values to enforce correspondence to regional setting.
    const NumberStyles _isNumberNumberStyles = NumberStyles.Currency;

    public float ConfidenceScoringPercentage
    {
        get
        {
            return _confidenceScoringPercentage;
        }
        set
        {
            _confidenceScoringPercentage = value;
        }
    }

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
        }
    }

    public bool ProbablyContainsData
    {
        get
        {
            return _probablyContainsData;
        }
        set
        {
            _probablyContainsData = value;
        }
    }

    public IndexFieldTypeType DataType
    {
        get
        {
            return _dataType;
        }
        set
        {
            _dataType = value;
        }
    }

    public int? DecimalPlaces
    {
        get
        {
            return _decimalPlaces;
        }
        set
        {
            _decimalPlaces = value;
        }
    }

    public string DateFormat
    {
        get
        {
            return _dateFormat;
        }
        set
        {
            _dateFormat = value;
        }
    }

    /// <summary>
    /// Classification happens once, here; later changes to Text do not recompute
    /// ProbablyContainsData, DataType, DecimalPlaces or DateFormat.
    /// </summary>
    public BlockWithTextInformation(Guid id, PolyBlockType blockType, Rect[] rectangles, Rect boundingRectangle, string text)
        : base(id, blockType, rectangles, boundingRectangle)
    {
        this.Text = text;
        this.ProbablyContainsData = BlockWithTextInformation.DoesTextProbablyContainData(text, out var dataType, out var decimalPlaces, out var dateFormat);
        this.DataType = dataType;
        this.DecimalPlaces = decimalPlaces;
        this.DateFormat = dateFormat;
    }

    static bool DoesTextProbablyContainData(string text, out IndexFieldTypeType dataType, out int? decimalPlaces, out string dateFormat)
    {
        // Empty text, or text whose last non-whitespace character is a colon, is treated as a
        // label rather than a value.
        if (String.IsNullOrEmpty(text) || text.TrimEnd().EndsWith(":", StringComparison.CurrentCulture))
        {
            dataType = IndexFieldTypeType.Text;
            decimalPlaces = null;
            dateFormat = null;
            return false;
        }
        else
        {
            // The first pass accepts currency symbols as well as signs, parentheses, a decimal
            // point and thousands separators, all under the current culture.
            NumberStyles numberStyles = (NumberStyles.Currency);
            IFormatProvider provider = NumberFormatInfo.CurrentInfo;
            decimal decimalValue;
            if (Decimal.TryParse(text, numberStyles, provider, out decimalValue))
            {
                decimalPlaces = GetDecimalPlaces(decimalValue);
                dateFormat = null;
                // The second pass uses the same set minus the currency symbol, so text that parses
                // only in the first pass carries a symbol; in en-US "1,234.50" becomes Numeric and
                // "$1,234.50" becomes Currency, both with two decimal places.
                numberStyles =
                    NumberStyles.AllowLeadingWhite |
                    NumberStyles.AllowTrailingWhite |
                    NumberStyles.AllowLeadingSign |
                    NumberStyles.AllowTrailingSign |
                    NumberStyles.AllowParentheses |
                    NumberStyles.AllowDecimalPoint |
                    NumberStyles.AllowThousands;
                decimal result;
                if (Decimal.TryParse(text, numberStyles, provider, out result))
                {
                    dataType = IndexFieldTypeType.Numeric;
                }
                else
                {
                    dataType = IndexFieldTypeType.Currency;
                }
                return true;
            }
            else
            {
                dataType = IndexFieldTypeType.Text;
                decimalPlaces = null;
                dateFormat = null;
                // Not a number: each whitespace-separated token goes to the configured date
                // parser, and the first accepted token decides Date and its format; Split() with
                // no arguments also yields empty tokens between repeated spaces.
                foreach (var item in text.Split())
                {
                    DateTime parseDate;
                    string dateFormatLocal;
                    if (Configuration.DateFormatParser(item, out parseDate, out dateFormatLocal))
                    {
                        dataType = IndexFieldTypeType.Date;
                        dateFormat = dateFormatLocal;
                        return true;
                    }
                }
            }
            // Reached when no token parses as a date; the outputs stay Text, with null decimal
            // places and a null format.
            return false;
        }
    }

    /// <summary>
    /// Counts the digits after the current culture's decimal separator in the decimal's string
    /// form. Decimal keeps its scale, so 12.50 gives 2 by default, while removeTrailingZeros
    /// formats it as 12.5 and gives 1. No separator, as for 42, gives 0.
    /// </summary>
    static int GetDecimalPlaces(decimal number, bool removeTrailingZeros = false)
    {
        var formatString = removeTrailingZeros ? "0.#############################" : null; // this forces scientific notation to never be used
        string[] s = number.ToString(formatString).Split(new string[] { NumberFormatInfo.CurrentInfo.NumberDecimalSeparator }, StringSplitOptions.None);
        switch (s.Length)
        {
            case 1:
                return 0;
            default:
                return s[1].Length;
        }
    }
}

[Serializable]
public class BarcodeBlockInformation : BlockWithTextInformation
{
    BarcodeTypeAgnosticType _barcodeType;

    /// <summary>
    /// Private, so FromRectangle is the only way to build one; the block type is fixed to
    /// FlowingText, which the text-only rule accepts.
    /// </summary>
    BarcodeBlockInformation(Guid id, Rect[] rectangles, Rect boundingRectangle, string text)
        : base(id, PolyBlockType.FlowingText, rectangles, boundingRectangle, text)
    {

    }

    /// <summary>
    /// Uses the single rectangle as both the covered area and the bounding box and assigns a fresh
    /// Guid. The object initializer then sets section and barcode type, after the base constructor
    /// has already classified the decoded text.
    /// </summary>
    public static BarcodeBlockInformation FromRectangle(Rect rectangle, string text, KeyValuePair<LocationOnPage, Rect>[] pageSectionList, BarcodeTypeAgnosticType barcodeType)
    {
        return new BarcodeBlockInformation(Guid.NewGuid(), new Rect[] { rectangle }, rectangle, text)
        {
            LocationOnPage = BarcodeBlockInformation.DeterminePageSection(pageSectionList, rectangle),
            BarcodeType = barcodeType,
        };
    }

    public BarcodeTypeAgnosticType BarcodeType
    {
        get
        {
            return _barcodeType;
        }
        set
        {
            _barcodeType = value;
        }
    }
}

[Serializable]
public class ParagraphLineInformation : BlockWithTextInformation
{
    int _fontSize;
    bool _isBold;
    bool _isItalic;
    bool _hasBackgroundColor;
    bool _isInverted;
    ParagraphAlignmentEnum _alignment;
    bool _isLeftmostInParagraphLine;
    bool _isInFirstRowOrColumnOfTable;
    bool _isAllCaps;

    /// <summary>
    /// Builds a single-rectangle FlowingText block. Only IsAllCaps is computed here; the other
    /// formatting properties start as false, zero or the first enum value until they are set.
    /// </summary>
    internal ParagraphLineInformation(Guid id, Rect rectangle, string text)
        : base(id, PolyBlockType.FlowingText, new Rect[] { rectangle }, rectangle, text)
    {
        this._isAllCaps = IsTextAllCaps(text);
    }

    /// <summary>
    /// True only when the text has at least one letter and every letter is upper case; digits,
    /// punctuation and spaces are ignored, so "TOTAL: 42" is true while "123" and "Total" are
    /// false. Letters without case count as not upper.
    /// </summary>
    static bool IsTextAllCaps(string text /* not trimmed */)
    {
        bool hasLetter = false;
        foreach (var it in text)
        {
            if (Char.IsLetter(it))
            {
                hasLetter = true;
                if (!Char.IsUpper(it))
                {
                    return false;
                }
            }
        }
        return hasLetter;
    }

    public int FontSize
    {
        get
        {
            return _fontSize;
        }
        set
        {
            _fontSize = value;
        }
    }

    public bool IsBold
    {
        get
        {
            return _isBold;
        }
        set
        {
            _isBold = value;
        }
    }

    public bool IsItalic
    {
        get
        {
            return _isItalic;
        }
        set
        {
            _isItalic = value;
        }
    }

    public bool HasBackgroundColor
    {
        get
        {
            return _hasBackgroundColor;
        }
        set
        {
            _hasBackgroundColor = value;
        }
    }

    public bool IsInverted
    {
        get
        {
            return _isInverted;
        }
        set
        {
            _isInverted = value;
        }
    }

    public ParagraphAlignmentEnum Alignment
    {
        get
        {
            return _alignment;
        }
        set
        {
            _alignment = value;
        }
    }

    public bool IsLeftmostInParagraphLine
    {
        get
        {
            return _isLeftmostInParagraphLine;
        }
        set
        {
            _isLeftmostInParagraphLine = value;
        }
    }

    public bool IsInFirstRowOrColumnOfTable
    {
        get
        {
            return _isInFirstRowOrColumnOfTable;
        }
        set
        {
            _isInFirstRowOrColumnOfTable = value;
        }
    }

    public bool IsAllCaps
    {
        get
        {
            return _isAllCaps;
        }
        set
        {
            _isAllCaps = value;
        }
    }
}
