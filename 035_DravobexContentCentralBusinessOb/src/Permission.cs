/*
 * Property attribute carrying a display name set by its constructor, plus settable IsMaster flag
 * and the DocTypePermission.PermissionType the property maps to.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class Permission : Attribute
    {
        public string DisplayName
        {
            get;
            set;
        }

        public bool IsMaster
        {
            get;
            set;
        }

        public DocTypePermission.PermissionType PermissionTypeMap
        {
            get;
            set;
        }

        public Permission(string displayName)
        {
            this.DisplayName = displayName;
        }
    }
}
