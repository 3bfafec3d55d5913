namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The classic document list's View menu. As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuViewType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        View = 2
    }
}
