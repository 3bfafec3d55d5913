/*
 * Lets an administrator or catalog administrator edit one user's permissions for each document
 * type in a grid of checkboxes, with one column per permission and one row per document type in
 * the selected catalog. OnInit decides whether the current user may use the page and builds the
 * permission columns. OnLoad loads the edited user from the id query string and restores two
 * session-held dictionaries that record, for each document type, every permission's checked and
 * enabled state. Catalog changes and paging copy the visible checkboxes into those dictionaries
 * before rebinding and rewiring handlers, and checkbox postbacks update the dictionaries directly,
 * so edits to rows no longer shown are kept. A synthetic first row keyed by the empty Guid works
 * as a select-all row for each column. Apply writes every document type held in the dictionaries
 * back as stored permission rows, creating, updating or deleting them, logs the changes, and
 * returns to the user list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Drawing;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;

namespace Dravobex.ContentCentral.WebUI.Admin
{

    public partial class AdminUserPermissions : AdminBasePage
    {
        // Local variables
        private User                            editUser    = new User();
        /// <summary>
        /// The signed-in user, read in OnInit. Whether it is an administrator decides which
        /// catalogs are listed, whether the All Catalogs entry appears, and whether the permission
        /// columns are checked against the catalog admin permission row.
        /// </summary>
        private User currentUser;

        // 27 February 2012; Catalog(Sets)-User.  
        // If limitCatalogAdminCatalogAccessByCatalogMembership is true, doc type admins may only access the UI objects from catalogs
        // they are members.  If all member catalogs get deleted i.e. non-member then doc types with no Catalogs shouldn't show up either.
        // For a catalog admin with full catalog admin access "All Catalogs" item is shown but for the limited catalog admin functionality
        // we are disabling "All Catalogs".
        private bool                            limitCatalogAdminCatalogAccessByCatalogMembership;
        /// <summary>
        /// True for administrators, and for everyone when catalog access is not limited by
        /// membership. It fixes the dropdown layout. When true, index 0 is the All Catalogs entry,
        /// whose value is the empty Guid, and real catalogs start at index 1. When false, index 0
        /// is already a real catalog. OnLoad and BindData both read indexes on that basis.
        /// </summary>
        private bool                            showAllCatalogsItem;

        /// <summary>
        /// Read together with the licensed edition. Only when the edition is Enterprise and
        /// UseContentViewer is set do Edit, Edit in approval queue and Share depend on Download
        /// rather than on View, and only then are Share and the annotation boxes recomputed.
        /// </summary>
        private ContentViewerSettings           ContentViewerSettings;

        /// <summary>
        /// Filled by BindData with the doc types of the chosen catalog, with a null catalog id when
        /// All Catalogs is chosen, and then walked by PreparePermState. PreparePermState must
        /// therefore run after BindData in the same request.
        /// </summary>
        DocTypeCollection                       docTypes = new DocTypeCollection();

        /// <summary>
        /// Checked state keyed by doc type Guid, then by permission name as the enum name string.
        /// It covers every doc type seen while editing, not only the rows on screen. It is put into
        /// Session after each change because the grid only ever shows one catalog and one page.
        /// ibApply_Click writes the stored permissions from it.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermState = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// Same shape as PermState, but holds whether each checkbox is enabled. Apply grants a
        /// permission only when it is checked and also enabled here. A checked box that a
        /// dependency has disabled, such as Edit while View is off, is therefore saved as false.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, bool>> PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();
        /// <summary>
        /// These keys are fixed strings, so the two dictionaries are stored under the same names
        /// for any instance of this page within one session.
        /// </summary>
        private string Session_PermState = "Session_PermState";
        private string Session_PermStateEnabled = "Session_PermStateEnabled";

        /// <summary>
        /// Permission names in column order. Every loop over checkboxes, stored columns and
        /// dictionary keys uses this list. Each entry must be a PermissionType name, because
        /// headers are found by parsing it.
        /// </summary>
        private List<string> Permissions = new List<string>();
        /// <summary>
        /// Localized column header for each permission type. It is filled in OnInit before
        /// AddPermissionColumns reads it.
        /// </summary>
        private Dictionary<DocTypePermission.PermissionType, string> permHeaders = new Dictionary<DocTypePermission.PermissionType, string>();


        /// <summary>
        /// Runs the access checks and builds the grid's permission columns on every request,
        /// postbacks included. The template columns are added this early in the page life cycle so
        /// the checkbox controls exist again before posted values and view state are applied to
        /// them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Users;

            base.OnInit(e);

            ContentViewerSettings = new ContentViewerSettings();
            currentUser = myUtil.GetCurrentUser(this);
            var limitAdminSettings = new AdminPermissionSettings();
            this.limitCatalogAdminCatalogAccessByCatalogMembership = limitAdminSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
            // Example: a catalog admin with membership limiting on gets false, so FillCatalogCombo
            // omits All Catalogs and lists only member catalogs.
            this.showAllCatalogsItem = (currentUser.IsAdministrator() || !this.limitCatalogAdminCatalogAccessByCatalogMembership);

            // Non-administrators pass two gates. First, the catalog admin permission must allow at
            // least one permission at all; second, the user must hold catalog admin rights. Either
            // failure shows only the error panel and the Back button. In that case no headers or
            // columns are built, and Permissions stays the empty list from its initializer.
            if (!currentUser.IsAdministrator() && !CatalogAdminPermission.AnyPermissionAllowed)
            {
                labelError.Text = GetLocalResourceObject("SR_NoPermissionsEnabled").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                panelPermissions.Visible = false;
            }
            else if (!currentUser.IsAdministrator() && !currentUser.HasSpecifiedAdminPermissions(AdminPermission.PermissionType.Catalogs))
            {
                labelError.Text = GetLocalResourceObject("SR_NotCatalogAdmin").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                panelPermissions.Visible = false;
            }
            else
            {
                // Each header is a localized resource string. Every type named in
                // PermissionTypesForUI needs an entry here, or AddPermissionColumns throws a
                // missing-key exception.
                permHeaders.Add(DocTypePermission.PermissionType.DocSearch, GetLocalResourceObject("SR_Search").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocView, GetLocalResourceObject("SR_View").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocDownload, GetLocalResourceObject("SR_Download").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocEdit, GetLocalResourceObject("SR_Edit").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocAdd, GetLocalResourceObject("SR_Add").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocMetaEdit, GetLocalResourceObject("SR_FieldBrEdit").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocDelete, GetLocalResourceObject("SR_Delete").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocViewInApprovalQueue, GetLocalResourceObject("SR_ViewAQ").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.DocEditInApprovalQueue, GetLocalResourceObject("SR_EditAQ").ToString());
                permHeaders.Add(DocTypePermission.PermissionType.FieldEditInApprovalQueue, GetLocalResourceObject("SR_FieldEditAQ").ToString());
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

                // The UI permission list is assigned here, before AddPermissionColumns checks it
                // against the catalog admin permission row and creates any column.
                Permissions = DocTypePermission.PermissionTypesForUI;

                AddPermissionColumns();
            }
        }

        /// <summary>
        /// Resolves the user being edited on every request, restores the two state dictionaries on
        /// postbacks, and binds the grid for an initial catalog on a first visit. SetEventHandlers
        /// runs at the end of every load because event handlers attached in code are not kept
        /// between requests.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id, or an id that loads no user, sends the browser back to the user list.
            // The one-argument Response.Redirect also ends the response, so the rest of the load
            // does not run. An id that is not a valid Guid makes the Guid constructor throw
            // instead.
            if (    Request.QueryString["id"]   == null
                ||  editUser.LoadByPrimaryKey(   new Guid( Request.QueryString["id"] )   )  == false)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
            }

            // Sanity check: backing service users can't be edited here
            if (editUser.Id.HasValue)
            {
                // Users that the integration client manager reports as backing service users are
                // turned away here as well, before any state is read.
                var cpInfo = new IntegrationClientManager();
                if (cpInfo.IsBackingServiceUser(editUser.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // On postbacks, the state built on earlier requests comes back from Session. If a key
            // is absent, the empty dictionaries from the field initializers remain.
            if (IsPostBack)
            { 
                object tmpState = null;

                tmpState = Session[Session_PermState];
                if (tmpState != null)
                {
                    PermState = (Dictionary<Guid, Dictionary<string, bool>>)tmpState;
                }

                tmpState = null;
                tmpState = Session[Session_PermStateEnabled];
                if (tmpState != null)
                {
                    PermStateEnabled = (Dictionary<Guid, Dictionary<string, bool>>)tmpState;
                }
            }

            labelUsername.Text = editUser.DomainUserName;

            // The first-name and last-name table rows are hidden, rather than shown blank, when
            // the value is null or empty.
            if (!string.IsNullOrEmpty(editUser.FirstName))
            {
                labelFirstName.Text = editUser.FirstName;
            }
            else
            {
                trFirstName.Visible = false;
            }

            if (!string.IsNullOrEmpty(editUser.LastName))
            {
                labelLastName.Text = editUser.LastName;
            }
            else
            {
                trLastName.Visible = false;
            }

            // A first visit starts from empty dictionaries and never reads Session, so permissions
            // come from the stored rows. PreparePermState later overwrites both session keys.
            if (!IsPostBack)
            {
                PermState = new Dictionary<Guid, Dictionary<string, bool>>();
                PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();

                FillCatalogCombo();

                // With All Catalogs shown, index 1 is the first real catalog, so the page opens on
                // one catalog rather than on all of them; without it, index 0 already is that
                // catalog. The selection handler is then called directly to bind the grid and
                // build state, because no change event fires on a first visit. With no items at
                // all, the grid stays unbound.
                if (wddCatalogs1.Items.Count > 0)
                {
                    if (showAllCatalogsItem)
                    {
                        wddCatalogs1.SelectedItemIndex = 1;
                    }
                    else
                    {
                        // All Catalogs option isn't shown for Catalog Admins
                        wddCatalogs1.SelectedItemIndex = 0;
                    }

                    wddCatalogs1_SelectionChanged(null, null);
                }
            }

            SetEventHandlers();
        }

        /// <summary>
        /// Re-attaches postback handlers and recomputes Enabled for each checkbox from the session
        /// state. All boxes in the select-all row post back to cb_CheckedChanged. In doc type rows,
        /// only View, Download, View in approval queue and Approval admin post back, to cbChanged,
        /// since other boxes depend on them. PermState is read for every visible doc type, so it
        /// must already hold an entry for each, or the lookup throws.
        /// </summary>
        protected void SetEventHandlers()
        {
            // Wire up the checkbox events on each row
            foreach (GridViewRow row in gvPermissions.Rows)
            {
                // Meeting a row that is not a data row ends the whole loop, not just that row.
                if (row.RowType != DataControlRowType.DataRow) return;

                Guid docTypeId = new Guid(gvPermissions.DataKeys[row.RowIndex].Value.ToString());

                // Row 0 with the empty Guid is the synthetic row that BindData inserts. Checking
                // both conditions keeps a real doc type at row 0 from being treated as the
                // select-all row.
                if (row.RowIndex == 0 && docTypeId == Guid.Empty)
                {
                    row.BackColor = Color.LightYellow;
                }

                foreach (string Permission in Permissions)
                {
                    CheckBox cb = row.FindControl("cb" + Permission) as CheckBox;

                    if (row.RowIndex == 0 && docTypeId == Guid.Empty)
                    {
                        cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                        cb.AutoPostBack = true;
                    }
                    else
                    {
                        if      (Permission == DocTypePermission.PermissionType.DocView.ToString())
                        {
                            cb.CheckedChanged += new EventHandler(cbChanged);
                            cb.AutoPostBack = true;
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocDownload.ToString())
                        {
                            // Download can only be granted while View or View in approval queue is
                            // checked. Example: with both off, the Download box is disabled.
                            cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                            cb.CheckedChanged += new EventHandler(cbChanged);
                            cb.AutoPostBack = true;
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocShare.ToString())
                        {
                            // Share is gated only in Enterprise with the content viewer, where it
                            // follows the stored Download value. Otherwise its enabled state is
                            // left as the control already has it.
                            if (_edition == ContentCentralEdition.Enterprise
                                && ContentViewerSettings.UseContentViewer)
                            {
                                cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
                            }
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocEdit.ToString())
                        {
                            // Edit follows Download in Enterprise with the content viewer.
                            // Otherwise it takes its stored enabled flag, and is also enabled
                            // whenever Edit in approval queue is checked.
                            if (    _edition == ContentCentralEdition.Enterprise
                                &&  ContentViewerSettings.UseContentViewer)
                            {
                                cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
                            }
                            else
                            {
                                cb.Enabled = PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()];
                            }
                        }
                        else if (Permission == DocTypePermission.PermissionType.AnnotationPrint.ToString())
                        {
                            // Annotation print, and annotation write below, follow the same View
                            // or View in approval queue rule as Download.
                            cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                        }
                        else if (Permission == DocTypePermission.PermissionType.AnnotationWrite.ToString())
                        {
                            cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                        {
                            // View in approval queue is only offered while View is off.
                            cb.Enabled = !PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()];
                            cb.CheckedChanged += new EventHandler(cbChanged);
                            cb.AutoPostBack = true;
                        }
                        else if (Permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                        {
                            cb.CheckedChanged += new EventHandler(cbChanged);
                            cb.AutoPostBack = true;
                        }
                        else if (Permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            // Approval review is disabled while Approval admin is checked, but
                            // only on a first load. On postbacks the box keeps the enabled state
                            // it already has.
                            if (!IsPostBack)
                            {
                                cb.Enabled = !PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the catalogs the current user may choose from. Administrators get every catalog,
        /// and so do catalog admins when membership limiting is off. Catalog admins under limiting
        /// get only the catalogs that LoadCatalogsByCatalogAdminMembership returns for their own
        /// id. Item values are Guids in the 32-digit N format, which BindData and cb_CheckedChanged
        /// parse back with the Guid constructor.
        /// </summary>
        private void FillCatalogCombo()
        {
            CatalogCollection catCollection = new CatalogCollection();

            // 27 February 2012; Catalog(Sets)-User.  Catalog admin who is capable of editing other users, can only edit 
            // users who are in at least one of the catalogs he/she has access to.  If the admin does not have a common catalog 
            // or no catalogs with any other user then editing is not allowed.  
            // Load all catalogs if the user is admin , load only accessible catalogs if the user is Catalog Admin based on User 
            // and Catalog Membership if limitCatalogAdminCatalogAccessByCatalogMembership is enabled
            if (currentUser.IsAdministrator()) // Can edit any user any catalog
            {
                catCollection.LoadAll();
            }
            else if (this.limitCatalogAdminCatalogAccessByCatalogMembership) // Catalog Admin editing the users with no common catalog not allowed
            {
                catCollection.LoadCatalogsByCatalogAdminMembership((Guid)currentUser.Id);
            }
            else  // Table structure supports sets but catalog admin functionality didn't get updated and it's old functionality (catalog admin can edit anybody and anything)
            {
                catCollection.LoadAll();
            }

            // The items are cleared first so that a rebuild never duplicates entries.
            wddCatalogs1.Items.Clear();

            // Admin user gets '(All Catalogs)' option 
            // Catalog Admin user with all catalog access gets '(All Catalogs)' option 
            // Catalog Admin user with All catalog access turned off limitCatalogAdminCatalogAccessByCatalogMembership gets '(All Catalogs)' option 
            // Catalog Admin user without all catalog access turned off limitCatalogAdminCatalogAccessByCatalogMembership DOESN'T get '(All Catalogs)' option 
            if (showAllCatalogsItem)
            {
                // The All Catalogs item carries the empty Guid as its value. BindData never parses
                // it, because index 0 with this item shown means no catalog filter.
                wddCatalogs1.Items.Add       (
                                                new Infragistics.Web.UI.ListControls.DropDownItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N"))
                                                );
            }

            foreach (Catalog cat in catCollection)
            {
                wddCatalogs1.Items.Add       (
                                                new Infragistics.Web.UI.ListControls.DropDownItem(cat.Name, ((Guid)cat.Id).ToString("N"))
                                                );
            }
        }

        /// <summary>
        /// Creates one template column for each entry in Permissions, each cell holding a checkbox
        /// named by GridViewCheckboxTemplate. For non-administrators, each entry is first checked
        /// against the loaded catalog admin permission row.
        /// </summary>
        private void AddPermissionColumns()
        {
            GridViewCheckboxTemplate cb;
            TemplateField tf;

            //  Remove permissions that catalog admin doesn't have
            if (currentUser.IsAdministrator() == false)
            {
                CatalogAdminPermission catAdminPerm = new CatalogAdminPermission();
                catAdminPerm.Load();

                foreach (string Permission in Permissions)
                {
                    // Stored permission rows name each flag column as PermissionObjectPrefix
                    // followed by the permission name. GetColumn and SetColumn use the same form
                    // elsewhere on this page.
                    string permName = DocTypePermission.PermissionObjectPrefix + Permission;
                    if (catAdminPerm.GetPermissionByColumnName(permName) == false)
                    {
                        Permissions.Remove(permName);
                    }
                }
            }

            // I.e. Search, View, Download, Edit, Add, Field Edit, Delete
            foreach (string Permission in Permissions)
            {
                cb = new GridViewCheckboxTemplate();
                cb.Permission = Permission;

                tf = new TemplateField();
                tf.HeaderStyle.Width = 38;
                tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                tf.ItemTemplate = cb;
                // The header is found by parsing the name back to PermissionType. A name that is
                // not an enum member throws ArgumentException, and a member without a header entry
                // throws KeyNotFoundException.
                tf.HeaderText = permHeaders[(DocTypePermission.PermissionType)Enum.Parse(typeof(DocTypePermission.PermissionType), Permission)];
                
                gvPermissions.Columns.Add(tf);
            }
        }

        /// <summary>
        /// Loads the doc types for the chosen catalog and binds them as rows, after one synthetic
        /// row whose Id is the empty Guid and whose checkboxes act as column-wide select-all boxes.
        /// Each row's Id becomes its data key, which every handler reads to map a grid row back to
        /// a doc type.
        /// </summary>
        private void BindData()
        {
            Guid? catalogId = null;

            // Filter out items for doc types in a catalog the current Catalog Admin does not have access to
            if (wddCatalogs1.SelectedItemIndex > 0 || !showAllCatalogsItem)
            {
                // There is no filter only when All Catalogs is shown and selected at index 0; in
                // every other case the selected value is parsed as a catalog id. Example: for a
                // limited catalog admin, index 0 filters by the first real catalog.
                catalogId = new Guid(wddCatalogs1.SelectedValue);
            }

            // 27 February 2012; Catalog(Sets)-User.  Filter the Doctypes by current user's catalog membership for doctype administration.
            // Only such doctypes should be managed by Catalog Admin who's capable of managing users account (on same screen) who do not have
            // access to those doctypes.
            // So, we are not (see IsAdministrator() == false outside of the LoadAllWithCatalog call) checking if catalogs this catalog admin can access
            // is same as user's catalog membership because we want to show the all doctypes in catalogs current Catalog Admins have access to - admin can give 
            // any access to users so they can manage users in their catalogs 
            docTypes.LoadAllWithCatalog(catalogId);

            DataTable dataTable = new DataTable();

            dataTable.Columns.Add("Id");
            dataTable.Columns.Add("CatDocType");

            DataRow newRow = dataTable.NewRow();
            newRow["Id"] = Guid.Empty.ToString("N");
            newRow["CatDocType"] = "";

            // The synthetic row is added before any doc type so that it lands at row index 0.
            dataTable.Rows.Add(newRow);

            foreach (DocType doctype in docTypes)
            {
                newRow = dataTable.NewRow();
                newRow["Id"] = ((Guid)doctype.Id).ToString("N");
                newRow["CatDocType"] = doctype.SpecialBinder.ToString();

                dataTable.Rows.Add(newRow);
            }

            // The hidden Id column and DataKeyNames are set only while Id is not yet a key name,
            // so a later bind does not add a second hidden column.
            if (Array.IndexOf<string>(gvPermissions.DataKeyNames, "Id") == -1)
            {
                BoundField bf = new BoundField();
                bf.DataField = dataTable.Columns["Id"].ToString();
                bf.Visible = false;
                gvPermissions.Columns.Add(bf);
                gvPermissions.DataKeyNames = new string[1] { dataTable.Columns["Id"].ToString() };
            }

            gvPermissions.DataSource = dataTable;
            // The argument is the count of real doc type rows, excluding the synthetic one.
            // Example: four doc types make five table rows and pass 4.
            gvPermissions.DataBind(dataTable.Rows.Count - 1);
        }

        /// <summary>
        /// Adds session state for every doc type just loaded by BindData that has no entry yet,
        /// reading the edited user's stored permission row. Entries already present, including
        /// edits made while another catalog was shown, are left alone. A doc type with no stored
        /// row starts with every permission false.
        /// </summary>
        protected void PreparePermState()
        {
            foreach (DocType docType in docTypes)
            {
                if (!PermState.ContainsKey(docType.Id.Value))
                {
                    Dictionary<string, bool> perms = new Dictionary<string, bool>();
                    Dictionary<string, bool> permsEnabled = new Dictionary<string, bool>();

                    // Existing data...
                    foreach (string Permission in Permissions)
                    {
                        DocTypePermission dtp = new DocTypePermission();
                        if (dtp.LoadByDocTypeAndGuid(docType.Id.Value, editUser.Id.Value, GuidType.User))
                        {
                            perms.Add(Permission, (bool)dtp.GetColumn(DocTypePermission.PermissionObjectPrefix + Permission));
                        }
                        else
                        {
                            perms.Add(Permission, false);
                        }

                        // Special cases...
                        if (Permission == DocTypePermission.PermissionType.DocEdit.ToString())
                        {
                            // Enabled flags mirror the dependency rules: Edit needs View, the two
                            // approval queue view and edit boxes need their plain counterparts
                            // off, and Approval review needs Approval admin off. These lookups
                            // read entries added earlier in this loop, so Permissions must list
                            // View before Edit, Edit before Edit in approval queue, and Approval
                            // admin before Approval review, or the indexer throws. Example: stored
                            // View false and Edit true give Edit checked but disabled.
                            permsEnabled.Add(Permission, perms[DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString())
                        {
                            permsEnabled.Add(Permission, !perms[DocTypePermission.PermissionType.DocEdit.ToString()]);
                        }
                        else if (Permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
                        {
                            permsEnabled.Add(Permission, !perms[DocTypePermission.PermissionType.DocView.ToString()]);
                        }
                        else if (Permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            permsEnabled.Add(Permission, !perms[DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()]);
                        }
                        else
                        {
                            permsEnabled.Add(Permission, true);
                        }
                    }

                    PermState.Add(docType.Id.Value, perms);
                    PermStateEnabled.Add(docType.Id.Value, permsEnabled);
                }
            }

            // Session.Add replaces any value already under the key, so both dictionaries are
            // stored again whole.
            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Copies the checked and enabled state of every checkbox on the visible page into the
        /// dictionaries, replacing those doc types' entries whole. Doc types not on screen keep
        /// what they had. It must run before a rebind, a page change or Apply, or changes made on
        /// the visible page would be lost.
        /// </summary>
        protected void UpdatePermState()
        {
            foreach (GridViewRow row in gvPermissions.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    Guid docTypeId = new Guid(gvPermissions.DataKeys[row.RowIndex].Value.ToString());

                    // The select-all row is skipped, so the empty Guid never becomes a key.
                    if (docTypeId != Guid.Empty)
                    {
                        Dictionary<string, bool> perms = new Dictionary<string, bool>();
                        Dictionary<string, bool> permsEnabled = new Dictionary<string, bool>();

                        foreach (string Permission in Permissions)
                        {
                            CheckBox cb = row.FindControl("cb" + Permission) as CheckBox;
                            perms.Add(Permission, cb.Checked);
                            permsEnabled.Add(Permission, cb.Enabled);
                        }

                        if (!PermState.ContainsKey(docTypeId))
                        {
                            PermState.Add(docTypeId, perms);
                            PermStateEnabled.Add(docTypeId, permsEnabled);
                        }
                        else
                        {
                            PermState[docTypeId] = perms;
                            PermStateEnabled[docTypeId] = permsEnabled;
                        }
                    }
                }
            }

            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Sets each checkbox's Checked value as its row is bound: from session state when the doc
        /// type has an entry, otherwise from the stored permission row. Only Checked is set here;
        /// SetEventHandlers applies Enabled afterwards.
        /// </summary>
        protected void gvPermissions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }
            
            Guid docTypeId = new Guid(gvPermissions.DataKeys[e.Row.RowIndex].Value.ToString());
            if (docTypeId == Guid.Empty)
            {
                return;
            }
            else
            {
                DocTypePermission dtp = new DocTypePermission();

                if (!PermState.ContainsKey(docTypeId))
                {
                    // With neither a state entry nor a stored row, the boxes keep their default
                    // unchecked state.
                    if (!dtp.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User))
                    {
                        return;
                    }
                }

                foreach (string Permission in Permissions)
                {
                    CheckBox cb = e.Row.FindControl("cb" + Permission) as CheckBox;

                    if (!PermState.ContainsKey(docTypeId))
                    {
                        cb.Checked = (bool)dtp.GetColumn(DocTypePermission.PermissionObjectPrefix + Permission);
                    }
                    else
                    {
                        // A state entry that lacks one of the current columns sends the browser
                        // back to the user list instead of letting the indexer throw.
                        if (!PermState[docTypeId].ContainsKey(Permission))
                        {
                            Response.Redirect("~/Admin/AdminUsers.aspx");
                        }

                        cb.Checked = PermState[docTypeId][Permission];
                    }
                }
            }
        }

        /// <summary>
        /// Captures the old page's checkboxes before binding the new page. PreparePermState is not
        /// called here because the catalog change that bound the grid already built state for every
        /// doc type loaded for that catalog, not just for one page.
        /// </summary>
        protected void gvPermissions_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvPermissions.PageIndex = e.NewPageIndex;
            UpdatePermState();
            BindData();
            SetEventHandlers();
        }

        /// <summary>
        /// The order matters. The outgoing rows are saved first, then the new catalog is bound,
        /// which fills docTypes. State is built for its doc types next, and finally enabled states
        /// and handlers are recomputed from that state. On a first visit OnLoad calls this with
        /// null arguments, and UpdatePermState then finds no rows yet.
        /// </summary>
        protected void wddCatalogs1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e)
        {
            UpdatePermState();
            BindData();
            PreparePermState();
            SetEventHandlers();
        }

        /// <summary>
        /// Handles a change to View, Download, View in approval queue or Approval admin in one doc
        /// type row. It recomputes the dependent boxes in that row and writes the results to
        /// session state. Each box that it disables is also unchecked, so a permission does not
        /// stay checked once a box it depends on has been cleared.
        /// </summary>
        private void cbChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // Checkbox IDs are cb followed by the permission name, so dropping the first two
            // characters yields the name.
            string permission = cb.ID.Substring(2);
            GridViewRow row = cb.NamingContainer as GridViewRow;
            Guid docTypeId = new Guid(gvPermissions.DataKeys[row.RowIndex].Value.ToString());

            bool EnableDownloadAndShare = false;

            // Calculate "View" and affected checkboxes...
            {
                CheckBox cbView = row.FindControl("cb" + DocTypePermission.PermissionType.DocView.ToString()) as CheckBox;
                CheckBox cbAQView = row.FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;

                // AQView enabled if View is not checked
                if (cbAQView != null)
                {
                    cbAQView.Enabled = !cbView.Checked;

                    if (!cbAQView.Enabled)
                    {
                        cbAQView.Checked = false;
                    }
                }

                // Determined if Download is enabled
                CheckBox cbDownload = row.FindControl("cb" + DocTypePermission.PermissionType.DocDownload.ToString()) as CheckBox;

                if (cbDownload != null)
                {
                    // Example: View off with View in approval queue on leaves Download enabled.
                    // Turning both off disables and clears Download, which in turn sets
                    // EnableDownloadAndShare to false.
                    cbDownload.Enabled = cbView.Checked || cbAQView.Checked;

                    if (!cbDownload.Enabled)
                    {
                        cbDownload.Checked = false;
                    }

                    EnableDownloadAndShare = cbDownload.Checked;
                }
                else
                {
                    // Without a Download column, Download places no limit on Edit or Share.
                    EnableDownloadAndShare = true;
                }

                // Determined if Edit is enabled
                CheckBox cbEdit = row.FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;

                if (cbEdit != null)
                {
                    // In Enterprise with the content viewer, Edit is tied to Download; otherwise
                    // Edit needs View checked.
                    if (    _edition == ContentCentralEdition.Enterprise
                        &&  ContentViewerSettings.UseContentViewer)
                    {
                        cbEdit.Enabled = EnableDownloadAndShare;
                    }
                    else
                    {
                        cbEdit.Enabled = cbView.Checked;
                    }

                    if (!cbEdit.Enabled)
                    {
                        cbEdit.Checked = false;
                    }
                }

                // Determined if EditAQ is enabled
                CheckBox cbEditAQ = row.FindControl("cb" + DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()) as CheckBox;

                if (cbEditAQ != null)
                {
                    if (    _edition == ContentCentralEdition.Enterprise
                        &&  ContentViewerSettings.UseContentViewer)
                    {
                        cbEditAQ.Enabled = EnableDownloadAndShare;
                    }
                    else
                    {
                        // Outside that mode, Edit in approval queue needs View in approval queue
                        // checked and plain Edit unchecked. Example: View in approval queue on and
                        // Edit off enables it.
                        cbEditAQ.Enabled = cbAQView.Checked && !cbEdit.Checked;
                    }

                    if (!cbEditAQ.Enabled)
                    {
                        cbEditAQ.Checked = false;
                    }
                }

                // Determined if FieldEditAQ is enabled
                CheckBox cbFieldEdit = row.FindControl("cb" + DocTypePermission.PermissionType.DocMetaEdit.ToString()) as CheckBox;
                CheckBox cbFieldEditAQ = row.FindControl("cb" + DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()) as CheckBox;

                if (cbFieldEditAQ != null)
                {
                    // Field edit in approval queue follows the same pattern, using View in
                    // approval queue and plain Field edit.
                    cbFieldEditAQ.Enabled = cbAQView.Checked && !cbFieldEdit.Checked;

                    if (!cbFieldEditAQ.Enabled)
                    {
                        cbFieldEditAQ.Checked = false;
                    }
                }

                // Share and both annotation permissions are recomputed only in Enterprise with the
                // content viewer. Only in that mode are they written back, together with Download
                // and View in approval queue.
                if (   _edition == ContentCentralEdition.Enterprise
                    && ContentViewerSettings.UseContentViewer)
                {

                    // Determined if Share is enabled
                    CheckBox cbShare = row.FindControl("cb" + DocTypePermission.PermissionType.DocShare.ToString()) as CheckBox;

                    if (cbShare != null)
                    {
                        cbShare.Enabled = EnableDownloadAndShare;

                        if (!EnableDownloadAndShare)
                        {
                            cbShare.Checked = false;
                        }
                    }

                    // Determined if AnnotationWrite is enabled
                    CheckBox cbAnnotationWrite= row.FindControl("cb" + DocTypePermission.PermissionType.AnnotationWrite.ToString()) as CheckBox;

                    if (cbAnnotationWrite != null)
                    {
                        cbAnnotationWrite.Enabled = cbView.Checked || cbAQView.Checked;

                        if (!cbAnnotationWrite.Enabled)
                        {
                            cbAnnotationWrite.Checked = false;
                        }
                    }

                    // Determined if AnnotationPrint is enabled
                    CheckBox cbAnnotationPrint = row.FindControl("cb" + DocTypePermission.PermissionType.AnnotationPrint.ToString()) as CheckBox;

                    if (cbAnnotationPrint != null)
                    {
                        cbAnnotationPrint.Enabled = cbView.Checked || cbAQView.Checked;

                        if (!cbAnnotationPrint.Enabled)
                        {
                            cbAnnotationPrint.Checked = false;
                        }
                    }

                    PermState[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbAnnotationPrint.Checked;
                    PermState[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbAnnotationWrite.Checked;
                    PermState[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbShare.Enabled;

                    PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbDownload.Checked;

                    PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbAnnotationPrint.Enabled;
                    PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbAnnotationWrite.Enabled;
                    PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbShare.Enabled;

                    PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbDownload.Enabled;

                    PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbAQView.Checked;
                    PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbAQView.Enabled;
                }

                // Edit and View are written back to state in every edition.
                PermState[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbEdit.Checked;
                PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] = cbView.Checked;

                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbEdit.Enabled;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbView.Enabled;
            }

            // Calculate "ApprovalAdmin" and affected checkboxes...
            {
                // Approval review is recomputed on every call, whichever box changed, and is
                // unchecked whenever Approval admin is checked.
                CheckBox cbApprovalAdmin = row.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
                CheckBox cbApprovalReview = row.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;

                // Determined if ApprovalReview is enabled
                if (cbApprovalAdmin != null && cbApprovalReview != null)
                {
                    cbApprovalReview.Enabled = !cbApprovalAdmin.Checked;

                    if (!cbApprovalReview.Enabled)
                    {
                        cbApprovalReview.Checked = false;
                    }
                }

                PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbApprovalReview.Checked;
                PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbApprovalReview.Enabled;
            }

            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Handles a box in the select-all row. It sets that column to the header box's value in
        /// every row on the page. It then applies the same value to every doc type held in state
        /// for the selected catalog, or to all of them when All Catalogs is selected, so rows on
        /// other pages change too. Dependent Enabled flags are recomputed on screen and in
        /// PermStateEnabled, but dependent boxes are not unchecked.
        /// </summary>
        protected void cb_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cbHeader = sender as CheckBox;
            string permission = cbHeader.ID.Substring(2);

            // Click all permissions
            foreach (GridViewRow row in gvPermissions.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox cb = row.FindControl("cb" + permission) as CheckBox;
                    cb.Checked = cbHeader.Checked;

                    // Dependency updates skip row index 0, where the select-all row sits on the
                    // first page.
                    if (row.RowIndex > 0)
                    {
                        // View and Edit
                        if (permission == DocTypePermission.PermissionType.DocView.ToString())
                        {
                            if (Permissions.Contains(DocTypePermission.PermissionType.DocEdit.ToString()))
                            {
                                CheckBox cbEdit = ((cb.NamingContainer as GridViewRow).FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox);
                                cbEdit.Enabled = cb.Checked;
                            }

                            if (Permissions.Contains(DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()))
                            {
                                CheckBox cbAQView = ((cb.NamingContainer as GridViewRow).FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox);
                                cbAQView.Enabled = !cb.Checked;
                            }
                        }
                    }

                    // Approval Admin and Review
                    if (row.RowIndex > 0)
                    {
                        if (permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                        {
                            if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox cbApprovalReview = ((cb.NamingContainer as GridViewRow).FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox);
                                cbApprovalReview.Enabled = !cb.Checked;
                            }
                        }
                    }

                    if (row.RowIndex > 0)
                    {
                        // When Approval review is set for the whole column, each row's review box
                        // stays enabled only where Approval admin is unchecked. The value itself
                        // was already set above, even on boxes that end up disabled.
                        if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
                        {
                            // Calculate "Approval Admin"...
                            if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                            {
                                CheckBox cbApprovalAdmin = ((cb.NamingContainer as GridViewRow).FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox);
                                cb.Enabled = !cbApprovalAdmin.Checked;
                            }
                        }
                    }
                }
            }

            // "Click" all permissions (for non-visible document types)
            {
                // Each doc type in state is loaded by key to learn its catalog. With a specific
                // catalog selected (index above 0), doc types of other catalogs keep their state.
                // Example: ticking Search in the header while catalog A is shown leaves the
                // entries for catalog B unchanged.
                foreach (KeyValuePair<Guid, Dictionary<string, bool>> docType in PermState)
                {
                    Guid docTypeId = docType.Key;
                    DocType dt = new DocType();
                    if (dt.LoadByPrimaryKey(docTypeId))
                    {
                        if (wddCatalogs1.SelectedItemIndex > 0)
                        {
                            if (dt.CatalogId != new Guid(wddCatalogs1.SelectedValue))
                            {
                                continue;
                            }
                        }

                        // Changing values in the inner dictionary during this loop is allowed
                        // because only PermState's own key set is being enumerated.
                        docType.Value[permission] = cbHeader.Checked;

                        // Each block recomputes one enabled flag when the changed column is either
                        // that permission or the one it depends on. Example: turning View on makes
                        // Edit enabled and View in approval queue disabled.
                        if (permission == DocTypePermission.PermissionType.DocEdit.ToString()
                             || permission == DocTypePermission.PermissionType.DocView.ToString())
                        {
                            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = docType.Value[DocTypePermission.PermissionType.DocView.ToString()];
                        }

                        if (permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()
                            || permission == DocTypePermission.PermissionType.DocView.ToString())
                        {
                            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = !docType.Value[DocTypePermission.PermissionType.DocView.ToString()];
                        }

                        if (permission == DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()
                            || permission == DocTypePermission.PermissionType.DocEdit.ToString())
                        {
                            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()] = !docType.Value[DocTypePermission.PermissionType.DocEdit.ToString()];
                        }

                        if (permission == DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()
                            || permission == DocTypePermission.PermissionType.DocMetaEdit.ToString())
                        {
                            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()] = !docType.Value[DocTypePermission.PermissionType.DocMetaEdit.ToString()];
                        }

                        if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString()
                            || permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
                        {
                            PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = !docType.Value[DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
                        }
                    }
                }
            }

            Session.Add(Session_PermState, PermState);
            Session.Add(Session_PermStateEnabled, PermStateEnabled);
        }

        /// <summary>
        /// Persists every doc type held in state. A permission is stored true only when it is both
        /// checked and enabled. For a doc type with at least one such permission, the user's
        /// existing row is reset to all false and the qualifying flags are set, or a new row is
        /// created. A doc type with none loses its stored row. Each change is logged with the
        /// acting user, the client address and a display name, and the browser then returns to the
        /// user list.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The visible page is captured first. Boxes that do not post back, such as Search,
            // reach state only through this call.
            UpdatePermState();

            // Grant / remove doctype permissions...
            foreach (KeyValuePair<Guid, Dictionary<string, bool>> docType in PermState)
            {
                Guid docTypeId = docType.Key;

                // First, remember the existing permissions for this doctype.  We set all permissions to false
                // instead of just the ones necessary in case other permission flags got set up out of band (or haven't been updated)
                DocTypePermission userPermission = new DocTypePermission();
                // The existing flags are recorded before any change so the log can compare old and
                // new values.
                bool      dtPermExists = userPermission.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User);

                Dictionary<string, bool> currentPermission = new Dictionary<string, bool>();

                if (dtPermExists)
                {
                    foreach (string Permission in Permissions)
                    {
                        currentPermission[Permission] = (bool)userPermission.GetColumn(DocTypePermission.PermissionObjectPrefix + Permission);
                    }
                }

                // Then proceed with updates...
                userPermission = new DocTypePermission();
                bool foundUI = false;

                foreach (KeyValuePair<string, bool> permission in docType.Value)
                {
                    bool isEnabled = PermStateEnabled[docTypeId][permission.Key];

                    // Example: Edit checked but disabled because View is off counts as not
                    // granted. It is saved as false and, if it was stored true, logged as revoked.
                    if (isEnabled && permission.Value == true)
                    {
                        if (foundUI == false)
                        {
                            foundUI = true;

                            // The row is loaded or created only when the first granted permission
                            // is found, so a doc type with nothing granted never gets a new empty
                            // row.
                            if (!userPermission.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User))
                            {
                                userPermission.AddNew();
                                userPermission.UserId = editUser.Id.Value;
                                userPermission.DocTypeId = docTypeId;
                            }
                            else
                            {
                                // Every column in Permissions is cleared first, so a flag
                                // unchecked in the UI ends up false after the save.
                                foreach (string Permission in Permissions)
                                {
                                    userPermission.SetColumn(DocTypePermission.PermissionObjectPrefix + Permission, false);
                                }
                            }
                        }

                        // Set the appropriate values for enabled and checked
                        if (Permissions.Contains(permission.Key) == true)
                        {
                            // Only names in Permissions are written, so a state key outside the
                            // current columns is ignored.
                            userPermission.SetColumn(DocTypePermission.PermissionObjectPrefix + permission.Key, true);
                        }
                    }
                }

                if (foundUI)
                {
                    userPermission.Save();

                    // Log the save on this doc type, but only if something actually changed
                    var grantedPerms = new System.Collections.Generic.List<string>();
                    var revokedPerms = new System.Collections.Generic.List<string>();
                    foreach (string Permission in Permissions)
                    {
                        // A permission counts as granted when it is enabled, checked and was not
                        // stored true before. It counts as revoked when it was true before and is
                        // no longer both enabled and checked. Example: old View and Edit true, new
                        // View only, gives Revoked: DocEdit in an Updated message.
                        bool isEnabled = PermStateEnabled[docTypeId].ContainsKey(Permission) && PermStateEnabled[docTypeId][Permission];
                        bool isChecked = PermState[docTypeId].ContainsKey(Permission)        && PermState[docTypeId][Permission];
                        bool oldValue  = dtPermExists && currentPermission.ContainsKey(Permission) && currentPermission[Permission];
                        if (isEnabled && isChecked  && !oldValue)  grantedPerms.Add(Permission);
                        else if (!(isEnabled && isChecked) && oldValue)  revokedPerms.Add(Permission);
                    }

                    // A new row is logged only when something was granted, and an existing row
                    // only when the lists show a difference, so saving unchanged permissions
                    // writes no log entry.
                    if (!dtPermExists && grantedPerms.Count > 0)
                    {
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress, string.Format("Granted: {0} for user {1} on {2}", string.Join(", ", grantedPerms.ToArray()), editUser.DomainUserName, GetDocTypeDisplayName(docTypeId)));
                    }
                    else if (dtPermExists && (grantedPerms.Count > 0 || revokedPerms.Count > 0))
                    {
                        string details = "";
                        if (grantedPerms.Count > 0)  details = "Granted: " + string.Join(", ", grantedPerms.ToArray());
                        if (revokedPerms.Count > 0)  details += (details.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", revokedPerms.ToArray());
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress, string.Format("Updated permissions for user {0} on {1} - {2}", editUser.DomainUserName, GetDocTypeDisplayName(docTypeId), details));
                    }
                }
                else if (!foundUI)    // If no permission is granted for this doctype in the UI...
                {
                    // When nothing is granted, any stored row is deleted and the flags that were
                    // true are logged, or (none) when all were false.
                    if (userPermission.LoadByDocTypeAndGuid(docTypeId, editUser.Id.Value, GuidType.User))
                    {
                        userPermission.MarkAsDeleted();
                        userPermission.Save();
                        var revokedAll = new System.Collections.Generic.List<string>();
                        foreach (string Permission in Permissions)
                            if (currentPermission.ContainsKey(Permission) && currentPermission[Permission]) revokedAll.Add(Permission);
                        string permDesc = revokedAll.Count > 0 ? string.Join(", ", revokedAll.ToArray()) : "(none)";
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress, string.Format("Revoked: {0} for user {1} on {2}", permDesc, editUser.DomainUserName, GetDocTypeDisplayName(docTypeId)));
                    }
                }
            }

            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Returns a human-readable "Catalog: DocTypeName" label for the given DocType, falling back to the Guid string if not found.
        /// </summary>
        private static string GetDocTypeDisplayName(Guid docTypeId)
        {
            var dt = new DocType();
            if (!dt.LoadByPrimaryKey(docTypeId)) return docTypeId.ToString();

            // A null name becomes empty, and the catalog name comes from the related catalog
            // record when there is one. Example: catalog HR and name Invoices give HR: Invoices;
            // with no catalog name the result is Invoices; with no name at all it is the Guid.
            string name = dt.Name ?? "";
            string catalog = "";
            if (dt.UpToCatalogByCatalogId != null)
                catalog = dt.UpToCatalogByCatalogId.Name ?? "";

            if (!string.IsNullOrEmpty(catalog) && !string.IsNullOrEmpty(name))
                return catalog + ": " + name;
            return !string.IsNullOrEmpty(name) ? name : docTypeId.ToString();
        }

        /// <summary>
        /// Leaves without saving, so the stored permissions are not touched.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Back button shown in the error state. It redirects without calling RemoveSessionParms.
        /// </summary>
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Column template that produces one checkbox in each cell. Its ID, cb followed by
        /// Permission, is the naming rule that every FindControl call and the Substring(2) in the
        /// handlers rely on. Permission must be set before the grid instantiates the template.
        /// </summary>
        private class GridViewCheckboxTemplate : ITemplate
        {
            private string _Permission = "";

            public void InstantiateIn(Control container)
            {
                CheckBox cbSelected = new CheckBox();
                cbSelected.Text = " ";
                cbSelected.ID = "cb" + Permission;

                container.Controls.Add(cbSelected);
            }

            public string Permission
            {
                get { return _Permission; }
                set { _Permission = value; }
            }
        }

        /// <summary>
        /// Overrides the base page's RemoveSessionParms with an empty body, so each call before a
        /// redirect here runs no code. A later first load does not read the session entries: it
        /// starts from fresh dictionaries, and PreparePermState overwrites both keys.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }
    }
}
