namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The classic document list's Modify menu; Append and Replace open the UserMenuModifyAppendType and UserMenuModifyReplaceType submenus. As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuModifyType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        Edit = 2,
        EditNew = 3,
        EditPlus = 4,
        Properties = 5,
        CheckOut = 6,
        UndoCheckOut = 7,
        Append = 8,
        Replace = 9,
        Summary = 10,
        Undelete = 11
    }
}
