/*
 * A wizard page where the user sets the catalog's name, description and index folder. On Load,
 * basePath is set to the system Indexes folder; for an existing catalog, marked by a non-empty
 * IndexPath, it is set to the parent of that path. Each edit of the name rebuilds the path as
 * basePath plus the sanitised name. Browsing sets the path to the chosen folder and moves basePath
 * to that folder's parent. CheckContinue checks the name and location and, only if all checks
 * pass, writes name, description and IndexPath to the catalog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucCatalogName : ucCatalogBase
    {
        internal ucCatalogName(NewModifyCatalogData data) : base(data)
        {
            InitializeComponent();
            // The names of existing catalogs, which CheckContinue uses to reject a duplicate name.
            this.CatalogNames = data.ExistingCatalogNames;
        }

        private void ucCatalogName_Load(object sender, System.EventArgs e)
        {
            SystemFolders sysfolder = new SystemFolders();
            this.basePath = sysfolder.Indexes;

            this.textName.Text = this.data.CatalogToModify.Name;
            this.textDesc.Text = this.data.CatalogToModify.Description;

            // A non-empty IndexPath marks an existing catalog. bModify and sOldName let
            // CheckContinue ignore the catalog's own current name.
            if(this.data.CatalogToModify.IndexPath.Length > 0)
            {
                //this is an existing catalog
                this.bModify = true;
                sOldName = this.data.CatalogToModify.Name;
                this.basePath = this.data.CatalogToModify.IndexPath.Trim();

                // basePath becomes the parent of the index folder, so renaming replaces only the
                // last part of the path. For example, "D:\Indexes\Sales" gives a basePath of
                // "D:\Indexes". For a root path, GetParent returns null and basePath stays
                // unchanged.
                DirectoryInfo DIParent = Directory.GetParent(this.basePath);       

                if(DIParent != null)
                { 
                    this.basePath = DIParent.FullName;
                }

                // Setting the name above can raise TextChanged, which builds a path from the
                // Indexes folder. This line restores the catalog's stored IndexPath.
                this.textPath.Text = this.data.CatalogToModify.IndexPath.Trim();
            } 
            else
            {
                //new catalog
                textName_TextChanged(sender, new EventArgs());
            }

            this.textName.Focus();
            this.textName.Select();
        }

        /// <summary>
        /// The trimmed name, with characters treated as invalid replaced by "_", is appended to
        /// basePath. For example, basePath "D:\Indexes" and name " Sales " give "D:\Indexes\Sales".
        /// </summary>
        private void textName_TextChanged(object sender, System.EventArgs e)
        {
            string outPath = PathUtility.SubstituteInvalidFileNameChars(this.textName.Text.Trim(), "_");
            this.textPath.Text = Path.Combine(this.basePath, outPath);
        }

        /// <summary>
        /// The dialog starts at the current path if it exists, otherwise at basePath. On OK, the
        /// chosen folder's parent becomes basePath, so a later name edit swaps the last part:
        /// choosing "E:\Idx\Old" and then typing "New" gives "E:\Idx\New".
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            this.folderBrowserDialog1.Description = ResourceFiles.LocalizedResources.SR_ucCatalogName_btnBrowseClick_SelectIndexFolder;
            this.folderBrowserDialog1.ShowNewFolderButton = true;
            if(Directory.Exists(this.textPath.Text))
            {
                this.folderBrowserDialog1.SelectedPath = this.textPath.Text.Trim();
            }
            else
            {
                this.folderBrowserDialog1.SelectedPath = this.basePath;
            }

            if(this.folderBrowserDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                basePath = this.folderBrowserDialog1.SelectedPath;
                DirectoryInfo DIParent = Directory.GetParent(basePath);       

                if(DIParent != null)
                { 
                    this.basePath = DIParent.FullName;
                }

                this.textPath.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// The checks run in order: name not blank, name unused, folder empty, and location not
        /// used by another catalog. Each failure warns the user and returns false.
        /// </summary>
        internal override bool CheckContinue()
        {
            string message = "";

            if(this.textName.Text.Trim().Length < 1)
            {
                message = ResourceFiles.LocalizedResources.SR_ucCatalogName_CheckContinue_NameCatalog;
                MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                this.textName.Focus();
                this.textName.Select();
                return false;
            }

            //Check to make sure the name doesn't exist
            string newName = this.textName.Text.Trim();
            // When modifying, any existing entry equal to the old name is skipped, so keeping or
            // re-entering the catalog's own name passes.
            foreach(string strName in CatalogNames)
            {
                if(bModify && String.Compare(strName, sOldName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    continue; //don't worry if the new name it is itself
                }

                if(String.Compare(strName, newName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    message = ResourceFiles.LocalizedResources.SR_ucCatalogName_CheckContinue_NameExists;
                    MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                    this.textName.Focus();
                    this.textName.Select();
                    return false;
                }
            }

            //Check to make sure directory is empty
            string strIndexPath = this.textPath.Text;
            // A folder that does not exist passes this check. Only files directly in the folder
            // count, not subfolders. A non-empty folder is accepted when IsSameLocation reports it
            // as the catalog's own location.
            if(Directory.Exists(strIndexPath))
            {
                string[] allFiles = Directory.GetFiles(strIndexPath);
                if((!this.data.CatalogToModify.IsSameLocation(strIndexPath)) && (allFiles.Length > 0))
                {
                    message = ResourceFiles.LocalizedResources.SR_ucCatalogName_CheckContinue_ChooseEmptyFolder;
                    MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                    return false;
                }
            }

            //Check to make sure no other catalog is using this location
            CatalogCollection cols = new CatalogCollection();
            cols.LoadAll();
            foreach(Catalog catalog in cols)
            {
                // A catalog that is not new is matched by Id, so it can keep its own location.
                if(!this.data.CatalogToModify.isNew && this.data.CatalogToModify.Id.Value == catalog.Id.Value)
                {
                    //the catalog being modified may keep its own location
                    continue;
                }

                if(catalog.IsSameLocation(this.textPath.Text))
                {
                    message = ResourceFiles.LocalizedResources.SR_ucCatalogName_CheckContinue_LocationInUse;
                    MessageBox.Show(this, message, ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                    return false;
                }
            }

            // The catalog is updated only after every check has passed.
            this.data.CatalogToModify.Name = this.textName.Text.Trim();
            this.data.CatalogToModify.Description = this.textDesc.Text.Trim();            
            this.data.CatalogToModify.IndexPath = this.textPath.Text.Trim();

            return base.CheckContinue();
        }
	}
}
