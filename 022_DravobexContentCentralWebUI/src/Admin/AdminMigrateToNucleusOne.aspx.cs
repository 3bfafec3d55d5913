/*
 * Configures and starts the migration of this system's content to Nucleus One. On every request
 * the page loads the Nucleus One integration application record, its settings and the ordered
 * migration task list, and builds an SDK app from the effective API key. On a first load it asks
 * the API for the organizations, caches them in ViewState and restores the saved choices.
 * Postbacks read the organizations back from ViewState instead. SetUIState and BindData then
 * derive controls and grids from the CurrentMigrationStep string. Begin and Finalize create
 * workflow rules, advance that step and redirect, so the next load shows the new state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt.Collections;
using Dravobex.NucleusOneDotNetSdk;
using Dravobex.NucleusOneDotNetSdk.Common.Model;
using Dravobex.NucleusOneDotNetSdk.Model;
using EntitySpaces.Core;
using Util = Dravobex.NucleusOneDotNetSdk.Common.Util;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminMigrateToNucleusOne : AdminBasePage
    {
        /// <summary>
        /// Loaded by EnsureInitialized. Its Id stays empty until a record is found or
        /// EnsureIntegrationApplicationExists saves one, and GetEffectiveApiKey and
        /// IntegrationAppExists both test that Id.
        /// </summary>
        IntegrationApplication _integrationApplication;
        /// <summary>
        /// Keyed by the integration application's Id. It is created in EnsureInitialized or
        /// EnsureIntegrationApplicationExists, and until then it stays null.
        /// </summary>
        IntegrationApplication.NucleusOne.Settings _settings;
        /// <summary>
        /// EnsureInitialized skips its work while this is non-null, unless it is forced to run
        /// again.
        /// </summary>
        NucleusOneApp _n1App;
        /// <summary>
        /// Filled from the API on a first load or a successful connection test, and from ViewState
        /// on postbacks.
        /// </summary>
        OrganizationForClientCollection _n1Orgs;
        Dictionary<string, OrganizationProjectCollection> _n1CatalogsAndDocTypes;
        /// <summary>
        /// Rows of dgMigration in display order: catalogs and doc types, users, docs and folders,
        /// then finalization once the docs step is complete.
        /// </summary>
        List<NucleusOneMigrationTask> _n1MigrationTasks;
        bool _migrationIsInProgress;

        /// <summary>
        /// ViewState key for the organization collection, so postbacks don't call the API again.
        /// </summary>
        const string VS_N1Organizations = "VS_N1Organizations";
        /// <summary>
        /// Session key holding an API key typed into textApiKey, so later postbacks with an empty
        /// textbox can still use it.
        /// </summary>
        const string Session_ApiKey = "Session_ApiKey";

        protected override void OnInit (EventArgs e)
        {
            // Assigned before base.OnInit so the required permission is in place for the base
            // page's own initialization.
            PagePermissionType = AdminPermission.PermissionType.Integrations;
            base.OnInit (e);
        }   

        protected override void OnLoad (EventArgs e)
        {
            base.OnLoad(e);

            // On postbacks LoadPageStateFromPersistenceMedium has usually already initialized, and
            // then the _n1App guard makes this call do nothing.
            EnsureInitialized();

            if (IsPostBack)
            {
                if (!String.IsNullOrEmpty (textApiKey.Text))
                {
                    Session[Session_ApiKey] = textApiKey.Text;
                }

                // The organizations come back from ViewState here because postbacks don't run
                // InitializeN1Data.
                ReconstituteN1DataFromViewState();
            }
            else
            {
                bool existed;
                // Creates the record if it is missing, so _settings is non-null for the rest of
                // this method.
                EnsureIntegrationApplicationExists (out existed);

                // Runs the async load on the thread pool and blocks until it finishes, so its
                // awaits don't depend on the request's synchronization context while Wait holds
                // that thread.
                Task.Run (InitializeN1Data).Wait ();

                if (existed)
                {
                    listDestinationN1Org.SelectedValue = _settings.DestinationN1OrgId;

                    // Only Error checks the stop radio. Any other stored value shows the
                    // placeholder option.
                    if (_settings.MissingDocumentFileHandlingEnum == IntegrationApplication.NucleusOne.MissingDocumentFileHandling.Error)
                    {
                        radioMissingDocumentFileHandlingStopWithError.Checked = true;
                        radioMissingDocumentFileHandlingSubstituteWithPlaceholderFile.Checked = false;
                    }
                    else
                    {
                        radioMissingDocumentFileHandlingStopWithError.Checked = false;
                        radioMissingDocumentFileHandlingSubstituteWithPlaceholderFile.Checked = true;
                    }
                }
                else
                {
                    // A brand-new record shouldn't use an API key left in the session from
                    // earlier.
                    RemoveSessionParms();

                    if (listDestinationN1Org.Items.Count > 0)
                        listDestinationN1Org.SelectedIndex = 0;
                }

                // Stores the default selection so Begin can appear. With no organizations loaded,
                // UpdateDestinationN1OrgInSettings returns early and the id stays null.
                if (_settings.DestinationN1OrgId == null)
                    UpdateDestinationN1OrgInSettings();
            }

            // Runs before BindData, which reads the same settings to decide which grids to show.
            SetUIState();

            BindData();
        }

        protected void hlMigrationLog_Click (object sender, EventArgs e)
        {
            try
            {
                // Opens the event viewer filtered to N1Migration entries, 25 per page.
                // Response.Redirect ends the request by raising ThreadAbortException, and the
                // empty catch keeps that from surfacing as an error.
                Response.Redirect($@"~/Admin/AdminEventViewer.aspx?initialAction={LogEntry.ActionType.N1Migration.ToString()}&initialPerPage=25");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }

        void SetUIState()
        {
            // Any non-empty step means Begin has been pressed.
            _migrationIsInProgress = !String.IsNullOrEmpty(_settings.CurrentMigrationStep);

            bool atTopOfStateMachine = !_migrationIsInProgress;
            // True once the step is DocumentMigrationComplete, FinalizeMigration or Finalized.
            // From then on the missing-file option is locked. For example, at step "Task_Users"
            // the org list is disabled, the radios stay enabled and Begin is hidden.
            bool stepMigrateDocsAndFoldersIsInProgress = _migrationIsInProgress && IsDocsAndFoldersMigrationStepComplete();

            listDestinationN1Org.Enabled = atTopOfStateMachine;
            radioMissingDocumentFileHandlingStopWithError.Enabled = !stepMigrateDocsAndFoldersIsInProgress;
            radioMissingDocumentFileHandlingSubstituteWithPlaceholderFile.Enabled = !stepMigrateDocsAndFoldersIsInProgress;

            // Begin needs a migration not yet started, a saved API key and a saved destination
            // org.
            ibBegin.Visible = atTopOfStateMachine && !String.IsNullOrEmpty(_settings.ApiKey) && !String.IsNullOrEmpty(_settings.DestinationN1OrgId);

            divMigrationTask_Finalization.Visible = IsFinalizationSectionVisible();
            lblMigrationTask_FinalizationNote.Visible = CanFinalizationMigrationTaskBeStarted();
            lblMigrationTask_FinalizationInProgress.Visible = IsFinalizationTheCurrentTask();
            lblMigrationTask_FinalizationComplete.Visible = IsFinalizationComplete();

            ibFinalize.Visible = CanFinalizationMigrationTaskBeStarted();

            hrBeingFinishSeparator.Visible = ibBegin.Visible || divMigrationTask_Finalization.Visible;
        }

        /// <summary>
        /// The three steps that come after document migration.
        /// </summary>
        bool IsFinalizationSectionVisible()
        {
            return _settings.CurrentMigrationStep == "Task_DocumentMigrationComplete" || 
                _settings.CurrentMigrationStep == "Task_FinalizeMigration" ||
                _settings.CurrentMigrationStep == "Task_Finalized";
        }

        /// <summary>
        /// The other checks rule out FinalizeMigration and Finalized, so this can only be true at
        /// DocumentMigrationComplete, and then only while the finalize task has no DateCompleted.
        /// </summary>
        bool CanFinalizationMigrationTaskBeStarted()
        {
            return IsFinalizationSectionVisible() &&
                !_settings.Task_FinalizeMigration.DateCompleted.HasValue &&
                !IsFinalizationTheCurrentTask() && !IsFinalizationComplete();
        }

        bool IsDocumentMigrationCompleteTheCurrentTask()
        {
            return _settings.CurrentMigrationStep == "Task_DocumentMigrationComplete";
        }

        bool IsFinalizationTheCurrentTask ()
        {
            return _settings.CurrentMigrationStep == "Task_FinalizeMigration";
        }

        bool IsFinalizationComplete()
        {
            return _settings.CurrentMigrationStep == "Task_Finalized";
        }

        /// <summary>
        /// Rebuilds state only on the first call or when forced, for example after a connection
        /// test changes the key.
        /// </summary>
        void EnsureInitialized (bool forceReinitialize = false)
        {
            if (_n1App != null && !forceReinitialize)
                return;

            _integrationApplication = new IntegrationApplication ();
            // Returns whether a record of the Nucleus One type was found.
            bool integrationAppExists = _integrationApplication.LoadFirstByType (IntegrationApplication.ApplicationType.NucleusOne);

            if (integrationAppExists)
            {
                _settings = new IntegrationApplication.NucleusOne.Settings(_integrationApplication.Id.Value);

                _n1MigrationTasks = new List<NucleusOneMigrationTask> ();

                // Each task is created with a localized description on first use and assigned back
                // into the settings, so later reads of the settings see it.
                var task_CatalogsAndDocTypes = _settings.Task_CatalogsAndDocTypes?? (_settings.Task_CatalogsAndDocTypes = new NucleusOneMigrationTask_CatalogsAndDocTypes { Description = (string)GetLocalResourceObject ("SR_Description_Task_CatalogsAndDocTypes") });
                _n1MigrationTasks.Add (task_CatalogsAndDocTypes);

                var task_Users = _settings.Task_Users ?? (_settings.Task_Users = new NucleusOneMigrationTask_Users { Description = (string)GetLocalResourceObject ("SR_Description_Task_Users") });
                _n1MigrationTasks.Add (task_Users);

                var task_DocsAndFolders = _settings.Task_DocsAndFolders ?? (_settings.Task_DocsAndFolders = new NucleusOneMigrationTask_DocsAndFolders { Description = (string)GetLocalResourceObject ("SR_Description_Task_DocsAndFolders") });
                _n1MigrationTasks.Add (task_DocsAndFolders);

                var task_FinalizeMigration = _settings.Task_FinalizeMigration ?? (_settings.Task_FinalizeMigration = new NucleusOneMigrationTask_FinalizeMigration { Description = (string)GetLocalResourceObject ("SR_Description_Task_FinalizeMigration") });

                // The finalization row joins the grid only after document migration is complete.
                if (IsDocsAndFoldersMigrationStepComplete ())
                    _n1MigrationTasks.Add (task_FinalizeMigration);
            }

            // Runs even with no record. The key is then null, so the app is built without one.
            _n1App = GetAuthenticatededN1App ();
        }

        protected override object LoadPageStateFromPersistenceMedium()
        {
            // On postbacks this runs before OnLoad. The app must exist here because view state,
            // which holds SDK organization objects, is deserialized inside DefineN1AppInScope with
            // that app.
            EnsureInitialized ();

            return Util.DefineN1AppInScope (_n1App, () => base.LoadPageStateFromPersistenceMedium ());
        }

        async Task InitializeN1Data ()
        {
            string apiKey = GetEffectiveApiKey ();

            // Without a key _n1Orgs stays null and the org list stays empty.
            if (String.IsNullOrEmpty (apiKey))
                return; // No API Key -- so nothing to do

            OrganizationForClientCollection orgs;
            try
            {
                // Any failure is taken as a bad key, and ViewState and the list are left as they
                // were.
                orgs = (await _n1App.GetOrganizations (null)).Results;
            }
            catch
            {
                // API key is probably invalid -- so nothing to do ...
                return;
            }

            ViewState[VS_N1Organizations] = _n1Orgs = orgs;

            LoadNucleusOneOrganizationDropDownList (listDestinationN1Org);
        }

        void ReconstituteN1DataFromViewState ()
        {
            // This is null when no organization list has been stored yet.
            _n1Orgs = (OrganizationForClientCollection)ViewState[VS_N1Organizations];
        }

        void BindData ()
        {
            HandleMigrationStatusUI ();
            HandleConflictingDocTypeFieldsUI ();
        }

        void HandleMigrationStatusUI ()
        {
            // No step means nothing has started, so no progress grid is shown.
            if (String.IsNullOrEmpty (_settings.CurrentMigrationStep))
            {
                divMigrationStatus.Visible = false;
                return;
            }

            divMigrationStatus.Visible = true;

            BoundColumn boundColumn;

            // Columns are added on every request. dgMigration_ItemDataBound writes into cells 3
            // and 4, the date-completed and stopped-by-error template columns, so adding or
            // reordering columns here must keep those indexes in step.
            boundColumn = new BoundColumn { DataField = "IntegrationApplicationKvpKey", Visible = false };
            dgMigration.Columns.Add (boundColumn);

            boundColumn = new BoundColumn { DataField = "Description", HeaderText = GetLocalResourceObject ("SR_Description").ToString(), SortExpression = "Description" };
            dgMigration.Columns.Add (boundColumn);

            TemplateColumn column;

            column = new TemplateColumn { HeaderText = GetLocalResourceObject ("SR_DateCompleted").ToString() };
            column.ItemStyle.Wrap = false;
            column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            dgMigration.Columns.Add (column);

            column = new TemplateColumn { HeaderText = GetLocalResourceObject ("SR_StoppedByError").ToString () };
            dgMigration.Columns.Add (column);

            boundColumn = new BoundColumn { DataField = "ItemsCompleted", HeaderText = GetLocalResourceObject ("SR_ItemsCompleted").ToString (), SortExpression = "ItemsCompleted" };
            boundColumn.ItemStyle.Wrap = false;
            boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            dgMigration.Columns.Add (boundColumn);

            boundColumn = new BoundColumn { DataField = "TotalItems", HeaderText = GetLocalResourceObject ("SR_TotalItems").ToString (), SortExpression = "TotalItems" };
            boundColumn.ItemStyle.Wrap = false;
            boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            dgMigration.Columns.Add (boundColumn);

            // Shows the formatted string but sorts on the numeric PercentCompleted.
            boundColumn = new BoundColumn { DataField = "PercentCompletedAsString", HeaderText = GetLocalResourceObject ("SR_PercentCompleted").ToString (), SortExpression = "PercentCompleted" };
            boundColumn.ItemStyle.Wrap = false;
            boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            dgMigration.Columns.Add (boundColumn);

            dgMigration.DataKeyField = "IntegrationApplicationKvpKey";
            dgMigration.DataSource = _n1MigrationTasks;
            dgMigration.DataBind (_n1MigrationTasks.Count);
        }

        void HandleConflictingDocTypeFieldsUI ()
        {
            var dtfs = new DocTypeFieldCollection ();

            // Fills dtfs and returns whether any field definition conflicts.
            bool anyConflicts = dtfs.LoadConflictingLocalAndGlobalFieldDefinitionsForN1Migration ();

            if (!anyConflicts)
            {
                divConflictingDTFs.Visible = false;
                return;
            }

            divConflictingDTFs.Visible = true;

            BoundColumn boundColumn;

            boundColumn = new BoundColumn { DataField = "DocTypeId", Visible = false };
            dgConflictingDTFs.Columns.Add (boundColumn);

            boundColumn = new BoundColumn { DataField = "CatalogName", HeaderText = GetLocalResourceObject ("SR_Catalog").ToString () };
            dgConflictingDTFs.Columns.Add (boundColumn);

            boundColumn = new BoundColumn { DataField = "DocTypeName", HeaderText = GetLocalResourceObject ("SR_DocType").ToString () };
            dgConflictingDTFs.Columns.Add (boundColumn);

            boundColumn = new BoundColumn { DataField = "Fields", HeaderText = GetLocalResourceObject ("SR_Fields").ToString () };
            boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            dgConflictingDTFs.Columns.Add (boundColumn);

            // Keeps only fields tied to a doc type, sorts by catalog then doc type, and groups by
            // doc type. GroupBy keeps the order of first occurrence, so the sort survives. Fields
            // Zip and Amount on one doc type become one row whose Fields is a list of Amount then
            // Zip.
            var data =
                dtfs.Where (x => x.DocTypeId != null)
                    .Select (x =>
                    {
                        var dt = x.UpToDocTypeByDocTypeId;
                        return new { CatalogName = dt.UpToCatalogByCatalogId.Name, DocTypeName = dt.Name, DocTypeId = dt.Id, DocTypeField = x };
                    })
                    .OrderBy (x => x.CatalogName)
                    .ThenBy (x => x.DocTypeName)
                    .GroupBy (x => x.DocTypeField.DocTypeId.Value)
                    .Select (x =>
                    {
                        var f = x.First ();
                        return new { f.CatalogName, f.DocTypeName, f.DocTypeId, Fields = "<ul style=\"list-style:inside; padding-left:0;margin-top:0;margin-bottom:0;\"><li>" + String.Join ("</li><li>", x.Select (y => y.DocTypeField.Name).OrderBy (y => y)) + "</li></ul>" };
                    })
                    .ToArray ();

            dgConflictingDTFs.DataKeyField = "DocTypeId";
            dgConflictingDTFs.DataSource = data;
            dgConflictingDTFs.DataBind (data.Length);
        }

        protected void ibTestConnection_Click (object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Ensures the record exists so _settings can take the key.
            EnsureIntegrationApplicationExists (out var _);

            string apiKey = GetEffectiveApiKey ();

            // Saves the key first, because GetAuthenticatededN1App reads it back through
            // GetEffectiveApiKey.
            if (!String.IsNullOrEmpty (apiKey))
                _settings.ApiKey = apiKey;

            Task.Run (() => ibTestConnection_ClickAsync (sender, e)).Wait ();
        }

        async Task ibTestConnection_ClickAsync (object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            NucleusOneApp app = GetAuthenticatededN1App ();

            // A failed test returns silently and leaves the settings and the org list as they
            // were.
            bool connectSucceeded = await BusinessObjects.Integration.NucleusOne.NucleusOne.TestConnection (app.Options.ApiKey);

            if (!connectSucceeded)
                return;

            // Forced so the app is rebuilt with the newly saved key before the organizations are
            // fetched.
            EnsureInitialized (forceReinitialize: true);

            await InitializeN1Data ();

            UpdateDestinationN1OrgInSettings ();

            SetUIState ();
        }

        NucleusOneApp GetAuthenticatededN1App ()
        {
            string apiKey = GetEffectiveApiKey ();

            var app = BusinessObjects.Integration.NucleusOne.NucleusOne.GetStandardApp (apiKey);

            return app;
        }

        string GetEffectiveApiKey ()
        {
            // Without a record there are no settings to fall back on.
            if (_integrationApplication.Id == null)
                return null;

            var settings = new IntegrationApplication.NucleusOne.Settings (_integrationApplication.Id.Value);

            // Precedence is the textbox, then the session, then the saved settings. For example,
            // an empty textbox with a session key set returns the session key even when settings
            // hold another.
            if (String.IsNullOrEmpty (textApiKey.Text))
            {
                if (String.IsNullOrEmpty ((string)Session[Session_ApiKey]))
                    return settings.ApiKey;
                return(string) Session [Session_ApiKey];
            }

            return textApiKey.Text;
        }

        protected void ibFinalize_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Redirecting after the step changes reloads the page as a fresh GET, so OnLoad shows
            // the finalization-in-progress state.
            BusinessObjects.Integration.NucleusOne.NucleusOne.CreateWorkflowRuleForMigrationFinalization(_integrationApplication.Id.Value);

            _settings.CurrentMigrationStep = "Task_FinalizeMigration";

            try
            {
                Response.Redirect($@"~/Admin/AdminMigrateToNucleusOne.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }

        protected void ibBegin_Click (object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Without a destination org, Begin does nothing.
            if (listDestinationN1Org.SelectedIndex == -1)
                return;

            // Passes the current HttpContext so the web server info is initialized before the
            // migration workflow rules are created.
            new ServerInfo ().EnsureWebServerInfoIsInitialized (Context);

            BusinessObjects.Integration.NucleusOne.NucleusOne.CreateMigrationWorkflowRules (_integrationApplication.Id.Value);

            // Setting the first task's step marks the migration as started, which SetUIState reads
            // after the redirect.
            _settings.CurrentMigrationStep = "Task_CatalogsAndDocTypes";

            try
            {
                Response.Redirect ($@"~/Admin/AdminMigrateToNucleusOne.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }

        void EnsureIntegrationApplicationExists (out bool existed)
        {
            // Reports whether the record existed before this call. An existing record leaves
            // _settings as it is.
            existed = IntegrationAppExists;

            if (!existed)
            {
                _integrationApplication.AddNew();
                _integrationApplication.ApplicationEnum = IntegrationApplication.ApplicationType.NucleusOne;
                _integrationApplication.Save ();

                _settings = new IntegrationApplication.NucleusOne.Settings(_integrationApplication.Id.Value);
            }
        }

        bool IntegrationAppExists
        {
            get
            {
                var appId = _integrationApplication.Id;
                // A missing Id and Guid.Empty both count as no record.
                return appId.HasValue && appId.Value != Guid.Empty;
            }
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clears the typed API key so it isn't reused on a later visit.
            RemoveSessionParms ();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        public override void RemoveSessionParms()
        {
            Session[Session_ApiKey] = null;
        }

        protected void dgMigration_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry a task, so header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                NucleusOneMigrationTask migTask = (NucleusOneMigrationTask)e.Item.DataItem;

                var hlSection = (HyperLink)e.Item.FindControl("hlSection");

                if (!String.IsNullOrEmpty(migTask.UiSectionId))
                    hlSection.NavigateUrl = $"#master_content_lblMigrationTask_{migTask.UiSectionId}";
                hlSection.Text = migTask.Name;

                // An error takes precedence, so a stopped task shows no completion date.
                if (migTask.StoppedAtError)
                {
                    var lblStoppedByError = new Label{ Text = GetLocalResourceObject("SR_Yes").ToString(), ForeColor = System.Drawing.Color.Red };
                    lblStoppedByError.Font.Bold = true;
                    lblStoppedByError.ToolTip = GetLocalResourceObject("SR_YesTooltip").ToString();

                    var stoppedByErrorCell = e.Item.Cells[4];
                    stoppedByErrorCell.Controls.Add (lblStoppedByError);
                    stoppedByErrorCell.HorizontalAlign = HorizontalAlign.Center;
                }
                else if (migTask.DateCompleted != null)
                {
                    var lblDateCompleted = new Label { Text = migTask.DateCompleted.Value.ToString() };

                    var dateCompletedCell = e.Item.Cells[3];
                    dateCompletedCell.Controls.Add (lblDateCompleted);

                    // While the step is DocumentMigrationComplete, documents keep migrating until
                    // finalization, so the date gets an asterisk and an explanatory tooltip.
                    if (migTask is NucleusOneMigrationTask_DocsAndFolders && IsDocumentMigrationCompleteTheCurrentTask ())
                    {
                        string tooltip = GetLocalResourceObject("SR_DocsWillContinueMigratingUntilFinalized").ToString();
                        lblDateCompleted.ToolTip = tooltip;
                        var lblContinuing = new Label {Text = " *", ToolTip = tooltip};
                        lblContinuing.Font.Bold = true;
                        dateCompletedCell.Controls.Add (lblContinuing);
                    }
                }
            }
        }

        /// <summary>
        /// The same step set as IsFinalizationSectionVisible.
        /// </summary>
        bool IsDocsAndFoldersMigrationStepComplete()
        {
            return _settings.CurrentMigrationStep == "Task_DocumentMigrationComplete" ||
                _settings.CurrentMigrationStep == "Task_FinalizeMigration" ||
                _settings.CurrentMigrationStep == "Task_Finalized";
        }

        void LoadNucleusOneOrganizationDropDownList (DropDownList ddl)
        {
            // Each item shows the org name and carries its id as the value. Callers assign _n1Orgs
            // before calling this.
            foreach (var org in _n1Orgs)
            {
                var listItem = new ListItem (org.Name, org.Id);
                ddl.Items.Add (listItem);
            }
        }

        protected void listDestinationN1Org_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool existed;
            // Ensures the record exists, because the selection is stored in _settings.
            EnsureIntegrationApplicationExists (out existed);

            UpdateDestinationN1OrgInSettings ();
        }

        void UpdateDestinationN1OrgInSettings ()
        {
            if (listDestinationN1Org.SelectedIndex == -1)
                return;

            _settings.DestinationN1OrgId = listDestinationN1Org.SelectedValue;
            // The name is kept only when an id is selected, so the two stay consistent.
            _settings.DestinationN1OrgName = String.IsNullOrEmpty(_settings.DestinationN1OrgId) ? null : listDestinationN1Org.Items[listDestinationN1Org.SelectedIndex].Text;
        }

        protected void radioMissingDocumentFileHandling_CheckedChanged(object sender, EventArgs e)
        {
            bool existed;
            EnsureIntegrationApplicationExists(out existed);

            // Both radios share this handler. Reading the stop radio alone is enough because the
            // two are exclusive.
            _settings.MissingDocumentFileHandlingEnum = radioMissingDocumentFileHandlingStopWithError.Checked ? IntegrationApplication.NucleusOne.MissingDocumentFileHandling.Error : IntegrationApplication.NucleusOne.MissingDocumentFileHandling.SubstituteWithPlaceholderFile;
        }
    }
}
