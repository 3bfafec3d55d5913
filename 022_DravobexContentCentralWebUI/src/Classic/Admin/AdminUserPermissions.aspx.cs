/*
 * Edits one user's per-document-type permissions as a grid of checkboxes, with one row per
 * document type of the chosen catalog and one column per permission the current administrator may
 * grant. OnInit picks the columns. OnLoad loads the user named by the id query-string value and,
 * on first load, fills the catalog drop-down and binds the grid through
 * wddCatalogs1_SelectionChanged. Checked and enabled flags live in two dictionaries keyed by
 * document type id and permission name. They are kept in Session between postbacks and synced from
 * the grid by UpdatePermState before a rebind, so edits survive paging and catalog switches. The
 * first grid row is a dummy row whose checkboxes set a whole column, while other checkboxes
 * recompute the dependent permissions in their own row. Apply then saves, creates or deletes one
 * DocTypePermission record per document type in state and returns to the user list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

using EntitySpaces.Core;

using Infragistics.Web.UI.ListControls;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminUserPermissions : AdminBasePage
    {
        #region Private members

        /// <summary>
        /// Loaded in OnLoad from the id query-string value. Its Id is the user id used for every
        /// DocTypePermission lookup on this page and for new records.
        /// </summary>
        private User editUser = new User();
        /// <summary>
        /// Each request gets a new page instance, so this starts empty. BindData loads it for the
        /// selected catalog and PreparePermState reads it, which means PreparePermState only sees
        /// document types when BindData ran earlier in the same request.
        /// </summary>
        private DocTypeCollection docTypes = new DocTypeCollection();

        /// <summary>
        /// Checked flags: document type id, then permission name without PermissionObjectPrefix,
        /// mapped to whether the box is checked. Restored from Session on postback, so edits on
        /// pages or catalogs no longer shown are kept.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermState = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// Enabled flags with the same keys as PermState. ibApply_Click saves a permission only
        /// when it is both checked and enabled here, so a checked but disabled box counts as not
        /// granted.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// Session key names for the two dictionaries. Session.Add under an existing key replaces
        /// the stored object, so repeated saves overwrite rather than duplicate.
        /// </summary>
        private string Session_PermState = "Session_PermState";
        private string Session_PermStateEnabled = "Session_PermStateEnabled";
        /// <summary>
        /// Permission names shown as columns, in column order. Empty when OnInit takes an error
        /// branch, and then the loops over it do nothing.
        /// </summary>
        private List<string> Permissions = new List<string>();
        /// <summary>
        /// Column header text per permission type, filled in OnInit and looked up in
        /// AddPermissionColumns. A name in Permissions with no entry here throws
        /// KeyNotFoundException there.
        /// </summary>
        private Dictionary<DocTypePermission.PermissionType, string> permHeaders = new Dictionary<DocTypePermission.PermissionType, string>();

        /// <summary>
        /// Item template for one permission column. It puts a single checkbox in each grid cell of
        /// that column.
        /// </summary>
        class GridViewCheckboxTemplate : ITemplate
        {
            string _Permission = "";
            public void InstantiateIn(System.Web.UI.Control container)
            {
                // Create the checkbox and add it to the container.
                CheckBox cb = new CheckBox();
                // The ID is "cb" plus the permission name. FindControl lookups across the page
                // build the same string, and the change handlers strip it back with Substring(2),
                // so the prefix must stay two characters long.
                cb.ID = "cb" + this.Permission;
                container.Controls.Add(cb);
            }
            public string Permission
            {
                get { return this._Permission; }
                set { this._Permission = value; }
            }
        }
        #endregion
        /// <summary>
        /// Set in OnInit from the signed-in user, before any other method reads it.
        /// </summary>
        User currentUser;
        bool limitCatalogAdminCatalogAccessByCatalogMembership;
        /// <summary>
        /// True when the drop-down gets an All catalogs entry at index 0. BindData and OnLoad use
        /// it to tell whether index 0 means every catalog or a real one.
        /// </summary>
        bool showAllCatalogsItem;
        private ContentViewerSettings ContentViewerSettings;

        /// <summary>
        /// Runs before view state is loaded, so the access check and the dynamic permission columns
        /// are in place on every request, postbacks included.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the value is already there while the base class
            // initialises.
            this.PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);
            ContentViewerSettings = new ContentViewerSettings();
            currentUser = myUtil.GetCurrentUser(this);
            limitCatalogAdminCatalogAccessByCatalogMembership = new AdminPermissionSettings().LimitCatalogAdminCatalogAccessByCatalogMembership;
            // Example: an administrator, or any catalog admin while the membership limit is off,
            // gets the All catalogs item. A catalog admin with the limit on sees only member
            // catalogs and no All item.
            showAllCatalogsItem = currentUser.IsAdministrator() || !limitCatalogAdminCatalogAccessByCatalogMembership;

            if (!currentUser.IsAdministrator() && !CatalogAdminPermission.AnyPermissionAllowed)
            {
                // If user is NOT an admin and NO Fixed-Role permissions are checked, show error message
                labelError.Text = GetLocalResourceObject("SR_NoPermissionsEnabled").ToString();
                // Hiding panelPermissions and the main buttons leaves only the back button.
                // Permissions stays empty in this branch, so no permission columns are built.
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                panelPermissions.Visible = false;
            }
            else if (!currentUser.IsAdministrator() && !currentUser.HasSpecifiedAdminPermissions(AdminPermission.PermissionType.Catalogs))
            {
                // If user is NOT an admin and user does NOT have Catalog Admin permissions, show error message
                labelError.Text = GetLocalResourceObject("SR_NotCatalogAdmin").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                panelPermissions.Visible = false;
            }
            else
            {
                // Each entry maps an enum value to its localized header. AddPermissionColumns
                // parses every permission name back to the enum to find it.
                permHeaders.Add(DocTypePermission.PermissionType.DocSearch, GetLocalResourceObject("SR_Search").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocView, GetLocalResourceObject("SR_View").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocDownload, GetLocalResourceObject("SR_Download").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocEdit, GetLocalResourceObject("SR_Edit").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocAdd, GetLocalResourceObject("SR_Add").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocMetaEdit, GetLocalResourceObject("SR_FieldBrEdit").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocDelete, GetLocalResourceObject("SR_Delete").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocViewInApprovalQueue, GetLocalResourceObject("SR_ViewAQ").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocShare, GetLocalResourceObject("SR_Share").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.ApprovalProcessAssign, GetLocalResourceObject("SR_APBrAssign").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.WorkQueueAssign, GetLocalResourceObject("SR_WQBrAssign").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.ApprovalProcessAdmin, GetLocalResourceObject("SR_APBrAdmin").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.ApprovalProcessReview, GetLocalResourceObject("SR_APBrReview").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.WorkQueueAdmin, GetLocalResourceObject("SR_WQBrAdmin").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.RetentionOverride, GetLocalResourceObject("SR_RetentionBrOverride").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocTypeAdmin, GetLocalResourceObject("SR_DocTypeBrAdmin").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.AnnotationWrite, GetLocalResourceObject("SR_AnnotationWrite").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.AnnotationPrint, GetLocalResourceObject("SR_AnnotationPrint").ToString());

                // Names of the permission types offered in the UI. The order of this list is the
                // column order and also the order in which PreparePermState fills each row.
                Permissions = DocTypePermission.PermissionTypesForUI;

                // Columns are added on every request, here in OnInit, so the grid can recreate its
                // template checkboxes from view state on postback before posted values and change
                // events are processed.
                AddPermissionColumns(); 
            }
        }

        /// <summary>
        /// Loads the edited user and restores state on postback. On first load only, it fills the
        /// catalog list and binds the grid. Event handlers are rewired on every request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Verify a user was specified in the query string...
            if ((Request.QueryString["id"] == null) || !(editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                // A missing id, or one that loads no user, sends the admin back to the user list.
                // Response.Redirect(string) ends the response, so the code below does not run for
                // that request. A malformed id throws FormatException from the Guid constructor
                // before any redirect.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
            }

            // Do Not allow the permissions of a backing service user to be edited
            if (editUser.Id.HasValue)
            {
                // Runs on every request, postbacks included, so the page never goes on to work
                // with a backing service user.
                IntegrationClientManager integrationClientManager = new IntegrationClientManager();
                if (integrationClientManager.IsBackingServiceUser(editUser.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // On postback the dictionaries saved by the previous request replace the empty ones
            // built by the field initialisers. If Session no longer holds them, the empty
            // dictionaries remain.
            if (IsPostBack)
            {
                object obj = null;
                obj = Session[Session_PermState];
                if (obj != null)
                {
                    PermState = (Dictionary<Guid, Dictionary<string, bool>>)obj;
                }
                obj = null;
                obj = Session[Session_PermStateEnabled];
                if (obj != null)
                {
                    PermStateEnabled = (Dictionary<Guid, Dictionary<string, bool>>)obj;
                }
            }

            labelUsername.Text = editUser.DomainUserName;

            // Do Not display the FirstName and LastName rows if either of these properties are empty/null.
            if (!string.IsNullOrEmpty(editUser.FirstName))
                this.labelFirstName.Text = editUser.FirstName;
            else
                this.trFirstName.Visible = false;

            if (!string.IsNullOrEmpty(editUser.LastName))
                this.labelLastName.Text = editUser.LastName;
            else
                this.trLastName.Visible = false;

            // Fresh dictionaries on first load. PreparePermState then writes them to Session,
            // replacing anything left from an earlier visit.
            if (!IsPostBack)
            {
                PermState = new Dictionary<Guid, Dictionary<string, bool>>();
                PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();

                FillCatalogCombo();

                if (wddCatalogs1.Items.Count > 0)
                {
                    if (showAllCatalogsItem)
                    {
                        // Index 1 is the first real catalog, because index 0 is All catalogs.
                        // Without the All item, index 0 is already a real catalog. Example: items
                        // [All, A, B] selects A.
                        wddCatalogs1.SelectedItemIndex = 1;
                    }
                    else
                    {
                        wddCatalogs1.SelectedItemIndex = 0;
                    }
                    // Called directly with null arguments to run the same sync, bind, state and
                    // wiring sequence a user selection would. The handler does not read its
                    // arguments.
                    wddCatalogs1_SelectionChanged(null, null);
                }
            }

            // Handlers on dynamic controls are not kept in view state, so they are attached again
            // on each request. Attaching in OnLoad is early enough because postback change events
            // are raised after Load.
            SetEventHandlers();
        }

        #region Events

        /// <summary>
        /// Attaches change handlers and sets enabled flags on the checkboxes of the rows now in the
        /// grid, using PermState for each row's dependencies. Every data row except the dummy row
        /// must already have a PermState entry, or the indexer throws KeyNotFoundException.
        /// </summary>
        protected void SetEventHandlers()
        {
            foreach (GridViewRow gvRow in gvPermissions.Rows)
            {
                if (gvRow.RowType != DataControlRowType.DataRow) { return; }

                // DataKeys holds the Id column value in "N" format, and the Guid constructor
                // parses it back.
                Guid docTypeId = new Guid(gvPermissions.DataKeys[gvRow.RowIndex].Value.ToString());

                // Both tests are needed: RowIndex restarts at 0 on each page, and only the
                // inserted first row carries Guid.Empty.
                if ((gvRow.RowIndex == 0) && (docTypeId == Guid.Empty))
                {
                    gvRow.BackColor = Color.LightYellow;
                }

                foreach (string perm in Permissions)
                {
                    CheckBox cb = gvRow.FindControl("cb" + perm) as CheckBox;

                    // If this is the first row, it is the Dummy row.
                    // We want to add a CheckChanged event handler for each cb so that any checkbox clicked on the dummy row
                    // will be checked for all rows
                    if ((gvRow.RowIndex == 0) && (docTypeId == Guid.Empty))
                    {
                        cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                        cb.AutoPostBack = true;
                        continue;
                    }

                    // View has no enabled rule of its own here. Its handler recomputes the
                    // dependent boxes in the row whenever it changes.
                    if (perm == DocTypePermission.PermissionType.DocView.ToString())
                    {
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        // AutoPostBack makes a click post back at once, so cbChanged can clear and
                        // disable dependent boxes before further edits.
                        cb.AutoPostBack = true;
                        continue;

                    }

                    if (perm == DocTypePermission.PermissionType.DocDownload.ToString())
                    {
                        // Download is only available when View or DocViewInApprovalQueue is checked.
                        cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                        continue;
                    }

                    if (perm == DocTypePermission.PermissionType.DocEdit.ToString())
                    {
                        // With the Standard edition using the content viewer, Edit follows
                        // Download. Otherwise it uses the enabled flag stored for Edit, which
                        // PreparePermState and the handlers tie to View. There is no continue
                        // here, so the later permission tests still run, but none of them matches
                        // Edit.
                        if (_edition == ContentCentralEdition.Standard && ContentViewerSettings.UseContentViewer)
                        {
                            cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
                        }
                        else
                        {
                            cb.Enabled = PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()];
                        }
                    }

                    if (perm == DocTypePermission.PermissionType.AnnotationPrint.ToString())
                    {
                        // Example: View false and DocViewInApprovalQueue true enables the box;
                        // both false disables it.
                        cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                    }
                    if (perm == DocTypePermission.PermissionType.AnnotationWrite.ToString())
                    {
                        cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                    }
                    if (perm == DocTypePermission.PermissionType.DocShare.ToString())
                    {
                        // In other editions, DocShare keeps whatever enabled state the control
                        // already has.
                        if (_edition == ContentCentralEdition.Standard && ContentViewerSettings.UseContentViewer)
                            cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
                    }
                    if (perm == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                    {
                        // View and DocViewInApprovalQueue exclude each other: DocViewInApprovalQueue is enabled only while View is
                        // unchecked.
                        cb.Enabled = !PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()];
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    // ApprovalProcessAdmin posts back so cbChanged can lock or unlock
                    // ApprovalProcessReview in the same row.
                    if (perm == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                    {
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    // ApprovalProcessReview is locked while ApprovalProcessAdmin is checked. This is only set on the
                    // first load. After that, the change handlers and view state keep it.
                    if (perm == DocTypePermission.PermissionType.ApprovalProcessReview.ToString() && !IsPostBack)
                    {
                        cb.Enabled = !PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                    }
                }
            }
        }

        /// <summary>
        /// Fills the catalog drop-down with items whose values are catalog ids in "N" format (32
        /// hex digits, no hyphens). This is the format BindData and cb_CheckedChanged parse.
        /// </summary>
        private void FillCatalogCombo()
        {
            CatalogCollection catalogs = new CatalogCollection();
            // Administrators always see all catalogs. Other users see only catalogs where they are
            // catalog admin members, but only when the membership limit is on.
            if (currentUser.IsAdministrator())
            {
                catalogs.LoadAll();
            }
            else if (limitCatalogAdminCatalogAccessByCatalogMembership)
            {
                catalogs.LoadCatalogsByCatalogAdminMembership(currentUser.Id.Value);
            }
            else
            {
                catalogs.LoadAll();
            }

            // Clearing first keeps items from piling up if this runs more than once.
            wddCatalogs1.Items.Clear();
            if (showAllCatalogsItem)
            {
                // The All catalogs item carries Guid.Empty as its value, but BindData recognises
                // it by its index, not by that value.
                wddCatalogs1.Items.Add(new DropDownItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));
            }
            foreach (Catalog catalog in catalogs)
            {
                wddCatalogs1.Items.Add(new DropDownItem(catalog.Name, catalog.Id.Value.ToString("N")));
            }
        }

        /// <summary>
        /// Builds one checkbox template column per permission and appends it after any columns
        /// already in the grid.
        /// </summary>
        private void AddPermissionColumns()
        {
            GridViewCheckboxTemplate t;
            TemplateField tf;

            // If the current user does NOT have Administrator role, we need to...
            // 1> Limit the column headers to only those selected for the Catalog Admin User Role
            // 2> Remove any checkboxes that are NOT part of the Catalog Admin Role
            if (!currentUser.IsAdministrator())
            {
                CatalogAdminPermission adminPerms = new CatalogAdminPermission();
                adminPerms.Load();

                foreach (string p in Permissions)
                {
                    string permColumnName = DocTypePermission.PermissionObjectPrefix + p;
                    if (!adminPerms.GetPermissionByColumnName(permColumnName))
                    {
                        Permissions.Remove(permColumnName);
                    }
                }
            }

            foreach (string p in Permissions)
            {
                t = new GridViewCheckboxTemplate();
                t.Permission = p;

                tf = new TemplateField();
                tf.HeaderStyle.Width = 38;
                tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                tf.ItemTemplate = t;
                // Enum.Parse turns the permission name back into the enum key for permHeaders. A
                // name that is not a PermissionType member throws ArgumentException.
                tf.HeaderText = this.permHeaders[(DocTypePermission.PermissionType)Enum.Parse(typeof(DocTypePermission.PermissionType), p)];

                gvPermissions.Columns.Add(tf);
            }
        }

        /// <summary>
        /// Loads the document types for the selected catalog into docTypes and binds the grid to a
        /// table of their ids and labels, with the dummy row first. Binding raises
        /// gvPermissions_RowDataBound for each row, which sets the checkboxes.
        /// </summary>
        private void BindData()
        {
            Guid? catalogId = null;
            // catalogId stays null, meaning every catalog, only when All catalogs is selected:
            // index 0 with the All item shown. Example: items [All, A, B] at index 2 gives B's id.
            // Without the All item, index 0 gives the first catalog's id.
            if ((wddCatalogs1.SelectedItemIndex > 0) || (!showAllCatalogsItem))
            {
                catalogId = new Guid(wddCatalogs1.SelectedValue);
            }
            docTypes.LoadAllWithCatalog(catalogId);

            // Create a datatable to hold the display values for the grid
            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("CatDocType");

            // Insert an empty row that will be our header
            DataRow dr = dt.NewRow();
            // Guid.Empty marks the dummy row. SetEventHandlers, UpdatePermState and RowDataBound
            // all check for it.
            dr["Id"] = Guid.Empty.ToString("N");
            dr["CatDocType"] = "";
            dt.Rows.Add(dr);

            foreach (DocType doctype in docTypes)
            {
                // Add the records for each document type for each document catalog
                dr = dt.NewRow();
                dr["Id"] = doctype.Id.Value.ToString("N");
                dr["CatDocType"] = doctype.SpecialBinder.ToString();
                dt.Rows.Add(dr);
            }

            // Because we are binding with DataKeyNames, the column it uses MUST have a DataField
            // which means it must have a Column in the GridView, which is why we had to add this
            // (Column will be hidden from the user)
            if (Array.IndexOf(gvPermissions.DataKeyNames, "Id") == -1)
            {
                // The DataKeyNames test keeps the hidden field from being added again once
                // BindData has already set DataKeyNames to Id.
                BoundField colIdHidden = new BoundField();
                colIdHidden.DataField = dt.Columns["Id"].ToString();
                colIdHidden.Visible = false;
                gvPermissions.Columns.Add(colIdHidden);
                gvPermissions.DataKeyNames = new string[] { dt.Columns["Id"].ToString() };
            }

            gvPermissions.DataSource = dt;
            gvPermissions.DataBind(dt.Rows.Count - 1); // -1 so that it doesn't count the empty row we inserted for the header
        }

        /// <summary>
        /// Adds default state for each document type in docTypes that is not yet in PermState,
        /// reading the user's stored permission record, then saves both dictionaries to Session.
        /// Entries already present are left as they are, so edits made before a catalog switch
        /// survive it.
        /// </summary>
        protected void PreparePermState()
        {
            foreach (DocType doctype in docTypes)
            {
                if (!PermState.ContainsKey(doctype.Id.Value))
                {
                    Dictionary<string, bool> permRow;
                    Dictionary<string, bool> permEnabled;

                    permRow = new Dictionary<string, bool>();
                    permEnabled = new Dictionary<string, bool>();

                    // View must come before Edit and DocViewInApprovalQueue in Permissions, and ApprovalProcessAdmin before
                    // ApprovalProcessReview. Otherwise the permRow lookups below throw KeyNotFoundException.
                    foreach (string fieldPerm in Permissions)
                    {
                        DocTypePermission docPerms = new DocTypePermission();
                        // The record is loaded again for each permission. When no record exists,
                        // every permission starts unchecked.
                        if (docPerms.LoadByDocTypeAndGuid(doctype.Id.Value, editUser.Id.Value, GuidType.User))
                        {
                            // GetColumn returns the stored value, cast to bool. Column names are
                            // the permission name with PermissionObjectPrefix in front.
                            permRow.Add(fieldPerm, (bool)docPerms.GetColumn(DocTypePermission.PermissionObjectPrefix + fieldPerm));
                        }
                        else
                        {
                            permRow.Add(fieldPerm, false);
                        }

                        // Example: View true makes Edit enabled and DocViewInApprovalQueue
                        // disabled; View false does the reverse. ApprovalProcessReview is enabled
                        // only while ApprovalProcessAdmin is false, and all other permissions
                        // start enabled.
                        if (fieldPerm == DocTypePermission.PermissionType.DocEdit.ToString())
                        {
                            permEnabled.Add(fieldPerm, permRow[DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (fieldPerm == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                        {
                            permEnabled.Add(fieldPerm, !permRow[DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (fieldPerm == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            permEnabled.Add(fieldPerm, !permRow[DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()]);
                        }
                        else
                        {
                            permEnabled.Add(fieldPerm, true);
                        }
                    }
                    // Both dictionaries get the entry together, so the per-row lookups elsewhere
                    // find a key in each.
                    PermState.Add(doctype.Id.Value, permRow);
                    PermStateEnabled.Add(doctype.Id.Value, permEnabled);
                }
            }
            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Copies the checked and enabled state of the checkboxes on the grid page now shown into
        /// both dictionaries, replacing each row's entry, then saves to Session. Callers run it
        /// before rebinding, because rebinding replaces the rows and their posted values. With no
        /// rows bound, as on first load, it only saves the dictionaries.
        /// </summary>
        protected void UpdatePermState()
        {
            foreach (GridViewRow gvRow in gvPermissions.Rows)
            {
                if (gvRow.RowType == DataControlRowType.DataRow)
                {
                    Guid docTypeId = new Guid(gvPermissions.DataKeys[gvRow.RowIndex].Value.ToString());
                    // The dummy row is skipped, so clicks on its boxes reach state only through
                    // cb_CheckedChanged.
                    if (docTypeId != Guid.Empty)
                    {
                        Dictionary<string, bool> permRow = new Dictionary<string, bool>();
                        Dictionary<string, bool> permEnabled = new Dictionary<string, bool>();
                        foreach (string perm in Permissions)
                        {
                            CheckBox cb = gvRow.FindControl("cb" + perm) as CheckBox;
                            permRow.Add(perm, cb.Checked);
                            // Enabled is read from the control, so it includes any changes the
                            // handlers made during this request.
                            permEnabled.Add(perm, cb.Enabled);
                        }
                        if (!PermState.ContainsKey(docTypeId))
                        {
                            PermState.Add(docTypeId, permRow);
                            PermStateEnabled.Add(docTypeId, permEnabled);
                        }
                        else
                        {
                            PermState[docTypeId] = permRow;
                            PermStateEnabled[docTypeId] = permEnabled;
                        }
                    }
                }
            }
            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Sets the checkboxes of each data row during binding: from PermState when the row's
        /// document type is already there, otherwise from the stored DocTypePermission record. A
        /// type with neither keeps unchecked boxes. During a catalog switch this runs before
        /// PreparePermState, so new types take the stored-record path.
        /// </summary>
        protected void gvPermissions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) { return; }

            Guid docTypeId = new Guid(gvPermissions.DataKeys[e.Row.RowIndex].Value.ToString());
            // The dummy row has no permissions of its own.
            if (docTypeId == Guid.Empty) { return; }

            DocTypePermission docPerms = new DocTypePermission();

            // Short-circuit: the database load runs only when PermState lacks the type, and
            // docPerms is used only in that case.
            if ((!PermState.ContainsKey(docTypeId)) && (!docPerms.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User)))
            {
                return;
            }

            foreach (string perm in Permissions)
            {
                CheckBox cb = e.Row.FindControl("cb" + perm) as CheckBox;

                if (!PermState.ContainsKey(docTypeId))
                {
                    cb.Checked = (bool)docPerms.GetColumn(DocTypePermission.PermissionObjectPrefix + perm);
                }
                else
                {
                    if (!PermState[docTypeId].ContainsKey(perm))
                    {
                        // A state row missing one of the shown permissions sends the admin back to
                        // the user list instead of binding a partial row.
                        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                    }
                    else
                    {
                        cb.Checked = PermState[docTypeId][perm];
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current page's boxes into state before moving to the new page, then rewires
        /// handlers because binding created new row controls. PreparePermState is not called here,
        /// so this relies on the selected catalog's types having been added to PermState when that
        /// catalog was selected.
        /// </summary>
        protected void gvPermissions_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.gvPermissions.PageIndex = e.NewPageIndex;
            UpdatePermState();
            BindData();
            SetEventHandlers();
        }

        /// <summary>
        /// Order matters. UpdatePermState reads the grid while it still shows the previous catalog.
        /// BindData loads docTypes and rebinds. PreparePermState needs that docTypes, and
        /// SetEventHandlers needs the PermState entries PreparePermState has just added.
        /// </summary>
        protected void wddCatalogs1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            UpdatePermState();
            BindData();
            PreparePermState();
            SetEventHandlers();
        }

        /// <summary>
        /// Recomputes the dependent permissions for one row after View, DocViewInApprovalQueue, Download or
        /// ApprovalProcessAdmin changes, then writes the row back to state.
        /// </summary>
        private void cbChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            string fieldname = cb.ID.Substring(2);

            // The NamingContainer of a template checkbox is its GridViewRow, and RowIndex gives
            // the DataKeys entry for the row's document type.
            GridViewRow gvr = cb.NamingContainer as GridViewRow;
            Guid docTypeId = new Guid(gvPermissions.DataKeys[gvr.RowIndex].Value.ToString());

            bool isEnabled = false;

            CheckBox cbr1 = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocView.ToString()) as CheckBox;
            CheckBox cbr9 = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;

            if (cbr9 != null)
            {
                // Checking View disables and clears DocViewInApprovalQueue.
                cbr9.Enabled = !cbr1.Checked;

                if (!cbr9.Enabled)
                {
                    cbr9.Checked = false;
                }
            }

            CheckBox cbr2 = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocDownload.ToString()) as CheckBox;

            if (cbr2 != null)
            {
                // Unchecking both View and DocViewInApprovalQueue disables and clears Download.
                cbr2.Enabled = cbr1.Checked || cbr9.Checked;

                if (!cbr2.Enabled)
                {
                    cbr2.Checked = false;
                }

                // Edit and DocShare follow Download. Without a Download column, they are treated
                // as available.
                isEnabled = cbr2.Checked;
            }
            else
            {
                isEnabled = true;
            }

            CheckBox cbr4 = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;

            if (cbr4 != null)
            {
                // Example, Standard edition with the content viewer: Download unchecked disables
                // and clears Edit even while View is checked. In other editions, Edit is enabled
                // exactly when View is checked.
                if (_edition == ContentCentralEdition.Standard && ContentViewerSettings.UseContentViewer)
                {
                    cbr4.Enabled = isEnabled;
                }
                else
                {
                    cbr4.Enabled = cbr1.Checked;
                }

                if (!cbr4.Enabled)
                {
                    cbr4.Checked = false;
                }
            }

            // Share and the annotation permissions are recomputed, and most of this row's state is
            // written, only in the Standard edition with the content viewer. In other editions,
            // only the writes after this block run here, and the remaining boxes reach state at
            // the next UpdatePermState.
            if (_edition == ContentCentralEdition.Standard && ContentViewerSettings.UseContentViewer)
            {
                CheckBox cbr18 = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocShare.ToString()) as CheckBox;
                if (cbr18 != null)
                {
                    cbr18.Enabled = isEnabled;
                }
                if (!isEnabled)
                {
                    cbr18.Checked = false;
                }

                CheckBox cbr16 = gvr.FindControl("cb" + DocTypePermission.PermissionType.AnnotationWrite.ToString()) as CheckBox;
                if (cbr16 != null)
                {
                    // The annotation boxes follow the same rule as Download: enabled while View or
                    // DocViewInApprovalQueue is checked.
                    cbr16.Enabled = cbr1.Checked || cbr9.Checked;
                }
                if (!cbr16.Enabled)
                {
                    cbr16.Checked = false;
                }

                CheckBox cbr17 = gvr.FindControl("cb" + DocTypePermission.PermissionType.AnnotationPrint.ToString()) as CheckBox;
                if (cbr17 != null)
                {
                    cbr17.Enabled = cbr1.Checked || cbr9.Checked;
                }
                if (!cbr17.Enabled)
                {
                    cbr17.Checked = false;
                }

                PermState[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbr17.Checked;
                PermState[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbr16.Checked;
                PermState[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbr18.Enabled;
                PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbr2.Checked;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbr17.Enabled;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbr16.Enabled;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbr18.Enabled;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbr2.Enabled;
                PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbr9.Checked;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbr9.Enabled;
            }

            // These writes run in every edition, so View and Edit state is current even before the
            // next UpdatePermState.
            PermState[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbr4.Checked;
            PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] = cbr1.Checked;
            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbr4.Enabled;
            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbr1.Enabled;

            CheckBox cbr11 = gvr.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
            CheckBox cbr12 = gvr.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;
            // The lock is applied only when both approval process columns are present in the row.
            if ((cbr11 != null) && (cbr12 != null))
            {
                // Checking ApprovalProcessAdmin disables and clears ApprovalProcessReview.
                cbr12.Enabled = !cbr11.Checked;

                if (!cbr12.Enabled)
                {
                    cbr12.Checked = false;
                }
            }
            PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbr12.Checked;
            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbr12.Enabled;
            // State goes back to Session at the end of each change, so the next postback restores
            // it.
            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Handles a dummy-row checkbox. It copies the value to the same column in each data row on
        /// the current page, then to every PermState entry whose document type belongs to the
        /// selected catalog, updating the dependent enabled flags along the way.
        /// </summary>
        protected void cb_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            string fieldname = cb.ID.Substring(2);

            // for each row, find the cb corresponding to the one checked
            foreach (GridViewRow gvrow in gvPermissions.Rows)
            {
                if (gvrow.RowType == DataControlRowType.DataRow)
                {
                    CheckBox cbr = gvrow.FindControl("cb" + fieldname) as CheckBox;
                    // check it if the dummy cb is being checked
                    cbr.Checked = cb.Checked;

                    // RowIndex above 0 leaves out the first row of the page, which on page one is
                    // the dummy row itself.
                    if (gvrow.RowIndex > 0)
                    {
                        if (fieldname == DocTypePermission.PermissionType.DocView.ToString())
                        {
                            if (Permissions.Contains(DocTypePermission.PermissionType.DocEdit.ToString()))
                            {
                                CheckBox cbr1 = cbr.NamingContainer.FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;
                                // Example: View checked on the dummy row enables Edit and disables
                                // DocViewInApprovalQueue in each row; unchecking does the reverse.
                                // Unlike cbChanged, no box is cleared here.
                                cbr1.Enabled = cbr.Checked;
                            }
                            if (Permissions.Contains(DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()))
                            {
                                CheckBox cbr2 = cbr.NamingContainer.FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;
                                cbr2.Enabled = !cbr.Checked;
                            }
                        }
                    }

                    if (gvrow.RowIndex > 0)
                    {
                        if (fieldname == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                        {
                            if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox cbr1 = cbr.NamingContainer.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;
                                cbr1.Enabled = !cbr.Checked;
                            }
                        }
                    }

                    if (gvrow.RowIndex > 0)
                    {
                        if (fieldname == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox cbr1 = cbr.NamingContainer.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
                                // Checking Review on the dummy row leaves it disabled in rows
                                // where Admin is checked. Apply ignores disabled boxes, so those
                                // rows do not get Review.
                                cbr.Enabled = !cbr1.Checked;
                            }
                        }
                    }
                }
            }

            // for each doctype record in state
            // get doctypeid
            // if the doctypeid matches the selected catalog, reset the state to the selected value of the checkbox & state
            foreach (var rowitem in PermState)
            {
                Guid docTypeId = rowitem.Key;

                DocType doctype = new DocType();
                // Each state entry reloads its DocType to read CatalogId. An entry whose type no
                // longer loads is left unchanged.
                if (doctype.LoadByPrimaryKey(docTypeId))
                {
                    // Index 0 skips the catalog filter, so every loadable type in state is
                    // changed, including types from catalogs shown earlier.
                    if (wddCatalogs1.SelectedItemIndex > 0)
                    {
                        if (doctype.CatalogId != new Guid(wddCatalogs1.SelectedValue))
                        {
                            continue;
                        }
                    }
                    // Value is the inner dictionary held in PermState, so assigning through it
                    // changes state directly with no write-back; the indexer adds the key if the
                    // row lacks it.
                    rowitem.Value[fieldname] = cb.Checked;

                    if (fieldname == DocTypePermission.PermissionType.DocEdit.ToString()
                       || fieldname == DocTypePermission.PermissionType.DocView.ToString())
                    {
                        // After a change to View or Edit, Edit's enabled flag is copied from the
                        // row's View value.
                        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = rowitem.Value[DocTypePermission.PermissionType.DocView.ToString()];
                    }

                    if (fieldname == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()
                       || fieldname == DocTypePermission.PermissionType.DocView.ToString())
                    {
                        // DocViewInApprovalQueue stays enabled only while View is unchecked.
                        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = !rowitem.Value[DocTypePermission.PermissionType.DocView.ToString()];
                    }
                    if (fieldname == DocTypePermission.PermissionType.ApprovalProcessReview.ToString()
                        || fieldname == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                    {
                        // ApprovalProcessReview stays enabled only while ApprovalProcessAdmin is unchecked.
                        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = !rowitem.Value[DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                    }
                }
            }
            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Syncs the current page into state, then writes one DocTypePermission record per document
        /// type in PermState, which includes types from catalogs shown earlier, and returns to the
        /// user list.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            UpdatePermState();
            foreach (var rowitem in PermState)
            {
                Guid docTypeId = rowitem.Key;

                DocTypePermission docPerms = new DocTypePermission();

                // first turns true at the first permission that is both enabled and checked. That
                // moment decides whether the record is created or the existing one is reset.
                bool first = false;
                // check that at least one item is enabled and checkbox is checked
                foreach (var col in rowitem.Value)
                {
                    bool isEnabled = PermStateEnabled[docTypeId][col.Key];

                    if ((isEnabled) && (col.Value))
                    {
                        if (!first)
                        {
                            first = true;
                            // insert record and clear out booleans
                            if (!docPerms.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User))
                            {
                                docPerms.AddNew();
                                docPerms.UserId = editUser.Id.Value;
                                docPerms.DocTypeId = docTypeId;

                            }
                            else
                            {
                                foreach (string permission in Permissions)
                                {
                                    docPerms.SetColumn(DocTypePermission.PermissionObjectPrefix + permission, false);
                                }
                            }
                        }

                        // Only permissions shown as columns are written.
                        if (Permissions.Contains(col.Key))
                        {
                            docPerms.SetColumn(DocTypePermission.PermissionObjectPrefix + col.Key, true);
                        }
                    }
                }

                // Example: View checked and enabled with Edit checked but disabled gives a record
                // with View true and Edit false. A type with nothing both checked and enabled has
                // its record deleted, if one exists.
                if (first)
                {
                    // save matching record or the one you just added
                    docPerms.Save();
                }
                else if (!first)
                {
                    // remove the record if found
                    if (docPerms.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User))
                    {
                        docPerms.MarkAsDeleted();
                        docPerms.Save();
                    }
                }
            }

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Nothing is written to the database. The redirect ends the request and any edits held in
        /// state are abandoned.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Unlike Cancel and Apply, Back does not call RemoveSessionParms. It is the one button
        /// left visible by the error branches in OnInit.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }
        #endregion // Events

        #region Web Form Designer generated code

        /// <summary>
        /// Override of the base page hook. With an empty body, callers here leave both Session
        /// entries in place, and a later first load overwrites them through PreparePermState.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // Custom to each page
        }
        #endregion
    }
}
