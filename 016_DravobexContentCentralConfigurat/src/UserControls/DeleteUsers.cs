using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.NetExt.Data;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using Dravobex.ContentCentral.ConfigurationManager.Properties;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public partial class DeleteUsers : UserControl, IContentUserControl
    {
        #region Constant Fields

        /// <summary>
        /// The column has no bound property, so its cells are always found by this name.
        /// </summary>
        private const String AdministratorColumnName = "Administrator";

        private const String IntegrationProtectionMessage = "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained.";

        #endregion

        #region Fields

        private SortableBindingList<User> _bl;
        private Int32 _allowedUsers;

        #endregion
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public DeleteUsers(Int32 numAllowedUsers, List<User> currentUsers)
		{
            // Required method for Designer support
            InitializeComponent();

            List<System.Guid> guids = new List<System.Guid>();
            foreach (User user in currentUsers)
            {
                if (user.Id.HasValue) guids.Add(user.Id.Value);
            }

            ISet<System.Guid> backingUserIds = new IntegrationClientManager()
                .GetBackingServiceUserIds(guids);

            // Service accounts backing an API connection are left out of the grid and of both
            // counts, so they can never be selected. Users without an Id cannot be checked and are
            // kept.
            List<User> filtered = new List<User>(currentUsers.Count);
            foreach (User user in currentUsers)
                if (!user.Id.HasValue || !backingUserIds.Contains(user.Id.Value))
                    filtered.Add(user);

            // Replace the numbers in message with values
            uxIntroLabel1.Text = String.Format(uxIntroLabel1.Text, numAllowedUsers, filtered.Count);
            // Number of users that must be deleted. For example, 12 listed users with 10 allowed
            // gives 2.
            uxIntroLabel2.Text = String.Format(uxIntroLabel2.Text, (filtered.Count - numAllowedUsers));

            // Create a sortable binding list for our data source
            _bl = new SortableBindingList<User>(filtered);

            // Save the allowed users number
            _allowedUsers = numAllowedUsers;
        }

		#endregion

		#region Event Handling Methods

        private void uxUsers_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Set the cell values where a property can't be just bound (i.e. needs custom property getter)
            foreach (DataGridViewRow r in uxUsers.Rows)
            {
                if (r.DataBoundItem is User user)
                {
                    // IsAdministrator is a method, so this column has no DataPropertyName and is
                    // filled here after each binding. ApplyClicked unboxes this cell as a Boolean
                    // for every row, so each row needs a value.
                    r.Cells[AdministratorColumnName].Value = user.IsAdministrator();
                }
            }
        }

        private void DeleteUsers_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints the control, without its child controls, whenever it scrolls.
            Invalidate(false);
        }
        #endregion

		#region IContentUserControl Members

        /// <summary>
        /// Gets the banner text for the user control
        /// </summary>
        public string BannerText
        {
            get { return LocalizedResources.SR_DeleteUsers_BannerText_DeleteUsers; }
        }

        /// <summary>
        /// Gets a value indicating if the apply button should be displayed for the
        /// user control
        /// </summary>
        public bool ShowApply
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating if data should be reloaded for the current control
        /// when it is shown again (after being hidden)
        /// </summary>
        public bool ReloadDataOnShow
        {
            get { return false; }
        }

        /// <summary>
        /// Displays the user control
        /// </summary>
        /// <returns>
        /// True if the control was displayed successfully, otherwise false
        /// </returns>
        public bool ShowControl()
        {
            // Test for valid SQL server settings before doing anything
            if (!Program.TestSqlSchema()) return false;

            // Make the header bold
            Font defaultFont = uxUsers.ColumnHeadersDefaultCellStyle.Font;
            uxUsers.ColumnHeadersDefaultCellStyle.Font = new Font(defaultFont.FontFamily,
                defaultFont.Size, FontStyle.Bold, defaultFont.Unit, defaultFont.GdiCharSet,
                defaultFont.GdiVerticalFont);

            // Set the data source and display its data
            uxUsers.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn { DataPropertyName = "DomainUserName" };
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_DeleteUsers_ShowControl_DomainUsername;
            uxUsers.Columns.Add(c);
            c = new DataGridViewTextBoxColumn { DataPropertyName = "LastName" };
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_DeleteUsers_ShowControl_LastName;
            uxUsers.Columns.Add(c);
            c = new DataGridViewTextBoxColumn { DataPropertyName = "FirstName" };
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_DeleteUsers_ShowControl_FirstName;
            uxUsers.Columns.Add(c);
            c = new DataGridViewTextBoxColumn { Name = AdministratorColumnName };
            c.HeaderText = LocalizedResources.SR_DeleteUsers_ShowControl_Administrator;
            uxUsers.Columns.Add(c);

            // Columns are added first with AutoGenerateColumns off, so only these four appear.
            // Binding then raises DataBindingComplete, which fills the administrator column.
            uxUsers.DataSource = _bl;

            return true;
        }

        /// <summary>
        /// Handles the Apply button being clicked and ensures all changes made are
        /// applied.  If the changes cannot be applied, the changes have failed and
        /// this returns false.
        /// </summary>
        /// <returns>True if the control was applied successfully, otherwise false</returns>
        public bool ApplyClicked()
        {
            String message = "";

            // Not enough users are selected, we want the user to go back
            // and select more delete accounts
            if (uxUsers.SelectedRows.Count < uxUsers.Rows.Count - _allowedUsers)
            {
                // Selecting more than the minimum is accepted. With 12 rows, 10 allowed and 1
                // selected, the message asks for 1 more.
                message = String.Format(LocalizedResources.SR_DeleteUsers_ApplyClicked_SelectCountUsers, 
                    uxUsers.Rows.Count - _allowedUsers - uxUsers.SelectedRows.Count);

                DialogResult res = MessageBox.Show(this, message, LocalizedResources.SR_DeleteUsers_ApplyClicked_SelectMoreUsers,
                    MessageBoxButtons.OK);

                return false;
            }

            // We have to be sure to leave an administrator in the system
            Boolean foundAdmin = false;

            // If the administrator user isn't in the selected rows then we're deleting them
            foreach (DataGridViewRow r in uxUsers.Rows)
                if (!r.Selected) if ((Boolean)r.Cells[AdministratorColumnName].Value) {
                        foundAdmin = true;
                        break;
                }                

            // Refused when every administrator is selected, and also when no listed user is an
            // administrator at all.
            if (!foundAdmin)
            { 
                message = LocalizedResources.SR_DeleteUsers_ApplyClicked_LeaveOneAdmin;
                DialogResult res = MessageBox.Show(this, message, LocalizedResources.SR_DeleteUsers_ApplyClicked_NoAdmin,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            // Confirm the user wants to apply the change
            message = LocalizedResources.SR_DeleteUsers_ApplyClicked_Confirm;
            DialogResult r2 = MessageBox.Show(this, message, 
                LocalizedResources.SR_DeleteUsers_ApplyClicked_ConfirmTitle, 
                MessageBoxButtons.OKCancel);

            // If canceled return
            if (r2 != DialogResult.OK) return false;

            // Only users with an Id can be reloaded by key, so selected rows without one are not
            // deleted.
            List<User> usersToDelete = new List<User>();
            List<System.Guid> idsToCheck = new List<System.Guid>();

            // Collect the selected users
            foreach (Object o in uxUsers.SelectedRows)
            {
                if (o is DataGridViewRow row)
                {
                    if (row.DataBoundItem is User user)
                    {
                        if (user.Id.HasValue)
                        {
                            usersToDelete.Add(user);
                            idsToCheck.Add(user.Id.Value);
                        }
                    }
                }
            }

            try
            {
                // The grid was filtered when the control was built. This repeats the check for the
                // selected ids at apply time. If any of them now backs an API connection, the
                // whole batch is refused before anything is deleted.
                if (idsToCheck.Count > 0)
                {
                    ISet<System.Guid> backing = new IntegrationClientManager()
                        .GetBackingServiceUserIds(idsToCheck);
                    if (backing.Count > 0)
                    {
                        throw new InvalidOperationException(IntegrationProtectionMessage);
                    }
                }

                // Complete is reached only after every selected user has been reloaded and
                // deleted. Any exception on the way skips it.
                using (DatabaseTransactionScope tScope = new DatabaseTransactionScope())
                {
                    foreach (User userInfo in usersToDelete)
                    {
                        User user = new User();

                        // Each user is reloaded by key rather than deleting the bound instance. A
                        // user removed since the list was loaded aborts the batch.
                        if (!user.LoadByPrimaryKey(userInfo.Id.Value))
                            throw new InvalidOperationException("A selected user no longer exists. Reload users and try again.");

                        user.MarkAsDeleted();
                        user.Save();
                    }

                    tScope.Complete();
                }

                return true;
            }
            catch (Exception ex)
            {
                // The protection exception is recognised by its exact message, so its text is
                // shown as is. Every other failure gets the generic message, and its own text is
                // not shown.
                string msg = String.Equals(ex.Message, IntegrationProtectionMessage, StringComparison.Ordinal)
                    ? IntegrationProtectionMessage
                    : LocalizedResources.SR_DeleteUsers_ApplyClicked_CouldNotDeleteUsers;
                MessageBox.Show(this, msg, LocalizedResources.SR_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }
        }

        /// <summary>
        /// Handles the Cancel button being clicked and ensures all changes made are
        /// not applied.
        /// </summary>
        public void CancelClicked()
        {
            // Not needed for this control
        }
        #endregion
    }
}
