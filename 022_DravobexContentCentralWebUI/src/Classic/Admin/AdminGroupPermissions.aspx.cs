/*
 * Shows and edits the per-document-type permission flags of one group, one checkbox column per
 * permission and one grid row per document type in the selected catalog. OnInit checks the current
 * user's access, builds the localized headers and adds the checkbox columns. OnLoad loads the
 * group named by the "id" query value and, on the first request, fills the catalog dropdown and
 * runs the selection handler, which binds the grid and seeds the state. PermState and
 * PermStateEnabled, keyed by document type Guid and then permission name, live in session between
 * postbacks; the checkbox handlers change them and Apply writes them to DocTypePermission records.
 * UpdatePermState must run before BindData so the visible checkboxes are captured before rows are
 * rebuilt, PreparePermState after BindData because it walks the loaded docTypes, and
 * SetEventHandlers after binding.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    /// <summary>
    /// Admin page for the document-type permissions of a single group, guarded by the Groups admin
    /// permission and narrowed by catalog.
    /// </summary>
    public class AdminGroupPermissions : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        /// <summary>
        /// Filled in OnLoad from the "id" query value; its Id is the group key for every permission
        /// load, save and delete on this page.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.Group editGroup = new BusinessObjects.Group();
        /// <summary>
        /// Loaded by BindData with the document types of the selected catalog; PreparePermState
        /// walks it, so it only has content after BindData has run in the same request.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.DocTypeCollection docTypes = new BusinessObjects.DocTypeCollection();

        private Dravobex.ContentCentral.BusinessObjects.User currentUser;

        /// <summary>
        /// Document type Guid to permission name to checked. Entries build up across catalog
        /// switches and grid pages, so Apply writes every document type seen in this session, not
        /// only the visible rows.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermState = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// Same shape as PermState but holds whether each checkbox is enabled; Apply sets a flag
        /// true only when it is both checked and enabled here.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// Session keys under which both dictionaries are stored after each change and read back by
        /// OnLoad on postback.
        /// </summary>
        private string Session_PermState = "Session_PermState";
        private string Session_PermStateEnabled = "Session_PermStateEnabled";

        /// <summary>
        /// Permission names as PermissionType enum names. Each checkbox ID is "cb" plus the name,
        /// and the handlers recover the name with Substring(2).
        /// </summary>
        private List<string> Permissions = new List<string>();

        /// <summary>
        /// Header text per permission. AddPermissionColumns looks headers up by parsing each name
        /// in Permissions, so every such name needs an entry here or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<BusinessObjects.DocTypePermission.PermissionType, string> permHeaders =
            new Dictionary<BusinessObjects.DocTypePermission.PermissionType, string>();

        /// <summary>
        /// When true, a non-administrator is offered only the catalogs they administer and gets no
        /// all-catalogs item.
        /// </summary>
        private bool limitCatalogAdminCatalogAccessByCatalogMembership;
        /// <summary>
        /// When true, item 0 of the dropdown is the all-catalogs entry with value Guid.Empty and
        /// real catalogs start at index 1; BindData and OnLoad rely on this offset.
        /// </summary>
        private bool showAllCatalogsItem;
        /// <summary>
        /// Cleared by OnInit when an access check fails; each handler then returns at once, so no
        /// grid or state work happens.
        /// </summary>
        private bool permissionsAccessAllowed = true;
        /// <summary>
        /// Its UseContentViewer flag, together with the Workgroup edition, makes Edit and Share
        /// depend on Download instead of View.
        /// </summary>
        Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings ContentViewerSettings;

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected ScriptManager scriptManager1;
        protected Label Label7;
        protected Label Label3;
        protected Label labelGroupName;
        protected HtmlTableRow trDescription;
        protected Label Label1;
        protected Label labelDescription;
        protected Panel panelPermissions;
        protected Label labelCatalog;
        protected Infragistics.Web.UI.ListControls.WebDropDown wddCatalogs1;
        protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvPermissions;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        /// <summary>
        /// Columns are added here, on every request, because dynamically added GridView columns
        /// must exist before view state and postback data are processed, or the checkboxes and
        /// their events would be lost.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs.
            this.PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Groups;

            base.OnInit(e);

            this.ContentViewerSettings = new BusinessObjects.XmlKeyedSection.ContentViewerSettings();

            // The user whose rights decide both access checks and which catalogs are offered.
            this.currentUser = myUtil.GetCurrentUser(this);

            this.limitCatalogAdminCatalogAccessByCatalogMembership = new BusinessObjects.XmlKeyedSection.AdminPermissionSettings().LimitCatalogAdminCatalogAccessByCatalogMembership;
            // Example: an administrator gets true whatever the setting; a non-administrator with
            // the limit setting on gets false.
            this.showAllCatalogsItem = this.currentUser.IsAdministrator() || this.limitCatalogAdminCatalogAccessByCatalogMembership == false;

            // Neither check below applies to administrators. Returning here also skips the column
            // setup, so the denied page has no permission columns.
            if (this.currentUser.IsAdministrator() == false && BusinessObjects.CatalogAdminPermission.AnyPermissionAllowed == false)
            {
                this.permissionsAccessAllowed = false;
                this.labelError.Text = (string)GetLocalResourceObject("SR_NoPermissionsEnabled");
                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                this.panelPermissions.Visible = false;
                return;
            }

            // Second gate: a non-administrator must also hold the Groups admin permission.
            if (this.currentUser.IsAdministrator() == false
                && this.currentUser.HasSpecifiedAdminPermissions(BusinessObjects.AdminPermission.PermissionType.Groups) == false)
            {
                this.permissionsAccessAllowed = false;
                this.labelError.Text = (string)GetLocalResourceObject("SR_NotCatalogAdmin");
                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                this.panelPermissions.Visible = false;
                return;
            }

            // Every name that PermissionTypesForUI can list needs a header below, since
            // AddPermissionColumns reads them all.
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocSearch, (string)GetLocalResourceObject("SR_Search"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocView, (string)GetLocalResourceObject("SR_View"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocDownload, (string)GetLocalResourceObject("SR_Download"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocEdit, (string)GetLocalResourceObject("SR_Edit"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocAdd, (string)GetLocalResourceObject("SR_Add"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocMetaEdit, (string)GetLocalResourceObject("SR_FieldBrEdit"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocDelete, (string)GetLocalResourceObject("SR_Delete"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue, (string)GetLocalResourceObject("SR_ViewAQ"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocShare, (string)GetLocalResourceObject("SR_Share"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAssign, (string)GetLocalResourceObject("SR_APBrAssign"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.WorkQueueAssign, (string)GetLocalResourceObject("SR_WQBrAssign"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin, (string)GetLocalResourceObject("SR_APBrAdmin"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview, (string)GetLocalResourceObject("SR_APBrReview"));

            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.WorkQueueAdmin, (string)GetLocalResourceObject("SR_WQBrAdmin"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.RetentionOverride, (string)GetLocalResourceObject("SR_RetentionBrOverride"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.DocTypeAdmin, (string)GetLocalResourceObject("SR_DocTypeBrAdmin"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.AnnotationWrite, (string)GetLocalResourceObject("SR_AnnotationWrite"));
            this.permHeaders.Add(BusinessObjects.DocTypePermission.PermissionType.AnnotationPrint, (string)GetLocalResourceObject("SR_AnnotationPrint"));

            // Must follow the header setup and precede AddPermissionColumns, which reads both.
            this.Permissions = BusinessObjects.DocTypePermission.PermissionTypesForUI;
            AddPermissionColumns();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The error panels were already set up in OnInit; nothing else on the page is
            // prepared.
            if (this.permissionsAccessAllowed == false)
            {
                return;
            }

            // Make sure there is a valid Group GUID 
            // If not just redirect to Groups Page
            if (this.Request.QueryString["id"] == null || this.editGroup.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])) == false)
            {
                // Response.Redirect with a single URL ends the response, so no code below runs for
                // a missing or unknown id. A malformed id makes new Guid throw FormatException
                // before the load is tried.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
            }

            // Groups that contain a backing service user cannot be edited on this page and send
            // the user back to the group list.
            if (this.editGroup.Id != null)
            {
                if (BusinessObjects.GroupMembershipCollection.ContainsBackingServiceUser(this.editGroup.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
                    return;
                }
            }



            // On postback the session copies replace the empty dictionaries built by the field
            // initializers, so edits from earlier requests carry over.
            if (this.IsPostBack == true)
            {
                object o = null;

                if ((o = Session[Session_PermState]) != null)
                {
                    this.PermState = (Dictionary<Guid, Dictionary<string, bool>>)o;
                }

                if ((o = Session[Session_PermStateEnabled]) != null)
                {
                    this.PermStateEnabled = (Dictionary<Guid, Dictionary<string, bool>>)o;
                }
            }

            this.labelGroupName.Text = this.editGroup.Name;

            if (String.IsNullOrEmpty(this.editGroup.Description) == false)
            {
                this.labelDescription.Text = this.editGroup.Description;
            }
            else
            {
                this.trDescription.Visible = false;
            }

            // First request only: state restarts empty, so leftovers from an earlier visit in this
            // session are dropped.
            if (this.IsPostBack == false)
            {
                this.PermState = new Dictionary<Guid, Dictionary<string, bool>>();
                this.PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();

                FillCatalogCombo();

                if (this.wddCatalogs1.Items.Count > 0)
                {
                    // Example: an administrator with catalogs A and B sees [All, A, B] and index 1
                    // picks A; a limited catalog admin sees [A, B] and index 0 picks A. Either way
                    // the first real catalog is shown.
                    this.wddCatalogs1.SelectedItemIndex = this.showAllCatalogsItem ? 1 : 0;

                    // No selection event fires on a plain GET, so the handler is called directly
                    // to bind the grid and seed PermState; it ignores both arguments.
                    wddCatalogs1_SelectionChanged(null, null);
                }
            }

            // Event handlers and computed Enabled values are not kept between requests, so they
            // are set again on every load, before postback events are raised.
            SetEventHandlers();
        }

        /// <summary>
        /// Wires the postback handlers for each row's checkboxes and sets their Enabled values from
        /// PermState and PermStateEnabled. It indexes PermState by each row's document type, so
        /// every displayed document type must already have an entry there, as PreparePermState and
        /// UpdatePermState provide.
        /// </summary>
        protected void SetEventHandlers()
        {
            foreach (GridViewRow row in gvPermissions.Rows)
            {
                // The return ends the whole loop at the first non-data row, not just that row.
                if (row.RowType != DataControlRowType.DataRow)
                {
                    return;
                }

                // The data key is the 32-digit "N" Guid string that BindData stores in the Id
                // column.
                Guid docTypeId = ((new Guid(gvPermissions.DataKeys[row.RowIndex].Value.ToString())));

                // Only the first table row has Guid.Empty; the Guid test keeps the first row of a
                // later page, which holds a real document type, from being treated as the
                // check-all row.
                if (row.RowIndex == 0 && docTypeId == Guid.Empty) // The check all row
                {
                    row.BackColor = System.Drawing.Color.LightYellow;
                }

                foreach (string p in Permissions)
                {
                    // The ID matches the one GridViewCheckboxTemplate gives the checkbox;
                    // FindControl searches within this row.
                    CheckBox cb = row.FindControl("cb" + p) as CheckBox;

                    if (row.RowIndex == 0 && docTypeId == Guid.Empty)
                    {
                        // A header checkbox sets the same permission on every row through
                        // cb_CheckedChanged.
                        cb.CheckedChanged += new EventHandler(this.cb_CheckedChanged);
                        cb.AutoPostBack = true;
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.DocView.ToString())
                    {
                        // View drives Download, Edit, approval-queue view and, in Workgroup mode,
                        // Share and annotations, so a change posts back to cbChanged.
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString())
                    {
                        // Download is usable only when View or DocViewInApprovalQueue is granted.
                        cb.Enabled = PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()]
                                     || PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                        // Download posts back because Edit and Share may depend on it.
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString())
                    {
                        // In the Workgroup edition with the content viewer, Edit and Share
                        // depend on Download. In all other cases Edit follows its stored enabled
                        // flag, which tracks View.
                        if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup
                            && this.ContentViewerSettings.UseContentViewer)
                        {
                            // Example: View checked but Download unchecked leaves Edit disabled in
                            // this mode.
                            cb.Enabled = PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString()];
                        }
                        else
                        {
                            cb.Enabled = PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()];
                        }
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.AnnotationPrint.ToString())
                    {
                        // Annotation printing follows the same rule as Download: enabled when View
                        // or approval-queue view is checked.
                        cb.Enabled = (PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()]
                                     || PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()]);
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.AnnotationWrite.ToString())
                    {
                        cb.Enabled = (PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()]
                                     || PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()]);
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.DocShare.ToString())
                    {
                        // Outside Workgroup mode with the content viewer, Share's Enabled is left
                        // as it is.
                        if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup
                            && this.ContentViewerSettings.UseContentViewer)
                        {
                            cb.Enabled = PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString()];
                        }
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                    {
                        // DocViewInApprovalQueue and View exclude each other: DocViewInApprovalQueue is disabled while
                        // View is checked.
                        cb.Enabled = !PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()];
                        // Approval-queue view posts back because Download and the annotations
                        // depend on it.
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                    {
                        cb.CheckedChanged += new EventHandler(cbChanged);
                        cb.AutoPostBack = true;
                    }
                    else if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                    {
                        // Review's Enabled is only computed here on the first request; on
                        // postbacks the value kept in view state, as last set by cbChanged or
                        // cb_CheckedChanged, stands.
                        if (IsPostBack == false)
                        {
                            cb.Enabled = !PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills the catalog dropdown with items whose values are "N" format Guid strings;
        /// administrators and users without the membership limit get every catalog.
        /// </summary>
        private void FillCatalogCombo()
        {
            BusinessObjects.CatalogCollection catColl = new BusinessObjects.CatalogCollection();

            if (this.currentUser.IsAdministrator())  // Load all catalogs for System Admin
            {
                catColl.LoadAll();
            }
            else if (this.limitCatalogAdminCatalogAccessByCatalogMembership == true)
            {
                catColl.LoadCatalogsByCatalogAdminMembership(currentUser.Id.Value);
            }
            else
            {
                catColl.LoadAll();
            }

            // Clearing first keeps repeated calls from duplicating items.
            wddCatalogs1.Items.Clear();

            if (this.showAllCatalogsItem == true)
            {
                // The all-catalogs item must stay at index 0 because BindData and
                // cb_CheckedChanged treat index 0 as no catalog filter.
                wddCatalogs1.Items.Add(new Infragistics.Web.UI.ListControls.DropDownItem(
                    (string)GetLocalResourceObject("SR_AllCatalogs"),
                    Guid.Empty.ToString("N")));
            }

            foreach (Dravobex.ContentCentral.BusinessObjects.Catalog cat in catColl)
            {
                wddCatalogs1.Items.Add(new Infragistics.Web.UI.ListControls.DropDownItem(cat.Name,
                                                                                        cat.Id.Value.ToString("N")));
            }
        }

        /// <summary>
        /// Builds one checkbox TemplateField per permission name, in the order of Permissions,
        /// after any columns declared in markup.
        /// </summary>
        private void AddPermissionColumns()
        {
            // Catalog Administrator should not see permissions that are disabled on doc type
            if (!this.currentUser.IsAdministrator())
            {
                // For a catalog admin, each permission's flag is looked up by column name, built
                // as PermissionObjectPrefix plus the permission name.
                BusinessObjects.CatalogAdminPermission cp = new BusinessObjects.CatalogAdminPermission();
                cp.Load();

                foreach (string p in Permissions)
                {
                    string propName = BusinessObjects.DocTypePermission.PermissionObjectPrefix + p;

                    if (cp.GetPermissionByColumnName(propName) == false)
                    {
                        Permissions.Remove(propName);
                    }
                }
            }

            foreach (string p in Permissions)
            {
                // Each column gets its own template instance carrying its permission name, so
                // every cell's checkbox ID is "cb" plus that name; the ID repeats per row but is
                // unique within a row.
                AdminGroupPermissions.GridViewCheckboxTemplate checkBoxTemplate = new AdminGroupPermissions.GridViewCheckboxTemplate();
                checkBoxTemplate.Permission = p;

                TemplateField tf = new TemplateField();

                // An int converts to a pixel Unit, so each column is 38 pixels wide.
                tf.HeaderStyle.Width = 38;
                tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                tf.ItemTemplate = checkBoxTemplate;
                // Enum.Parse turns the name back into a PermissionType to find the header; a name
                // that is not an enum member throws ArgumentException.
                tf.HeaderText = permHeaders[(BusinessObjects.DocTypePermission.PermissionType)Enum.Parse(typeof(BusinessObjects.DocTypePermission.PermissionType), p)];

                gvPermissions.Columns.Add(tf);
            }
        }

        /// <summary>
        /// Loads the selected catalog's document types and binds them to the grid with a leading
        /// check-all row.
        /// </summary>
        private void BindData()
        {
            Guid? catId = null;

            // A real catalog is selected when the index is above 0, or when there is no
            // all-catalogs item and every index is a catalog. Example: with the all item at index
            // 0 selected, catId stays null.
            if (this.wddCatalogs1.SelectedItemIndex > 0 || this.showAllCatalogsItem == false)
            {
                catId = new Guid(wddCatalogs1.SelectedValue );
            }

            // Only display those doctypes that are 
            // allocated to the selected catalog
            docTypes.LoadAllWithCatalog(catId);

            // Id holds the data key; CatDocType holds the text shown for each document type.
            DataTable dt = new DataTable();

            dt.Columns.Add("Id");
            dt.Columns.Add("CatDocType");

            // The first row, with Guid.Empty, is the check-all row that SetEventHandlers and
            // RowDataBound recognize by its key.
            DataRow dr = dt.NewRow();
            dr["Id"] = Guid.Empty.ToString("N");
            dr["CatDocType"] = "";
            dt.Rows.Add(dr);

            foreach (BusinessObjects.DocType dataRow in docTypes)
            {
                dr = dt.NewRow();
                dr["Id"] = dataRow.Id.Value.ToString("N");
                dr["CatDocType"] = dataRow.SpecialBinder.ToString();

                dt.Rows.Add(dr);
            }

            // The test keeps a second hidden Id column from being added when BindData runs again
            // while DataKeyNames already contains Id.
            if (Array.IndexOf<string>(gvPermissions.DataKeyNames, "Id") == -1)
            {
                // Bind Column with hidden values
                BoundField bf1 = new BoundField();
                bf1.DataField = dt.Columns["Id"].ToString();
                bf1.Visible = false;
                gvPermissions.Columns.Add(bf1);

                // All handlers read each row's document type Guid from these data keys.
                gvPermissions.DataKeyNames = new string[] { dt.Columns["Id"].ToString() };
            }


            gvPermissions.DataSource = dt;
            // Passes dt.Rows.Count - 1, the number of document type rows without the check-all
            // row.
            gvPermissions.DataBind(dt.Rows.Count - 1);
        }

        /// <summary>
        /// Adds a PermState and PermStateEnabled entry for each loaded document type that has none
        /// yet, reading the group's stored DocTypePermission record or using false. Existing
        /// entries are kept, so edits made earlier in the session survive catalog changes. Example:
        /// stored View true gives Edit enabled and approval-queue view disabled.
        /// </summary>
        protected void PreparePermState()
        {
            foreach (BusinessObjects.DocType dr in docTypes)
            {
                if (this.PermState.ContainsKey(dr.Id.Value) == false)
                {
                    Dictionary<string, bool> alp = new Dictionary<string, bool>();
                    Dictionary<string, bool> alpEnabled = new Dictionary<string, bool>();

                    foreach (string p in Permissions)
                    {
                        // A fresh record is loaded for each permission name and only the column
                        // for p is read from it.
                        Dravobex.ContentCentral.BusinessObjects.DocTypePermission perm = new BusinessObjects.DocTypePermission();
                        if (perm.LoadByDocTypeAndGuid(dr.Id.Value, this.editGroup.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group) == true)
                        {
                            // GetColumn returns an object, cast to bool; the column name is the
                            // prefix plus the permission name.
                            alp.Add(p, (bool)perm.GetColumn(BusinessObjects.DocTypePermission.PermissionObjectPrefix + p));
                        }
                        else
                        {
                            alp.Add(p, false);
                        }

                        // The enabled rules read earlier entries of alp. View must come before
                        // Edit and DocViewInApprovalQueue, and ApprovalProcessAdmin before
                        // ApprovalProcessReview, in Permissions, or the lookup throws
                        // KeyNotFoundException.
                        if (p == BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString())
                        {
                            alpEnabled.Add(p, alp[BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (p == BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                        {
                            alpEnabled.Add(p, !alp[BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            alpEnabled.Add(p, !alp[BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()]);
                        }
                        else
                        {
                            // All other names start enabled here; Download, Share and the
                            // annotations get their Enabled from PermState in SetEventHandlers
                            // instead.
                            alpEnabled.Add(p, true);
                        }
                    }

                    this.PermState.Add(dr.Id.Value, alp);
                    this.PermStateEnabled.Add(dr.Id.Value, alpEnabled);
                }
            }

            // Session.Add with an existing key replaces the stored value, so this overwrites the
            // earlier copy.
            Session.Add(Session_PermState, this.PermState);
            Session.Add(Session_PermStateEnabled, this.PermStateEnabled);
        }

        /// <summary>
        /// Copies the checked and enabled state of each visible document type row into the
        /// dictionaries, replacing those entries whole. Called before a rebind so edits on the
        /// current page are not lost; before the first bind the grid has no rows and nothing
        /// changes.
        /// </summary>
        protected void UpdatePermState()
        {
            foreach (GridViewRow row in gvPermissions.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    Guid docTypeId = ((new Guid(gvPermissions.DataKeys[row.RowIndex].Value.ToString())));

                    // The check-all row has no document type and is left out of the state.
                    if (docTypeId != Guid.Empty)
                    {
                        Dictionary<string, bool> alp = new Dictionary<string, bool>();
                        Dictionary<string, bool> alpEnabled = new Dictionary<string, bool>();

                        foreach (string p in Permissions)
                        {
                            CheckBox cb = row.FindControl("cb" + p) as CheckBox;

                            alp.Add(p, cb.Checked);
                            // The Enabled value is captured as well, since Apply ignores checked
                            // boxes that are disabled.
                            alpEnabled.Add(p, cb.Enabled);
                        }

                        if (this.PermState.ContainsKey(docTypeId) == false)
                        {
                            this.PermState.Add(docTypeId, alp);
                            this.PermStateEnabled.Add(docTypeId, alpEnabled);
                        }
                        else
                        {
                            this.PermState[docTypeId] = alp;
                            this.PermStateEnabled[docTypeId] = alpEnabled;
                        }
                    }
                }
            }

            Session.Add(Session_PermState, this.PermState);
            Session.Add(Session_PermStateEnabled, this.PermStateEnabled);
        }

        /// <summary>
        /// Sets each checkbox of a bound document type row from PermState when it has an entry,
        /// otherwise from the stored record. On the first bind of a catalog PreparePermState has
        /// not run yet, so the stored record is read; with no record the boxes stay unchecked.
        /// </summary>
        protected void gvPermissions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            Guid docTypeId = ((new Guid(gvPermissions.DataKeys[e.Row.RowIndex].Value.ToString())));

            // Check-all row boxes start unchecked.
            if (docTypeId == Guid.Empty) //an empty row for select all checkboxes functionality
            {
                return;
            }

            BusinessObjects.DocTypePermission perm = new BusinessObjects.DocTypePermission();
            if (this.PermState.ContainsKey(docTypeId) == false)
            {
                if (perm.LoadByDocTypeAndGuid(docTypeId, this.editGroup.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group) == false)
                {
                    // No stored record and no state entry: leave every checkbox at its default.
                    return;
                }
            }

            foreach (string p in Permissions)
            {
                CheckBox cb = e.Row.FindControl("cb" + p) as CheckBox;

                if (this.PermState.ContainsKey(docTypeId) == false)
                {
                    cb.Checked = (bool)perm.GetColumn(BusinessObjects.DocTypePermission.PermissionObjectPrefix + p);
                }
                else
                {
                    // A stored entry without a value for p sends the user to the group list rather
                    // than throwing on the lookup below.
                    if (this.PermState[docTypeId].ContainsKey(p) == false)
                    {
                        Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
                    }

                    cb.Checked = this.PermState[docTypeId][p];
                }
            }
        }

        /// <summary>
        /// PermState already covers every document type of the catalog, since PreparePermState
        /// walks the full docTypes, so a page change only saves the current page, rebinds and
        /// rewires.
        /// </summary>
        protected void gvPermissions_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (this.permissionsAccessAllowed == false)
            {
                return;
            }

            gvPermissions.PageIndex = e.NewPageIndex;

            UpdatePermState();
            BindData();
            SetEventHandlers();
        }

        /// <summary>
        /// Saves the visible rows, loads and binds the new catalog, seeds state for its document
        /// types, then wires the new rows; PreparePermState needs docTypes from BindData and
        /// SetEventHandlers needs the seeded state.
        /// </summary>
        protected void wddCatalogs1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e)
        {
            if (this.permissionsAccessAllowed == false)
            {
                return;
            }

            UpdatePermState();
            BindData();
            PreparePermState();
            SetEventHandlers();
        }

        /// <summary>
        /// Recomputes the dependent checkboxes of one row after a change and writes them to state.
        /// A checkbox that becomes disabled is also unchecked. For example, clearing View while
        /// DocViewInApprovalQueue is unchecked disables and clears Download and Edit.
        /// </summary>
        private void cbChanged(object sender, EventArgs e)
        {
            CheckBox dropdown = sender as CheckBox;
            // The ID is "cb" plus the permission name; Substring(2) removes the prefix.
            string p = dropdown.ID.Substring(2);

            // GridViewRow is the naming container of the template's checkbox, and its index
            // selects the data key.
            GridViewRow gvr = dropdown.NamingContainer as GridViewRow;
            Guid docTypeId = ((new Guid(gvPermissions.DataKeys[gvr.RowIndex].Value.ToString())));

            // Ends up holding whether Download is checked, or true when there is no Download
            // column; Workgroup mode uses it for Edit and Share.
            bool viewOrSearchAlways = false;

            CheckBox viewCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()) as CheckBox;
            CheckBox searchAlwaysCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;

            if (searchAlwaysCB != null)
            {
                // Approval-queue view and View exclude each other, so checking View disables and
                // clears approval-queue view.
                searchAlwaysCB.Enabled = !viewCB.Checked;

                if (searchAlwaysCB.Enabled == false)
                {
                    searchAlwaysCB.Checked = false;
                }
            }

            CheckBox downloadCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString()) as CheckBox;
            if (downloadCB != null)
            {
                // Example: View unchecked and approval-queue view checked still leaves Download
                // enabled; both unchecked disables and clears it.
                downloadCB.Enabled = viewCB.Checked || searchAlwaysCB.Checked;

                if (downloadCB.Enabled == false)
                {
                    downloadCB.Checked = false;
                }

                viewOrSearchAlways = downloadCB.Checked;
            }
            else
            {
                viewOrSearchAlways = true; 
            }

            CheckBox editCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;
            if (editCB != null)
            {
                // Example in Workgroup mode: View checked, Download unchecked gives
                // viewOrSearchAlways false, so Edit is disabled and cleared.
                if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup
                            && this.ContentViewerSettings.UseContentViewer)
                {
                    editCB.Enabled = viewOrSearchAlways;
                }
                else
                {
                    editCB.Enabled = viewCB.Checked;
                }

                if (editCB.Enabled == false)
                {
                    editCB.Checked = false;
                }
            }

            // Share, annotations, Download and approval-queue view are written to state only in
            // this mode; otherwise their entries are updated later by UpdatePermState.
            if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup
                            && this.ContentViewerSettings.UseContentViewer)
            {
                CheckBox shareCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocShare.ToString()) as CheckBox;
                if (shareCB != null)
                {
                    shareCB.Enabled = viewOrSearchAlways;
                }

                if (viewOrSearchAlways == false)
                {
                    shareCB.Checked = false;
                }

                CheckBox shareAnnotsCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.AnnotationWrite.ToString()) as CheckBox;
                if (shareAnnotsCB != null)
                {
                    shareAnnotsCB.Enabled = viewCB.Checked || searchAlwaysCB.Checked;
                }

                if (shareAnnotsCB.Enabled == false)
                {
                    shareAnnotsCB.Checked = false;
                }

                CheckBox annotationPrintCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.AnnotationPrint.ToString()) as CheckBox;
                if (annotationPrintCB != null)
                {
                    annotationPrintCB.Enabled = viewCB.Checked || searchAlwaysCB.Checked;
                }

                if (annotationPrintCB.Enabled == false)
                {
                    annotationPrintCB.Checked = false;
                }

                PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.AnnotationPrint.ToString()] = annotationPrintCB.Checked;
                PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.AnnotationWrite.ToString()] = shareAnnotsCB.Checked;
                PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocShare.ToString()] = shareCB.Enabled;
                PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString()] = downloadCB.Checked;

                PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.AnnotationPrint.ToString()] = annotationPrintCB.Enabled;
                PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.AnnotationWrite.ToString()] = shareAnnotsCB.Enabled;
                PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocShare.ToString()] = shareCB.Enabled;
                PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocDownload.ToString()] = downloadCB.Enabled;

                PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = searchAlwaysCB.Checked;
                PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = searchAlwaysCB.Enabled;
            }

            // Edit and View state are written in every mode.
            PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()] = editCB.Checked;
            PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()] = viewCB.Checked;
            PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()] = editCB.Enabled;
            PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = viewCB.Enabled;

            // Review is disabled and cleared while ApprovalProcessAdmin is checked.
            CheckBox approvalsAdminCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
            CheckBox approvalsReviewCB = gvr.FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;

            if (approvalsAdminCB != null && approvalsReviewCB != null)
            {
                approvalsReviewCB.Enabled = !approvalsAdminCB.Checked;

                if (approvalsReviewCB.Enabled == false)
                {
                    approvalsReviewCB.Checked = false;
                }
            }

            PermState[docTypeId][BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = approvalsReviewCB.Checked;
            PermStateEnabled[docTypeId][BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = approvalsReviewCB.Enabled;

            // Stores the updated dictionaries so the next postback restores them in OnLoad.
            Session.Add(Session_PermState, this.PermState);
            Session.Add(Session_PermStateEnabled, this.PermStateEnabled);
        }

        /// <summary>
        /// Handles a check-all row checkbox: copies its value to the same column in every visible
        /// row, updates the dependent checkboxes' Enabled, then sets the same value in every
        /// PermState entry of the selected catalog and recomputes the Edit, approval-queue view and
        /// Review enabled flags.
        /// </summary>
        protected void cb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.permissionsAccessAllowed == false)
            {
                return;
            }

            CheckBox dropdown = sender as CheckBox;
            string p = dropdown.ID.Substring(2);

            foreach (GridViewRow row in gvPermissions.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox cb = row.FindControl("cb" + p) as CheckBox;
                    // This also sets the check-all row's own checkbox.
                    cb.Checked = dropdown.Checked;

                    // Rows after the first also get their dependent checkboxes updated.
                    if (row.RowIndex > 0)
                    {
                        if (p == BusinessObjects.DocTypePermission.PermissionType.DocView.ToString())
                        {
                            if (Permissions.Contains(BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()))
                            {
                                CheckBox editCB = (cb.NamingContainer as GridViewRow).FindControl("cb"
                                    + BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;
                                editCB.Enabled = cb.Checked;
                            }

                            if (Permissions.Contains(BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()))
                            {
                                CheckBox searchAlwaysCB = (cb.NamingContainer as GridViewRow).FindControl("cb" + BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;
                                searchAlwaysCB.Enabled = !cb.Checked;
                            }
                        }
                    }

                    if (row.RowIndex > 0)
                    {
                        if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                        {
                            if (Permissions.Contains(BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox reviewCB = (cb.NamingContainer as GridViewRow).FindControl("cb"
                                    + BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;
                                reviewCB.Enabled = ! cb.Checked;
                            }
                        }
                    }

                    if (row.RowIndex > 0)
                    {
                        if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            if (Permissions.Contains(BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox adminCB = (cb.NamingContainer as GridViewRow).FindControl("cb"
                                    + BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
                                cb.Enabled = !adminCB.Checked;
                            }
                        }
                    }
                }
            }

            // Changing every PermState entry, not only visible rows, makes a check-all also reach
            // document types on other pages. Each entry loads its DocType to read CatalogId.
            foreach (KeyValuePair<Guid, Dictionary<string, bool>> pair in this.PermState)
            {
                Guid key = pair.Key;

                Dravobex.ContentCentral.BusinessObjects.DocType dt = new BusinessObjects.DocType();
                if (dt.LoadByPrimaryKey(key))
                {
                    // Only an index above 0 filters by catalog; at index 0 every entry is changed.
                    if (this.wddCatalogs1.SelectedItemIndex > 0)
                    {
                        if (dt.CatalogId != new Guid(wddCatalogs1.SelectedValue))
                        {
                            continue;
                        }
                    }

                    pair.Value[p] = dropdown.Checked;

                    // Example: checking View sets Edit enabled and approval-queue view disabled
                    // for each matching document type.
                    if (p == BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()
                        || p == BusinessObjects.DocTypePermission.PermissionType.DocView.ToString())
                    {
                        this.PermStateEnabled[key][BusinessObjects.DocTypePermission.PermissionType.DocEdit.ToString()]
                        = this.PermState[key][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()];
                    }

                    if (p == BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()
                           || p == BusinessObjects.DocTypePermission.PermissionType.DocView.ToString())
                    {
                        this.PermStateEnabled[key][BusinessObjects.DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()]
                            = !this.PermState[key][BusinessObjects.DocTypePermission.PermissionType.DocView.ToString()];
                    }

                    if (p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()
                        || p == BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                    {
                        this.PermStateEnabled[key][BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessReview.ToString()]
                            = !this.PermState[key][BusinessObjects.DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                    }
                }
            }

            Session.Add(Session_PermState, this.PermState);
            Session.Add(Session_PermStateEnabled, this.PermStateEnabled);
        }

        /// <summary>
        /// Saves the current page into state, then writes one DocTypePermission record per document
        /// type in PermState and returns to the group list. Example: View checked and enabled with
        /// Edit checked but disabled saves a record with only View true.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            if (this.permissionsAccessAllowed == false)
            {
                return;
            }

            UpdatePermState();   

            foreach (KeyValuePair<Guid, Dictionary<string, bool>> pair in this.PermState)
            {
                Guid key = pair.Key;

                BusinessObjects.DocTypePermission perm = new BusinessObjects.DocTypePermission();

                // Becomes true at the first permission that is both checked and enabled; the
                // record is loaded or created only then.
                bool tempAdd = false;

                foreach (KeyValuePair<string, bool> kvp in pair.Value)
                {
                    bool enabled = this.PermStateEnabled[key][kvp.Key];

                    if (enabled == true && kvp.Value == true)
                    {
                        if (tempAdd == false)
                        {
                            tempAdd = true;
                            // An existing record has every listed permission reset to false first,
                            // so boxes unchecked since the last save are cleared.
                            if (perm.LoadByDocTypeAndGuid(key, editGroup.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group) == false)
                            {
                                perm.AddNew();
                                perm.GroupId = this.editGroup.Id.Value;
                                perm.DocTypeId = key;
                            }
                            else
                            {
                                foreach (string p in Permissions)
                                {
                                    perm.SetColumn(BusinessObjects.DocTypePermission.PermissionObjectPrefix + p, false);
                                }
                            }
                        }
                        // Only names that are listed columns are written.
                        if (Permissions.Contains(kvp.Key))
                        {
                            perm.SetColumn(BusinessObjects.DocTypePermission.PermissionObjectPrefix + kvp.Key, true);
                        }
                    }
                }

                if (tempAdd == true)
                {
                    perm.Save();
                }
                else
                {
                    if (tempAdd == false)
                    {
                        // This bit of code is here to cleanup the database
                        if (perm.LoadByDocTypeAndGuid(key, editGroup.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group) == true)
                        {
                            // A document type with no checked and enabled permission loses its
                            // stored record for this group.
                            perm.MarkAsDeleted();
                            perm.Save();
                        }
                    }
                }
            }

            // Redirect ends the response, so nothing runs after it.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }

        /// <summary>
        /// Unsaved edits are dropped; the next GET starts with empty dictionaries because OnLoad
        /// replaces them when IsPostBack is false.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }

        /// <summary>
        /// Only the back panel is visible when OnInit denied access.
        /// </summary>
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Item template that gives each cell of a permission column one CheckBox.
        /// </summary>
        private class GridViewCheckboxTemplate : ITemplate
        {
            private string _Permission = "";

            public GridViewCheckboxTemplate()
            {
            }

            public void InstantiateIn(Control container)
            {
                CheckBox chkBox = new CheckBox();
                // This ID is what SetEventHandlers, the handlers and RowDataBound look up, and the
                // part after the "cb" prefix is the permission name.
                chkBox.ID = "cb" + this.Permission;

                container.Controls.Add(chkBox);
            }

            public string Permission
            {
                get
                {
                    return this._Permission;
                }
                set
                {
                    this._Permission = value;
                }
            }
        }
    }
}
