/*
 * Builds the admin page that shows the stored permissions of one document type as three read-only
 * grids: group rows, user rows and a single creator row. It also offers three checkboxes that save
 * type-wide settings as soon as they change. Each request reloads the document type in OnInit.
 * OnLoad fills the labels and binds all grids on the first request only, so every postback handler
 * that changes data or paging calls the Bind methods itself. The Build methods choose which group
 * and user rows the current user may see, using their admin role and a setting. The Bind methods
 * add columns that depend on the licensed edition and the content viewer setting, then bind the
 * loaded rows. Row commands redirect to detail pages, keyed by each row's permission Id or, for
 * the creator grid, by no id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Page for one document type, chosen by _editDocTypeId; this class does not declare that field
	/// or _edition, and both are read throughout.
	/// </summary>
	public class AdminDocTypePermissions : DocTypeAdminForAnyCatalogBasePage
	{
		/// <summary>
		/// Session key holding the group grid's current page index. BindGroupData reads it and
		/// writes it back, and dgGroups_PageIndexChanged overwrites it.
		/// </summary>
		private const string sessionDocTypeGroupPermissionsPageNo = "sessionDocTypeGroupPermissionsPageNo";
		/// <summary>
		/// Session key holding the user grid's current page index, handled the same way as the
		/// group key but through dgUsers.
		/// </summary>
		private const string sessionDocTypeUserPermissionsPageNo = "sessionDocTypeUserPermissionsPageNo";

		/// <summary>
		/// Controls declared by the page markup. The three grids get their bound columns from the
		/// Bind methods below rather than from these declarations.
		/// </summary>
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected System.Web.UI.WebControls.Label labelGroupMembers;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgGroups;
		protected System.Web.UI.WebControls.Label labelUserMembers;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgUsers;
		protected System.Web.UI.WebControls.Label labelCreatorPermissions;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgCreator;
		protected System.Web.UI.WebControls.Label labelShortLinkSharing;
		protected System.Web.UI.WebControls.CheckBox checkAllowShortLinkSharing;
		protected System.Web.UI.WebControls.Label label3;
		protected System.Web.UI.WebControls.CheckBox checkEnableThumbnails;
		protected System.Web.UI.WebControls.Label label7;
		protected System.Web.UI.WebControls.CheckBox checkRequireReasonForAccess;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		/// <summary>
		/// Group permission rows for the grid. BuildGroupPermissions loads them and adds each
		/// group's name before BindGroupData binds them.
		/// </summary>
		private DocTypePermissionCollection GroupPermissionDataSource = new DocTypePermissionCollection();
		/// <summary>
		/// User permission rows for the grid. BuildUserPermissions loads them and adds each user's
		/// DomainUserName before BindUserData binds them.
		/// </summary>
		private DocTypePermissionCollection UserPermissionDataSource = new DocTypePermissionCollection();

		/// <summary>
		/// Starts at -1 on every new page instance. BindGroupData adds the group columns only while
		/// it is still -1, then stores the index of the hidden Id column. A second bind in the same
		/// request therefore does not add the columns again.
		/// </summary>
		int colGroupIdIndex = -1;
		/// <summary>
		/// Same -1 sentinel for the user grid: BindUserData builds its columns once per page
		/// instance and then records the hidden Id column's index here.
		/// </summary>
		int colUserIdIndex = -1;

		/// <summary>
		/// Read by every Bind method to decide whether the Download and annotation columns appear.
		/// OnLoad assigns it again with a fresh instance before any binding.
		/// </summary>
		ContentViewerSettings ContentViewerSettings = new ContentViewerSettings();
		DocType currentDocType;
		User currentUser;
		/// <summary>
		/// Copied from AdminPermissionSettings in OnInit. It matters only for users who are neither
		/// administrators nor document type admins, and then narrows the rows they see to shared
		/// group membership.
		/// </summary>
		bool limitCatalogAdminMemberAccessByGroupMembership;

		/// <summary>
		/// Runs before OnLoad and before postback handlers, so currentUser, the membership flag and
		/// currentDocType are ready for every later step of the request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// The base OnInit runs first, because _editDocTypeId is tested right after it.
			base.OnInit(e);

			// If the doc type id is empty, redirect back.
			if (_editDocTypeId == Guid.Empty)
			{
				// RemoveSessionParms has an empty body on this page, so nothing is cleared before
				// leaving.
				RemoveSessionParms();
				// Response.Redirect with one argument ends the response, so the loading below does
				// not run for an empty id.
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}

			// The current user decides in the Build methods whether all rows or only
			// membership-filtered rows are loaded.
			currentUser = myUtil.GetCurrentUser(this);
			limitCatalogAdminMemberAccessByGroupMembership = new AdminPermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership;

			// Loaded on every request, including postbacks, so the checkbox handlers change and
			// save a current copy of the document type.
			currentDocType = new DocType();
			currentDocType.LoadByPrimaryKey(_editDocTypeId);
		}

		/// <summary>
		/// Fills the labels, the three grids and the checkboxes from stored data on the first
		/// request. Postbacks leave this to the handlers.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Replaces the instance created at field initialisation. Both are built the same way,
			// and this one is the instance the Bind methods read.
			ContentViewerSettings = new ContentViewerSettings();

			if (!Page.IsPostBack)
			{
				// The catalog comes through the document type's CatalogId relation. When its
				// description is empty, the whole description row is hidden instead of showing a
				// blank label.
				labelCatalogName.Text = currentDocType.UpToCatalogByCatalogId.Name;
				if (!String.IsNullOrEmpty(currentDocType.UpToCatalogByCatalogId.Description))
				{
					labelCatalogDescription.Text = currentDocType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				labelDocType.Text = currentDocType.Name;
				if (!String.IsNullOrEmpty(currentDocType.Description))
				{
					labelDocTypeDescription.Text = currentDocType.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}

				// Order matters only for the session page numbers: groups and users each read and
				// store their own key, and the creator grid has no paging state.
				BindGroupData();
				BindUserData();
				BindCreatorData();

				// Allow doc type group short share link permission.
				DocTypeShortLinkSharePermission permission = new DocTypeShortLinkSharePermission();
				// A short-link record exists only after a save. When none is found, the checkbox
				// keeps whatever its markup default is.
				if (permission.LoadByDocTypeId(_editDocTypeId))
				{
					// Cast to bool, because the loaded property is not read as a plain bool here.
					checkAllowShortLinkSharing.Checked = (bool)permission.AllowShortLinkSharing;
				}

				// Both thumbnail and reason-for-access values are read through .Value, so the
				// loaded document type is expected to have them set.
				checkEnableThumbnails.Checked = currentDocType.EnableThumbnails.Value;

				checkRequireReasonForAccess.Checked = currentDocType.RequireReasonForAccessInSearchAndFolderBrowser.Value;
			}
		}

		/// <summary>
		/// Fills GroupPermissionDataSource with one of two queries and then adds display names.
		/// Administrators and admins of this document type see every group row. Other users see
		/// every group row too unless the membership setting is on, in which case only groups they
		/// belong to are loaded.
		/// </summary>
		private void BuildGroupPermissions()
		{
			// IsDocTypeAdminByDocTypeAdminOnly is given the catalog and the type id, so a user
			// with document-type admin rights on this type takes the first branch even if they are
			// not a system administrator.
			if ((currentUser.IsAdministrator()) ||
				(currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)))
			{
				GroupPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
			}
			else
			{
				// User is not an admin or a doc type admin
				if (limitCatalogAdminMemberAccessByGroupMembership == true)
				{
					// Only show the groups that the user is a member of
					GroupPermissionDataSource.LoadGroupByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
				}
				else
				{
					// Show all groups
					GroupPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
				}
			}

			// GroupName is not part of the loaded rows. It is filled here with one Group lookup
			// per row, so a page with 40 group rows performs 40 extra loads before binding. The
			// GroupName column in BindGroupData reads this property.
			foreach (DocTypePermission permission in GroupPermissionDataSource)
			{
				Group group = new Group();
				group.LoadByPrimaryKey(permission.GroupId.Value);
				permission.GroupName = group.Name;
			}
		}

		/// <summary>
		/// Mirrors BuildGroupPermissions for user rows: same role test and setting, a different
		/// membership query, and DomainUserName filled per row.
		/// </summary>
		private void BuildUserPermissions()
		{
			if ((currentUser.IsAdministrator()) ||
				(currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)))
			{
				// GuidType.User selects the user rows of this document type, while the group
				// method passes GuidType.Group to the same loader.
				UserPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
			}
			else
			{
				// User is not an admin or a doc type admin
				if (limitCatalogAdminMemberAccessByGroupMembership == true)
				{
					// Only show the users that the current user and the users are all members of a null or one or the same groups
					UserPermissionDataSource.LoadUserByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
				}
				else
				{
					// Show all users
					UserPermissionDataSource.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
				}
			}

			// One User load per permission row supplies DomainUserName, which the user grid shows
			// in its Username column.
			foreach (DocTypePermission permission in UserPermissionDataSource)
			{
				User user = new User();
				user.LoadByPrimaryKey(permission.UserId.Value);
				permission.DomainUserName = user.DomainUserName;
			}
		}

		/// <summary>
		/// Loads the group rows, restores the paging state, adds the columns once per page instance
		/// and binds. It runs on the first request and again from every postback handler, so the
		/// rows are always reloaded rather than taken from view state.
		/// </summary>
		private void BindGroupData()
		{
			BuildGroupPermissions();

			// This empty collection is used only to read column names from its Query object. The
			// grid is bound to GroupPermissionDataSource.
			DocTypePermissionCollection coll = new DocTypePermissionCollection();
			// The stored page number and the current row count go to the grid. Whatever page index
			// it returns is written back under the same key, so later binds start from that value.
			Session.Add(sessionDocTypeGroupPermissionsPageNo, dgGroups.SetPageFromSession(Session[sessionDocTypeGroupPermissionsPageNo], GroupPermissionDataSource.Count));

			// Setup the datagrid columns the very first time.
			if (this.colGroupIdIndex == -1)
			{
				BoundColumn col = new BoundColumn();

				// The first three columns (Id, DocTypeId, GroupId) are hidden. They keep the keys
				// in each grid row without showing them.
				col.DataField = coll.Query.Id.ToString();
				col.Visible = false;
				dgGroups.Columns.Add(col);
				// Records where the hidden Id column landed. The value is no longer -1, so a
				// repeated call in this request skips the column setup.
				this.colGroupIdIndex = dgGroups.Columns.IndexOf(col);

				col = new BoundColumn();
				col.DataField = coll.Query.DocTypeId.ToString();
				col.Visible = false;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.GroupId.ToString();
				col.Visible = false;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				// GroupName is a literal field name because it is the property filled by
				// BuildGroupPermissions rather than a query column.
				col.DataField = "GroupName";
				col.HeaderText = ((string)GetLocalResourceObject("SR_GroupName"));
				col.SortExpression = col.DataField;
				col.ItemStyle.Font.Bold = true;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocView.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_View"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocSearch.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Search"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				// Edition decides the column set. The method always adds 11 columns. Professional
				// with the content viewer on adds 14 more, for 25: Download, Share, eight approval
				// and work queue columns, two annotation columns, Retention Override and Doc Type
				// Admin. Ultimate adds 11, for 22, because Download and the annotation columns
				// need Professional. Workgroup gets only the 11.
				if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocDownload.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_Download"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);
				}

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocBrowse.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Browse"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				// Browse is bound like the others but hidden, so its values are present in the row
				// yet never displayed.
				col.Visible = false;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocAdd.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Add"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocEdit.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Edit"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocMetaEdit.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_FieldBrEdit"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				// Use document approval process = Ultimate Edition, Use document approval process = Small Business Server Edition
				if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
				{
					// Share and the approval block below both need Professional or Ultimate, and
					// are tested separately because Delete sits between them in column order.
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocShare.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_Share"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);
				}

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocDelete.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Delete"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgGroups.Columns.Add(col);

				// Use document approval process = Ultimate Edition, Use document approval process = Small Business Server Edition
				if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocViewInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_ViewInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocEditInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_EditInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowFieldEditInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_FieldEditInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessAssign.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrAssign"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowWorkQueueAssign.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_WQBrAssign"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowWorkQueueAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_WQBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessReview.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrReview"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);
				}

				// The annotation columns use the same Professional-plus-viewer test as Download,
				// so either all three appear or none do.
				if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowAnnotationWrite.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationWrite"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowAnnotationPrint.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationPrint"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);
				}

				// Any edition other than Workgroup shows Retention Override and Doc Type Admin,
				// including editions that fail both tests above.
				if (_edition != ContentCentralEdition.Workgroup)
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowRetentionOverride.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_RetentionBrOverride"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocTypeAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_DocTypeBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgGroups.Columns.Add(col);
				}

				// DataKeys are filled from the permission Id, which the ItemCommand handler reads
				// by row index to build the detail page link.
				dgGroups.DataKeyField = coll.Query.Id.ToString();
			}

			dgGroups.DataSource = GroupPermissionDataSource;
			// Binds with the full row count, which this grid type takes alongside its data source.
			dgGroups.DataBind(GroupPermissionDataSource.Count);
		}

		/// <summary>
		/// Same steps as BindGroupData for user rows: load and name the rows, restore the user page
		/// number, add the columns once per page instance, then bind.
		/// </summary>
		private void BindUserData()
		{
			BuildUserPermissions();

			DocTypePermissionCollection coll = new DocTypePermissionCollection();
			// Uses the user page key, so paging in one grid does not change the stored page of the
			// other.
			Session.Add(sessionDocTypeUserPermissionsPageNo, dgUsers.SetPageFromSession(Session[sessionDocTypeUserPermissionsPageNo], UserPermissionDataSource.Count));

			// Setup the datagrid columns the very first time.
			if (this.colUserIdIndex == -1)
			{
				BoundColumn col = new BoundColumn();

				col.DataField = coll.Query.Id.ToString();
				col.Visible = false;
				dgUsers.Columns.Add(col);
				// Marks the user columns as built for the rest of this page instance.
				this.colUserIdIndex = dgUsers.Columns.IndexOf(col);

				col = new BoundColumn();
				col.DataField = coll.Query.DocTypeId.ToString();
				col.Visible = false;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.UserId.ToString();
				col.Visible = false;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				// DomainUserName is the property filled by BuildUserPermissions, so it is named as
				// a literal string.
				col.DataField = "DomainUserName";
				col.HeaderText = ((string)GetLocalResourceObject("SR_Username"));
				col.SortExpression = col.DataField;
				col.ItemStyle.Font.Bold = true;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocView.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_View"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocSearch.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Search"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				// The user column set matches the group one column for column, under the same
				// edition and viewer tests. The total is 25 for Professional with the viewer.
				if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocDownload.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_Download"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);
				}

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocBrowse.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Browse"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				col.Visible = false;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocAdd.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Add"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocEdit.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Edit"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocMetaEdit.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_FieldBrEdit"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocShare.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_Share"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);
				}

				col = new BoundColumn();
				col.DataField = coll.Query.AllowDocDelete.ToString();
				col.HeaderText = ((string)GetLocalResourceObject("SR_Delete"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgUsers.Columns.Add(col);

				// Use document approval process = Ultimate Edition, Use document approval process = Small Business Server Edition
				if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocViewInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_ViewInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocEditInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_EditInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowFieldEditInApprovalQueue.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_FieldEditInApprovalQueue"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessAssign.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrAssign"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowWorkQueueAssign.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_WQBrAssign"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowWorkQueueAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_WQBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowApprovalProcessReview.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_APBrReview"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);
				}

				if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowAnnotationWrite.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationWrite"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowAnnotationPrint.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationPrint"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);
				}

				if (_edition != ContentCentralEdition.Workgroup)
				{
					col = new BoundColumn();
					col.DataField = coll.Query.AllowRetentionOverride.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_RetentionBrOverride"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);

					col = new BoundColumn();
					col.DataField = coll.Query.AllowDocTypeAdmin.ToString();
					col.HeaderText = ((string)GetLocalResourceObject("SR_DocTypeBrAdmin"));
					col.SortExpression = col.DataField;
					col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					dgUsers.Columns.Add(col);
				}

				// The user grid is keyed by permission Id, which dgUsers_ItemCommand reads.
				dgUsers.DataKeyField = coll.Query.Id.ToString();
			}

			// Binds the membership-filtered or full user rows that BuildUserPermissions chose.
			dgUsers.DataSource = UserPermissionDataSource;
			dgUsers.DataBind(UserPermissionDataSource.Count);
		}

		/// <summary>
		/// Adds columns and binds a single creator row. Unlike the other two grids, it has no
		/// sentinel and no paging, and it uses literal field names. Its columns differ: there is no
		/// Add column, the approval block has six columns without the two admin ones, and only
		/// Retention Override follows the Workgroup test.
		/// </summary>
		private void BindCreatorData()
		{
			// Setup the datagrid columns the very first time.
			BoundColumn col = new BoundColumn();
			// The hidden DocTypeId column is the only key kept. No DataKeyField is set, and
			// dgCreator_ItemCommand redirects without an id.
			col.DataField = "DocTypeId";
			col.Visible = false;
			dgCreator.Columns.Add(col);

			col = new BoundColumn();
			col.DataField = "AllowDocView";
			col.HeaderText = ((string)GetLocalResourceObject("SR_View"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			dgCreator.Columns.Add(col);

			col = new BoundColumn();
			col.DataField = "AllowDocSearch";
			col.HeaderText = ((string)GetLocalResourceObject("SR_Search"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			dgCreator.Columns.Add(col);

			// Professional with the content viewer on gives 18 columns: the 7 always added, plus
			// Download, Share, six approval columns, two annotation columns and Retention
			// Override. Workgroup gives 7.
			if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
			{
				col = new BoundColumn();
				col.DataField = "AllowDocDownload";
				col.HeaderText = ((string)GetLocalResourceObject("SR_Download"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);
			}

			col = new BoundColumn();
			col.DataField = "AllowDocBrowse";
			col.HeaderText = ((string)GetLocalResourceObject("SR_Browse"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			// Browse is hidden here too, as in the group and user grids.
			col.Visible = false;
			dgCreator.Columns.Add(col);

			col = new BoundColumn();
			col.DataField = "AllowDocEdit";
			col.HeaderText = ((string)GetLocalResourceObject("SR_Edit"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			dgCreator.Columns.Add(col);

			col = new BoundColumn();
			col.DataField = "AllowDocMetaEdit";
			col.HeaderText = ((string)GetLocalResourceObject("SR_FieldBrEdit"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			dgCreator.Columns.Add(col);

			// Share and the approval columns use the Professional-or-Ultimate test, as in the
			// other grids.
			if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
			{
				col = new BoundColumn();
				col.DataField = "AllowDocShare";
				col.HeaderText = ((string)GetLocalResourceObject("SR_Share"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);
			}

			col = new BoundColumn();
			col.DataField = "AllowDocDelete";
			col.HeaderText = ((string)GetLocalResourceObject("SR_Delete"));
			col.SortExpression = col.DataField;
			col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			dgCreator.Columns.Add(col);

			// Use document approval process = Ultimate Edition, Use document approval process = Small Business Server Edition
			if ((_edition == ContentCentralEdition.Professional) || (_edition == ContentCentralEdition.Ultimate))
			{
				// Six approval columns here. The group and user grids also show Approval Process
				// Admin and Work Queue Admin.
				col = new BoundColumn();
				col.DataField = "AllowDocViewInApprovalQueue";
				col.HeaderText = ((string)GetLocalResourceObject("SR_ViewInApprovalQueue"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowDocEditInApprovalQueue";
				col.HeaderText = ((string)GetLocalResourceObject("SR_EditInApprovalQueue"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowFieldEditInApprovalQueue";
				col.HeaderText = ((string)GetLocalResourceObject("SR_FieldEditInApprovalQueue"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowApprovalProcessAssign";
				col.HeaderText = ((string)GetLocalResourceObject("SR_APBrAssign"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowWorkQueueAssign";
				col.HeaderText = ((string)GetLocalResourceObject("SR_WQBrAssign"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowApprovalProcessReview";
				col.HeaderText = ((string)GetLocalResourceObject("SR_APBrReview"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);
			}

			if ((_edition == ContentCentralEdition.Professional) && (ContentViewerSettings.UseContentViewer == true))
			{
				col = new BoundColumn();
				col.DataField = "AllowAnnotationWrite";
				col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationWrite"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);

				col = new BoundColumn();
				col.DataField = "AllowAnnotationPrint";
				col.HeaderText = ((string)GetLocalResourceObject("SR_AnnotationPrint"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);
			}

			// Only the retention column appears for editions other than Workgroup; there is no Doc
			// Type Admin column for creators.
			if (_edition != ContentCentralEdition.Workgroup)
			{
				col = new BoundColumn();
				col.DataField = "AllowRetentionOverride";
				col.HeaderText = ((string)GetLocalResourceObject("SR_RetentionBrOverride"));
				col.SortExpression = col.DataField;
				col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				dgCreator.Columns.Add(col);
			}

			// A single entity, not a collection. LoadForCreatorByDocType reports whether this type
			// already has a creator row.
			DocTypePermission coll = new DocTypePermission();
			if (!coll.LoadForCreatorByDocType(_editDocTypeId))
			{
				// When no creator row exists, a new in-memory row is made with this type id and
				// the Creator type so the grid can still show it. Nothing in this method saves it.
				coll.AddNew();
				coll.DocTypeId = _editDocTypeId;
				coll.TypeEnum = GuidType.Creator;
			}

			// The grid binds to a collection, so the single entity is attached to a new one,
			// giving a count of one.
			DocTypePermissionCollection coll2 = new DocTypePermissionCollection();
			coll2.AttachEntity(coll);

			dgCreator.DataSource = coll2;
			dgCreator.DataBind(coll2.Count);
		}

		#region Event Handlers
		/// <summary>
		/// Handles commands from the group grid. Only "Permissions" does anything, and any other
		/// command name falls through the switch.
		/// </summary>
		protected void dgGroups_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			UrlParams url;
			string commandName = e.CommandName;

			switch (commandName)
			{
				case "Permissions":
					url = new UrlParams("~/Admin/Catalogs/AdminDocTypeGroupPermissions.aspx");
					// DataKeys holds the permission Id of the clicked row, cast to Guid. The "N"
					// format writes it as 32 hex digits without hyphens for the id query
					// parameter.
					url["id"] = ((Guid)this.dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
					Response.Redirect(url.Url);
					break;
			}
		}

		/// <summary>
		/// Stores the new page index before rebinding, because BindGroupData restores the page from
		/// session rather than from the event.
		/// </summary>
		protected void dgGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeGroupPermissionsPageNo, e.NewPageIndex);
			// Both grids are rebound since OnLoad binds nothing on a postback. Without the user
			// bind, that grid would keep only what view state restored.
			BindGroupData();
			BindUserData();
		}

		/// <summary>
		/// Replaces raw Boolean text with localized words in data rows. Header, footer, pager and
		/// edit rows return early.
		/// </summary>
		protected void dgGroups_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach (TableCell cell in e.Item.Cells)
			{
				// true.ToString() is always "True" whatever the culture, so this matches bound
				// Boolean values. A cell holding any other text, such as a name, is left as it is.
				if (cell.Text == true.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_True"));
				}
				else if (cell.Text == false.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_False"));
				}
			}
		}

		/// <summary>
		/// Same as the group command handler but for users: the row's permission Id goes to the
		/// user permissions page.
		/// </summary>
		protected void dgUsers_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			UrlParams url;
			string commandName = e.CommandName;

			switch (commandName)
			{
				case "Permissions":
					url = new UrlParams("~/Admin/Catalogs/AdminDocTypeUserPermissions.aspx");
					url["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
					Response.Redirect(url.Url);
					break;
			}
		}

		/// <summary>
		/// The creator grid has no data key, so "Permissions" opens the creator permissions page
		/// with no id parameter.
		/// </summary>
		protected void dgCreator_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			string commandName = e.CommandName;

			switch (commandName)
			{
				case "Permissions":
					Response.Redirect("~/Admin/Catalogs/AdminDocTypeCreatorPermissions.aspx");
					break;
			}
		}

		/// <summary>
		/// Localizes True and False in creator grid cells by the same rule as the group grid.
		/// </summary>
		protected void dgCreator_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach (TableCell cell in e.Item.Cells)
			{
				if (cell.Text == true.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_True"));
				}
				else if (cell.Text == false.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_False"));
				}
			}
		}

		/// <summary>
		/// Stores the user grid's new page index, then rebinds both grids. BindUserData reads the
		/// index back from session.
		/// </summary>
		protected void dgUsers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeUserPermissionsPageNo, e.NewPageIndex);
			BindGroupData();
			BindUserData();
		}

		/// <summary>
		/// Localizes True and False in user grid data rows, skipping non-data rows.
		/// </summary>
		protected void dgUsers_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType != ListItemType.Item) &&
				(e.Item.ItemType != ListItemType.AlternatingItem) &&
				(e.Item.ItemType != ListItemType.SelectedItem))
			{
				return;
			}

			foreach (TableCell cell in e.Item.Cells)
			{
				if (cell.Text == true.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_True"));
				}
				else if (cell.Text == false.ToString())
				{
					cell.Text = ((string)GetLocalResourceObject("SR_False"));
				}
			}
		}

		/// <summary>
		/// Saves the short-link setting as soon as the box changes, creating the record first if
		/// this type has none.
		/// </summary>
		protected void checkAllowShortLinkSharing_CheckedChanged(object sender, EventArgs e)
		{
			// Allow doc type group short share link permission.
			DocTypeShortLinkSharePermission permission = new DocTypeShortLinkSharePermission();
			// LoadByDocTypeId returns false when no record exists for this type. AddNew then
			// starts one with the type id, so the Save below inserts instead of updating.
			if (!permission.LoadByDocTypeId(_editDocTypeId))
			{
				permission.AddNew();
				permission.DocTypeId = _editDocTypeId;
			}
			// Stores the box's posted value, whether it was just checked or cleared.
			permission.AllowShortLinkSharing = checkAllowShortLinkSharing.Checked;
			permission.Save();

			// Rebinds all grids because OnLoad skipped binding on this postback. BindCreatorData
			// adds its columns again on every call, since it has no sentinel.
			BindGroupData();
			BindUserData();
			BindCreatorData();
		}
		/// <summary>
		/// Writes the thumbnail flag to the document type loaded in OnInit, saves it, then rebinds
		/// all three grids.
		/// </summary>
		protected void checkEnableThumbnails_CheckedChanged(object sender, EventArgs e)
		{
			// currentDocType was loaded earlier in this same request, so the save applies to fresh
			// data.
			currentDocType.EnableThumbnails = checkEnableThumbnails.Checked;
			currentDocType.Save();

			BindGroupData();
			BindUserData();
			BindCreatorData();
		}
		/// <summary>
		/// Same pattern for the flag that requires a reason for access in search and the folder
		/// browser.
		/// </summary>
		protected void checkRequireReasonForAccess_CheckedChanged(object sender, EventArgs e)
		{
			currentDocType.RequireReasonForAccessInSearchAndFolderBrowser = checkRequireReasonForAccess.Checked;
			currentDocType.Save();

			BindGroupData();
			BindUserData();
			BindCreatorData();
		}
		/// <summary>
		/// Returns to the document type list page. The call to RemoveSessionParms does nothing on
		/// this page.
		/// </summary>
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}
		/// <summary>
		/// Overrides the base member with an empty body, so the calls from OnInit and ibBack_Click
		/// leave both page-number session entries in place.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
