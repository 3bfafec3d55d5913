/*
 * Explicit values run from zero to fifteen. BlockInformation accepts only FlowingText,
 * HeadingText, PullOutText, VerticalText and CaptionText, and Count equals the number of members
 * before it.
 */
namespace Dravobex.Ocr.Imaging.Recognition
{
    public enum PolyBlockType
    {
        Unknown = 0,
        FlowingText = 1,
        HeadingText = 2,
        PullOutText = 3,
        Equation = 4,
        InlineEquation = 5,
        Table = 6,
        VerticalText = 7,
        CaptionText = 8,
        FlowingImage = 9,
        HeadingImage = 10,
        PullOutImage = 11,
        HorizontalLine = 12,
        VerticalLine = 13,
        Noise = 14,
        Count = 15
    }
}
