/*
 * Edits a list of Active Directory domain records shown in a list box, copying the selected record
 * into the settings fields and writing field edits back into that list item. ShowControl loads
 * every stored record into the list. The add and delete buttons change only the list, and deleted
 * records wait in a separate collection. ApplyClicked saves the pending deletions and then all
 * list items inside one database transaction scope. Two flags stop the list-to-fields and
 * fields-to-list updates from setting each other off. The test button builds a temporary record
 * from the fields and binds to the directory with it.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public class ActiveDirectory : UserControl, IContentUserControl
    {
        #region Data Members

        /// <summary>
        /// Records removed from the list wait here and are not written until ApplyClicked marks
        /// them deleted and saves them, so a removal takes effect only on Apply.
        /// </summary>
        private ActiveDirectoryDomainCollection _itemsToDelete = new ActiveDirectoryDomainCollection();

        /// <summary>
        /// Set while UpdateListItemFromUi removes and reinserts the selected item. This keeps the
        /// selection events that step raises from reloading the fields in the middle of an edit.
        /// </summary>
        private bool _inUpdateListItemFromUi;
        /// <summary>
        /// Set while SetActiveDirectorySettingsInUi fills the fields. This keeps their change
        /// events from writing half-loaded values back into the list item.
        /// </summary>
        private bool _inSetActiveDirectorySettingsInUi;
        private IContainer components;
        private Label label4;
        private ListBox uxDomainList;
        private Label label2;
        private GroupBox groupBox1;
        private TextBox uxActiveDirectoryUserName;
        private Label label1;
        private TextBox uxActiveDirectoryPassword;
        private Label label8;
        private Panel uxSpacer;
        private Button uxTestActiveDirectoryLogin;
        private Label label6;
        private Label label7;
        private TextBox uxFqdn;
        private CheckBox uxEnableActiveDirectory;
        private Label label3;
        private Label label5;
        private Button uxAddDomain;
        private Button uxDeleteDomain;
        private Panel uxDomainSettingsPanel;
        #endregion

        #region Constructor

        public ActiveDirectory()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The setter ignores indexes past the last item; for example, 3 with 3 items leaves the
        /// selection as it is. It passes -1 and any value up to Count - 1 to the list box.
        /// </summary>
        private int _selectedIndex
        {
            get
            {
                return uxDomainList.SelectedIndex;
            }

            set
            {
                if (value <= uxDomainList.Items.Count - 1)
                {
                    uxDomainList.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Null when nothing is selected or the item is not an ActiveDirectoryDomain. The setter
        /// replaces the list item only when there is a selection and the value is not null.
        /// </summary>
        private ActiveDirectoryDomain _selectedAdd
        {
            get
            {
                ActiveDirectoryDomain add = null;

                if (_selectedIndex > -1)
                {
                    add = uxDomainList.Items[_selectedIndex] as ActiveDirectoryDomain;
                }

                return add;
            }

            set
            {
                if (_selectedIndex >= 0 && value != null)
                {
                    uxDomainList.Items[_selectedIndex] = value;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void uxDomainList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_inUpdateListItemFromUi)
            {
                return;
            }

            // With no selection, a blank domain clears the fields and the panel is disabled, so
            // edits have no item to target.
            if (_selectedIndex == -1)
            {
                ActiveDirectoryDomain add = new ActiveDirectoryDomain();

                SetActiveDirectorySettingsInUi(add);

                uxDomainSettingsPanel.Enabled = false;
            }
            else
            {
                uxDomainSettingsPanel.Enabled = true;

                SetActiveDirectorySettingsInUi(_selectedAdd);
            }
        }

        /// <summary>
        /// Selecting the new item raises SelectedIndexChanged, which fills the fields and enables
        /// the panel before focus moves to the address box.
        /// </summary>
        private void uxAddDomain_Click(object sender, EventArgs e)
        {
            ActiveDirectoryDomain add = new ActiveDirectoryDomain();

            add.AddNew();

            add.Enabled = true;
            add.Fqdn = LocalizedResources.SR_ActiveDirectory_uxAddDomainClick_Mydomain;

            uxDomainList.Items.Add(add);

            uxDomainList.SelectedItem = add;

            uxFqdn.Focus();
        }

        private void uxDeleteDomain_Click(object sender, EventArgs e)
        {
            if (_selectedIndex == -1)
            {
                return;
            }

            int index;

            // Only records that already have an Id are checked. The query loads at most one user
            // that refers to this domain, and if one is found the delete is refused with a
            // warning.
            if (_selectedAdd.Id.HasValue)
            {
                Guid addId = _selectedAdd.Id.Value;

                UserQuery q = new User().Query;

                q.Where(q.ActiveDirectoryDomainId.Equal(addId));

                q.es.Top = 1;

                if (q.Load())
                {
                    string displayString = LocalizedResources.SR_ActiveDirectory_uxDeleteDomainClick_DeleteUsers;

                    MessageBox.Show(this, displayString, LocalizedResources.SR_Warning);

                    return;
                }
            }

            // The index is captured before RemoveAt because removing the item changes the
            // selection.
            index = _selectedIndex;

            _itemsToDelete.AttachEntity(_selectedAdd);

            uxDomainList.Items.RemoveAt(index);

            // Selects the item that moved into the removed slot, or the one before it when the
            // last item was removed. For example, removing index 2 of 3 selects index 1, and
            // removing the only item gives -1, which disables the panel.
            uxDomainList.SelectedIndex = (uxDomainList.Items.Count > index ? index : index - 1);
        }

        /// <summary>
        /// This handler and the next three push field edits into the selected item, except while
        /// the fields are being filled from an item.
        /// </summary>
        private void uxActiveDirectoryUserName_TextChanged(object sender, EventArgs e)
        {
            if (_inSetActiveDirectorySettingsInUi)
            {
                return;
            }

            UpdateListItemFromUi();
        }

        private void uxFqdn_TextChanged(object sender, EventArgs e)
        {
            if (_inSetActiveDirectorySettingsInUi)
            {
                return;
            }

            UpdateListItemFromUi();
        }

        private void uxActiveDirectoryPassword_TextChanged(object sender, EventArgs e)
        {
            if (_inSetActiveDirectorySettingsInUi)
            {
                return;
            }

            UpdateListItemFromUi();
        }

        private void uxEnableActiveDirectory_CheckedChanged(object sender, EventArgs e)
        {
            if (_inSetActiveDirectorySettingsInUi)
            {
                return;
            }

            UpdateListItemFromUi();
        }

        /// <summary>
        /// The test uses a new domain built from the current fields, not the list item, so unsaved
        /// edits are what get tested. Reading NativeObject forces the DirectoryEntry to bind, and
        /// any bind error lands in the catch.
        /// </summary>
        private void uxTestActiveDirectoryLogin_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                ActiveDirectoryDomain add = new ActiveDirectoryDomain();

                GetActiveDirectorySettingsFromUi(add);

                using (DirectoryEntry de = add.GetRootEntry(true))
                {
                    object nativeObject = de.NativeObject;
                }

                MessageBox.Show
                (
                    this,
                    LocalizedResources.SR_TestSucceeded,
                    LocalizedResources.SR_Success,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
            }
            catch (Exception ex)
            {
                // Every failure is shown as a warning with the exception message added below the
                // localized text.
                string displayString = LocalizedResources.SR_ActiveDirectory_uxTestActiveDirectoryLoginClick_Failed
                                     + Environment.NewLine + Environment.NewLine
                                     + ex.Message;

                MessageBox.Show(this, displayString, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ActiveDirectory_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints this control but not its child controls after scrolling.
            this.Invalidate(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// All four text values are trimmed, including the password.
        /// </summary>
        private void GetActiveDirectorySettingsFromUi(ActiveDirectoryDomain add)
        {
            add.Enabled = uxEnableActiveDirectory.Checked;
            add.Fqdn = uxFqdn.Text.Trim();
            add.FqdnUsername = uxActiveDirectoryUserName.Text.Trim();
            add.FqdnPassword = uxActiveDirectoryPassword.Text.Trim();
        }

        private void SetActiveDirectorySettingsInUi(ActiveDirectoryDomain add)
        {
            if (add == null)
            {
                return;
            }

            _inSetActiveDirectorySettingsInUi = true;

            // A null Enabled value shows as unchecked.
            uxEnableActiveDirectory.Checked = add.Enabled.GetValueOrDefault();
            uxFqdn.Text = add.Fqdn;
            uxActiveDirectoryUserName.Text = add.FqdnUsername;
            uxActiveDirectoryPassword.Text = add.FqdnPassword;

            _inSetActiveDirectorySettingsInUi = false;
        }

        /// <summary>
        /// The item is removed and reinserted at the same index so the list box redraws its display
        /// text after an address edit. The flag keeps the selection changes this causes from
        /// reloading the fields, and the same index is selected again afterwards.
        /// </summary>
        private void UpdateListItemFromUi()
        {
            if (_selectedIndex == -1)
            {
                return;
            }

            _inUpdateListItemFromUi = true;

            int index = _selectedIndex;
            ActiveDirectoryDomain add = _selectedAdd;

            uxDomainList.Items.RemoveAt(index);

            GetActiveDirectorySettingsFromUi(add);

            uxDomainList.Items.Insert(index, add);
            uxDomainList.SelectedIndex = index;

            _inUpdateListItemFromUi = false;
        }

        #endregion

        #region IContentUserControl Members

        public string BannerText
        {
            get
            {
                return LocalizedResources.SR_ActiveDirectory_BannerText_ActiveDirectory;
            }
        }

        public bool ShowApply
        {
            get
            {
                return true;
            }
        }

        public bool ReloadDataOnShow
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without loading anything when the schema check fails. The display member
        /// is the address column, so each item shows its address. The while loop depends on each
        /// DetachEntity call removing the first entry from the collection.
        /// </summary>
        public bool ShowControl()
        {
            if (!Program.TestSqlSchema())
            {
                return false;
            }

            uxDomainList.DisplayMember = ActiveDirectoryDomain.ColumnNames.Fqdn;

            ActiveDirectoryDomainCollection coll = new ActiveDirectoryDomainCollection();

            coll.LoadAll();

            while (coll.Count > 0)
            {
                uxDomainList.Items.Add(coll.DetachEntity(coll[0]));
            }

            // The panel starts disabled. Selecting index 0 then enables it through
            // SelectedIndexChanged, and with an empty list it stays disabled.
            uxDomainSettingsPanel.Enabled = false;

            if (uxDomainList.Items.Count > 0)
            {
                uxDomainList.SelectedIndex = 0;
            }

            return true;
        }

        /// <summary>
        /// Deletions are saved before the list items, both inside one transaction scope. Complete
        /// is called only after both saves succeed. On any exception the full exception text is
        /// shown and false is returned.
        /// </summary>
        public bool ApplyClicked()
        {
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                try
                {
                    _itemsToDelete.MarkAllAsDeleted();

                    _itemsToDelete.Save();

                    ActiveDirectoryDomainCollection coll = new ActiveDirectoryDomainCollection();

                    // Every list item is attached to a fresh collection, so new, edited and
                    // unchanged records all go through the one Save.
                    foreach (ActiveDirectoryDomain add in uxDomainList.Items)
                    {
                        coll.AttachEntity(add);
                    }

                    coll.Save();

                    scope.Complete();

                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.ToString());

                    return false;
                }
            }
        }

        /// <summary>
        /// Nothing is reverted here; edits remain in the list.
        /// </summary>
        public void CancelClicked()
        {
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveDirectory));
            this.label4 = new System.Windows.Forms.Label();
            this.uxDomainList = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxActiveDirectoryUserName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxActiveDirectoryPassword = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.uxSpacer = new System.Windows.Forms.Panel();
            this.uxTestActiveDirectoryLogin = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.uxFqdn = new System.Windows.Forms.TextBox();
            this.uxEnableActiveDirectory = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.uxAddDomain = new System.Windows.Forms.Button();
            this.uxDeleteDomain = new System.Windows.Forms.Button();
            this.uxDomainSettingsPanel = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.uxDomainSettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxDomainList
            // 
            this.uxDomainList.FormattingEnabled = true;
            resources.ApplyResources(this.uxDomainList, "uxDomainList");
            this.uxDomainList.Name = "uxDomainList";
            this.uxDomainList.SelectedIndexChanged += new System.EventHandler(this.uxDomainList_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uxActiveDirectoryUserName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.uxActiveDirectoryPassword);
            this.groupBox1.Controls.Add(this.label8);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxActiveDirectoryUserName
            // 
            resources.ApplyResources(this.uxActiveDirectoryUserName, "uxActiveDirectoryUserName");
            this.uxActiveDirectoryUserName.Name = "uxActiveDirectoryUserName";
            this.uxActiveDirectoryUserName.TextChanged += new System.EventHandler(this.uxActiveDirectoryUserName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxActiveDirectoryPassword
            // 
            resources.ApplyResources(this.uxActiveDirectoryPassword, "uxActiveDirectoryPassword");
            this.uxActiveDirectoryPassword.Name = "uxActiveDirectoryPassword";
            this.uxActiveDirectoryPassword.TextChanged += new System.EventHandler(this.uxActiveDirectoryPassword_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // uxSpacer
            // 
            resources.ApplyResources(this.uxSpacer, "uxSpacer");
            this.uxSpacer.Name = "uxSpacer";
            // 
            // uxTestActiveDirectoryLogin
            // 
            resources.ApplyResources(this.uxTestActiveDirectoryLogin, "uxTestActiveDirectoryLogin");
            this.uxTestActiveDirectoryLogin.Name = "uxTestActiveDirectoryLogin";
            this.uxTestActiveDirectoryLogin.UseVisualStyleBackColor = true;
            this.uxTestActiveDirectoryLogin.Click += new System.EventHandler(this.uxTestActiveDirectoryLogin_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxFqdn
            // 
            resources.ApplyResources(this.uxFqdn, "uxFqdn");
            this.uxFqdn.Name = "uxFqdn";
            this.uxFqdn.TextChanged += new System.EventHandler(this.uxFqdn_TextChanged);
            // 
            // uxEnableActiveDirectory
            // 
            resources.ApplyResources(this.uxEnableActiveDirectory, "uxEnableActiveDirectory");
            this.uxEnableActiveDirectory.Name = "uxEnableActiveDirectory";
            this.uxEnableActiveDirectory.UseVisualStyleBackColor = true;
            this.uxEnableActiveDirectory.CheckedChanged += new System.EventHandler(this.uxEnableActiveDirectory_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Name = "label5";
            // 
            // uxAddDomain
            // 
            resources.ApplyResources(this.uxAddDomain, "uxAddDomain");
            this.uxAddDomain.Name = "uxAddDomain";
            this.uxAddDomain.UseVisualStyleBackColor = true;
            this.uxAddDomain.Click += new System.EventHandler(this.uxAddDomain_Click);
            // 
            // uxDeleteDomain
            // 
            resources.ApplyResources(this.uxDeleteDomain, "uxDeleteDomain");
            this.uxDeleteDomain.Name = "uxDeleteDomain";
            this.uxDeleteDomain.UseVisualStyleBackColor = true;
            this.uxDeleteDomain.Click += new System.EventHandler(this.uxDeleteDomain_Click);
            // 
            // uxDomainSettingsPanel
            // 
            this.uxDomainSettingsPanel.Controls.Add(this.label7);
            this.uxDomainSettingsPanel.Controls.Add(this.label3);
            this.uxDomainSettingsPanel.Controls.Add(this.uxEnableActiveDirectory);
            this.uxDomainSettingsPanel.Controls.Add(this.uxFqdn);
            this.uxDomainSettingsPanel.Controls.Add(this.label6);
            this.uxDomainSettingsPanel.Controls.Add(this.uxTestActiveDirectoryLogin);
            this.uxDomainSettingsPanel.Controls.Add(this.label2);
            this.uxDomainSettingsPanel.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.uxDomainSettingsPanel, "uxDomainSettingsPanel");
            this.uxDomainSettingsPanel.Name = "uxDomainSettingsPanel";
            // 
            // ActiveDirectory
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxDomainSettingsPanel);
            this.Controls.Add(this.uxDeleteDomain);
            this.Controls.Add(this.uxAddDomain);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.uxDomainList);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxSpacer);
            this.Name = "ActiveDirectory";
            this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ActiveDirectory_Scroll);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.uxDomainSettingsPanel.ResumeLayout(false);
            this.uxDomainSettingsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
