/*
 * A wizard step that shows a read-only summary of the batch catalog settings held in the shared
 * data object it receives from its base class. Activated copies the template name, folders,
 * capture jobs and user/group choices into labels, a list view and checkboxes each time the step
 * is shown. CheckContinue then opens the batch creation dialog with the same data and lets the
 * wizard close once that dialog ends. Clicking a column header sorts the capture job list through
 * the nested comparer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.Security;

using SortOrder = Dravobex.ContentCentral.BusinessObjects.SortOrder;

namespace Dravobex.ContentCentral.CatalogManager
{
	/// <summary>
	/// Summary page of the batch new-catalog wizard; it edits nothing and only displays what
	/// earlier steps put into data.
	/// </summary>
	internal class ucBatchNewSummary : ucBatchNewBase
	{
	
		#region Class-level declarations
		
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label uxCatalogTemplate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label uxLoadFile;
		private System.Windows.Forms.Label uxDocAndCapture;
		private System.Windows.Forms.Label uxIndexLocation;
		private System.Windows.Forms.CheckBox uxCreateGroup;
		private System.Windows.Forms.CheckBox uxCreateUser;
		private System.Windows.Forms.CheckBox uxAddGroups;
		private System.Windows.Forms.CheckBox uxAddUsers;
		private System.Windows.Forms.ListView uxCaptureJobList;
		private System.Windows.Forms.ColumnHeader uxNameColHdr;
		private System.Windows.Forms.ColumnHeader uxDescriptionColHdr;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ColumnHeader uxDescriptorColHdr;
		private System.Windows.Forms.ColumnHeader uxDocTypeColHdr;
        /// <summary>
        /// -1 means no column has been sorted yet, so the first click on any column always sorts
        /// ascending.
        /// </summary>
        private int _sortColumn = -1;
        private SortOrder _sortOrder;
		private System.ComponentModel.IContainer components;
		
		#endregion

		#region Constructors/Disposers

          public ucBatchNewSummary(BatchNewCatalogsData data) 
               : base(data)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#endregion
		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBatchNewSummary));
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.uxCaptureJobList = new System.Windows.Forms.ListView();
			this.uxNameColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDocTypeColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDescriptorColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDescriptionColHdr = new System.Windows.Forms.ColumnHeader();
			this.label6 = new System.Windows.Forms.Label();
			this.uxAddGroups = new System.Windows.Forms.CheckBox();
			this.uxAddUsers = new System.Windows.Forms.CheckBox();
			this.uxCreateGroup = new System.Windows.Forms.CheckBox();
			this.uxCreateUser = new System.Windows.Forms.CheckBox();
			this.uxDocAndCapture = new System.Windows.Forms.Label();
			this.uxIndexLocation = new System.Windows.Forms.Label();
			this.uxLoadFile = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.uxCatalogTemplate = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.uxCaptureJobList);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.uxAddGroups);
			this.panel1.Controls.Add(this.uxAddUsers);
			this.panel1.Controls.Add(this.uxCreateGroup);
			this.panel1.Controls.Add(this.uxCreateUser);
			this.panel1.Controls.Add(this.uxDocAndCapture);
			this.panel1.Controls.Add(this.uxIndexLocation);
			this.panel1.Controls.Add(this.uxLoadFile);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.uxCatalogTemplate);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Name = "panel1";
			// 
			// uxCaptureJobList
			// 
			this.uxCaptureJobList.BackColor = System.Drawing.Color.White;
			this.uxCaptureJobList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.uxCaptureJobList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.uxNameColHdr,
				this.uxDocTypeColHdr,
				this.uxDescriptorColHdr,
				this.uxDescriptionColHdr});
			resources.ApplyResources(this.uxCaptureJobList, "uxCaptureJobList");
			this.uxCaptureJobList.FullRowSelect = true;
			this.uxCaptureJobList.MultiSelect = false;
			this.uxCaptureJobList.Name = "uxCaptureJobList";
			this.uxCaptureJobList.ShowGroups = false;
			this.uxCaptureJobList.ShowItemToolTips = true;
			this.uxCaptureJobList.UseCompatibleStateImageBehavior = false;
			this.uxCaptureJobList.View = System.Windows.Forms.View.Details;
			this.uxCaptureJobList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.uxCaptureJobList_ColumnClick);
			// 
			// uxNameColHdr
			// 
			resources.ApplyResources(this.uxNameColHdr, "uxNameColHdr");
			// 
			// uxDocTypeColHdr
			// 
			resources.ApplyResources(this.uxDocTypeColHdr, "uxDocTypeColHdr");
			// 
			// uxDescriptorColHdr
			// 
			resources.ApplyResources(this.uxDescriptorColHdr, "uxDescriptorColHdr");
			// 
			// uxDescriptionColHdr
			// 
			resources.ApplyResources(this.uxDescriptionColHdr, "uxDescriptionColHdr");
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// uxAddGroups
			// 
			this.uxAddGroups.AutoCheck = false;
			resources.ApplyResources(this.uxAddGroups, "uxAddGroups");
			this.uxAddGroups.Name = "uxAddGroups";
			this.uxAddGroups.TabStop = false;
			// 
			// uxAddUsers
			// 
			this.uxAddUsers.AutoCheck = false;
			resources.ApplyResources(this.uxAddUsers, "uxAddUsers");
			this.uxAddUsers.Name = "uxAddUsers";
			this.uxAddUsers.TabStop = false;
			// 
			// uxCreateGroup
			// 
			this.uxCreateGroup.AutoCheck = false;
			resources.ApplyResources(this.uxCreateGroup, "uxCreateGroup");
			this.uxCreateGroup.Name = "uxCreateGroup";
			this.uxCreateGroup.TabStop = false;
			// 
			// uxCreateUser
			// 
			this.uxCreateUser.AutoCheck = false;
			resources.ApplyResources(this.uxCreateUser, "uxCreateUser");
			this.uxCreateUser.Name = "uxCreateUser";
			this.uxCreateUser.TabStop = false;
			// 
			// uxDocAndCapture
			// 
			resources.ApplyResources(this.uxDocAndCapture, "uxDocAndCapture");
			this.uxDocAndCapture.Name = "uxDocAndCapture";
			// 
			// uxIndexLocation
			// 
			resources.ApplyResources(this.uxIndexLocation, "uxIndexLocation");
			this.uxIndexLocation.Name = "uxIndexLocation";
			// 
			// uxLoadFile
			// 
			resources.ApplyResources(this.uxLoadFile, "uxLoadFile");
			this.uxLoadFile.Name = "uxLoadFile";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// uxCatalogTemplate
			// 
			resources.ApplyResources(this.uxCatalogTemplate, "uxCatalogTemplate");
			this.uxCatalogTemplate.Name = "uxCatalogTemplate";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// ucBatchNewSummary
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label1);
			this.Name = "ucBatchNewSummary";
			this.Tag = "Summary ";
			this.Load += new System.EventHandler(this.ucBatchNewSummary_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		#region Control Method/Event handlers

          private void ucBatchNewSummary_Load(object sender, System.EventArgs e)
          {
          }

          /// <summary>
          /// Refills every control on each activation, so the summary reflects any changes made on
          /// earlier steps after going back.
          /// </summary>
          internal override void Activated()
          {
               base.Activated();

			uxCatalogTemplate.Text = this.data.CatalogTemplate.Name;
			uxLoadFile.Text = this.data.LoadFilePath;
			uxIndexLocation.Text = this.data.IndexLocationBaseFolder;
			uxDocAndCapture.Text = this.data.DocAndCaptureBaseFolder;

               // Clearing first keeps repeated activations from adding the capture jobs twice.
               uxCaptureJobList.Items.Clear();
			foreach (CaptureJob cj in this.data.CaptureJobBaseFolders)
			{
				uxCaptureJobList.Items.Add(CaptureJob2ListViewItem(cj));
			}

			// CreateUserGroup is a flag set, so User and Group are tested separately and both
			// boxes can be checked at once.
			uxCreateUser.Checked = (this.data.CreateUserGroup & CreateUserGroupOption.User) == CreateUserGroupOption.User;
			uxCreateGroup.Checked = (this.data.CreateUserGroup & CreateUserGroupOption.Group) == CreateUserGroupOption.Group;
			// These checkboxes have AutoCheck off and no tab stop, so the user cannot toggle them;
			// they only show whether any existing users or groups were chosen.
			uxAddUsers.Checked = this.data.AddExistingUsersToCatalog.Count > 0;
               uxAddGroups.Checked = this.data.AddExistingGroupsToCatalog.Count > 0;
          }

          /// <summary>
          /// A DialogResult of OK or Cancel closes the wizard; any other result, such as Abort,
          /// keeps it open.
          /// </summary>
          internal override bool CheckContinue()
		{
			// Show the progression form
			formBatchCreateCatalogs frm = new formBatchCreateCatalogs(this.data);
			DialogResult result = frm.ShowDialog(this);

               if (result == DialogResult.OK || result == DialogResult.Cancel)
				// The progression finished or was cancelled. Allow the
				// wizard to close.
				return true;

			// Unknown state, so don't close the wizard
			return false;
		}

		/// <summary>
		/// Clicking column 1 twice gives ascending then descending, and clicking column 2 next
		/// starts again at ascending.
		/// </summary>
		private void uxCaptureJobList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (_sortColumn == e.Column) 
			{ // toggle sort direction
				if (_sortOrder == SortOrder.Ascending) 
					_sortOrder = SortOrder.Descending;
				else
					_sortOrder = SortOrder.Ascending;
			} 
			else 
			{ // sort by a new column, set asc for first toggle
				_sortOrder = SortOrder.Ascending;
			}

			// set the sorter
			_sortColumn = e.Column;
			// Assigning a new comparer makes the ListView sort its items again straight away.
			uxCaptureJobList.ListViewItemSorter = new ListSorter(e.Column, _sortOrder);
  		}

		#endregion
		#region Various Helper methods
		
		/// <summary>
		/// Subitems are added in the same order as the column headers, because ListSorter reads
		/// SubItems by column index.
		/// </summary>
		private System.Windows.Forms.ListViewItem CaptureJob2ListViewItem(CaptureJob cj)
		{
			ListViewItem lvi = new ListViewItem(cj.Name);
			// The CaptureJob is kept in Tag so the row can be traced back to its object.
			lvi.Tag = cj;
			lvi.SubItems.Add(cj.UpToDocTypeByDocTypeId.Name);
			lvi.SubItems.Add(cj.DescriptorType);
			lvi.SubItems.Add(cj.Description);

			return lvi;
		}
		
		#endregion
        

        #region Sorter class

        /// <summary>
        /// Compares two ListViewItems by the text of one column, ignoring case under the current
        /// culture.
        /// </summary>
        private class ListSorter : System.Collections.IComparer
        {
            private int _col = -1;
            private SortOrder _sortOrder = SortOrder.Ascending;

            public ListSorter(int column, SortOrder order)
            {
                _col = column;
                _sortOrder = order;
            }

            /// <summary>
            /// Column -1 makes Compare look at every column in turn.
            /// </summary>
            public static ListSorter Default
            {
                get
                {
                    return new ucBatchNewSummary.ListSorter(-1, SortOrder.Ascending);
                }
            }

            public int Compare(object x, object y)
            {
                ListViewItem lvx = x as ListViewItem;
                ListViewItem lvy = y as ListViewItem;
                int cmp = 0;
                if (_col > -1)
                {
                    cmp = StringComparer.CurrentCultureIgnoreCase.Compare(lvx.SubItems[_col].Text, lvy.SubItems[_col].Text);
                }
                else
                { // compare all columns
                    // The first column that differs decides the order, so two rows with the same
                    // name are ordered by document type, then descriptor.
                    for (int col = 0; col < lvx.ListView.Columns.Count; col++)
                    {
                        cmp = StringComparer.CurrentCultureIgnoreCase.Compare(lvx.SubItems[col].Text, lvy.SubItems[col].Text);
                        if (cmp != 0)
                            break;
                    }
                }

                // Descending order only flips the sign of the ascending result.
                if (_sortOrder == SortOrder.Descending)
                    cmp *= -1;

                return cmp;
            }
        }

#endregion

	}
}
