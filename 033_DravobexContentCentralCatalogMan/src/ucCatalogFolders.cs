/*
 * A wizard page built on ucCatalogBase where the user edits the document folders of the catalog
 * being created or modified and picks one of them as its capture base destination. The list box
 * holds the CatalogFolderToCatalog objects of the catalog's collection. Adding goes through the
 * collection's AddNew, and removing calls MarkAsDeleted on the object, so changes reach the
 * business object and are not kept only in the list box. The destination combo is rebuilt from
 * that collection on Load, on Activated and after each Add click. CheckContinue validates the
 * folders and the destination before it stores the destination on the catalog and defers to the
 * base check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucCatalogFolders : ucCatalogBase
    {
        internal ucCatalogFolders(NewModifyCatalogData data) : base(data)
        {
            InitializeComponent();
        }

        private void ucCatalogFolders_Load(object sender, System.EventArgs e)
        {
            this.listFolders.Items.Clear();
            // Items stay the CatalogFolderToCatalog objects, so the add, remove and validation
            // code can cast them back, while the list shows each object's Folder property.
            this.listFolders.DisplayMember = "Folder";

            CatalogFolderToCatalogCollection folders = this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId;
            foreach(CatalogFolderToCatalog item in folders)
            {
                this.listFolders.Items.Add(item);
            }

            FillBaseDestinationCombo(folders);
            // Calling the handler directly sets the Remove button's state for the initial list,
            // which has no selection yet.
            listFolders_SelectedIndexChanged(sender, new EventArgs());
            this.btnAdd.Focus();
        }

        /// <summary>
        /// Rebuilds the destination combo from the catalog's current folder collection, keeping the
        /// selected path when it is still listed.
        /// </summary>
        internal override void Activated()
        {
            CatalogFolderToCatalogCollection folders = this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId;
            FillBaseDestinationCombo(folders);
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            this.folderBrowserDialog1.Description = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_btnAddClick_SelectIndexFolder;
            this.folderBrowserDialog1.ShowNewFolderButton = true;
            // The dialog starts at the last listed folder. With an empty list it starts at the
            // Documents system folder, or at a subfolder of it named after the catalog (invalid
            // name characters replaced by "_") when that subfolder exists.
            if(this.listFolders.Items.Count > 0)
            {
                this.folderBrowserDialog1.SelectedPath = ((CatalogFolderToCatalog)this.listFolders.Items[this.listFolders.Items.Count - 1]).Folder;
            }
            else
            {
                BusinessObjects.XmlKeyedSection.SystemFolders systemfolders = new BusinessObjects.XmlKeyedSection.SystemFolders();
                this.folderBrowserDialog1.SelectedPath = systemfolders.Documents;
                string path = PathUtility.SubstituteInvalidFileNameChars(this.data.CatalogToModify.Name, "_");
                path = System.IO.Path.Combine(systemfolders.Documents, path);
                if(System.IO.Directory.Exists(path)) this.folderBrowserDialog1.SelectedPath = path;
            }

            if(this.folderBrowserDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                string newpath = this.folderBrowserDialog1.SelectedPath;
                // A trailing backslash is added to both sides before comparing, so "C:\Docs" and
                // "C:\docs\" count as the same folder. A duplicate shows a warning and returns
                // without refilling the combo.
                if(!newpath.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    newpath += "\\";
                }

                foreach(CatalogFolderToCatalog item in this.listFolders.Items)
                {
                    string itempath = item.Folder;
                    if(!itempath.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase))
                    {
                        itempath += "\\";
                    }

                    if(String.Compare(newpath, itempath, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        string strMsg = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_btnAddClick_FolderInList;
                        System.Windows.Forms.MessageBox.Show(this, strMsg, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                        return;
                    }
                }

                // The entry is created through the catalog's collection and then shown in the
                // list. It stores the raw SelectedPath, without the backslash added for the
                // comparison.
                CatalogFolderToCatalog newinfo = this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId.AddNew();
                newinfo.Folder = this.folderBrowserDialog1.SelectedPath;
                this.listFolders.Items.Add(newinfo);
            }

            // This also runs when the dialog was cancelled, so the combo is rebuilt on every
            // click.
            CatalogFolderToCatalogCollection folders = this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId;
            FillBaseDestinationCombo(folders);
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            // After the removal, the item that moved into the removed index is selected. For
            // example, removing index 2 of 4 items selects the new index 2. Removing the last item
            // leaves nothing selected.
            int selind = this.listFolders.SelectedIndex;
            if(selind > -1)
            {
                CatalogFolderToCatalog tempobj = this.listFolders.Items[selind] as CatalogFolderToCatalog;
                tempobj.MarkAsDeleted();
                this.listFolders.Items.RemoveAt(selind);
                if(selind <= (this.listFolders.Items.Count - 1))
                {
                    this.listFolders.SelectedIndex = selind;
                }
            }
        }

        private void listFolders_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool bEnable = this.listFolders.SelectedIndices.Count > 0;
            this.btnRemove.Enabled = bEnable;
        }

        /// <summary>
        /// Remembers the selected path, refills the combo with each folder in the collection, and
        /// reselects that path. If nothing was selected, it falls back to the catalog's stored
        /// CaptureBaseDestinationPath.
        /// </summary>
        private void FillBaseDestinationCombo(CatalogFolderToCatalogCollection folders)
        {
            // Remember existing path.
            string existing = null;
            if(this.comboDestinationPath.SelectedItem != null)
            {
                existing = this.comboDestinationPath.SelectedItem.ToString();
            }

            this.comboDestinationPath.Items.Clear();
            foreach(CatalogFolderToCatalog item in folders)
            {
                this.comboDestinationPath.Items.Add(item.Folder);
            }

            // Try to re-select existing path.
            if(!String.IsNullOrEmpty(existing))
            {
                BaseDestinationComboSelectString(existing);
            }
            else
            {
                BaseDestinationComboSelectString(this.data.CatalogToModify.CaptureBaseDestinationPath);
            }
        }

        /// <summary>
        /// An empty or null string leaves the selection as it is. FindString returns the first
        /// entry that begins with the string, ignoring case, or -1, in which case the selection is
        /// also left unchanged.
        /// </summary>
        private void BaseDestinationComboSelectString(string stringToSelect)
        {
            if(String.IsNullOrEmpty(stringToSelect))
            {
                return;
            }

            int cSel = this.comboDestinationPath.FindString(stringToSelect);
            if(cSel > -1)
            {
                this.comboDestinationPath.SelectedIndex = cSel;
            }
        }

        /// <summary>
        /// The checks run in order: at least one folder, a selected destination, no overlap with
        /// other catalogs' folders, and a destination that is still one of this catalog's folders.
        /// Each failure shows a warning and returns false before anything is stored.
        /// </summary>
        internal override bool CheckContinue()
        {
            string message = "";
            string strBaseDestino = "";

            if(this.listFolders.Items.Count < 1)
            {
                message = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_CheckContinue_AddDocumentFolder;
                MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                this.btnAdd.Focus();
                this.btnAdd.Select();
                return false;
            }

            if(comboDestinationPath.SelectedIndex > -1)
            {
                strBaseDestino = comboDestinationPath.SelectedItem.ToString();
            }

            if(strBaseDestino.Length < 1)
            {
                message = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_CheckContinue_SelectDestinationFolder;
                MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                comboDestinationPath.Focus();
                return false;
            }

            // Normalises the chosen entry to an absolute path. That normalised value is both
            // compared against the folders and stored.
            strBaseDestino = System.IO.Path.GetFullPath(strBaseDestino);

            // Check for newpath conflicting with existing doc paths
            CatalogFolderToCatalogCollection folders = new CatalogFolderToCatalogCollection();
            // When OriginalName is non-empty, the folders are loaded with LoadAllMinus given that
            // name; otherwise every catalog's folders are loaded.
            if (data.OriginalName.Length > 0)
                folders.LoadAllMinus(data.OriginalName);
            else
                folders.LoadAll();

            foreach (CatalogFolderToCatalog item in folders)
            {
              string folder = item.Folder;
              if (!folder.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase))
              {
                folder += "\\";
              }

              foreach (CatalogFolderToCatalog newitem in listFolders.Items)
              {
                string newitemfolder = newitem.Folder;
                if (!newitemfolder.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase))
                {
                  newitemfolder += "\\";
                }

                // With trailing backslashes on both sides, a prefix test in either direction
                // catches nesting. "C:\Docs\" conflicts with "C:\Docs\Sub\", but "C:\Docs2\" does
                // not conflict with "C:\Docs\".
                if (folder.StartsWith(newitemfolder, StringComparison.InvariantCultureIgnoreCase) ||
                    newitemfolder.StartsWith(folder, StringComparison.InvariantCultureIgnoreCase))
                {
                  message = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_CheckContinue_DocumentFolderInOtherCatalog;
                  MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                  return false;
                }
              }
            }

            // Check whether the base path is one of the catalog's document folders
            bool bNewBaseFound;
            bNewBaseFound = false;
            // Each stored Folder is compared with the full destination path, ignoring case,
            // without adding trailing backslashes.
            foreach (CatalogFolderToCatalog item in
                    this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId)
            {
                if (String.Compare(item.Folder, strBaseDestino, true) == 0)
                {
                    bNewBaseFound = true;
                    break;
                }
            }

            if (!bNewBaseFound)
            {
                message = ResourceFiles.LocalizedResources.SR_ucCatalogFolders_CheckContinue_NoLongerDocumentFolder;
                message += Environment.NewLine;
                message += ResourceFiles.LocalizedResources.SR_ucCatalogFolders_CheckContinue_ChooseCaptureFolder;
                MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                comboDestinationPath.Focus();
                return false;
            }

            // The destination is written to the catalog only after every check has passed, and the
            // result of the base check is returned.
            this.data.CatalogToModify.CaptureBaseDestinationPath = strBaseDestino;
            return base.CheckContinue ();
        }
	}
}
