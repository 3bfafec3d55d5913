/*
 * Data kinds a text block can be classified as; numbering from one leaves zero as no named member.
 */
namespace Dravobex.Ocr.Imaging.Recognition
{
    public enum IndexFieldTypeType
    {
        Text = 1,
        Numeric = 2,
        Currency = 3,
        Date = 4,
        Bool = 5
    }
}
