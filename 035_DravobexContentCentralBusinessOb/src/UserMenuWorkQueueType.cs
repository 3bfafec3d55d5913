namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The classic document list's Work Queue menu. As in the other user menu enums, the
    /// first two members mark custom menu items and submenus; menu items are stored by member name.
    /// </summary>
    public enum UserMenuWorkQueueType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,
        Assign = 2,
        Enqueue = 3,
        Dequeue = 4
    }
}
