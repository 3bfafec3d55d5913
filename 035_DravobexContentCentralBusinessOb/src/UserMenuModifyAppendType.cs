namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The Append submenu of the classic Modify menu. As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuModifyAppendType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        ElectronicUpload = 2,
        QCard = 3,
        DirectScan = 4
    }
}
