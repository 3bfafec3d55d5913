/*
 * Lists a catalog's capture jobs on a wizard page, lets the user add, edit and remove them, and
 * checks the capture folder layout before the wizard may continue. Rows are built from the job
 * objects, and each row's Tag keeps its job, so the button handlers work on the data object
 * directly. Add and edit open formCaptureJobDetails on a job, while remove only marks the job
 * deleted. CheckContinue expands the index, capture and catalog folder paths in place, rejects
 * overlapping or duplicate folders with a warning box, and only then defers to the base check.
 * Column clicks swap in a new ListSorter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using System.Collections;
using SortOrder = Dravobex.ContentCentral.BusinessObjects.SortOrder;

namespace Dravobex.ContentCentral.CatalogManager
{
   internal class ucCatalogCapture : ucCatalogBase
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Button uxRemove;
      private System.Windows.Forms.Button uxAdd;
      private System.Windows.Forms.ListView uxCaptureJobList;
      private System.Windows.Forms.ColumnHeader uxNameColHdr;
      private System.Windows.Forms.ColumnHeader uxDocTypeColHdr;
      private System.Windows.Forms.ColumnHeader uxDescriptorColHdr;
      private System.Windows.Forms.Button uxEdit;
      private System.Windows.Forms.ColumnHeader uxEnabledColHdr;
      private System.Windows.Forms.ColumnHeader uxSourceColHdr;
      /// <summary>
      /// Direction for the next sorter; it is only flipped when the clicked column equals
      /// _sortColumn.
      /// </summary>
      private SortOrder _sortOrder;
      /// <summary>
      /// Last clicked column; -1 means none yet, so the first click on any column always sorts
      /// ascending.
      /// </summary>
      private int _sortColumn = -1;

      #region Construction / Destruction
      public ucCatalogCapture(NewModifyCatalogData data) : base(data)
      {
         InitializeComponent();
      } // CONSTRUCT

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Event Handlers
      // UC Events...
      private void ucCatalogCapture_Load(object sender, EventArgs e)
      {
         // sort the list by column clicked
         uxCaptureJobList.ListViewItemSorter = ListSorter.Default;

         // add list items....
         foreach (DocType dt in data.CatalogToModify.DocTypeCollectionByCatalogId)
         {
            // Jobs are gathered from each doc type of the catalog, the same collections
            // CheckContinue walks later.
            foreach (CaptureJob cj in dt.CaptureJobCollectionByDocTypeId)
            {
               // Jobs whose source is Database (the system jobs) stay in the data but get no row.
               if (cj.InputSourceEnum != CaptureInputSource.Database)
                  uxCaptureJobList.Items.Add(CaptureJob2ListViewItem(cj));
            }
         }

         // refresh column widths
         SetListColumnsWidths();
      } // EVT UC_load


      // list view events....
      private void uxCaptureJobList_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Keeps Edit and Remove enabled only while a row is selected.
         SetListControls();
      } // EVT ux_SelectedIndexChanged

      /// <summary>
      /// Activating a row runs the Edit button's handler, so both paths share one edit routine.
      /// </summary>
      private void uxCaptureJobList_ItemActivate(object sender, EventArgs e)
      {
         // edit the item
         uxEdit.PerformClick();
      } // EVT uxCaptureJobList_ItemActivate

      private void uxCaptureJobList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
      {
         // Clicking the same column again flips the order, while a different column starts
         // ascending. For example, clicking column 1 gives ascending, clicking it again gives
         // descending, and then clicking column 3 gives ascending.
         if (_sortColumn == e.Column)
         {
            if (_sortOrder == SortOrder.Ascending)
               _sortOrder = SortOrder.Descending;
            else
               _sortOrder = SortOrder.Ascending;
         }
         else
         {
            _sortOrder = SortOrder.Ascending;
         }

         _sortColumn = e.Column;
         // Assigning a sorter to ListViewItemSorter makes the list re-sort with it at once.
         uxCaptureJobList.ListViewItemSorter = new ListSorter(e.Column, _sortOrder);
      } // EVT uxCaptureJobList_ColumnClick


      // button events....
      private void uxAdd_Click(object sender, System.EventArgs e)
      {
         CaptureJob cj = new CaptureJob();
         cj.AddNew();
         formCaptureJobDetails frm = new formCaptureJobDetails(cj, data.CatalogToModify.Name);

         // On Cancel the new job is dropped: it is neither attached to a doc type nor listed.
         if (frm.ShowDialog(this) == DialogResult.OK)
         {
            // attach to new job to data object
            foreach (DocType dt in data.CatalogToModify.DocTypeCollectionByCatalogId)
            {
               // The job is attached to the doc type whose Id matches its DocTypeId. If none
               // matches, the row is still added but no doc type holds the job.
               if (dt.Id.Value == cj.DocTypeId.Value)
                  dt.CaptureJobCollectionByDocTypeId.AttachEntity(cj);
            }

            // add the item to the capture list
            uxCaptureJobList.Items.Add(CaptureJob2ListViewItem(cj));
            SetListColumnsWidths();
         }
      } // EVT uxAdd_Click


      private void uxEdit_Click(object sender, System.EventArgs e)
      {
         if (IsAnyListItemSelected() == true)
         {
            // Tag holds the job object itself, so the dialog works on the catalog's data rather
            // than on a separate object.
            CaptureJob cj = uxCaptureJobList.SelectedItems[0].Tag as CaptureJob;
            formCaptureJobDetails frm = new formCaptureJobDetails(cj, data.CatalogToModify.Name);

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
               // The row is rebuilt from the job so its texts show the dialog's changes. The old
               // row's index is read and removed before the new row is added.
               ListViewItem item = CaptureJob2ListViewItem(cj);
               uxCaptureJobList.Items.RemoveAt(uxCaptureJobList.SelectedIndices[0]);
               // Selecting the rebuilt row keeps Edit and Remove enabled.
               uxCaptureJobList.Items.Add(item).Selected = true;
               SetListColumnsWidths();
            }
         }
      } // EVT uxEdit_Click

      private void uxRemove_Click(object sender, System.EventArgs e)
      {
         if (IsAnyListItemSelected() == true)
         {
            // MultiSelect is off, so the first selected index is the only selected row.
            int selIdx = uxCaptureJobList.SelectedIndices[0];
            CaptureJob cj = uxCaptureJobList.Items[selIdx].Tag as CaptureJob;
            // The job is only marked deleted; it is not taken out of its doc type's collection
            // here.
            cj.MarkAsDeleted();
            uxCaptureJobList.Items.RemoveAt(selIdx);

            // Selection moves to the row that slid into the removed slot. For example, removing
            // index 1 of 3 rows selects the former index 2. Removing the last row leaves nothing
            // selected and skips the width refresh.
            if (uxCaptureJobList.Items.Count > selIdx)
            {
               uxCaptureJobList.Items[selIdx].Selected = true;
               SetListColumnsWidths();
            }
         }
      } // EVT uxRemove_Click
      #endregion

      #region Private Methods
      private bool IsAnyListItemSelected()
      {
         return (uxCaptureJobList.SelectedIndices.Count > 0);
      } // private IsAnyListItemSelected

      private void SetListControls()
      {
         bool sel = IsAnyListItemSelected();
         uxEdit.Enabled = sel;
         uxRemove.Enabled = sel;
      } // private SetListControls

      private void SetListColumnsWidths()
      {
         foreach (ColumnHeader ch in uxCaptureJobList.Columns)
         {
            // A width of -2 sizes each column to fit both its header and its widest text.
            ch.Width = -2;
         }
      } // private SetListColumnsWidths

      private ListViewItem CaptureJob2ListViewItem(CaptureJob cj)
      {
         // name, doctype, capture source, descriptor, enabled, process subfolders
         ListViewItem item = new ListViewItem(cj.Name);
         // Keeps the job on its row for Edit and Remove to read back.
         item.Tag = cj;
         // Sub-item order must follow the column order (name, doc type, source, descriptor,
         // enabled) because ListSorter indexes SubItems by column index. The sixth text has no
         // column and is never sorted on.
         item.SubItems.Add(cj.UpToDocTypeByDocTypeId.Name);
         item.SubItems.Add(cj.InputSourceEnum.ToLocalizedString());
         item.SubItems.Add(cj.DescriptorType);
         item.SubItems.Add(cj.Enabled.Value.ToString());
         item.SubItems.Add(cj.ProcessSubfolders.ToString());

         return item;
      } // private CaptureJob2ListViewItem
      #endregion


      #region Business Methods
      internal override bool CheckContinue()
      {
         string msg = "";
         // Trimmed so that a path of only spaces counts as missing.
         string indexPath = data.CatalogToModify.IndexPath.Trim();

         // get all incoming folders
         List<CaptureJob> captureFolders = new List<CaptureJob>();
         // The catalog's folder entries, checked against the capture folders below.
         var incomingFolders = data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId;
         // Only Folder-sourced jobs take part in the folder checks, gathered from every doc type,
         // including jobs that have no row in the list.
         foreach (DocType dt in data.CatalogToModify.DocTypeCollectionByCatalogId)
         {
            foreach(CaptureJob cj in dt.CaptureJobCollectionByDocTypeId)
            {
               if (cj.InputSourceEnum == CaptureInputSource.Folder)
                  captureFolders.Add(cj);
            }
         }

         // Check for missing index folder
         if (indexPath.Length < 1)
         {
            // An empty index path stops the page before any path is expanded.
            msg = LocalizedResources.SR_ucCatalogCapture_CheckContinue_SelectIndexFolder;
            MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

            return false; // location is missing
         }

         // process incoming folders & index folder for expansion
         indexPath = Path.GetFullPath(indexPath);
         // Paths are expanded with Path.GetFullPath and written back into the jobs and folder
         // entries. Relative paths therefore resolve against the current directory, and the data
         // keeps the expanded form even if a later check fails.
         foreach (CaptureJob cj in captureFolders)
         {
            cj.Folder = Path.GetFullPath(cj.Folder);
         }

         foreach (CatalogFolderToCatalog fol in incomingFolders)
         {
            fol.Folder = Path.GetFullPath(fol.Folder);
         }

         // check index folder for each capture folder...
         foreach (CaptureJob cj in captureFolders)
         {
            // The comparison is case-insensitive, so index C:\Index and capture folder c:\index
            // are rejected.
            if (string.Compare(indexPath, cj.Folder, true) == 0)
            {
               msg = LocalizedResources.SR_ucCatalogCapture_CheckContinue_IndexAndIncomingFolderSame
                   + Environment.NewLine + "(" + cj.Folder + ")";
               MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

               return false; // folders can't be the same
            }
         }

         // check index folder for document folders...
         foreach (CatalogFolderToCatalog fol in incomingFolders)
         {
            // capture folder inside a doc folder?
            foreach (CaptureJob cj in captureFolders)
            {
               // Rejects nesting either way by plain text prefix. Catalog folder C:\Docs with
               // capture folder C:\Docs\In fails the second test, and equal paths fail both.
               if (fol.Folder.StartsWith(cj.Folder, StringComparison.InvariantCultureIgnoreCase)
                   || cj.Folder.StartsWith(fol.Folder, StringComparison.InvariantCultureIgnoreCase))
               {
                  msg = LocalizedResources.SR_ucCatalogCapture_CheckContinue_DocumentSubOfIncomingFolder;
                  MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

                  return false; // cannot proceed
               }
            }

            // index folder in a doc folder?
            if (indexPath.StartsWith(fol.Folder, StringComparison.InvariantCultureIgnoreCase))
            {
               // The index path may not equal or lie under any catalog folder.
               msg = LocalizedResources.SR_ucCatalogCapture_CheckContinue_IndexSubOfDocumentFolder;
               MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

               return false; // cannot proceed
            }
         } // foreach doc folder

         // check each capture folder...
         Dictionary<string, string> tmp = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
         // path tracks the folder being added, so when Add throws, the message names the
         // duplicate.
         string path = "";
         try
         {
            foreach (CaptureJob cj in captureFolders)
            {
               if (cj.InputSourceEnum == CaptureInputSource.Folder)
               {
                  path = cj.Folder;
                  // Dictionary.Add throws on a key already present, and the comparer ignores case,
                  // so C:\In followed by c:\IN counts as the same folder and ends in the catch
                  // below.
                  tmp.Add(cj.Folder, cj.Folder);
               }
            }
         }
         catch
         {
            msg = LocalizedResources.SR_ucCatalogCapture_CheckContinue_MultipleIncomingFoldersSame
                + Environment.NewLine + "(" + path + ")";
            MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

            return false; // cannot proceed
         }

         // Reached only when every folder check passes; the base check then decides.
         return base.CheckContinue();
      } // METH checkContinue
      #endregion

      #region Component Designer generated code
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogCapture));
         this.label1 = new System.Windows.Forms.Label();
         this.uxRemove = new System.Windows.Forms.Button();
         this.uxAdd = new System.Windows.Forms.Button();
         this.uxCaptureJobList = new System.Windows.Forms.ListView();
         this.uxNameColHdr = new System.Windows.Forms.ColumnHeader();
         this.uxDocTypeColHdr = new System.Windows.Forms.ColumnHeader();
         this.uxDescriptorColHdr = new System.Windows.Forms.ColumnHeader();
         this.uxEnabledColHdr = new System.Windows.Forms.ColumnHeader();
         this.uxEdit = new System.Windows.Forms.Button();
         this.uxSourceColHdr = new System.Windows.Forms.ColumnHeader();
         this.SuspendLayout();
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // uxRemove
         // 
         this.uxRemove.BackColor = System.Drawing.Color.White;
         resources.ApplyResources(this.uxRemove, "uxRemove");
         this.uxRemove.Name = "uxRemove";
         this.uxRemove.Tag = "";
         this.uxRemove.UseVisualStyleBackColor = false;
         this.uxRemove.Click += new System.EventHandler(this.uxRemove_Click);
         // 
         // uxAdd
         // 
         this.uxAdd.BackColor = System.Drawing.Color.White;
         resources.ApplyResources(this.uxAdd, "uxAdd");
         this.uxAdd.Name = "uxAdd";
         this.uxAdd.Tag = "";
         this.uxAdd.UseVisualStyleBackColor = false;
         this.uxAdd.Click += new System.EventHandler(this.uxAdd_Click);
         // 
         // uxCaptureJobList
         // 
         this.uxCaptureJobList.BackColor = System.Drawing.Color.White;
         this.uxCaptureJobList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.uxCaptureJobList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxNameColHdr,
            this.uxDocTypeColHdr,
            this.uxSourceColHdr,
            this.uxDescriptorColHdr,
            this.uxEnabledColHdr});
         this.uxCaptureJobList.FullRowSelect = true;
         resources.ApplyResources(this.uxCaptureJobList, "uxCaptureJobList");
         this.uxCaptureJobList.MultiSelect = false;
         this.uxCaptureJobList.Name = "uxCaptureJobList";
         this.uxCaptureJobList.ShowGroups = false;
         this.uxCaptureJobList.ShowItemToolTips = true;
         this.uxCaptureJobList.UseCompatibleStateImageBehavior = false;
         this.uxCaptureJobList.View = System.Windows.Forms.View.Details;
         this.uxCaptureJobList.ItemActivate += new System.EventHandler(this.uxCaptureJobList_ItemActivate);
         this.uxCaptureJobList.SelectedIndexChanged += new System.EventHandler(this.uxCaptureJobList_SelectedIndexChanged);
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
         // uxEnabledColHdr
         // 
         resources.ApplyResources(this.uxEnabledColHdr, "uxEnabledColHdr");
         // 
         // uxEdit
         // 
         this.uxEdit.BackColor = System.Drawing.Color.White;
         resources.ApplyResources(this.uxEdit, "uxEdit");
         this.uxEdit.Name = "uxEdit";
         this.uxEdit.Tag = "";
         this.uxEdit.UseVisualStyleBackColor = false;
         this.uxEdit.Click += new System.EventHandler(this.uxEdit_Click);
         // 
         // uxSourceColHdr
         // 
         resources.ApplyResources(this.uxSourceColHdr, "uxSourceColHdr");
         // 
         // ucCatalogCapture
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.uxEdit);
         this.Controls.Add(this.uxCaptureJobList);
         this.Controls.Add(this.uxAdd);
         this.Controls.Add(this.uxRemove);
         this.Controls.Add(this.label1);
         this.Name = "ucCatalogCapture";
         resources.ApplyResources(this, "$this");
         this.Tag = "Capture ";
         this.Load += new System.EventHandler(this.ucCatalogCapture_Load);
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      #region Private classes
      /// <summary>
      /// Compares ListView rows as text for ListViewItemSorter. It compares by one column, or
      /// column by column from the first when the column is -1, and negates the result for
      /// descending order.
      /// </summary>
      private class ListSorter : System.Collections.IComparer
      {
         private int _col = -1;
         private SortOrder _sortOrder = SortOrder.Ascending;

         public ListSorter(int column, SortOrder order)
         {
            _col = column;
            _sortOrder = order;
         } // CONSTRUCT

         /// <summary>
         /// Returns a fresh all-columns ascending sorter each time it is read.
         /// </summary>
         public static ListSorter Default
         {
            get { return new ListSorter(-1, SortOrder.Ascending); }
         }

         public int Compare(object x, object y) // IComparer Members
         {
            ListViewItem itemx = x as ListViewItem;
            ListViewItem itemy = y as ListViewItem;
            int result = 0;

            if (_col > -1)
            {
               // Compares text in the current culture, ignoring case, so numbers compare as
               // strings: "10" sorts before "9".
               result = StringComparer.CurrentCultureIgnoreCase.Compare(itemx.SubItems[_col].Text, itemy.SubItems[_col].Text);
            }
            else
            {
               // compare all columns in this row until we get to a difference
               for (int i = 0; i < itemx.ListView.Columns.Count; i++)
               {
                  // Stops at the first column that differs. For example, rows ("B","x") and
                  // ("b","y") tie on column 0 and are ordered by column 1, giving a negative
                  // result.
                  int intResult = StringComparer.CurrentCultureIgnoreCase.Compare(itemx.SubItems[i].Text, itemy.SubItems[i].Text);
                  if (0 != intResult)
                  {
                     result = intResult;
                     break;
                  }
               }
            }

            // Descending just negates the result, so ties stay 0.
            if (_sortOrder == SortOrder.Descending)
               result = result * -1;

            return result;
         } // METH IComparert.Compare
      } // CLASS sorter
      #endregion
   } // CLASS ucCatalogCapture
} // NAMESPACE Dravobex.ContentCentral.CatalogManager
