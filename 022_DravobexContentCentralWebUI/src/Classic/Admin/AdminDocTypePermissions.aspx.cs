/*
 * Shows the permission rows held for one document type in three grids (groups, individual users
 * and the document creator), plus two checkboxes that save the short-link sharing and thumbnail
 * settings. OnInit loads the doc type and the signed-in user, and redirects back to the doc type
 * list when no doc type id is set. On the first request OnLoad fills the captions, binds all three
 * grids and sets both checkboxes from stored values. Each Bind method first has its Build method
 * load rows, then adds the grid columns in code and binds; which columns appear depends on the
 * edition and the content viewer setting. Grid page numbers live in session keys, row commands
 * redirect to separate editing pages, and postback handlers rebind the grids themselves because
 * OnLoad binds only on the first request.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Summary description for AdminDocTypePermissions.
	/// </summary>
	public class AdminDocTypePermissions : DocTypeAdminForAnyCatalogBasePage
	{

		#region Controls

		/// <summary>
		/// ASP.NET assigns each of these fields the control with the same ID from the .aspx markup,
		/// so renaming a field without also renaming the markup ID leaves the field null at run
		/// time.
		/// </summary>
		protected HtmlForm						Form1;
		protected wucAdminTop					WucAdminTop1;
		protected Label							Label4;
		protected Label							Label1;
		protected Label							labelCatalogName;
		protected HtmlTableRow					trCatalogDescription;
		protected Label							Label2;
		protected Label							labelCatalogDescription;
		protected Label							Label5;
		protected Label							labelDocType;
		protected HtmlTableRow					trDocTypeDescription;
		protected Label							Label6;
		protected Label							labelDocTypeDescription;
		protected Label							labelGroupMembers;
		/// <summary>
		/// Group permission grid. BindGroupData appends its columns in code, and its DataKeys hold
		/// each row's permission Id for dgGroups_ItemCommand.
		/// </summary>
		protected DataGridWithPageInfo			dgGroups;
		protected Label							labelUserMembers;
		/// <summary>
		/// User permission grid, built the same way as dgGroups by BindUserData, with DataKeys read
		/// by dgUsers_ItemCommand.
		/// </summary>
		protected DataGridWithPageInfo			dgUsers;
		protected Label							labelCreatorPermissions;
		/// <summary>
		/// Creator grid. BindCreatorData binds it to exactly one permission row, either loaded or
		/// newly created.
		/// </summary>
		protected DataGridWithPageInfo			dgCreator;
		protected Label							labelShortLinkSharing;
		/// <summary>
		/// Its first value comes from the stored short-link record in OnLoad. A change is saved at
		/// once by checkAllowShortLinkSharing_CheckedChanged.
		/// </summary>
		protected CheckBox						checkAllowShortLinkSharing;
		protected Label							label3;
		/// <summary>
		/// Mirrors currentDocType.EnableThumbnails. A change is saved through
		/// checkEnableThumbnails_CheckedChanged.
		/// </summary>
		protected CheckBox						checkEnableThumbnails;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#endregion

		#region Private Members

		/// <summary>
		/// Doc type being edited, loaded in OnInit from _editDocTypeId. OnLoad reads its catalog
		/// and descriptions, and the thumbnails handler saves changes through this same instance.
		/// </summary>
		private DocType							currentDocType;
		/// <summary>
		/// Rows for the group grid. BuildGroupPermissions loads into this collection and then sets
		/// GroupName on each row, and the grid's GroupName column binds to that value.
		/// </summary>
		private DocTypePermissionCollection 	GroupPermissionDataSource = new DocTypePermissionCollection();
		/// <summary>
		/// Rows for the user grid. BuildUserPermissions loads them and sets DomainUserName on each
		/// row for the grid's name column.
		/// </summary>
		private DocTypePermissionCollection 	UserPermissionDataSource = new DocTypePermissionCollection();
		/// <summary>
		/// The value -1 means the group grid's code-built columns have not yet been added in this
		/// page instance. BindGroupData replaces it with a column index, so later calls in the same
		/// instance skip adding columns. A new page instance starts again at -1, so the first
		/// BindGroupData call of each request adds the columns.
		/// </summary>
		private int 							colGroupIdIndex = -1;
		/// <summary>
		/// Same guard for the user grid, set by BindUserData.
		/// </summary>
		private int 							colUserIdIndex = -1;
		/// <summary>
		/// Signed-in user, set in OnInit. Both Build methods test its admin rights and pass its Id
		/// to the loads filtered by group membership.
		/// </summary>
		private User							currentUser;
		/// <summary>
		/// When true, a user who passes neither admin test in the Build methods gets only the rows
		/// reached through group membership. It is read once per request in OnInit.
		/// </summary>
		private bool							limitCatalogAdminMemberAccessByGroupMembership = false;
		/// <summary>
		/// Together with the edition, decides whether the Download and annotation columns are
		/// built. OnLoad replaces this instance before any grid is bound, because every bind
		/// happens in OnLoad or in a later event handler.
		/// </summary>
		private ContentViewerSettings 			ContentViewerSettings = new ContentViewerSettings();

		/// <summary>
		/// Session keys that hold the current page index of the group and user grids across
		/// postbacks. The PageIndexChanged handlers write them, and the Bind methods read and
		/// rewrite them. RemoveSessionParms is empty in this class, so nothing here clears them.
		/// </summary>
		private const String sessionDocTypeGroupPermissionsPageNo	= "sessionDocTypeGroupPermissionsPageNo";
		private const String sessionDocTypeUserPermissionsPageNo	= "sessionDocTypeUserPermissionsPageNo";

		#endregion

		#region WebForm Designer generated code

		/// <summary>
		/// Runs before OnLoad and before every event handler, so currentUser, the limit flag and
		/// currentDocType are ready for all of them.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			//
			// make sure there's an edit doc type id
			//
			if (_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				// Response.Redirect with only a URL ends the current response, so without an id
				// the user and doc type loads below never run.
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
			}

			// Used by both Build methods for the administrator test and for the
			// membership-filtered loads.
			currentUser	= myUtil.GetCurrentUser(this);
			
			// Read once per request; BuildGroupPermissions and BuildUserPermissions both branch on
			// this one value.
			limitCatalogAdminMemberAccessByGroupMembership = new AdminPermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership;

			//
			// read in current doc type
			//
			currentDocType	= new DocType();
			// Loads the doc type by its key. OnLoad then reads its catalog through
			// UpToCatalogByCatalogId, and the grids use its CatalogId and Id in the rights test.
			currentDocType.LoadByPrimaryKey(_editDocTypeId);
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// On the first request only, fills the captions, binds the three grids and sets both
		/// checkboxes. On postbacks nothing is bound here, so each handler that needs the grids on
		/// its response rebinds them itself.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//
			// read in content viewer settings section
			//
			ContentViewerSettings = new ContentViewerSettings();

			//
			// update captions
			//
			if (IsPostBack == false)
			{
				// The catalog name is reached through the doc type's CatalogId relation rather
				// than loaded separately.
				labelCatalogName.Text = currentDocType.UpToCatalogByCatalogId.Name;

				// A null or empty catalog description hides the whole table row instead of showing
				// an empty label.
				if ((String.IsNullOrEmpty(currentDocType.UpToCatalogByCatalogId.Description)) == false)
				{
					labelCatalogDescription.Text = currentDocType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				labelDocType.Text = currentDocType.Name;

				// Same rule for the doc type description: empty or null hides
				// trDocTypeDescription.
				if ((String.IsNullOrEmpty(currentDocType.Description)) == false)
				{
					labelDocTypeDescription.Text = currentDocType.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}

				//
				// bind the permission grids
				//
				BindGroupData();
				// BindUserData reloads user rows and writes its page index back into session, the
				// same steps BindGroupData has just done for groups.
				BindUserData();
				// The creator grid has no paging or session state; it shows exactly one row,
				// stored or new.
				BindCreatorData();

				//
				// bind value of checkbox to database value 
				//
				DocTypeShortLinkSharePermission	docTypeShortLinkSharePermission = new DocTypeShortLinkSharePermission();
				
				// When no short-link record exists for this doc type, the checkbox keeps its
				// Checked value from markup. A record is created only later, by
				// checkAllowShortLinkSharing_CheckedChanged.
				if (docTypeShortLinkSharePermission.LoadByDocTypeId(_editDocTypeId))
				{
					checkAllowShortLinkSharing.Checked = docTypeShortLinkSharePermission.AllowShortLinkSharing.Value;
				}

				// EnableThumbnails is read through Value, so this line relies on the loaded doc
				// type having that field set.
				checkEnableThumbnails.Checked	= currentDocType.EnableThumbnails.Value;
			}
		}

		#endregion

		#region Private Methods

		        /// <summary>
		        /// Fills GroupPermissionDataSource with the group permission rows of the edited doc
		        /// type, then names each row. Administrators, and users for whom
		        /// IsDocTypeAdminByDocTypeAdminOnly is true for this catalog and doc type, get
		        /// every group row. Any other user also gets every row unless
		        /// limitCatalogAdminMemberAccessByGroupMembership is set; in that case only the
		        /// membership-filtered load runs. Example: with the flag on, a non-admin who is a
		        /// member of one of three groups holding rows sees one row.
		        /// </summary>
		        private void BuildGroupPermissions()
        {
            // The || is evaluated left to right, so the doc type check is skipped entirely for
            // administrators.
            if (
                currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)
               )
            {
                GroupPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            }
            else if(limitCatalogAdminMemberAccessByGroupMembership)
            {
                //
                // get groups only with this catalog admin as member
                //
                GroupPermissionDataSource.LoadGroupByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
            }
            else
            {
                // Same load as the first branch: when the flag is off, the rights test makes no
                // difference to which rows are shown.
                GroupPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            }

			//
			// update permission records with corresponding group names
			//
			Group	currentGroup;
			
			// One Group load per permission row, so n group rows cost n extra loads. GroupId.Value
			// expects every group row to carry a group id.
			foreach (DocTypePermission docTypePermission in GroupPermissionDataSource)
			{
				currentGroup = new Group();
				currentGroup.LoadByPrimaryKey(docTypePermission.GroupId.Value);

				// The grid's GroupName column binds by this literal name rather than by a query
				// column name, so the value must be set here before binding.
				docTypePermission.GroupName = currentGroup.Name;
			}
		}

		/// <summary>
		/// Mirror of BuildGroupPermissions for rows of type User, filling DomainUserName instead of
		/// GroupName. The condition order and the three branches are identical, so an access rule
		/// changed in one method has a matching place in the other.
		/// </summary>
		private void BuildUserPermissions()
		{
            if (
                currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)
               )			
            {
                UserPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
            }
            else if (limitCatalogAdminMemberAccessByGroupMembership)
			{
				//
				// get users only in groups with current user as member
				//
				UserPermissionDataSource.LoadUserByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
			}
			else
			{
				// Same load as the first branch: without the flag, every user row is shown.
				UserPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);	
			}

			//
			// update permission records with corresponding user names
			//
			User permissionUser;

			// One User load per row by UserId.Value; the domain user name is copied onto the row
			// for the grid's name column.
			foreach (DocTypePermission docTypePermission in UserPermissionDataSource)
			{
				permissionUser = new User();
				permissionUser.LoadByPrimaryKey(docTypePermission.UserId.Value);

				// The user grid's name column binds to DomainUserName by literal name, which is
				// why each row gets it here.
				docTypePermission.DomainUserName = permissionUser.DomainUserName;
			}
		}

		/// <summary>
		/// Reloads group rows, works out the page index, adds the columns on the first call in this
		/// page instance, then binds. The load must come first because the row count is passed to
		/// SetPageFromSession with the stored index, and the value it returns is written back under
		/// the same session key.
		/// </summary>
		private void BindGroupData()
		{
			BuildGroupPermissions();

			// A new, empty collection is made only to reach its Query, whose column objects supply
			// the data field names as strings. No rows are loaded through it.
			DocTypePermissionQuery	docTypePermQuery = new DocTypePermissionCollection().Query;

			//
			// Get the page index from the session, and if not found, default to zero.
			//
			Session.Add(sessionDocTypeGroupPermissionsPageNo, dgGroups.SetPageFromSession(Session[sessionDocTypeGroupPermissionsPageNo], GroupPermissionDataSource.Count));

			// Columns are appended only while colGroupIdIndex is still -1, so repeated binds in
			// one page instance do not append a second set of columns.
			if (colGroupIdIndex == -1)
			{
				//
				// id
				//
				BoundColumn	boundColumn	= new BoundColumn();

				// Hidden Id column. The same field becomes DataKeyField below, so DataKeys hold
				// permission ids for the Permissions command.
				boundColumn.DataField	= docTypePermQuery.Id.ToString();
				boundColumn.Visible		= false;

				dgGroups.Columns.Add(boundColumn);
				// IndexOf gives this column's position after any columns the grid already had.
				// Storing a non-negative value here is what marks the columns as built for the
				// guard above.
				colGroupIdIndex = dgGroups.Columns.IndexOf(boundColumn);

				//
				// DocTypeId
				//
				boundColumn				= new BoundColumn();

				// DocTypeId and GroupId are bound into hidden cells, so each row keeps its keys
				// without showing them.
				boundColumn.DataField	= docTypePermQuery.DocTypeId.ToString();
				boundColumn.Visible		= false;

				dgGroups.Columns.Add(boundColumn);

				//
				// GroupId
				//
				boundColumn				= new BoundColumn();

				boundColumn.DataField	= docTypePermQuery.GroupId.ToString();
				boundColumn.Visible		= false;

				dgGroups.Columns.Add(boundColumn);

				//
				// GroupName
				//
				boundColumn					= new BoundColumn();

				// Literal field name that matches the GroupName set by BuildGroupPermissions; the
				// other columns take their names from the query.
				boundColumn.DataField		= "GroupName";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_GroupName").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.ItemStyle.Font.Bold = true;

				dgGroups.Columns.Add(boundColumn);

				//
				// AllowDocView
				//
				boundColumn					= new BoundColumn();

				// Permission columns bind boolean fields. dgGroups_ItemDataBound later replaces
				// their True and False text with localized words.
				boundColumn.DataField		= docTypePermQuery.AllowDocView.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_View").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

				//
				// AllowDocSearch
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocSearch.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Search").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

			// The Download column is built only for the Professional edition with the content
			// viewer turned on; the annotation columns further down use the same test.
			if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
				{
					//
					// AllowDocDownload
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocDownload.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_Download").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);
				}

				//
				// AllowDocBrowse
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocBrowse.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Browse").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                // Browse is bound like the other permissions but set not visible, so it is never
                // shown in any edition.
                boundColumn.Visible = false;

				dgGroups.Columns.Add(boundColumn);

				//
				// AllowDocAdd
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocAdd.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Add").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

				//
				// AllowDocEdit
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocEdit.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Edit").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

				//
				// AllowDocMetaEdit
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocMetaEdit.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_FieldBrEdit").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

				// Share appears in the Professional and Ultimate editions; the queue block below
				// uses the same edition test.
				if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
				{
					//
					// AllowDocShare
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocShare.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_Share").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);
				}

				//
				// AllowDocDelete
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocDelete.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Delete").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgGroups.Columns.Add(boundColumn);

				// Eight approval-process and work-queue columns, in the same order as in the user
				// grid, so both grids line up for a given edition.
				if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
				{
					//
					// AllowDocViewInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocViewInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_ViewInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowDocEditInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocEditInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_EditInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowFieldEditInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowFieldEditInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_FieldEditInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessAssign
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessAssign.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrAssign").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowWorkQueueAssign
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowWorkQueueAssign.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_WQBrAssign").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowWorkQueueAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowWorkQueueAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_WQBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessReview
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessReview.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrReview").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);
				}

				// The two annotation columns follow the same Professional-plus-content-viewer test
				// as Download.
				if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
				{
					//
					// AllowAnnotationWrite
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowAnnotationWrite.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationWrite").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowAnnotationPrint
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowAnnotationPrint.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationPrint").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

				}

				// Retention override and doc type admin columns are shown in every edition except
				// Workgroup.
				if (_edition != ContentCentralEdition.Workgroup)
				{
					//
					// AllowRetentionOverride
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowRetentionOverride.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_RetentionBrOverride").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);

					//
					// AllowDocTypeAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocTypeAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_DocTypeBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgGroups.Columns.Add(boundColumn);
				}

				// Column count example: Professional with the viewer on appends 25 columns (4
				// id/name, 9 basic including Download and the hidden Browse, 8 queue, 2
				// annotation, 2 retention/admin). Ultimate appends 22 and Workgroup appends 11.
				dgGroups.DataKeyField = docTypePermQuery.Id.ToString();

			}

			dgGroups.DataSource = GroupPermissionDataSource;
			// The count passed is the full number of loaded rows, not the number of rows on the
			// current page.
			dgGroups.DataBind(GroupPermissionDataSource.Count);
		}

		/// <summary>
		/// Same sequence as BindGroupData for user rows: BuildUserPermissions, then the page index
		/// under sessionDocTypeUserPermissionsPageNo, then columns added once behind
		/// colUserIdIndex, then the bind. The columns match the group grid except that UserId and
		/// DomainUserName take the place of GroupId and GroupName, so both grids show the same
		/// permission columns for a given edition.
		/// </summary>
		private void BindUserData()
		{
			BuildUserPermissions();

			DocTypePermissionQuery	docTypePermQuery = new DocTypePermissionCollection().Query;

			//
			// Get the page index from the session, and if not found, default to zero.
			//
			Session.Add(sessionDocTypeUserPermissionsPageNo, dgUsers.SetPageFromSession(Session[sessionDocTypeUserPermissionsPageNo], UserPermissionDataSource.Count));
			
			// Columns are appended only on the first call in this page instance, as in
			// BindGroupData.
			if (colUserIdIndex == -1)
			{
				//
				// id
				//
				BoundColumn	boundColumn	= new BoundColumn();

				boundColumn.DataField	= docTypePermQuery.Id.ToString();
				boundColumn.Visible		= false;

				dgUsers.Columns.Add(boundColumn);

				// As with colGroupIdIndex, the stored index serves to mark the columns as built.
				colUserIdIndex = dgUsers.Columns.IndexOf(boundColumn);

				//
				// DocTypeId
				//
				boundColumn				= new BoundColumn();

				boundColumn.DataField	= docTypePermQuery.DocTypeId.ToString();
				boundColumn.Visible		= false;

				dgUsers.Columns.Add(boundColumn);


				//
				// UserId
				//
				boundColumn				= new BoundColumn();

				boundColumn.DataField	= docTypePermQuery.UserId.ToString();
				boundColumn.Visible		= false;

				dgUsers.Columns.Add(boundColumn);

				//
				// UserName
				//
				boundColumn					= new BoundColumn();

				// Literal field name that matches the DomainUserName set by BuildUserPermissions.
				boundColumn.DataField		= "DomainUserName";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Username").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.ItemStyle.Font.Bold = true;

				dgUsers.Columns.Add(boundColumn);

				//
				// AllowDocView
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocView.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_View").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				//
				// AllowDocSearch
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocSearch.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Search").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				// Same Professional-plus-content-viewer test as the group grid's Download column.
				if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
				{
					//
					// AllowDocDownload
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocDownload.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_Download").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);
				}

				//
				// AllowDocBrowse
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocBrowse.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Browse").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                // Browse is bound but hidden, as in the group grid.
                boundColumn.Visible = false;

				dgUsers.Columns.Add(boundColumn);

				//
				// AllowDocAdd
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocAdd.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Add").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				//
				// AllowDocEdit
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocEdit.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Edit").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				//
				// AllowDocMetaEdit
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocMetaEdit.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_FieldBrEdit").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
				{
					//
					// AllowDocShare
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocShare.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_Share").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);
				}

				//
				// AllowDocDelete
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= docTypePermQuery.AllowDocDelete.ToString();
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Delete").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgUsers.Columns.Add(boundColumn);

				// Eight queue columns for Professional and Ultimate, matching the group grid one
				// for one.
				if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
				{
					//
					// AllowDocViewInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocViewInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_ViewInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowDocEditInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocEditInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_EditInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowFieldEditInApprovalQueue
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowFieldEditInApprovalQueue.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_FieldEditInApprovalQueue").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessAssign
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessAssign.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrAssign").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowWorkQueueAssign
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowWorkQueueAssign.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_WQBrAssign").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowWorkQueueAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowWorkQueueAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_WQBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowApprovalProcessReview
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowApprovalProcessReview.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrReview").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);
				}

				if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
				{
					//
					// AllowAnnotationWrite
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowAnnotationWrite.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationWrite").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowAnnotationPrint
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowAnnotationPrint.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationPrint").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);
				}


				// Retention override and doc type admin are added in every edition except
				// Workgroup, as in the group grid.
				if (_edition != ContentCentralEdition.Workgroup)
				{
					//
					// AllowRetentionOverride
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowRetentionOverride.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_RetentionBrOverride").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);

					//
					// AllowDocTypeAdmin
					//
					boundColumn					= new BoundColumn();

					boundColumn.DataField		= docTypePermQuery.AllowDocTypeAdmin.ToString();
					boundColumn.HeaderText		= GetLocalResourceObject("SR_DocTypeBrAdmin").ToString();
					boundColumn.SortExpression	= boundColumn.DataField;
					boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					dgUsers.Columns.Add(boundColumn);
				}

				// DataKeys become the permission Ids that dgUsers_ItemCommand passes to the user
				// permission editor.
				dgUsers.DataKeyField = docTypePermQuery.Id.ToString();

			}

			dgUsers.DataSource	= UserPermissionDataSource;
			// As for groups, the full loaded row count is passed with the bind.
			dgUsers.DataBind(UserPermissionDataSource.Count);
		}

		/// <summary>
		/// Appends the creator grid's columns and binds it to a one-row collection. Unlike the
		/// other two grids there is no guard field, so each call appends the full column set, and
		/// the field names are literal strings rather than query column names. The set is smaller:
		/// it has no Id and no Add column, only four queue columns (view in queue, approval assign,
		/// work queue assign, review), and retention override without doc type admin.
		/// </summary>
		private void BindCreatorData()
		{
			//
			// doc type id
			//
			BoundColumn	boundColumn	= new BoundColumn();

			// The only hidden key is DocTypeId. No DataKeyField is set for this grid, and
			// dgCreator_ItemCommand does not read one.
			boundColumn.DataField	= "DocTypeId";
			boundColumn.Visible		= false;

			dgCreator.Columns.Add(boundColumn);

			//
			// AllowDocView
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocView";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_View").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			dgCreator.Columns.Add(boundColumn);

			//
			// AllowDocSearch
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocSearch";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_Search").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			dgCreator.Columns.Add(boundColumn);

			// Same edition and content viewer test as the Download column in the other grids.
			if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
			{
				//
				// AllowDocDownload
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowDocDownload";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Download").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);
			}

			//
			// AllowDocBrowse
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocBrowse";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_Browse").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            // Browse is bound but hidden here too.
            boundColumn.Visible = false;

            dgCreator.Columns.Add(boundColumn);

			//
			// AllowDocEdit
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocEdit";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_Edit").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			dgCreator.Columns.Add(boundColumn);

			//
			// AllowDocMetaEdit
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocMetaEdit";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_FieldBrEdit").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			dgCreator.Columns.Add(boundColumn);

			// Share only for Professional and Ultimate, as in the other grids.
			if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
			{
				//
				// AllowDocShare
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowDocShare";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_Share").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);
			}

			//
			// AllowDocDelete
			//
			boundColumn					= new BoundColumn();

			boundColumn.DataField		= "AllowDocDelete";
			boundColumn.HeaderText		= GetLocalResourceObject("SR_Delete").ToString();
			boundColumn.SortExpression	= boundColumn.DataField;
			boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			dgCreator.Columns.Add(boundColumn);

			// Four of the eight queue columns that the group and user grids show.
			if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Ultimate)
			{
				//
				// AllowDocViewInApprovalQueue
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowDocViewInApprovalQueue";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_ViewInApprovalQueue").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);

				//
				// AllowApprovalProcessAssign
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowApprovalProcessAssign";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrAssign").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);

				//
				// AllowWorkQueueAssign
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowWorkQueueAssign";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_WQBrAssign").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);

				//
				// AllowApprovalProcessReview
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowApprovalProcessReview";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_APBrReview").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);
			}

			// Annotation columns follow the same test as the Download column above.
			if (_edition == ContentCentralEdition.Professional && ContentViewerSettings.UseContentViewer == true)
			{
				//
				// AllowAnnotationWrite
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowAnnotationWrite";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationWrite").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);

				//
				// AllowAnnotationPrint
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowAnnotationPrint";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_AnnotationPrint").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);

			}

			// Retention override only; this grid has no doc type admin column in any edition.
			if (_edition != ContentCentralEdition.Workgroup)
			{
				//
				// AllowRetentionOverride
				//
				boundColumn					= new BoundColumn();

				boundColumn.DataField		= "AllowRetentionOverride";
				boundColumn.HeaderText		= GetLocalResourceObject("SR_RetentionBrOverride").ToString();
				boundColumn.SortExpression	= boundColumn.DataField;
				boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				dgCreator.Columns.Add(boundColumn);
			}

			// The creator's permission row for this doc type, loaded by doc type id.
			DocTypePermission docTypePermission = new DocTypePermission();

			//
			// if no record for creator exists, create a new
			// unsaved one for display, the permission checkbox
			// settings will later be toggled by the admin thru the ui
			//
			if (docTypePermission.LoadForCreatorByDocType(_editDocTypeId) == false)
			{
				// Only DocTypeId and TypeEnum are assigned, so any other field the grid shows
				// holds whatever value AddNew starts it at.
				docTypePermission.AddNew();

				docTypePermission.DocTypeId 	= _editDocTypeId;
				docTypePermission.TypeEnum 		= GuidType.Creator;
			}

			DocTypePermissionCollection tempCollection = new DocTypePermissionCollection();

			// Wrapping the single entity in a collection lets the grid bind to it the same way as
			// the other grids; the collection holds just this one permission.
			tempCollection.AttachEntity(docTypePermission);

			dgCreator.DataSource = tempCollection;
			dgCreator.DataBind(tempCollection.Count);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles row commands on the group grid. Only the Permissions command does anything: it
		/// redirects to the group permission editor with the row's permission Id. Any other command
		/// name falls through the switch with no effect.
		/// </summary>
		protected void dgGroups_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "Permissions":
					UrlParams	UrlPerm = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeGroupPermissions.aspx");
					// e.Item.ItemIndex is the row's position on the current page, the same
					// position DataKeys uses. Format N writes the Guid as 32 hex digits without
					// hyphens.
					UrlPerm["id"]	= ((Guid) dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
					
					// Redirect with only a URL ends the response, so the break is not reached.
					Response.Redirect(UrlPerm.Url);
					break;
			}
		}

		/// <summary>
		/// Stores the new page number before rebinding because BindGroupData reads it back from
		/// session. Both the group and user grids are rebound, since OnLoad binds nothing on
		/// postbacks; the creator grid is not rebound in this handler.
		/// </summary>
		protected void dgGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeGroupPermissionsPageNo, e.NewPageIndex);

			BindGroupData();
			BindUserData();
		}

		/// <summary>
		/// Runs for every row created in dgGroups. Header, footer, pager, separator and edit rows
		/// return early. In data rows, any cell whose text is exactly True or False, as a bound
		/// boolean renders, is replaced by the SR_True or SR_False resource. The comparison is
		/// ordinal and case-sensitive, so a name cell reading exactly True is replaced as well.
		/// </summary>
		protected void dgGroups_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach(TableCell theCell in e.Item.Cells)
			{
				if (theCell.Text == Boolean.TrueString)
				{
					theCell.Text = GetLocalResourceObject("SR_True").ToString();
				}
				else if (theCell.Text == Boolean.FalseString)
				{
					theCell.Text = GetLocalResourceObject("SR_False").ToString();
				}
			}
		}

		/// <summary>
		/// Same as dgGroups_ItemCommand, but it opens the user permission editor with the user
		/// row's permission Id taken from dgUsers.DataKeys.
		/// </summary>
		protected void dgUsers_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "Permissions":
					UrlParams	UrlPerm = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeUserPermissions.aspx");
					UrlPerm["id"]	= ((Guid) dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
					
					Response.Redirect(UrlPerm.Url);
					break;
			}
		}

		/// <summary>
		/// Redirects to the creator permission editor without any query value; the creator row is
		/// not identified here.
		/// </summary>
		protected void dgCreator_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "Permissions":
					Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCreatorPermissions.aspx");
					break;
			}
		}

		/// <summary>
		/// Same localization of True and False cells as dgGroups_ItemDataBound, applied to the
		/// single creator row.
		/// </summary>
		protected void dgCreator_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach(TableCell theCell in e.Item.Cells)
			{
				if (theCell.Text == Boolean.TrueString)
				{
					theCell.Text = GetLocalResourceObject("SR_True").ToString();
				}
				else if (theCell.Text == Boolean.FalseString)
				{
					theCell.Text = GetLocalResourceObject("SR_False").ToString();
				}
			}
		}

		/// <summary>
		/// Mirror of dgGroups_PageIndexChanged using the user grid's session key; again both the
		/// group and user grids are rebound.
		/// </summary>
		protected void dgUsers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeUserPermissionsPageNo, e.NewPageIndex);

			BindGroupData();
			BindUserData();
		}

		/// <summary>
		/// Same True/False localization for the user grid's data rows.
		/// </summary>
		protected void dgUsers_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach(TableCell theCell in e.Item.Cells)
			{
				if (theCell.Text == Boolean.TrueString)
				{
					theCell.Text = GetLocalResourceObject("SR_True").ToString();
				}
				else if (theCell.Text == Boolean.FalseString)
				{
					theCell.Text = GetLocalResourceObject("SR_False").ToString();
				}
			}
		}

		/// <summary>
		/// Saves the short-link setting as soon as a postback reports the change. It loads the doc
		/// type's record, or creates one with DocTypeId set when none exists, copies the checkbox
		/// value and saves. All three grids are then rebound because this postback did not bind
		/// them in OnLoad.
		/// </summary>
		protected void checkAllowShortLinkSharing_CheckedChanged(object sender, EventArgs e)
		{
			DocTypeShortLinkSharePermission	docTypeShortLinkSharePermission = new DocTypeShortLinkSharePermission();
			
			if (docTypeShortLinkSharePermission.LoadByDocTypeId(_editDocTypeId) == false)
			{
				docTypeShortLinkSharePermission.AddNew();

				docTypeShortLinkSharePermission.DocTypeId = _editDocTypeId;
			}

			// This stored value is what OnLoad reads back through AllowShortLinkSharing.Value on a
			// later first visit.
			docTypeShortLinkSharePermission.AllowShortLinkSharing = checkAllowShortLinkSharing.Checked;

			docTypeShortLinkSharePermission.Save();

			BindGroupData();
			BindUserData();
			BindCreatorData();
		}

		/// <summary>
		/// Writes the thumbnail flag into the doc type loaded in OnInit and saves that whole
		/// record. It then rebinds all three grids, as the short-link handler does.
		/// </summary>
		protected void checkEnableThumbnails_CheckedChanged(object sender, EventArgs e)
		{
			currentDocType.EnableThumbnails = checkEnableThumbnails.Checked;
			
			currentDocType.Save();

			BindGroupData();
			BindUserData();
			BindCreatorData();
		}
		/// <summary>
		/// Handles the Click event of the ibBack control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.WebUI.WebDataInput.ButtonEventArgs"/> instance containing the event data.</param>
		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// RemoveSessionParms is empty in this class, so the grid page numbers stay in session
			// after going back.
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Remove session parms.
		/// </summary>
		public override void RemoveSessionParms() {}

		#endregion
	}
}
