// Stand-in for Microsoft.Office.Core.RibbonControlSize (office.dll): the size of a ribbon control.
namespace Microsoft.Office.Core
{
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}
