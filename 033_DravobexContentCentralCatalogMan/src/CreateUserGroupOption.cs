using System;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Whether the batch creates a user, a group or both per catalog. User and Group are separate
    /// bits: test them with a mask, e.g. (option &amp; User) == User.
    /// </summary>
    [Flags]
    internal enum CreateUserGroupOption
    {
        None = 0,
        User = 1,
        Group = 2,
        UserAndGroup = User | Group
    }
}
