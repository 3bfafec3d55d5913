/*
 * Edits the per-document-type permissions of one group in a grid with one checkbox column per
 * permission type. Each row is a document type of the selected catalog, and row 0 is an extra
 * "All" row keyed by Guid.Empty. Checked values and enabled flags live in two dictionaries keyed
 * by doc type id and then permission name, and they are cached in Session so they survive
 * postbacks, paging and catalog switches. OnInit builds the columns, and OnLoad restores the
 * cached state or, on first load, fills the catalog list and runs the selection handler. Rebinding
 * always runs UpdatePermState, BindData, optionally PreparePermState, then SetEventHandlers. Apply
 * writes the enabled-and-checked permissions to DocTypePermission records, deletes records left
 * with none, and logs what was granted or revoked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Controls;

using Infragistics.Web.UI.ListControls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
  public class AdminGroupPermissions : AdminBasePage
  {
    /// <summary>
    /// Loaded in OnInit. It decides the administrator checks and which catalogs are listed, and it
    /// is the actor recorded in every audit log entry written by Apply.
    /// </summary>
    private User currentUser;
    private bool limitCatalogAdminCatalogAccessByCatalogMembership;
    /// <summary>
    /// True for administrators, or when catalog admins are not limited to their member catalogs.
    /// When true, dropdown index 0 is the "All" entry, which shifts which index BindData and OnLoad
    /// treat as the first real catalog.
    /// </summary>
    private bool showAllCatalogsItem;
    private ContentViewerSettings ContentViewerSettings;
    /// <summary>
    /// Loaded in OnLoad from the "id" query string value. Its Id is the group key for every
    /// DocTypePermission lookup, save and delete on this page.
    /// </summary>
    private Group editGroup = new Group();
    /// <summary>
    /// Reloaded by BindData for the selected catalog. PreparePermState walks this collection, so it
    /// must run after BindData to see the current catalog's doc types.
    /// </summary>
    private DocTypeCollection docTypes = new DocTypeCollection();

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
    protected WebDropDown wddCatalogs1;
    protected GridViewWithPageInfo gvPermissions;
    protected Panel panelError;
    protected Label labelError;
    protected Panel panelMainButtons;
    protected WebImageButton ibApply;
    protected WebImageButton ibCancel;
    protected Panel panelBackButton;
    protected WebImageButton ibBack;

		//Dictionary for permission values
		//{DocTypeId, [PermissionType, Checked]}
		Dictionary<Guid, Dictionary<string, bool>> PermState = new Dictionary<Guid, Dictionary<string, bool>>();

		//Dictionary for permission state
		//{DocTypeId, [PermissionType, Enabled]}
		Dictionary<Guid, Dictionary<string, bool>> PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();

		//Session Key for states caching
		string Session_PermState = "Session_PermState";
		/// <summary>
		/// The same two keys are written after every state change and read back in OnLoad on
		/// postbacks. Session.Add replaces any existing value under a key, so each write stores the
		/// latest dictionaries.
		/// </summary>
		string Session_PermStateEnabled = "Session_PermStateEnabled";

		//List of permission types
		List<string> Permissions = new List<string>();
    
    //Column headers for permission types
    Dictionary<DocTypePermission.PermissionType, string> permHeaders = new Dictionary<DocTypePermission.PermissionType, string>();

		//Runtime checkbox template - used to create headers and cells for each permission type
		private class GridViewCheckboxTemplate : ITemplate
    {
			//Permission type used in the checkbox ID
			private string _Permission = "";
			
			public GridViewCheckboxTemplate() {}
			
			/// <summary>
			/// Runs once for each grid cell in the column. The checkbox ID "cb" + permission name
			/// is the contract that every FindControl lookup relies on, and so does the
			/// Substring(2) call in the change handlers.
			/// </summary>
			public void InstantiateIn(Control container)
      {
				CheckBox cb = new CheckBox();
				cb.ID = "cb" + Permission;
				cb.Text = " ";
				container.Controls.Add(cb);
			}

			public string Permission
      {
				get { return _Permission;	}
				set { _Permission = value; }
			}
		}

    /// <summary>
    /// The permission columns have to be built here on every request, postbacks included. Runtime
    /// TemplateFields are not restored from view state, and the checkboxes must exist again before
    /// their posted values and change events are processed.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      PagePermissionType = PermissionType.Groups;

      base.OnInit(e);

      ContentViewerSettings = new ContentViewerSettings();

      currentUser = myUtil.GetCurrentUser(this);

      AdminPermissionSettings adminPermissionSettings = new AdminPermissionSettings();
      limitCatalogAdminCatalogAccessByCatalogMembership = adminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
      // For example, an administrator gets true. A catalog admin gets false when the membership
      // limit setting is on, so only that admin's member catalogs are listed and there is no "All"
      // entry.
      showAllCatalogsItem = currentUser.IsAdministrator() || !limitCatalogAdminCatalogAccessByCatalogMembership;

      // Both guard branches return before any headers or columns are added, which leaves the grid
      // without permission columns. Only the error message and the Back button are shown.
      if (!currentUser.IsAdministrator() && !CatalogAdminPermission.AnyPermissionAllowed)
      {
        labelError.Text = GetLocalResourceObject("SR_NoPermissionsEnabled").ToString();

        panelError.Visible = true;
        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
        panelPermissions.Visible = false;
        return;
      }
      else if (!currentUser.IsAdministrator() && !currentUser.HasSpecifiedAdminPermissions(PermissionType.Catalogs))
      {
        labelError.Text = GetLocalResourceObject("SR_NotCatalogAdmin").ToString();

        panelError.Visible = true;
        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
        panelPermissions.Visible = false;
        return;

      }

      //Fill Headers
      permHeaders.Add(DocTypePermission.PermissionType.DocSearch, GetLocalResourceObject("SR_Search").ToString());
      // Headers are keyed by enum value. AddPermissionColumns parses each permission name back to
      // the enum and indexes this map, so every name in the permission list needs an entry here,
      // or the lookup throws KeyNotFoundException.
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

			//Fill Permissions List
			Permissions = DocTypePermission.PermissionTypesForUI;

      //Add columns for each permission type
      AddPermissionColumns();
    }

    /// <summary>
    /// Sends the user back to the group list when the id is missing or matches no group. A
    /// malformed id makes the Guid constructor throw before the lookup runs.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      //Check the Group exist and load it
      if (Request.QueryString["id"] == null || !editGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        RemoveSessionParms();
        Response.Redirect("~/Admin/AdminGroups.aspx");
      }

      //Check for backing service group - no editing allowed
      if (editGroup.Id.HasValue)
      {
        // Groups that contain a backing service user cannot be edited on this page, so the request
        // is redirected straight away.
        if (GroupMembershipCollection.ContainsBackingServiceUser(editGroup.Id.Value))
        {
          RemoveSessionParms();
          Response.Redirect("~/Admin/AdminGroups.aspx");
          return;
        }
      }

      //Recover last states in case of PostBacks
      if (IsPostBack)
      {
        // The field initializers create empty dictionaries on every request. Without these session
        // copies, a postback would lose the edits made to doc types whose rows are not currently
        // rendered.
        object o = null;
        o = Session[Session_PermState];
        if (o != null)
        {
          PermState = (Dictionary<Guid, Dictionary<string, bool>>)o;
        }

        o = null;
        o = Session[Session_PermStateEnabled];
        if (o != null)
        {
          PermStateEnabled = (Dictionary<Guid, Dictionary<string, bool>>)o;
        }      
      }

      //Display gruop name and description
      labelGroupName.Text = editGroup.Name;

      // When the group has no description, the whole description row is hidden instead of showing
      // an empty label.
      if (!string.IsNullOrEmpty(editGroup.Description))
      {
        labelDescription.Text = editGroup.Description;
      }
      else
      {
        trDescription.Visible = false;
      }

      // On first load the state starts empty. The selection handler is then called directly with
      // null arguments, which it never reads, so the initial grid is built by the same
      // UpdatePermState, BindData, PreparePermState and SetEventHandlers sequence.
      if (!IsPostBack)
      {
        //Reset all States
				PermState = new Dictionary<Guid, Dictionary<string, bool>>();
				PermStateEnabled = new Dictionary<Guid, Dictionary<string, bool>>();

				FillCatalogCombo();

        //Select the first catalog item, or the only item for catalog admins using limited page access
        if (wddCatalogs1.Items.Count > 0)
        {
          // With the "All" entry present, index 0 is "All" and index 1 is the first real catalog.
          // Without it, index 0 is already a real catalog.
          if (showAllCatalogsItem)
          {
            wddCatalogs1.SelectedItemIndex = 1;
          }
          else
          {
            wddCatalogs1.SelectedItemIndex = 0;
          }
          wddCatalogs1_SelectionChanged(null, null);
        }
      }

      // Handlers attached at runtime are not persisted between requests, so they are attached
      // again on every load. Checkbox change events are raised after Load, so the handlers have to
      // be in place by this point.
      SetEventHandlers();
    }

    /// <summary>
    /// Walks the rendered rows and wires the checkboxes. Checkboxes in the "All" row get
    /// cb_CheckedChanged, which copies their value to every row. In the other rows, dependent
    /// checkboxes have their Enabled value recomputed from PermState. Every rendered doc type must
    /// therefore already have an entry in PermState, or the indexers throw.
    /// </summary>
    protected void SetEventHandlers()
    {
      foreach (GridViewRow gvr in gvPermissions.Rows)
      {
        if (gvr.RowType != DataControlRowType.DataRow)
        { return; }

				//Get DocType Id
				Guid docTypeId = new Guid(gvPermissions.DataKeys[gvr.RowIndex].Value.ToString());

				//Special header for the "All" catalogs / document types - color it
        if (gvr.RowIndex == 0 && docTypeId == Guid.Empty)
        {
          gvr.BackColor = Color.LightYellow;
        }
				
				//foreach permission type attach checkbox events
				foreach (string permission in Permissions)
        {
					CheckBox cb = gvr.FindControl("cb" + permission) as CheckBox;

					if (gvr.RowIndex == 0 && docTypeId == Guid.Empty)
          {
            cb.CheckedChanged += cb_CheckedChanged;
						cb.AutoPostBack = true;
          }
					else
          {
						//Add special handling of Search/View
						if (permission == DocTypePermission.PermissionType.DocView.ToString())
            {
							// Only View, Download, ViewInApprovalQueue and ApprovalProcessAdmin
							// post back on change. Those are the checkboxes that other checkboxes
							// in the same row depend on.
							cb.CheckedChanged += cbChanged;
							cb.AutoPostBack = true;
            }
						else if (permission == DocTypePermission.PermissionType.DocDownload.ToString())
            {
							// Download is enabled only when View or ViewInApprovalQueue is checked
							// in the cached state. For example, if View is false and
							// ViewInApprovalQueue is false, Download is disabled.
							cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
							cb.CheckedChanged += cbChanged;
							cb.AutoPostBack = true;
            }
						else if (permission == DocTypePermission.PermissionType.DocEdit.ToString())
            {
              // In the Workgroup edition with the content viewer on, Edit depends on Download.
              // Otherwise it uses its own cached enabled flag, or becomes enabled when
              // EditInApprovalQueue is checked.
              if (_edition == ContentCentralEdition.Workgroup && ContentViewerSettings.UseContentViewer)
              {
                cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
              }
              else
              {
                cb.Enabled = PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()];
              }
            }
						else if (permission == DocTypePermission.PermissionType.AnnotationPrint.ToString())
            {
              cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
            }
            else if (permission == DocTypePermission.PermissionType.AnnotationWrite.ToString())
            {
              cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] || PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()];
            }
            else if (permission == DocTypePermission.PermissionType.DocShare.ToString())
            {
              if (_edition == ContentCentralEdition.Workgroup && ContentViewerSettings.UseContentViewer)
              {
                cb.Enabled = PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()];
              }
            }
            else if (permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
            {
              // View and ViewInApprovalQueue are kept mutually exclusive in the UI, so checking
              // View disables the approval-queue view checkbox.
              cb.Enabled = !PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()];
              cb.CheckedChanged += cbChanged;
              cb.AutoPostBack = true;
            }
            else if (permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
            {
              cb.CheckedChanged += cbChanged;
              cb.AutoPostBack = true;
            }
            else if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
            {
              // This is computed only on first load. On postbacks the line is skipped, and Review
              // keeps whatever Enabled value the control already has from the change handlers.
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
    /// Fill the catalog drop down
    /// </summary>
    private void FillCatalogCombo()
    {
      // Administrators, and catalog admins who are not limited by membership, see every catalog. A
      // limited catalog admin sees only the catalogs whose admin membership includes them.
      CatalogCollection catalogs = new CatalogCollection();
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

      wddCatalogs1.Items.Clear();

      //Add the "All" catalogs item
      if (showAllCatalogsItem)
      {
        // The "All" entry uses Guid.Empty as its value, and real catalogs use their id in "N"
        // format (32 hex digits). BindData parses the selected value back with new Guid.
        wddCatalogs1.Items.Add(new DropDownItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));
      }

      foreach (Catalog catalog in catalogs)
      {
        wddCatalogs1.Items.Add(new DropDownItem(catalog.Name, catalog.Id.Value.ToString("N")));
      }
    }

    #region Runtime Columns
    /// <summary>
    /// Add Runtime Columns
    /// </summary>
    private void AddPermissionColumns()
    {
      if (!currentUser.IsAdministrator())
      {
        CatalogAdminPermission catalogAdminPermission = new CatalogAdminPermission();
        catalogAdminPermission.Load();
        foreach (string permission in Permissions)
        {
          string columnName = DocTypePermission.PermissionObjectPrefix + permission;
          if (!catalogAdminPermission.GetPermissionByColumnName(columnName))
          {
            Permissions.Remove(columnName);
          }
        }
      }

      // Adds one checkbox TemplateField per permission name, in list order, so the column order
      // follows the Permissions list. Enum.Parse throws ArgumentException for a name that is not a
      // PermissionType member.
      foreach (string permission in Permissions)
      {
        //Create a custom ITemplate implementation to add Checkboxes to GridView cells
        GridViewCheckboxTemplate checkboxInTemplate = new GridViewCheckboxTemplate();

        //Set the control IDs to conform to the DocTypePermission column names
        checkboxInTemplate.Permission = permission;

        //Add a template field
        TemplateField templateField = new TemplateField();
        templateField.HeaderStyle.Width = 38;
        templateField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        templateField.ItemTemplate = checkboxInTemplate;

        //Add the field to the pages gridview
        templateField.HeaderText = permHeaders[(DocTypePermission.PermissionType) Enum.Parse(typeof(DocTypePermission.PermissionType), permission)];
        gvPermissions.Columns.Add(templateField);
      }

    }

    #endregion

    #region Permission state & Databinding

    /// <summary>
    /// Rebuilds the grid source for the selected catalog. For the "All" entry, when it exists and
    /// is selected, catalogId stays null. For example, with "All" present, index 0 gives null and
    /// index 2 gives the second real catalog's id. Without "All", every index is parsed as a
    /// catalog id.
    /// </summary>
    private void BindData()
    {
      //Get doc type collection
      Guid? catalogId = null;
      if (wddCatalogs1.SelectedItemIndex > 0 || !showAllCatalogsItem)
      {
        catalogId = new Guid(wddCatalogs1.SelectedValue);
      }

      docTypes.LoadAllWithCatalog(catalogId);

      // Both columns hold strings. Id carries the "N"-format doc type GUID that later becomes the
      // row's data key.
      DataTable dt = new DataTable();
			dt.Columns.Add("Id");
			dt.Columns.Add("CatDocType");

      //Add special header for the "All" catalogs
			DataRow dr = dt.NewRow();
			// This placeholder row is the "All" row. SetEventHandlers and RowDataBound recognise
			// it by Guid.Empty, and UpdatePermState skips it.
			dr["Id"] = Guid.Empty.ToString("N");
			dr["CatDocType"] = "";
			dt.Rows.Add(dr);

      //Add regural rows
      foreach (DocType docType in docTypes)
      {
				dr = dt.NewRow();
        dr["Id"] = docType.Id.Value.ToString("N");
        dr["CatDocType"] = docType.SpecialBinder.ToString();
				dt.Rows.Add(dr);
      }

      //Add Id field to hidden keys - necessary for postbacks
      if (Array.IndexOf(gvPermissions.DataKeyNames, "Id") == -1)
      {
        BoundField bf = new BoundField();
        bf.DataField = dt.Columns["Id"].ToString();
        bf.Visible = false;
        gvPermissions.Columns.Add(bf);
		    gvPermissions.DataKeyNames = new string[] {dt.Columns["Id"].ToString()};
      }

      gvPermissions.DataSource = dt;
      // Passes the count of real doc type rows, excluding the "All" row. For example, 5 doc types
      // give 6 table rows and an argument of 5.
      gvPermissions.DataBind((dt.Rows.Count - 1));
    }

    /// <summary>
    /// Adds a state entry only for doc types not yet in PermState, so edits already made in other
    /// catalogs or pages are kept. Checked values come from the group's stored DocTypePermission
    /// record, or are false when there is none. The default enabled flags read earlier entries of
    /// the same row, so View must come before Edit, Edit before EditInApprovalQueue, and
    /// ApprovalProcessAdmin before ApprovalProcessReview in the Permissions list, or the lookup
    /// throws KeyNotFoundException.
    /// </summary>
    protected void PreparePermState()
    {
      //Reset all States
      foreach (DocType docType in docTypes)
      {
        if (!PermState.ContainsKey(docType.Id.Value))
        {
					Dictionary<string, bool> perm = new Dictionary<string, bool>();
					Dictionary<string, bool> permStateEnabled = new Dictionary<string, bool>();
					
					foreach (string permission in Permissions)
					{
						DocTypePermission docTypePermission = new DocTypePermission();
						// The stored record is loaded again for each permission name, and the
						// matching "prefixed" column supplies the checked value.
						if (docTypePermission.LoadByDocTypeAndGuid(docType.Id.Value, editGroup.Id.Value, GuidType.Group))
            {
							perm.Add(permission, (bool)docTypePermission.GetColumn(DocTypePermission.PermissionObjectPrefix + permission));
						}
						else
            {
							perm.Add(permission, false);
						}

						//Add default enabled state
						if (permission == DocTypePermission.PermissionType.DocEdit.ToString())
            {
							// Edit starts enabled only if View is checked. ViewInApprovalQueue
							// starts enabled only if View is unchecked, EditInApprovalQueue only
							// if Edit is unchecked, Review only if ApprovalProcessAdmin is
							// unchecked, and every other permission starts enabled.
							permStateEnabled.Add(permission, perm[DocTypePermission.PermissionType.DocView.ToString()]);
            }
						else if (permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString())
            {
							permStateEnabled.Add(permission, !perm[DocTypePermission.PermissionType.DocView.ToString()]);
						}
						else if (permission == DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString())
						{
							permStateEnabled.Add(permission, !perm[DocTypePermission.PermissionType.DocEdit.ToString()]);
						}
						else if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
            {
							permStateEnabled.Add(permission, !perm[DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()]);
						}
            else
						{
							permStateEnabled.Add(permission, true);
						}
					}

					//Dictionary for permission values
					//{DocTypeId, [PermissionType, Checked]}
          PermState.Add(docType.Id.Value, perm);

					//Dictionary for permission state
					//{DocTypeId, [PermissionType, Enabled]}
					PermStateEnabled.Add(docType.Id.Value, permStateEnabled);

				}
      }

      //Cache states in the Session
      Session.Add(Session_PermState, PermState);
      Session.Add(Session_PermStateEnabled, PermStateEnabled);
    }

    /// <summary>
    /// Copies each rendered row's checkbox Checked and Enabled values into the dictionaries,
    /// replacing that doc type's entry. It must run before any rebind because binding replaces the
    /// row controls. On first load the grid has no rows yet, so nothing changes.
    /// </summary>
    protected void UpdatePermState()
    {
      //Readup state from checkbox controls - only for rows from the filtered, paged dataset
      foreach (GridViewRow gvr in gvPermissions.Rows)
      {
        if (gvr.RowType == DataControlRowType.DataRow)
        {
					//Get DocType Id
					Guid docTypeId = new Guid(gvPermissions.DataKeys[gvr.RowIndex].Value.ToString());

          if (docTypeId == Guid.Empty)
          { continue; }

					Dictionary<string, bool> perm = new Dictionary<string, bool>();
					Dictionary<string, bool> permEnabled = new Dictionary<string, bool>();
					
					foreach (string permission in Permissions)
					{
						CheckBox cb = gvr.FindControl("cb" + permission) as CheckBox;
						perm.Add(permission, cb.Checked);
						permEnabled.Add(permission, cb.Enabled);
          }

          //Update state
					if (!PermState.ContainsKey(docTypeId))
					{
						PermState.Add(docTypeId, perm);
						PermStateEnabled.Add(docTypeId, permEnabled);
					}
					else
					{
						PermState[docTypeId] = perm;
						PermStateEnabled[docTypeId] = permEnabled;
					}
        }
      }

      //Cache states in the Session
      Session.Add(Session_PermState, PermState);
      Session.Add(Session_PermStateEnabled, PermStateEnabled);
    }

    #endregion

    #region Events

    /// <summary>
    /// Sets the checkboxes while the grid binds. Cached state wins when present. Otherwise the
    /// stored record is used, and when no record exists every box stays unchecked. In the
    /// catalog-change path this runs before PreparePermState, so a newly shown doc type is read
    /// straight from its stored record here.
    /// </summary>
    protected void gvPermissions_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType != DataControlRowType.DataRow)
      { return; }

			//Get DocType Id
			Guid docTypeId = new Guid(gvPermissions.DataKeys[e.Row.RowIndex].Value.ToString());

			//Special header for the "All" catalogs / document types - skip the rest
			if (docTypeId == Guid.Empty)
			{
        return;
			}
			
			DocTypePermission docTypePermission = new DocTypePermission();

			if (!PermState.ContainsKey(docTypeId))
			{
				if (!docTypePermission.LoadByDocTypeAndGuid(docTypeId, editGroup.Id.Value, GuidType.Group))
				{
					return;
				}
			}
			
			foreach (string permission in Permissions)
			{
				CheckBox cb = e.Row.FindControl("cb" + permission) as CheckBox;

				if (!PermState.ContainsKey(docTypeId))
				{
					cb.Checked = (bool)docTypePermission.GetColumn(DocTypePermission.PermissionObjectPrefix + permission);
				}
				else
				{
					if (!PermState[docTypeId].ContainsKey(permission))
					{
            // A cached entry that lacks a permission name sends the user back to the group list
            // instead of binding a partial row.
            Response.Redirect("~/Admin/AdminGroups.aspx");
					}
					cb.Checked = PermState[docTypeId][permission];
				}
			}
    }

    /// <summary>
    /// Edits on the current page are captured first, then the new page is bound and rewired.
    /// PreparePermState is not called on this path.
    /// </summary>
    protected void gvPermissions_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
      gvPermissions.PageIndex = e.NewPageIndex;
      UpdatePermState();
      BindData();
      SetEventHandlers();
    }

    /// <summary>
    /// The order matters. The old catalog's rows are captured, the new catalog is bound, states are
    /// added for its unseen doc types, and only then are the handlers wired, because
    /// SetEventHandlers reads PermState for every rendered row.
    /// </summary>
    protected void wddCatalogs1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e)
    {
      UpdatePermState();
      BindData();
			PreparePermState();
      SetEventHandlers();
    }

    /// <summary>
    /// Applies the dependency rules within one row after View, Download, ViewInApprovalQueue or
    /// ApprovalProcessAdmin changes, clearing any checkbox it disables. For example, checking View
    /// disables and clears ViewInApprovalQueue, enables Download and Edit, and disables
    /// EditInApprovalQueue while ViewInApprovalQueue is unchecked. The ID with its "cb" prefix
    /// stripped gives the permission name.
    /// </summary>
    private void cbChanged(object sender, EventArgs e)
    {
			CheckBox cb = sender as CheckBox;
			string permission = cb.ID.Substring(2);

			GridViewRow gvr = cb.NamingContainer as GridViewRow;
			Guid docTypeId = new Guid(gvPermissions.DataKeys[gvr.RowIndex].Value.ToString());

			//Add special handling of Search/View
      bool AnyViewPermissions = false;
      CheckBox cbView = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocView.ToString()) as CheckBox;
      CheckBox cbViewAqDocs = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;
      
      if (cbViewAqDocs != null)
      {
        cbViewAqDocs.Enabled = !cbView.Checked;
        if (!cbViewAqDocs.Enabled)
        {
          cbViewAqDocs.Checked = false;
        }
      }  
      
      CheckBox cbDownload = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocDownload.ToString()) as CheckBox;
			if (cbDownload != null)
			{
				// Download needs some view permission. AnyViewPermissions then follows Download's
				// checked state, and it becomes true when there is no Download column at all.
				cbDownload.Enabled = cbView.Checked || cbViewAqDocs.Checked;
				if (!cbDownload.Enabled)
				{
					cbDownload.Checked = false;
				}
        AnyViewPermissions = cbDownload.Checked;
			}
      else
      {
        AnyViewPermissions = true;
      }
			
      CheckBox cbEdit = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;
			if (cbEdit != null)
			{
        // In the Workgroup edition with the content viewer on, Edit and EditInApprovalQueue follow
        // AnyViewPermissions. Otherwise Edit needs View, and EditInApprovalQueue needs
        // ViewInApprovalQueue with Edit unchecked.
        if (_edition == ContentCentralEdition.Workgroup && ContentViewerSettings.UseContentViewer)
        {
          cbEdit.Enabled = AnyViewPermissions;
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

      CheckBox cbEditAqDocs = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()) as CheckBox;
      if (cbEditAqDocs != null)
      {
        if (_edition == ContentCentralEdition.Workgroup && ContentViewerSettings.UseContentViewer)
        {
          cbEditAqDocs.Enabled = AnyViewPermissions;
        }
        else
        {
          cbEditAqDocs.Enabled = cbViewAqDocs.Checked && !cbEdit.Checked;
        }
        if (!cbEditAqDocs.Enabled)
        {
          cbEditAqDocs.Checked = false;
        }

      }

      CheckBox cbFieldBypass = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocMetaEdit.ToString()) as CheckBox;
      CheckBox cbEditAqFieldOnly = gvr.FindControl("cb" + DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()) as CheckBox;
      if (cbEditAqFieldOnly != null)
      {
        cbEditAqFieldOnly.Enabled = cbViewAqDocs.Checked && !cbFieldBypass.Checked;
        if (!cbEditAqDocs.Enabled)
        {
          cbEditAqDocs.Checked = false;
        }
      }

      // Only in the Workgroup edition with the content viewer on do Share and the annotation
      // checkboxes depend on view access, and only then are their cached values and the
      // ViewInApprovalQueue values written back here.
      if (_edition == ContentCentralEdition.Workgroup && ContentViewerSettings.UseContentViewer)
      {
        CheckBox cbShare = gvr.FindControl("cb" + DocTypePermission.PermissionType.DocShare.ToString()) as CheckBox;
        if (cbShare != null)
        {
          cbShare.Enabled = AnyViewPermissions;
        }
        if (!AnyViewPermissions)
        {
          cbShare.Checked = false;
        }

        CheckBox cbAnnotationsWrite = gvr.FindControl("cb" + DocTypePermission.PermissionType.AnnotationWrite.ToString()) as CheckBox;
        if (cbAnnotationsWrite != null)
        {
          cbAnnotationsWrite.Enabled = cbView.Checked || cbViewAqDocs.Checked;
        }
        if (!cbAnnotationsWrite.Enabled)
        {
          cbAnnotationsWrite.Checked = false;
        }

        CheckBox cbAnnotationPrint = gvr.FindControl("cb" + DocTypePermission.PermissionType.AnnotationPrint.ToString()) as CheckBox;
        if (cbAnnotationPrint != null)
        {
          cbAnnotationPrint.Enabled = cbView.Checked || cbViewAqDocs.Checked;
        }
        if (!cbAnnotationPrint.Enabled)
        {
          cbAnnotationPrint.Checked = false;
        }

        PermState[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbAnnotationPrint.Checked;
        PermState[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbAnnotationsWrite.Checked;
        PermState[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbShare.Enabled;
        PermState[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbDownload.Checked;

        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationPrint.ToString()] = cbAnnotationPrint.Enabled;
        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.AnnotationWrite.ToString()] = cbAnnotationsWrite.Enabled;
        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocShare.ToString()] = cbShare.Enabled;
        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocDownload.ToString()] = cbDownload.Enabled;

        PermState[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbViewAqDocs.Checked;
        PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbViewAqDocs.Enabled;
      }

      PermState[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbEdit.Checked;
      PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()] = cbView.Checked;

      PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = cbEdit.Enabled;
      PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = cbView.Enabled;


      CheckBox cbAuthorizations = gvr.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
      CheckBox cbOverride = gvr.FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;

      // Checking ApprovalProcessAdmin disables and clears ApprovalProcessReview in the same row.
      if (cbAuthorizations != null && cbOverride != null)
      {
         cbOverride.Enabled = !cbAuthorizations.Checked;
        if (!cbOverride.Enabled)
        {
          cbOverride.Checked = false;
        }
      }

      PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbOverride.Checked;
      PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = cbOverride.Enabled;

			//Preserve state
			Session.Add(Session_PermState, PermState);
      Session.Add(Session_PermStateEnabled, PermStateEnabled);
    }

	  /// <summary>
	  /// Handles the "All" row. Its checked value is copied into the same column of every rendered
	  /// row, and dependent checkboxes in the real rows are enabled or disabled. The change is then
	  /// applied to every cached doc type, including ones on other pages, so the choice covers the
	  /// whole catalog and not just the visible page.
	  /// </summary>
	  protected void cb_CheckedChanged(object sender, EventArgs e)
	  {
			CheckBox cb = sender as CheckBox;
			string permission = cb.ID.Substring(2);
			
			//Loop over permState and set the new value
			foreach (GridViewRow gvr in gvPermissions.Rows)
      {
        if (gvr.RowType == DataControlRowType.DataRow)
        {

					CheckBox cbEdit = gvr.FindControl("cb" + permission) as CheckBox;
					cbEdit.Checked = cb.Checked;
          
          //Set others to Disabled
          if (gvr.RowIndex > 0)
					{
            if (permission == DocTypePermission.PermissionType.DocView.ToString())
            {
              if (Permissions.Contains(DocTypePermission.PermissionType.DocEdit.ToString()))
              {
                // In real rows a View change sets Edit's Enabled to the new View value, and it
                // sets ViewInApprovalQueue, FieldEditInApprovalQueue and EditInApprovalQueue to
                // the opposite.
                CheckBox cbEditAqDocs = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.DocEdit.ToString()) as CheckBox;
                cbEditAqDocs.Enabled = cbEdit.Checked;
              }
              if (Permissions.Contains(DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()))
              {
                CheckBox cbViewAqDocs = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()) as CheckBox;
                cbViewAqDocs.Enabled = !cbEdit.Checked;
              }
              if (Permissions.Contains(DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()))
              {
                CheckBox cbEditAqFieldOnly = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()) as CheckBox;
                cbEditAqFieldOnly.Enabled = !cbEdit.Checked;
              }
              if (Permissions.Contains(DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()))
              {
                CheckBox cbEditAqDocs = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()) as CheckBox;
                cbEditAqDocs.Enabled = !cbEdit.Checked;
              }
            }
					} 
            
            if (gvr.RowIndex > 0)
            {
              // Checking ApprovalProcessAdmin from the "All" row disables ApprovalProcessReview in
              // each real row.
              if (permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
              {
                if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                {
                  CheckBox cbOverride = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessReview.ToString()) as CheckBox;
                  cbOverride.Enabled = !cbEdit.Checked;
                }
              }
            }

            if (gvr.RowIndex > 0)
            {
              if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString())
              {
                if (Permissions.Contains(DocTypePermission.PermissionType.ApprovalProcessReview.ToString()))
                {
                  CheckBox cbAuthorizations = ((GridViewRow)cbEdit.NamingContainer).FindControl("cb" + DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()) as CheckBox;
                  cbEdit.Enabled = !cbAuthorizations.Checked;
                }
              }
            }
          }
        }

			//Readup new State
			foreach (KeyValuePair<Guid, Dictionary<string, bool>> states in PermState)
      {
				Guid docTypeId = states.Key;
				Dictionary<string, bool> state = states.Value;

        //Check catalog choice
        DocType docType = new DocType();
        // Each cached doc type is reloaded to check its catalog. Entries whose doc type no longer
        // loads are skipped.
        if (!docType.LoadByPrimaryKey(docTypeId))
        { continue; }

        // When a specific catalog is selected at index > 0, only that catalog's doc types are
        // changed.
        if (wddCatalogs1.SelectedItemIndex > 0)
        {
          if (docType.CatalogId != new Guid(wddCatalogs1.SelectedValue))
          { continue; }
        }

        // Only inner dictionary values are assigned here, never PermState's own keys, so
        // enumerating PermState in the surrounding loop stays valid.
        PermState[docTypeId][permission] = cb.Checked;
				if (permission == DocTypePermission.PermissionType.DocEdit.ToString() || permission == DocTypePermission.PermissionType.DocView.ToString())
        {
					// Enabled flags are recomputed from the new values. Edit follows View,
					// ViewInApprovalQueue is the opposite of View, EditInApprovalQueue the
					// opposite of Edit, FieldEditInApprovalQueue the opposite of DocMetaEdit, and
					// Review the opposite of ApprovalProcessAdmin.
					PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()] = PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()];
        }
				
        if (permission == DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString() || permission == DocTypePermission.PermissionType.DocView.ToString())
				{
					PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocViewInApprovalQueue.ToString()] = !PermState[docTypeId][DocTypePermission.PermissionType.DocView.ToString()];
				}

        if (permission == DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString() || permission == DocTypePermission.PermissionType.DocEdit.ToString())
        {
          PermStateEnabled[docTypeId][DocTypePermission.PermissionType.DocEditInApprovalQueue.ToString()] = !PermState[docTypeId][DocTypePermission.PermissionType.DocEdit.ToString()];
        }
        if (permission == DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString() || permission == DocTypePermission.PermissionType.DocMetaEdit.ToString())
        {
          PermStateEnabled[docTypeId][DocTypePermission.PermissionType.FieldEditInApprovalQueue.ToString()] = !PermState[docTypeId][DocTypePermission.PermissionType.DocMetaEdit.ToString()];
        }
        if (permission == DocTypePermission.PermissionType.ApprovalProcessReview.ToString() || permission == DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString())
			  {
          PermStateEnabled[docTypeId][DocTypePermission.PermissionType.ApprovalProcessReview.ToString()] = !PermState[docTypeId][DocTypePermission.PermissionType.ApprovalProcessAdmin.ToString()];
			  }
			}

      //Preserve our state
      Session.Add(Session_PermState, PermState);
      Session.Add(Session_PermStateEnabled, PermStateEnabled);
	  }

    /// <summary>
    /// The visible page is captured first. Every cached doc type is then saved, while doc types
    /// never shown in the grid are not in PermState and are left untouched. A permission counts as
    /// granted only when it is both enabled and checked, so a disabled checkbox never grants
    /// anything even if its checked value is true.
    /// </summary>
    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      UpdatePermState();

      foreach (KeyValuePair<Guid, Dictionary<string, bool>> setting in PermState)
      {
        Guid docTypeId = setting.Key;

        //Get current permissions for comparison with the new ones being applied
        DocTypePermission currentDocTypePermission = new DocTypePermission();
        bool hasCurrentDocTypePermission = currentDocTypePermission.LoadByDocTypeAndGuid(docTypeId,
          editGroup.Id.Value, GuidType.Group);

        // Snapshot of the stored values before saving, used afterwards to compute the granted and
        // revoked lists for the log.
        Dictionary<string, bool> currentPermState = new Dictionary<string, bool>();
        if (hasCurrentDocTypePermission)
        {
          foreach (string permission in Permissions)
          {
            currentPermState[permission] = (bool)currentDocTypePermission.GetColumn(DocTypePermission.PermissionObjectPrefix + permission);
          }
        }

        DocTypePermission docTypePermission = new DocTypePermission();

        bool savePermission = false;

        foreach (KeyValuePair<string, bool> permSetting in setting.Value)
        {
          //Adhere to Enabled State
          bool enabled = PermStateEnabled[docTypeId][permSetting.Key];

          if (enabled && permSetting.Value)
          {
            // The record is prepared on the first granted permission only. An existing record has
            // every column cleared first, so any permission not set true below ends up false.
            if (!savePermission)
            {
              savePermission = true;

              if (!docTypePermission.LoadByDocTypeAndGuid(docTypeId, editGroup.Id.Value, GuidType.Group))
              {
                docTypePermission.AddNew();
                docTypePermission.GroupId = editGroup.Id.Value;
                docTypePermission.DocTypeId = docTypeId;
              }
              else
              {
                foreach (string permission in Permissions)
                {
                  docTypePermission.SetColumn(DocTypePermission.PermissionObjectPrefix + permission, false);
                }
              }
            }

            if (Permissions.Contains(permSetting.Key))
            {
              docTypePermission.SetColumn(DocTypePermission.PermissionObjectPrefix + permSetting.Key, true);
            }
          }
        }

        if (savePermission)
        {
          docTypePermission.Save();
      
          List<string> permissionGranted = new List<string>();
          List<string> permissionRevoked = new List<string>();
          foreach (string permission in Permissions)
          {
            // For example, an old record with View and Download and new values of View and Edit
            // give Granted DocEdit and Revoked DocDownload. The log text then reads "Granted:
            // DocEdit; Revoked: DocDownload".
            bool newState = PermStateEnabled[docTypeId].ContainsKey(permission) &&
                            PermStateEnabled[docTypeId][permission] &&
                            PermState[docTypeId].ContainsKey(permission) &&
                            PermState[docTypeId][permission];
            bool oldState = hasCurrentDocTypePermission &&
                            currentPermState.ContainsKey(permission) &&
                            currentPermState[permission];
            if (newState && !oldState)
            {
              permissionGranted.Add(permission);
            }
            else if (!newState && oldState)
            {
              permissionRevoked.Add(permission);
            }
          }
          
          // A newly created record logs only grants. An existing record logs a combined delta, and
          // nothing is logged when the values did not change.
          if (!hasCurrentDocTypePermission && permissionGranted.Count > 0)
          {
            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
              String.Format("Granted: {0} for group {1} on {2}",
                string.Join(", ", permissionGranted.ToArray()),
                editGroup.Name,
                GetDocTypeDisplayName(docTypeId)));
          }
          else if (hasCurrentDocTypePermission && (permissionGranted.Count > 0 || permissionRevoked.Count > 0))
          {
            string delta = "";
            if (permissionGranted.Count > 0)
            {
              delta = "Granted: " + string.Join(", ", permissionGranted.ToArray());
            }
            if (permissionRevoked.Count > 0)
            {
              delta += (delta.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", permissionRevoked.ToArray());
            }
            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
              String.Format("Updated permissions for group {0} on {1} - {2}",
                editGroup.Name,
                GetDocTypeDisplayName(docTypeId),
                delta));
          }
        }
        else if (!savePermission)
        {
          //If no permissions saved to this folder - delete record (for group insertion - GetAllDocTypes - in LogicalSearchSQL)
          if (docTypePermission.LoadByDocTypeAndGuid(docTypeId, editGroup.Id.Value, GuidType.Group))
          {
            docTypePermission.MarkAsDeleted();
            docTypePermission.Save();
            
            List<string> permissionRevoked = new List<string>();
            foreach (string permission in Permissions)
            {
              // Every permission that was true in the old record is listed as revoked. When none
              // were true, the log says "(none)".
              bool oldState = currentPermState.ContainsKey(permission) && currentPermState[permission];
              if (oldState)
              {
                permissionRevoked.Add(permission);
              }
            }
            string delta = (permissionRevoked.Count > 0 ? string.Join(", ", permissionRevoked.ToArray()) : "(none)");
            
            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
              String.Format("Revoked: {0} for group {1} on {2}",
                delta,
                editGroup.Name,
                GetDocTypeDisplayName(docTypeId)));
          }
        }
      }

      // Redirect ends the request after everything is saved.
      RemoveSessionParms();
      Response.Redirect("~/Admin/AdminGroups.aspx");
    }

    /// <summary>
    /// Nothing is saved. Any leftover cached state does not matter, because a later first-load
    /// visit starts new dictionaries and PreparePermState stores them again.
    /// </summary>
    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      RemoveSessionParms();
      Response.Redirect("~/Admin/AdminGroups.aspx");
    }

    /// <summary>
    /// Shown when the permission guard in OnInit hides the editor, and it simply returns to the
    /// group list.
    /// </summary>
    protected void ibBack_Click(object sender, ButtonEventArgs e)
    {
      Response.Redirect("~/Admin/AdminGroups.aspx");
    }

    #endregion

    /// <summary>
    /// Builds the name used in log entries. It returns "Catalog: DocType" when both names are
    /// non-empty, the doc type name alone when only that is set, and the id string when the doc
    /// type does not load or has no name.
    /// </summary>
    private static string GetDocTypeDisplayName(Guid docTypeId)
    {
      DocType docType = new DocType();
      if (!docType.LoadByPrimaryKey(docTypeId))
      {
        return docTypeId.ToString();
      }
      
      string name = docType.Name ?? "";
      string catalogName = "";
      if (docType.UpToCatalogByCatalogId != null)
      {
        catalogName = docType.UpToCatalogByCatalogId.Name ?? "";
      }
      if (!String.IsNullOrEmpty(catalogName) && !String.IsNullOrEmpty(name))
      {
        return catalogName + ": " + name;
      }
      else if (!String.IsNullOrEmpty(name))
      {
        return name;
      }
      return docTypeId.ToString();
    }

    public override void RemoveSessionParms()
    {
    }
  }
}
