namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The classic document list's PDF streaming menu (the pages of a streamed PDF). As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuPdfStreamingType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        Previous5 = 2,
        PreviousPage = 3,
        NextPage = 4,
        Next5 = 5,
        Range = 6,
        Original = 7
    }
}
