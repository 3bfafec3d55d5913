/*
 * A WinForms user control for viewing, adding, renaming, repathing and deleting export data path
 * records, which are then saved in one database transaction. ShowControl loads every record into
 * the list box, and the name and path boxes edit whichever item is selected. Each edit is written
 * back by removing and reinserting that item so the list shows the new Name. Deleted items are
 * held until ApplyClicked, which saves the deletions, checks each remaining item and then saves
 * them all. Two flags stop the text-box handlers and the list-selection handler from triggering
 * each other.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;


namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public class ExportData : UserControl, IContentUserControl
    {
        /// <summary>
        /// Pairs a Guid identifier with a display name.
        /// </summary>
        private class ComboItem
        {
            private Guid _Id;
            private string _Name;

            public ComboItem(Guid id, string name)
            {
                this.Id = id;
                this.Name = name;
            }

            public Guid Id
            {
                get { return this._Id; }
                set { this._Id = value; }
            }

            public string Name
            {
                get { return this._Name; }
                set { this._Name = value; }
            }
        }

        #region User Control Methods

        //---------------------------------------------------------------------
        public ExportData()
        {
            InitializeComponent();
        }
        #endregion

        #region User Control Controls
        //---------------------------------------------------------------------
        private readonly ExportDataPathCollection _itemsToDelete = new ExportDataPathCollection();
        /// <summary>
        /// True while UpdateListItemFromUi removes and reinserts the selected item, so the
        /// selection changes this raises do not reload or disable the edit panel.
        /// </summary>
        bool _inUpdateListItemFromUi = false;
        /// <summary>
        /// True while SetExportDataSettingsInUi fills the text boxes, so their TextChanged handlers
        /// do not write those values back into the list item.
        /// </summary>
        bool _inSetExportDataSettingsInUi = false;
        private System.ComponentModel.IContainer components;
        private Label label4;
        private ListBox uxExportDataList;
        private Label label5;
        private TextBox uxName;
        private Label label3;
        private Label label7;
        private Label label1;
        private Button uxDocumentBrowse;
        private Panel uxExportDataSettingsPanel;
        private Button uxAddExportData;
        private Button uxDeleteExportData;
        protected TextBox uxPath;

        //---------------------------------------------------------------------
        private int _selectedIndex
        {
            get { return uxExportDataList.SelectedIndex; }
            set
            {
                // Indexes past the last item are ignored; -1 passes the check and clears the
                // selection.
                if (value <= uxExportDataList.Items.Count - 1)
                    uxExportDataList.SelectedIndex = value;
            }
        }

        //---------------------------------------------------------------------
        private ExportDataPath _selectedExportData
        {
            get
            {
                // Stays null when nothing is selected.
                ExportDataPath exportData = null;
                    
                if (_selectedIndex > -1)
                    exportData = uxExportDataList.Items[_selectedIndex] as ExportDataPath;

                return exportData;
            }
            set
            {
                // Does nothing when there is no selection or the value is null.
                if(_selectedIndex < 0 || value == null)
                    return;

                uxExportDataList.Items[_selectedIndex] = value;
            }
        }

        //---------------------------------------------------------------------
        private void uxExportDataList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the selection changes caused by the remove-and-reinsert in
            // UpdateListItemFromUi.
            if (_inUpdateListItemFromUi)
                return;

            // With no selection, a new blank record clears the text boxes and the panel is
            // disabled so nothing can be typed against no item.
            if (_selectedIndex == -1)
            {
                ExportDataPath blankExportData = new ExportDataPath();
                SetExportDataSettingsInUi(blankExportData);

                uxExportDataSettingsPanel.Enabled = false;

                return;
            }

            uxExportDataSettingsPanel.Enabled = true;
            SetExportDataSettingsInUi(_selectedExportData);
        }

        //---------------------------------------------------------------------
        private void uxDocumentBrowse_Click(object sender, EventArgs e)
        {
            // The dialog only picks a file name. The file need not exist, and an existing one is
            // accepted without an overwrite prompt.
            SaveFileDialog folderBrowse = new SaveFileDialog();
            folderBrowse.Reset();
            folderBrowse.Title = LocalizedResources.SR_ExportData_uxDocumentBrowseClick_SelectApplication;
            folderBrowse.FileName = uxPath.Text;
            folderBrowse.AddExtension = true;
            // With AddExtension on, a name typed without an extension gets ".csv".
            folderBrowse.DefaultExt = "csv";
            folderBrowse.Filter = "Comma-Delimited file (*.csv)|*.csv|Text file (*.txt)|*.txt|All files (*.*)|*.*";
            folderBrowse.CheckFileExists = false;
            folderBrowse.OverwritePrompt = false;
            if (folderBrowse.ShowDialog(this) == DialogResult.OK)
            {
                uxPath.Text = folderBrowse.FileName;
            }
        }

        //---------------------------------------------------------------------
        private void uxAddExportData_Click(object sender, EventArgs e)
        {
            ExportDataPath newExportData = new ExportDataPath();
            newExportData.AddNew();
            newExportData.Name = LocalizedResources.SR_ExportData;

            uxExportDataList.Items.Add(newExportData);

            // Selecting the new item raises SelectedIndexChanged, which enables the panel and
            // shows its default name before focus moves to the name box.
            uxExportDataList.SelectedItem = newExportData;
            uxName.Focus();
        }

        //---------------------------------------------------------------------
        private void uxDeleteExportData_Click(object sender, EventArgs e)
        {
            if (_selectedIndex == -1)
                return;

            // Only a record with an Id can be referenced by workflow actions. The query loads at
            // most one action that uses this template, and if one is found the deletion is
            // refused.
            if(_selectedExportData.Id != null)
            {
                Guid exportDataId = _selectedExportData.Id.Value;
                WorkflowActionQuery wfaq = new WorkflowAction().Query;
                wfaq.Where(wfaq.ExportDataTemplateId == exportDataId);
                wfaq.es.Top = 1;

                if (wfaq.Load())
                {
                    string warn = LocalizedResources.SR_ExportData_uxDeleteExportDataClick_DeleteWorkflowActions;

                    MessageBox.Show(this, warn, LocalizedResources.SR_Warning);

                    return;
                }
            }

            // The index is captured before removal because removing the item changes the
            // selection.
            int index = _selectedIndex;
            // The record is only queued here; ApplyClicked deletes it from the database.
            _itemsToDelete.AttachEntity(_selectedExportData);

            uxExportDataList.Items.RemoveAt(index);
            // Selects the item that moved into the freed slot, or the one before if the last item
            // was removed. For example, removing index 2 of 3 selects index 1; removing the only
            // item sets -1, which disables the panel.
            uxExportDataList.SelectedIndex =
                (uxExportDataList.Items.Count > index) ? index : index - 1;
        }

        //---------------------------------------------------------------------
        private void uxName_TextChanged(object sender, EventArgs e)
        {
            if (_inSetExportDataSettingsInUi)
                return;
            UpdateListItemFromUi();
        }
        //---------------------------------------------------------------------
        private void uxPath_TextChanged(object sender, EventArgs e)
        {
            if (_inSetExportDataSettingsInUi)
                return;
            UpdateListItemFromUi();
        }

        //---------------------------------------------------------------------
        private void GetExportDataSettingsFromUi(ExportDataPath exportData)
        {
            // Values are trimmed, so " Sales " is stored as "Sales".
            exportData.Name =
                   uxName.Text.Trim();
            exportData.Path =
                uxPath.Text.Trim();
        }

        //---------------------------------------------------------------------
        private void SetExportDataSettingsInUi(ExportDataPath exportData)
        {
            if (exportData == null)
                return;

            // The flag is raised around both assignments because each one raises TextChanged.
            _inSetExportDataSettingsInUi = true;
            uxName.Text =
                exportData.Name;
            uxPath.Text = exportData.Path;
            _inSetExportDataSettingsInUi = false;
        }

        //---------------------------------------------------------------------
        private void UpdateListItemFromUi()
        {
            // With nothing selected there is no item to update.
            if (_selectedIndex == -1) return;

            _inUpdateListItemFromUi = true;

            int index = _selectedIndex;
            ExportDataPath exportData = _selectedExportData;
            // Removing and reinserting the same object makes the list show its new Name. Without
            // the flag, RemoveAt would clear the selection and blank the text boxes while the user
            // types.
            uxExportDataList.Items.RemoveAt(index);

            // The same object is updated in place, so its identity and Id are kept.
            GetExportDataSettingsFromUi(exportData);
            uxExportDataList.Items.Insert(index, exportData);
            // Restores the selection that RemoveAt cleared.
            uxExportDataList.SelectedIndex = index;
            _inUpdateListItemFromUi = false;
        }
        #endregion

        #region IBaseUserControl Members
        //---------------------------------------------------------------------
        public string BannerText
        {
            get
            {
                return LocalizedResources.SR_ExportData_BannerText_ExportData;
            }
        }

        //---------------------------------------------------------------------
        public bool ShowApply
        {
            get
            {
                // The host shows an Apply button, which calls ApplyClicked.
                return true;
            }
        }

        //---------------------------------------------------------------------
        public bool ReloadDataOnShow
        {
            get
            {
                return false;
            }
        }

        //---------------------------------------------------------------------
        public bool ShowControl()
        {
            // If the schema test fails, the method returns false before anything is loaded.
            if (!Program.TestSqlSchema())
                return false;

            // The list displays each record's Name property.
            uxExportDataList.DisplayMember = "Name";

            ExportDataPathCollection exportDataCollection = new ExportDataPathCollection();
            exportDataCollection.LoadAll();
            // The first item is detached repeatedly until the collection is empty. This leaves
            // each record held only by the list box, so it can later be attached to the delete or
            // save collection.
            while (exportDataCollection.Count > 0)
                uxExportDataList.Items.Add(exportDataCollection.DetachEntity(exportDataCollection[0]));

            // The panel stays disabled until there is a selection; selecting index 0 enables it
            // through SelectedIndexChanged.
            uxExportDataSettingsPanel.Enabled = false;

            if (uxExportDataList.Items.Count > 0)
                uxExportDataList.SelectedIndex = 0;

            return true;
        }

        //---------------------------------------------------------------------
        public bool ApplyClicked()
        {
            // Deletions and saves share this scope, so they are completed together or not at all.
            using (DatabaseTransactionScope txn = new DatabaseTransactionScope())
            {

                try
                {
                    // Queued deletions are saved first, before the remaining items are checked.
                    _itemsToDelete.MarkAllAsDeleted();
                    _itemsToDelete.Save();

                    ExportDataPathCollection exportDataPathsToAdd = new ExportDataPathCollection();

                    foreach (ExportDataPath exportData in uxExportDataList.Items)
                    {
                        // Each item is compared with every item, itself included, so a count above
                        // 1 means a duplicate. Two items both named "Report" give 2. The
                        // comparison is case-sensitive.
                        int nameCount = 0;
                        foreach (ExportDataPath exportDataToSearch in uxExportDataList.Items)
                        {
                            if (exportDataToSearch.Name == exportData.Name)
                            {
                                nameCount++;
                            }
                        }
                        if (nameCount > 1)
                        {
                            string warn = string.Format(LocalizedResources.SR_ExportData_ApplyClicked_ProvideUniqueName,
                                                        exportData.Name);
                            MessageBox.Show(this, warn, LocalizedResources.SR_Warning);
                            return false;
                        }
                        // Two blank names are reported by the duplicate check above before this
                        // blank check runs.
                        if (String.IsNullOrEmpty(exportData.Name))
                        {
                            string warn = LocalizedResources.SR_ExportData_ApplyClicked_NameBlank;
                            MessageBox.Show(this, warn, LocalizedResources.SR_Warning);
                            return false;
                        }
                        if (String.IsNullOrEmpty(exportData.Path))
                        {
                            string warn = LocalizedResources.SR_ExportData_ApplyClicked_PathBlank;
                            MessageBox.Show(this, warn, LocalizedResources.SR_Warning);
                            return false;
                        }

                        // Only items that pass all three checks are attached for saving. A failure
                        // on any item returns before anything is attached or saved.
                        exportDataPathsToAdd.AttachEntity(exportData);
                    }
                    // Every listed item is saved in one call.
                    exportDataPathsToAdd.Save();

                    // Any return before this line, for a failed check or an exception, leaves the
                    // scope uncompleted.
                    txn.Complete();

                    return true;
                }
                catch (Exception e)
                {
                    // The full exception text is shown, and false tells the host that Apply
                    // failed.
                    MessageBox.Show(this, e.ToString());
                    return false;
                }
            }
        }

        //---------------------------------------------------------------------
        public void CancelClicked()
        {
        }

        /// <summary>
        /// Disposes the designer component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their layout and text from the resource file, and wires
        /// the list, text-box and button events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportData));
            this.label4 = new System.Windows.Forms.Label();
            this.uxExportDataList = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.uxPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxDocumentBrowse = new System.Windows.Forms.Button();
            this.uxExportDataSettingsPanel = new System.Windows.Forms.Panel();
            this.uxAddExportData = new System.Windows.Forms.Button();
            this.uxDeleteExportData = new System.Windows.Forms.Button();
            this.uxExportDataSettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxExportDataList
            // 
            this.uxExportDataList.FormattingEnabled = true;
            resources.ApplyResources(this.uxExportDataList, "uxExportDataList");
            this.uxExportDataList.Name = "uxExportDataList";
            this.uxExportDataList.SelectedIndexChanged += new System.EventHandler(this.uxExportDataList_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.TextChanged += new System.EventHandler(this.uxName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxPath
            // 
            resources.ApplyResources(this.uxPath, "uxPath");
            this.uxPath.Name = "uxPath";
            this.uxPath.TextChanged += new System.EventHandler(this.uxPath_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxDocumentBrowse
            // 
            resources.ApplyResources(this.uxDocumentBrowse, "uxDocumentBrowse");
            this.uxDocumentBrowse.Name = "uxDocumentBrowse";
            this.uxDocumentBrowse.UseVisualStyleBackColor = true;
            this.uxDocumentBrowse.Click += new System.EventHandler(this.uxDocumentBrowse_Click);
            // 
            // uxExportDataSettingsPanel
            // 
            this.uxExportDataSettingsPanel.Controls.Add(this.uxDocumentBrowse);
            this.uxExportDataSettingsPanel.Controls.Add(this.label1);
            this.uxExportDataSettingsPanel.Controls.Add(this.uxPath);
            this.uxExportDataSettingsPanel.Controls.Add(this.label7);
            this.uxExportDataSettingsPanel.Controls.Add(this.label3);
            this.uxExportDataSettingsPanel.Controls.Add(this.uxName);
            resources.ApplyResources(this.uxExportDataSettingsPanel, "uxExportDataSettingsPanel");
            this.uxExportDataSettingsPanel.Name = "uxExportDataSettingsPanel";
            // 
            // uxAddExportData
            // 
            resources.ApplyResources(this.uxAddExportData, "uxAddExportData");
            this.uxAddExportData.Name = "uxAddExportData";
            this.uxAddExportData.Tag = "";
            this.uxAddExportData.UseVisualStyleBackColor = true;
            this.uxAddExportData.Click += new System.EventHandler(this.uxAddExportData_Click);
            // 
            // uxDeleteExportData
            // 
            resources.ApplyResources(this.uxDeleteExportData, "uxDeleteExportData");
            this.uxDeleteExportData.Name = "uxDeleteExportData";
            this.uxDeleteExportData.UseVisualStyleBackColor = true;
            this.uxDeleteExportData.Click += new System.EventHandler(this.uxDeleteExportData_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxDeleteExportData);
            this.Controls.Add(this.uxAddExportData);
            this.Controls.Add(this.uxExportDataSettingsPanel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.uxExportDataList);
            this.Controls.Add(this.label4);
            this.Name = "ExportData";
            this.uxExportDataSettingsPanel.ResumeLayout(false);
            this.uxExportDataSettingsPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
