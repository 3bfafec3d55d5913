/*
 * Three plain enumerations whose members take implicit values from zero in declaration order, so
 * inserting or reordering members changes the stored numbers.
 */
namespace Dravobex.Ocr.Imaging.Recognition
{
    public enum PageElementTypeEnum
    {
        PET_Text,
        PET_Table,
        PET_Picture,
        PET_Barcode
    };

    /* ParagraphAlignmentEnum */
    public enum ParagraphAlignmentEnum
    {
        PA_Left,
        PA_Center,
        PA_Right,
        PA_Justify
    };

    /* FieldMarkingTypeEnum */
    public enum FieldMarkingTypeEnum
    {
        FMT_SimpleText,
        FMT_UnderlinedText,
        FMT_TextInFrame,
        FMT_GrayBoxes,
        FMT_CharBoxSeries,
        FMT_SimpleComb,
        FMT_CombInFrame,
        FMT_PartitionedFrame
    };
}
