/*
 * Runs the catalog administration tool: Main wires up the EntitySpaces provider and the SQL
 * connection, checks that the database schema version matches the application, and only then opens
 * the management window. The window lists catalogs as lightweight Catalog objects that carry just
 * Id and Name. Whenever an operation needs the full entity, SelectedCatalog reloads it from the
 * database by primary key. Create, batch-create, modify and delete each re-test the schema version
 * before showing any dialog, and most re-test it again just before saving. Maintenance actions are
 * picked from a combo box of CatalogUpdateAction/label pairs; most queue work through
 * ServiceCommand, while refiling and make-searchable open their own dialogs. The Go button's
 * enabled state depends on both the list selection and the chosen action, so the two
 * SelectedIndexChanged handlers call each other's logic to keep it in sync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

using EntitySpaces.LoaderMT;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.CatalogManager
{
    internal partial class formManage : Form
    {
        internal const string taskPrefix = "admLOA_";

        internal formManage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the provider factory must be set before TheSystem.SetupSqlConnection,
        /// and both must happen before the DB schema test below can reach the database.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Setup EntitySpaces
            esProviderFactory.Factory = new esDataProviderFactory();

            //now setup instance of main entity used to hold connection info
            TheSystem.SetupSqlConnection();

            Application.EnableVisualStyles();

            string errorMessage = "";

            DB catDB = new DB();
            // The schema check runs before any window is created, so a mismatched or unreachable
            // database stops the program with only a message box.
            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (DB.SqlSchemaVersionException ex)
            {
                // AppVersion greater than SqlVersion means the database is behind the application,
                // so the user is told to update the schema; in every other mismatch, such as a
                // database newer than the application, the user is told to contact an
                // administrator. For example, app 5 against SQL 4 gives the update-schema text.
                if (ex.AppVersion > ex.SqlVersion) { errorMessage = ex.Message + Environment.NewLine + Environment.NewLine + LocalizedResources.SR_formManage_Main_UpdateSchema; }
                else { errorMessage = ex.Message + Environment.NewLine + Environment.NewLine + LocalizedResources.SR_formManage_Main_ContactAdministrator; }
                MessageBox.Show(errorMessage, LocalizedResources.SR_Warning);
                // Returning here ends Main without calling Application.Run, so the program exits
                // after the message.
                return;
            }
            catch (Exception ex)
            {
                // Any other exception is reported as a connection failure, with the exception text
                // shown first.
                errorMessage = ex.Message + Environment.NewLine + Environment.NewLine;
                errorMessage += LocalizedResources.SR_formManage_Main_SqlConnectError;
                MessageBox.Show(errorMessage, LocalizedResources.SR_Warning);
                return;
            }
            Application.Run(new formManage());
        }

        /// <summary>
        /// Builds the window's initial state: it appends the version to the title, fills the action
        /// combo box, applies the license edition, loads the catalog list and then refreshes the
        /// enabled state of every button.
        /// </summary>
        private void formManage_Load(object sender, EventArgs e)
        {
            string errorMessage = "";

            this.Text = this.Text + " v" + TheSystem.GetVersion(TheSystem.AssemblyVersions.CatalogManager);

            #region [  fill in catalog update action combo box   ]

            // Each entry pairs an action with its localized label, and the combo box displays the
            // label through DisplayMember "Value". The order of these Add calls is the order the
            // user sees; the enum's own order plays no part.
            KeyValuePair<CatalogUpdateAction, string> cuSel = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.AddDocsToSelected, LocalizedResources.SR_formManage_formManageLoad_AddToSelected);
            cbCatalogUpdateAction.Items.Add(cuSel);
            KeyValuePair<CatalogUpdateAction, string> cuAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.AddDocsToAll, LocalizedResources.SR_formManage_formManageLoad_AddToAll);
            cbCatalogUpdateAction.Items.Add(cuAll);

            KeyValuePair<CatalogUpdateAction, string> rbSel = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RebuildSelected, LocalizedResources.SR_formManage_formManageLoad_RebuildSelected);
            cbCatalogUpdateAction.Items.Add(rbSel);
            KeyValuePair<CatalogUpdateAction, string> rbAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RebuildAll, LocalizedResources.SR_formManage_formManageLoad_RebuildAll);
            cbCatalogUpdateAction.Items.Add(rbAll);

            KeyValuePair<CatalogUpdateAction, string> rfSel = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RetroFafSelected, LocalizedResources.SR_formManage_formManageLoad_RefileSelected);
            cbCatalogUpdateAction.Items.Add(rfSel);
            KeyValuePair<CatalogUpdateAction, string> rfAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RetroFafAll, LocalizedResources.SR_formManage_formManageLoad_RefileAll);
            cbCatalogUpdateAction.Items.Add(rfAll);

            KeyValuePair<CatalogUpdateAction, string> msSel = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.MakeSearchableSelected, LocalizedResources.SR_formManage_formManageLoad_MakeSearchableSelected);
            cbCatalogUpdateAction.Items.Add(msSel);
            KeyValuePair<CatalogUpdateAction, string> msAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.MakeSearchableAll, LocalizedResources.SR_formManage_formManageLoad_MakeSearchableAll);
            cbCatalogUpdateAction.Items.Add(msAll);

            KeyValuePair<CatalogUpdateAction, string> createMissingThumbnailsSelected = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.CreateMissingThumbnailsSelected, LocalizedResources.SR_formManage_formManageLoad_CreateMissingThumbnailsSelected);
            cbCatalogUpdateAction.Items.Add(createMissingThumbnailsSelected);
            KeyValuePair<CatalogUpdateAction, string> createMissingThumbnailsAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.CreateMissingThumbnailsAll, LocalizedResources.SR_formManage_formManageLoad_CreateMissingThumbnailsAll);
            cbCatalogUpdateAction.Items.Add(createMissingThumbnailsAll);

            KeyValuePair<CatalogUpdateAction, string> rebuildThumbnaislSelected = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RebuildThumbnailsSelected, LocalizedResources.SR_formManage_formManageLoad_RebuildThumbnailsSelected);
            cbCatalogUpdateAction.Items.Add(rebuildThumbnaislSelected);
            KeyValuePair<CatalogUpdateAction, string> rebuildThumbnailsAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RebuildThumbnailsAll, LocalizedResources.SR_formManage_formManageLoad_RebuildThumbnailsAll);
            cbCatalogUpdateAction.Items.Add(rebuildThumbnailsAll);

            KeyValuePair<CatalogUpdateAction, string> removeEmptyFoldersSelected = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RemoveEmptyFoldersSelected, LocalizedResources.SR_formManage_formManageLoad_RemoveEmptyFoldersSelected);
            cbCatalogUpdateAction.Items.Add(removeEmptyFoldersSelected);
            KeyValuePair<CatalogUpdateAction, string> removeEmptyFoldersAll = new KeyValuePair<CatalogUpdateAction, string>(CatalogUpdateAction.RemoveEmptyFoldersAll, LocalizedResources.SR_formManage_formManageLoad_RemoveEmptyFoldersAll);
            cbCatalogUpdateAction.Items.Add(removeEmptyFoldersAll);

            cbCatalogUpdateAction.DisplayMember = "Value";
            // Selecting index 0 makes AddDocsToSelected the default and raises
            // cbCatalogUpdateAction_SelectedIndexChanged. The catalog list is still empty at this
            // point, so that handler disables Go; it is re-run at the end of this method.
            cbCatalogUpdateAction.SelectedIndex = 0;

            #endregion

            UserLicense license = new UserLicense();
            // Only the Standard edition hides batch creation; every other edition keeps the button
            // visible.
            if (license.Edition == ContentCentralEdition.Standard) { btnBatchNew.Visible = false; }

            try
            {
                // Loading the list is inside the try so that a database failure shows a warning
                // instead of preventing the window from opening.
                ReloadCatalogList();

                // StartNewCatalogWizard is a static flag set outside this form; when it is set,
                // the new-catalog dialog opens as soon as the window loads. NewCatalogWizard
                // clears the flag, so the automatic start happens only once.
                if (StartNewCatalogWizard)
                {
                    btnNew_Click(sender, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
            }
            // These run whether or not loading succeeded, so Modify, Details, Delete and Go start
            // out enabled or disabled to match the list's actual contents, which may be empty.
            listCatalogs_SelectedIndexChanged(sender, new EventArgs());
            cbCatalogUpdateAction_SelectedIndexChanged(sender, new EventArgs());
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Delegates to NewCatalogQuick, which owns the schema check and the choice between the
        /// quick path and the full wizard.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            //New
            NewCatalogQuick();
        }

        /// <summary>
        /// Opens the batch-creation wizard after confirming that the database is reachable and its
        /// schema version matches.
        /// </summary>
        private void btnBatchNew_Click(object sender, EventArgs e)
        {
            string errorMessage = "";

            DB catDB = new DB();

            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                return;
            }

            formWizard w = new formWizard(LocalizedResources.SR_formManage_btnBatchNewClick_CreationWizard);
            // All eight pages receive the same BatchNewCatalogsData instance, and they are added
            // in the order shown.
            BatchNewCatalogsData nd = new BatchNewCatalogsData();
            ucBatchNewIntro page1 = new ucBatchNewIntro(nd);
            ucBatchNewTemplateAndFolders page2 = new ucBatchNewTemplateAndFolders(nd);
            ucBatchNewCreateUserGroup page3a = new ucBatchNewCreateUserGroup(nd);
            ucBatchNewCreateUser page3b = new ucBatchNewCreateUser(nd);
            ucBatchNewCreateGroup page3c = new ucBatchNewCreateGroup(nd);
            ucBatchNewAddUsers page4 = new ucBatchNewAddUsers(nd);
            ucBatchNewAddGroups page5 = new ucBatchNewAddGroups(nd);
            ucBatchNewSummary page6 = new ucBatchNewSummary(nd);

            w.AddPage(page1);
            w.AddPage(page2);
            w.AddPage(page3a);
            w.AddPage(page3b);
            w.AddPage(page3c);
            w.AddPage(page4);
            w.AddPage(page5);
            w.AddPage(page6);

            DialogResult result = w.ShowDialog(this);
            // The list is rebuilt only on OK, because the wizard may have created several catalogs
            // that this form does not hold.
            if (result == DialogResult.OK) { ReloadCatalogList(); }
        }

        /// <summary>
        /// Edits the selected catalog in a five-page dialog and saves it. If the save changes the
        /// catalog's location, it also queues an update command for the new catalog and removes the
        /// old index files.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            string errorMessage = "";

            DB catDB = new DB();

            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                return;
            }

            // The schema check comes before the selection check, so a broken connection is
            // reported even when nothing is selected.
            if (SelectedIndex == -1) { return; }

            // The names of every listed catalog, including the one being edited, are passed to the
            // page data together with the catalog.
            string[] catalogNames = new string[listCatalogs.Items.Count];
            for (int index = 0; index < listCatalogs.Items.Count; index++)
            {
                // The cast holds because AddCatalogToList and the SelectedCatalog setter put only
                // Catalog objects into the list.
                catalogNames[index] = (listCatalogs.Items[index] as Catalog).Name;
            }

            //Modify
            Catalog catOld = this.SelectedCatalog;
            // catNew is a separate object, loaded by name, so edits made in the dialog never touch
            // catOld. catOld keeps the original location, which IsSameLocation compares against
            // after the dialog closes.
            Catalog catNew = new Catalog();
            catNew.LoadCustom(catOld.Name);

            NewModifyCatalogData nd = new NewModifyCatalogData(catNew, catalogNames);
            // Unlike the new-catalog wizard, this dialog includes the advanced page.
            formModifyCatalog fmc = new formModifyCatalog();
            ucCatalogName page1 = new ucCatalogName(nd);
            ucCatalogFolders page2 = new ucCatalogFolders(nd);
            ucCatalogCapture page3 = new ucCatalogCapture(nd);
            ucCatalogSchedule page4 = new ucCatalogSchedule(nd);
            ucCatalogAdvanced page5 = new ucCatalogAdvanced(nd);

            fmc.AddPage(page1);
            fmc.AddPage(page2);
            fmc.AddPage(page3);
            fmc.AddPage(page4);
            fmc.AddPage(page5);

            DialogResult result = fmc.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                // moved is computed before saving because the old index path is needed afterwards
                // to delete the old files.
                bool moved = !catOld.IsSameLocation(catNew);
                if (moved)
                {
                    errorMessage = LocalizedResources.SR_formManage_btnModifyClick_IndexLocationChanged;
                    errorMessage += Environment.NewLine + LocalizedResources.SR_formManage_btnModifyClick_Continue;
                    // Declining discards the edits; nothing has been saved yet at this point.
                    if (DialogResult.Yes != MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning, MessageBoxButtons.YesNo))
                    {
                        MessageBox.Show(this, LocalizedResources.SR_formManage_btnModifyClick_NotSaved, LocalizedResources.SR_Info);
                        return;
                    }
                }
                // The save comes before any index cleanup, so a failed save returns early and the
                // old index files are left in place.
                try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); catNew.Save(); }
                catch (Exception ex)
                {
                    errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                    MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                    return;
                }

                // Replaces the list entry with an Id/Name copy of the saved catalog, so a rename
                // shows up in the list.
                this.SelectedCatalog = catNew;

                if (moved)
                {
                    // The arguments follow the same positions as in btnCatalogActionGo_Click: no
                    // document add, rebuild set to true, and false in the last position. The old
                    // index files are deleted only after the command has been queued for the new
                    // location.
                    ServiceCommand.CreateCatalogUpdateCommands(catNew, false, true, false, false);
                    DeleteIndexFiles(catOld.IndexPath);
                }
            }
        }

        /// <summary>
        /// Deletes the selected catalog after a confirmation: it removes the list entry, the index
        /// files on disk, all documents and post-scan documents of each doc type, and finally the
        /// catalog row.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            string errorMessage = "";

            DB catDB = new DB();

            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                return;
            }

            // The index is captured first because RemoveAt below changes which item the list
            // reports as selected.
            int selectedIndex = this.SelectedIndex;
            if (selectedIndex > -1)
            {
                errorMessage = LocalizedResources.SR_formManage_btnDeleteClick_ConfirmDelete;
                DialogResult dlgResult = MessageBox.Show(this, errorMessage, LocalizedResources.SR_formManage_btnDeleteClick_ConfirmDeleteTitle, MessageBoxButtons.YesNo);
                if (dlgResult != DialogResult.Yes) { return; }
                
                try
                {
                    catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
                    
                    // The full entity must be loaded before RemoveAt, because SelectedCatalog
                    // reads the list item at the current index.
                    Catalog cat = this.SelectedCatalog;
                    listCatalogs.Items.RemoveAt(selectedIndex);

                    DeleteIndexFiles(cat.IndexPath);

                    // The documents of each doc type are deleted before the catalog is marked
                    // deleted and saved.
                    foreach (DocType docType in cat.DocTypeCollectionByCatalogId)
                    {
                        DocumentCollection.DeleteByDocType(docType.Id.Value);
                        PostScanDocumentCollection.DeleteByDocType(docType.Id.Value);
                    }

                    cat.MarkAsDeleted();
                    cat.Save();

                    // Re-selecting the same index moves the selection to the item that followed
                    // the deleted one. If the deleted item was the last one, for example index 2
                    // of 3, then 2 is past the new last index 1, so the setter leaves nothing
                    // selected.
                    this.SelectedIndex = selectedIndex;
                }
                catch (Exception ex)
                {
                    errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                    MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                }
            }
        }

        /// <summary>
        /// Best-effort removal of a catalog's index directory: every failure is swallowed,
        /// including a missing directory. Each file delete has its own catch, so one locked file
        /// does not stop the others from being deleted.
        /// </summary>
        private void DeleteIndexFiles(string indexPath)
        {
            try
            {
                string[] indexFiles = Directory.GetFiles(indexPath, "*.ix", SearchOption.TopDirectoryOnly);
                foreach (string indexFile in indexFiles)
                {
                    try { File.Delete(indexFile); }
                    catch { }
                }

                // These two names are deleted explicitly because neither ends in ".ix", so the
                // pattern above does not match them.
                try { File.Delete(Path.Combine(indexPath, "index_v.ix.log")); }
                catch { }

                try { File.Delete(Path.Combine(indexPath, "indexlog.dat")); }
                catch { }

                // The delete is non-recursive, so it fails, silently, if any other file or
                // subdirectory remains in the folder.
                Directory.Delete(indexPath, false);
            }
            catch { }
        }

        /// <summary>
        /// Shows the details dialog for the selected catalog.
        /// </summary>
        private void btnDetails_Click(object sender, EventArgs e)
        {
            Catalog catalog = this.SelectedCatalog;
            // A null catalog covers both no selection and a catalog whose row could not be loaded.
            if (catalog == null) { return; }
            formDetails form = new formDetails(catalog);
            form.ShowDialog(this);
        }

        /// <summary>
        /// Carries out the chosen maintenance action. The blocks below are independent if
        /// statements, but the action is a single value, so exactly one block runs.
        /// </summary>
        private void btnCatalogActionGo_Click(object sender, EventArgs e)
        {
            CatalogUpdateAction action = ((KeyValuePair<CatalogUpdateAction, string>)cbCatalogUpdateAction.SelectedItem).Key;
            bool rebuildIndexes = false;
            // addDocs and rebuildIndexes together decide the flags passed to
            // CreateCatalogUpdateCommands. For example, AddDocsToAll gives (catalog, true, false,
            // false, false), and RebuildSelected gives (catalog, false, true, false, true).
            bool addDocs = ((action == CatalogUpdateAction.AddDocsToSelected) || (action == CatalogUpdateAction.AddDocsToAll));

            // if rebuilding, show extra warning message
            if ((action == CatalogUpdateAction.RebuildSelected) || (action == CatalogUpdateAction.RebuildAll))
            {
                string message = LocalizedResources.SR_formManage_btnCatalogActionGoClick_RebuildMessage;
                message += Environment.NewLine + Environment.NewLine;
                message += LocalizedResources.SR_formManage_btnCatalogActionGoClick_ConfirmRebuildIndexes;
                if (MessageBox.Show(this, message, LocalizedResources.SR_formManage_btnCatalogActionGoClick_ConfirmRebuildIndexesTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                // rebuildIndexes becomes true only after the user answers Yes; any other answer
                // returns before a command is queued.
                rebuildIndexes = true;
            }

            if ((action == CatalogUpdateAction.AddDocsToSelected) || (action == CatalogUpdateAction.RebuildSelected))
            {
                Catalog selectedCatalog = this.SelectedCatalog;
                if (selectedCatalog == null) { return; }

                // rebuildIndexes is passed in both the third and fifth positions, so a rebuild
                // sets both flags while an add sets neither.
                ServiceCommand.CreateCatalogUpdateCommands(selectedCatalog, addDocs, rebuildIndexes, false, rebuildIndexes);
                string message = LocalizedResources.SR_CatalogUpdateShortly;
                MessageBox.Show(this, message, LocalizedResources.SR_CatalogUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if ((action == CatalogUpdateAction.AddDocsToAll) || (action == CatalogUpdateAction.RebuildAll))
            {
                // The "All" actions load every catalog from the database, not from the list, and
                // queue one command per catalog. With zero catalogs, no command is queued but the
                // message is still shown.
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadAll();

                foreach (Catalog catalog in catalogs)
                {
                    ServiceCommand.CreateCatalogUpdateCommands(catalog, addDocs, rebuildIndexes, false, rebuildIndexes);
                }

                string message = LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdataMessage;
                MessageBox.Show(this, message, LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Refiling asks for confirmation in a warning form, then runs the refile dialog for
            // this single catalog's Id.
            if (action == CatalogUpdateAction.RetroFafSelected)
            {
                Catalog cat = this.SelectedCatalog;
                if (cat == null) { return; }

                formRetroFolderFileBuildingWarning warningForm = new formRetroFolderFileBuildingWarning();
                DialogResult warningResult = warningForm.ShowDialog(this);
                if (warningResult == DialogResult.OK)
                {
                    formRetroFolderFileBuilding form = new formRetroFolderFileBuilding(cat.Id.Value);
                    form.ShowDialog(this);
                }
            }

            if (action == CatalogUpdateAction.RetroFafAll)
            {
                CatalogCollection catalogs = new CatalogCollection();
                // Only the Id column is selected, because this path needs nothing but the Ids.
                catalogs.Query.Select(catalogs.Query.Id);
                catalogs.LoadAll();

                List<Guid> catIds = new List<Guid>();
                foreach (Catalog c in catalogs) { catIds.Add(c.Id.Value); }

                formRetroFolderFileBuildingWarning warningForm = new formRetroFolderFileBuildingWarning();
                DialogResult warningResult = warningForm.ShowDialog(this);
                if (warningResult == DialogResult.OK)
                {
                    formRetroFolderFileBuilding form = new formRetroFolderFileBuilding(catIds);
                    form.ShowDialog(this);
                }
            }

            if (action == CatalogUpdateAction.MakeSearchableSelected)
            {
                Catalog cat = this.SelectedCatalog;
                if (cat == null) { return; }

                formMakeSearchableWarning warningForm = new formMakeSearchableWarning();
                DialogResult warningResult = warningForm.ShowDialog(this);
                if (warningResult == DialogResult.OK)
                {
                    // The extensions and options the user chose in the warning form are passed to
                    // the make-searchable dialog.
                    formMakeSearchable form = new formMakeSearchable(cat.Id.Value, warningForm.Extensions, warningForm.MakeSearchableAction, warningForm.OnlyDocsIdentifiedAsNotSearchable);
                    form.ShowDialog(this);
                }
            }

            if (action == CatalogUpdateAction.MakeSearchableAll)
            {
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.Query.Select(catalogs.Query.Id);
                catalogs.LoadAll();

                List<Guid> catIds = new List<Guid>();
                foreach (Catalog c in catalogs) { catIds.Add(c.Id.Value); }

                formMakeSearchableWarning warningForm = new formMakeSearchableWarning();
                DialogResult warningResult = warningForm.ShowDialog(this);
                if (warningResult == DialogResult.OK)
                {
                    formMakeSearchable form = new formMakeSearchable(catIds, warningForm.Extensions, warningForm.MakeSearchableAction, warningForm.OnlyDocsIdentifiedAsNotSearchable);
                    form.ShowDialog(this);
                }
            }

            if (action == CatalogUpdateAction.RebuildThumbnailsSelected)
            {
                Catalog selectedCatalog = this.SelectedCatalog;
                if (selectedCatalog == null) { return; }

                // Each thumbnail and empty-folder action on the selected catalog queues a single
                // command and then shows the same "update shortly" message.
                ServiceCommand.CreateThumbnailCreateAllCommand(selectedCatalog);
                string message = LocalizedResources.SR_CatalogUpdateShortly;
                MessageBox.Show(this, message, LocalizedResources.SR_CatalogUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (action == CatalogUpdateAction.RebuildThumbnailsAll)
            {
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadAll();

                foreach (Catalog catalog in catalogs)
                {
                    ServiceCommand.CreateThumbnailCreateAllCommand(catalog);
                }

                string message = LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdataMessage;
                MessageBox.Show(this, message, LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (action == CatalogUpdateAction.CreateMissingThumbnailsSelected)
            {
                Catalog selectedCatalog = this.SelectedCatalog;
                if (selectedCatalog == null) { return; }

                ServiceCommand.CreateThumbnailCreateMissingCommand(selectedCatalog);
                string message = LocalizedResources.SR_CatalogUpdateShortly;
                MessageBox.Show(this, message, LocalizedResources.SR_CatalogUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (action == CatalogUpdateAction.CreateMissingThumbnailsAll)
            {
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadAll();

                foreach (Catalog catalog in catalogs)
                {
                    ServiceCommand.CreateThumbnailCreateMissingCommand(catalog);
                }

                string message = LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdataMessage;
                MessageBox.Show(this, message, LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (action == CatalogUpdateAction.RemoveEmptyFoldersSelected)
            {
                Catalog selectedCatalog = this.SelectedCatalog;
                if (selectedCatalog == null) { return; }

                ServiceCommand.CreateRemoveEmptyFoldersCommand(selectedCatalog);
                string message = LocalizedResources.SR_CatalogUpdateShortly;
                MessageBox.Show(this, message, LocalizedResources.SR_CatalogUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (action == CatalogUpdateAction.RemoveEmptyFoldersAll)
            {
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadAll();

                foreach (Catalog catalog in catalogs)
                {
                    ServiceCommand.CreateRemoveEmptyFoldersCommand(catalog);
                }

                string message = LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdataMessage;
                MessageBox.Show(this, message, LocalizedResources.SR_formManage_btnCatalogActionGoClick_CatalogsUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Opens the quick new-catalog dialog. If the user asks for the full wizard,
        /// NewCatalogWizard takes over; otherwise the catalog returned by the dialog is added to
        /// the list.
        /// </summary>
        private void NewCatalogQuick()
        {
            string errorMessage = "";

            DB catDB = new DB();

            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                return;
            }

            // Nothing happens unless the dialog returns OK.
            formNewCatalog newDialog = new formNewCatalog();
            if (newDialog.ShowDialog(this) == DialogResult.OK)
            {
                if (newDialog.UseWizard) { NewCatalogWizard(); }

                else
                {
                    this.AddCatalogToList(newDialog.NewCatalog);
                }
            }
        }

        /// <summary>
        /// Creates a catalog through the wizard, then saves it, prepares its default doc type, adds
        /// it to the list and can queue an initial build.
        /// </summary>
        private void NewCatalogWizard()
        {
            string errorMessage = "";

            DB catDB = new DB();

            try { catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString); }
            catch (Exception ex)
            {
                errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                return;
            }

            Catalog newCatalog = new Catalog();
            // AddNew puts the entity into the new-row state, so the Save below inserts it.
            newCatalog.AddNew();

            // These names are built the same way as in btnModify_Click and passed to the page data
            // together with the new catalog.
            string[] catalogNames = new string[listCatalogs.Items.Count];
            for (int index = 0; index < listCatalogs.Items.Count; index++)
            {
                catalogNames[index] = (listCatalogs.Items[index] as Catalog).Name;
            }

            NewModifyCatalogData data = new NewModifyCatalogData(newCatalog, catalogNames);
            formWizard wizard = new formWizard(LocalizedResources.SR_formManage_NewCatalogWizard_Wizard);
            ucCatalogName page1 = new ucCatalogName(data);
            ucCatalogFolders page2 = new ucCatalogFolders(data);
            ucCatalogCapture page3 = new ucCatalogCapture(data);
            ucCatalogSchedule page4 = new ucCatalogSchedule(data);
            ucCatalogWizardSummary page5 = new ucCatalogWizardSummary(data);

            // The pages are added in this order: name, folders, schedule, summary.
            wizard.AddPage(page1);
            wizard.AddPage(page2);
            wizard.AddPage(page4);
            wizard.AddPage(page5);

            // The flag is cleared here so the automatic start from formManage_Load happens only
            // once, and a wizard started that way gets a taskbar entry.
            if (StartNewCatalogWizard)
            {
                StartNewCatalogWizard = false;
                wizard.ShowInTaskbar = true;
            }

            DialogResult dialogResult = wizard.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                try
                {
                    // The schema is re-tested because the wizard may have stayed open for a long
                    // time.
                    catDB.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
                    
                    // The two setup calls below run after Save and use the Id of the saved
                    // catalog's default doc type.
                    newCatalog.Save();

                    // add special search result fields to doc type
                    DocTypeFieldCollection.AddSpecialSearchResultsFields(newCatalog.DefaultDocType.Id.Value);

                    // give admin group access to default doc type
                    DocTypePermissionCollection.AddAllPermissionsToAdminGroup(newCatalog.DefaultDocType.Id.Value);

                    // The catalog is added to the list only after the save and setup calls
                    // succeed, so a failure leaves the list unchanged.
                    AddCatalogToList(newCatalog);

                    // Choosing to build now on the summary page queues a document-add command with
                    // every other flag set to false.
                    if (page5.BuildCatalogNow)
                    {
                        ServiceCommand.CreateCatalogUpdateCommands(newCatalog, true, false, false, false);
                        errorMessage = LocalizedResources.SR_CatalogUpdateShortly;
                        MessageBox.Show(this, errorMessage, LocalizedResources.SR_CatalogUpdate, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = LocalizedResources.SR_UnableConnectSql + Environment.NewLine + ex.Message;
                    MessageBox.Show(this, errorMessage, LocalizedResources.SR_Warning);
                }
            }
        }

        /// <summary>
        /// Wraps the list box's selected index.
        /// </summary>
        private int SelectedIndex
        {
            get { return this.listCatalogs.SelectedIndex; }
            set
            {
                // Values past the last item are ignored, while -1 passes through and clears the
                // selection. With 3 items, for example, 3 is ignored and 2 selects the last item.
                if (value > (this.listCatalogs.Items.Count - 1)) { return; }
                this.listCatalogs.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Each get reloads the selected catalog from the database by Id, so callers store the
        /// result in a local variable. It returns null when nothing is selected or when the row no
        /// longer exists.
        /// </summary>
        private Catalog SelectedCatalog
        {
            get
            {
                if (this.SelectedIndex > -1)
                {
                    Catalog retCatalog = new Catalog();
                    if (retCatalog.LoadByPrimaryKey((this.listCatalogs.Items[this.SelectedIndex] as Catalog).Id.Value)) { return retCatalog; }
                }
                return null;
            }
            set
            {
                // The setter writes an Id/Name-only copy into the selected slot, so the list never
                // holds a full entity.
                if (this.SelectedIndex < 0 || value == null) { return; }
                Catalog catalog = new Catalog() { Id = value.Id, Name = value.Name };
                this.listCatalogs.Items[this.SelectedIndex] = catalog;
            }
        }

        /// <summary>
        /// Modify, Details and Delete all require a selected catalog; the Go button's state is then
        /// recomputed because "selected" actions depend on the selection too.
        /// </summary>
        private void listCatalogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool booSelected = (listCatalogs.SelectedIndices.Count > 0);
            btnModify.Enabled = booSelected;
            btnDetails.Enabled = booSelected;
            btnDelete.Enabled = booSelected;
            cbCatalogUpdateAction_SelectedIndexChanged(sender, new EventArgs());
        }

        /// <summary>
        /// Identifies the maintenance actions, each of which exists in a "selected" and an "all"
        /// variant. Each value is the key of one combo box pair and is handled by one case in the
        /// switch below and by one block in btnCatalogActionGo_Click.
        /// </summary>
        private enum CatalogUpdateAction
        {
            AddDocsToSelected,
            AddDocsToAll,
            RebuildSelected,
            RebuildAll,
            RetroFafSelected,
            RetroFafAll,
            MakeSearchableSelected,
            MakeSearchableAll,
            CreateMissingThumbnailsSelected,
            CreateMissingThumbnailsAll,
            RebuildThumbnailsSelected,
            RebuildThumbnailsAll,
            RemoveEmptyFoldersSelected,
            RemoveEmptyFoldersAll
        };

        /// <summary>
        /// "Selected" variants need a selected catalog. "All" variants need at least one catalog in
        /// the list, even though they later load their catalogs from the database.
        /// </summary>
        private void cbCatalogUpdateAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            CatalogUpdateAction action = ((KeyValuePair<CatalogUpdateAction, string>)cbCatalogUpdateAction.SelectedItem).Key;
            switch (action)
            {
                case CatalogUpdateAction.AddDocsToSelected:
                case CatalogUpdateAction.RebuildSelected:
                case CatalogUpdateAction.RetroFafSelected:
                case CatalogUpdateAction.MakeSearchableSelected:
                case CatalogUpdateAction.CreateMissingThumbnailsSelected:
                case CatalogUpdateAction.RebuildThumbnailsSelected:
                case CatalogUpdateAction.RemoveEmptyFoldersSelected:
                    btnCatalogActionGo.Enabled = (listCatalogs.SelectedIndices.Count > 0);
                    break;
                case CatalogUpdateAction.AddDocsToAll:
                case CatalogUpdateAction.RebuildAll:
                case CatalogUpdateAction.RetroFafAll:
                case CatalogUpdateAction.MakeSearchableAll:
                case CatalogUpdateAction.CreateMissingThumbnailsAll:
                case CatalogUpdateAction.RebuildThumbnailsAll:
                case CatalogUpdateAction.RemoveEmptyFoldersAll:
                    btnCatalogActionGo.Enabled = (listCatalogs.Items.Count > 0);
                    break;
            }
        }

        /// <summary>
        /// Double-clicking opens the same edit flow as the Modify button, including its schema
        /// check.
        /// </summary>
        private void listCatalogs_DoubleClick(object sender, EventArgs e)
        {
            btnModify_Click(sender, new EventArgs());
        }

        /// <summary>
        /// Rebuilds the list from the database, selecting only the Name and Id columns.
        /// </summary>
        private void ReloadCatalogList()
        {
            listCatalogs.Items.Clear();

            CatalogCollection catalogs = new CatalogCollection();
            CatalogQuery catQry = catalogs.Query;
            catQry.Select(catQry.Name, catQry.Id);
            catQry.Load();

            // DisplayMember "Name" controls the text shown in the list box.
            listCatalogs.DisplayMember = "Name";
            listCatalogs.ValueMember = "Id";

            // DetachEntity removes the entity from the collection, so Count drops by one on each
            // pass and the loop ends once the collection is empty. Each detached entity is then
            // copied by AddCatalogToList.
            while (catalogs.Count > 0)
            {
                Catalog c = catalogs.DetachEntity(catalogs[0]) as Catalog;
                this.AddCatalogToList(c);
            }
        }

        /// <summary>
        /// Stores a new Catalog holding only Id and Name; SelectedCatalog reloads the full entity
        /// whenever it is needed.
        /// </summary>
        private void AddCatalogToList(Catalog c)
        {
            Catalog catalog = new Catalog() { Id = c.Id, Name = c.Name };
            this.listCatalogs.Items.Add(catalog);
        }

        /// <summary>
        /// Read and cleared by this form, and set outside it to open the new-catalog flow on
        /// startup.
        /// </summary>
        internal static bool StartNewCatalogWizard = false;
    }
}
