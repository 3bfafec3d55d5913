using System;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Chooses whether the batch also creates, per catalog, a user, a group or both, named after
    /// the catalog. The next two pages set them up and skip themselves when not chosen.
    /// </summary>
    internal partial class ucBatchNewCreateUserGroup : ucBatchNewBase
    {
        public ucBatchNewCreateUserGroup(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }

        internal override void Activated()
        {
            base.Activated();

            // Choosing a template resets the option, so the buttons always show the data.
            switch (data.CreateUserGroup)
            {
                case CreateUserGroupOption.User:
                    uxCreateUser.Checked = true;
                    break;
                case CreateUserGroupOption.Group:
                    uxCreateGroup.Checked = true;
                    break;
                case CreateUserGroupOption.UserAndGroup:
                    uxCreateUserAndGroup.Checked = true;
                    break;
                default:
                    uxCreateNone.Checked = true;
                    break;
            }
        }

        internal override bool CheckContinue()
        {
            if (uxCreateUser.Checked)
            {
                data.CreateUserGroup = CreateUserGroupOption.User;
            }
            else if (uxCreateGroup.Checked)
            {
                data.CreateUserGroup = CreateUserGroupOption.Group;
            }
            else if (uxCreateUserAndGroup.Checked)
            {
                data.CreateUserGroup = CreateUserGroupOption.UserAndGroup;
            }
            else
            {
                data.CreateUserGroup = CreateUserGroupOption.None;
            }
            return base.CheckContinue();
        }
    }
}
