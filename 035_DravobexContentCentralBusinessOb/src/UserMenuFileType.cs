namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The classic document list's File menu. As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuFileType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        AddToClipboard = 2,
        AddToWorkQueue = 3,
        Approve = 4,
        RestartApproval = 5,
        Share = 6,
        Mail = 7,
        Fax = 8,
        Print = 9,
        Delete = 10,
        SplitPacket = 11,
        DriveFile = 12,
        ContentDirector = 13
    }
}
