/*
 * Edits one group's permission record for one document type, chosen by the "id" query string.
 * OnInit lays out the checkboxes for the current edition and content viewer setting, loads the
 * record, and works out whether the user may change every flag or only those the catalog admin
 * permissions allow. On the first request OnLoad fills the labels and checkbox states. The
 * checkbox handlers then enforce dependencies between flags and re-disable any box the catalog
 * limits forbid. Apply stops a doc type admin from removing their own only admin grant, copies the
 * permitted states into the record, applies the same dependency rules, saves, and returns to the
 * permissions list.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDocTypeGroupPermissions : DocTypeAdminForAnyCatalogBasePage
	{
		#region Protected Fields

		/// <summary>
		/// The permission row being edited. OnInit loads it by primary key, and every later step
		/// reads it or writes to it.
		/// </summary>
		private DocTypePermission editDP = new DocTypePermission();

		User currentUser;
		CatalogAdminPermission catalogAdminPermissions;
		/// <summary>
		/// True when the user can update this doc type's permissions without an exception. When
		/// true, every box stays enabled and every flag is copied on Apply. When false, each flag
		/// is gated by the matching catalogAdminPermissions value.
		/// </summary>
		bool              DocTypeOrSuperAdmin;
        /// <summary>
        /// Set when the user's admin right on this doc type comes only from doc type admin. It
        /// turns on the last-admin check in ibApply_Click.
        /// </summary>
        bool currentUserIsAdminByDocTypeAdminOnly;
		/// <summary>
		/// Maps each layout checkbox to whether it is shown. SetCheckBoxDefaults enumerates it to
		/// move visible boxes into numbered cells. checkDocTypeAdmin is not in this map, so it is
		/// never moved or hidden here.
		/// </summary>
		System.Collections.Generic.Dictionary<CheckBox, bool> cbOrder;
        Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings cvs;
		
		#endregion

		#region Event Handlers

		protected override void OnInit(EventArgs e)
		{
            // Must be created before SetCheckBoxDefaults, which reads cvs.UseContentViewer.
            cvs = new BusinessObjects.XmlKeyedSection.ContentViewerSettings();
			SetCheckBoxDefaults();                                         // call this method prior to base.OnInit!
			base.OnInit (e);

			// Without an id, or when no record loads, the user is sent back to the list.
			// Response.Redirect ends the request, so the code below only runs with a loaded
			// record.
			if(Request.QueryString["id"] == null || !editDP.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
			}

			// Loaded on every request, including postbacks, because the checkbox handlers and
			// Apply both depend on these values.
			currentUser = myUtil.GetCurrentUser(this);
			catalogAdminPermissions = new CatalogAdminPermission();
			catalogAdminPermissions.Load();


			// Both checks use the catalog of the doc type the record points to, together with the
			// record's doc type id.
			DocTypeOrSuperAdmin = currentUser.CanUpdateDocTypePermissionsWithoutException((editDP.UpToDocTypeByDocTypeId as DocType).CatalogId.Value, editDP.DocTypeId.Value);
			currentUserIsAdminByDocTypeAdminOnly = currentUser.IsDocTypeAdminByDocTypeAdminOnly((editDP.UpToDocTypeByDocTypeId as DocType).CatalogId.Value, editDP.DocTypeId.Value);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Only on the first request. On postback the checkbox states come back from the posted
			// page, and the labels are left unchanged.
			if(!IsPostBack)
			{
				// The doc type and group are loaded separately from the record's ids, only to fill
				// the display labels.
				DocType dt        = new DocType();
				Group   g         = new Group();
                
				
				dt.LoadByPrimaryKey(editDP.DocTypeId.Value);
				g.LoadByPrimaryKey(editDP.GroupId.Value);

				labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
				
				// An empty or null description hides its whole table row instead of showing a
				// blank label. The same is done for the doc type and group below.
				if (!String.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
				{
					labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				labelDocType.Text = dt.Name;
                
				if (!String.IsNullOrEmpty(dt.Description))
				{
					labelDocTypeDescription.Text = dt.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}

				labelGroupName.Text = g.Name;
                
				if (!String.IsNullOrEmpty(g.Description))
				{
					labelGroupDescription.Text = g.Description;
				}
				else
				{
					trGroupDescription.Visible = false;
				}

				labelGroupHeader.Text = g.Name;

                // Runs last so the dependency rules work on the values just loaded.
                SetCheckBoxValues();
			}
		}
		
		/// <summary>
		/// Marks every layout box visible, hides the ones the edition or content viewer setting
		/// excludes, then places the visible ones in consecutive cells. This must happen before
		/// base.OnInit, as the call site notes.
		/// </summary>
		private void SetCheckBoxDefaults()
		{
			cbOrder = new System.Collections.Generic.Dictionary<CheckBox, bool>();
			cbOrder.Add(this.checkSearch, true);
			cbOrder.Add(this.checkAdd, true);
			cbOrder.Add(this.checkView, true);
			cbOrder.Add(this.checkDelete, true);
			cbOrder.Add(this.checkEdit, true);
			cbOrder.Add(this.checkMetaEdit, true);
			cbOrder.Add(this.checkDocDownload, true);
			cbOrder.Add(this.checkDocShare, true);
			cbOrder.Add(this.checkApprovalProcessAssign, true);
			cbOrder.Add(this.checkWorkQueueAssign, true);
			cbOrder.Add(this.checkApprovalProcessAdmin, true);
			cbOrder.Add(this.checkWorkQueueAdmin, true);
			cbOrder.Add(this.checkApprovalProcessReview, true);
			cbOrder.Add(this.checkRetentionOverrides, true);
			cbOrder.Add(this.checkAllowAnnotationWrite, true);
			cbOrder.Add(this.checkAllowAnnotationPrint, true);
			cbOrder.Add(this.checkDocViewInApprovalQueue, true);
			cbOrder.Add(this.checkDocEditInApprovalQueue, true);
			cbOrder.Add(this.checkFieldEditInApprovalQueue, true);
			// Workgroup and Corporate keep only six boxes: search, add, view, delete, edit and
			// metadata edit. The other thirteen are hidden.
			if (_edition == ContentCentralEdition.Workgroup || _edition == ContentCentralEdition.Corporate) {
				cbOrder[this.checkDocDownload] = false;
				cbOrder[this.checkDocShare] = false;
				cbOrder[this.checkDocDownload] = false;
				cbOrder[this.checkDocShare] = false;
				cbOrder[this.checkApprovalProcessAssign] = false;
				cbOrder[this.checkWorkQueueAssign] = false;
				cbOrder[this.checkApprovalProcessAdmin] = false;
				cbOrder[this.checkWorkQueueAdmin] = false;
				cbOrder[this.checkRetentionOverrides] = false;
				cbOrder[this.checkAllowAnnotationWrite] = false;
				cbOrder[this.checkAllowAnnotationPrint] = false;
				cbOrder[this.checkDocViewInApprovalQueue] = false;
				cbOrder[this.checkDocEditInApprovalQueue] = false;
				cbOrder[this.checkFieldEditInApprovalQueue] = false;
				cbOrder[this.checkApprovalProcessReview] = false;
			}

			// Hosting edition, or any edition without the content viewer, also hides the
			// annotation and download boxes.
			if (_edition == ContentCentralEdition.Hosting || !cvs.UseContentViewer) {
				cbOrder[this.checkAllowAnnotationWrite] = false;
				cbOrder[this.checkAllowAnnotationPrint] = false;
				cbOrder[this.checkDocDownload] = false;
			}

			// Each visible box goes into cell Td1, Td2 and so on, and hidden boxes use no cell. In
			// Workgroup, for example, search goes to Td1, add to Td2, view to Td3, delete to Td4,
			// edit to Td5 and metadata edit to Td6.
			int c = 1;
			foreach (System.Collections.Generic.KeyValuePair<CheckBox, bool> p in cbOrder) {
				if (p.Value) {
					p.Key.Visible = true;
					FindControl("master$content$Td" + c.ToString()).Controls.Add(p.Key);
					c++;
				} else {
					p.Key.Visible = false;
				}
			}
		}
                
		/// <summary>
		/// Copies each stored flag through .Value into its box. It then runs both cascade methods,
		/// so enabled and cleared states match the loaded values.
		/// </summary>
		protected void SetCheckBoxValues()
		{
			// View Doc
			checkView.Checked = editDP.AllowDocView.Value;
            
			// Search Doc
			checkSearch.Checked = editDP.AllowDocSearch.Value;
            
			// Edit Doc
			checkEdit.Checked = editDP.AllowDocEdit.Value;
            
			// Add Doc
			checkAdd.Checked = editDP.AllowDocAdd.Value;
            
			// Edit Doc Meta
			checkMetaEdit.Checked = editDP.AllowDocMetaEdit.Value;
            
			// Delete Doc
			checkDelete.Checked = editDP.AllowDocDelete.Value;

			// View Doc in Approval Queue
			checkDocViewInApprovalQueue.Checked = editDP.AllowDocViewInApprovalQueue.Value;

			// Edit Doc in Approval Queue
			checkDocEditInApprovalQueue.Checked = editDP.AllowDocEditInApprovalQueue.Value;

			// Doc MetaData Edit in Approval Queue
			checkFieldEditInApprovalQueue.Checked = editDP.AllowFieldEditInApprovalQueue.Value;
            
			// Approval Process Assign
			checkApprovalProcessAssign.Checked = editDP.AllowApprovalProcessAssign.Value;

			// Work Queue Assign
			checkWorkQueueAssign.Checked = editDP.AllowWorkQueueAssign.Value;

			// Share Doc
			checkDocShare.Checked = editDP.AllowDocShare.Value;

			// Approval Process Admin
			checkApprovalProcessAdmin.Checked = editDP.AllowApprovalProcessAdmin.Value;

			// Work Queue Admin
			checkWorkQueueAdmin.Checked = editDP.AllowWorkQueueAdmin.Value;

			// Retention Override
			checkRetentionOverrides.Checked = editDP.AllowRetentionOverride.Value;

			// Admin DocType 
			checkDocTypeAdmin.Checked = editDP.AllowDocTypeAdmin.Value;
            
			// Add Annotation
			checkAllowAnnotationWrite.Checked = editDP.AllowAnnotationWrite.Value;

			// Print Annotation
			checkAllowAnnotationPrint.Checked = editDP.AllowAnnotationPrint.Value;

			//check Download permission
			checkDocDownload.Checked = editDP.AllowDocDownload.Value;

			// Approval Process Review
			checkApprovalProcessReview.Checked = editDP.AllowApprovalProcessReview.Value;

			// control checkboxes
			checkViewUpdateControls();
			// Both cascades end by reapplying the catalog limits, so the final Enabled state
			// reflects those limits.
			checkApprovalProcessAdminUpdateControls();
		}

		/// <summary>
		/// Only disables boxes and never re-enables them, so it must run after the cascade code
		/// that sets Enabled. It is called only from the two cascade methods, which do nothing
		/// outside Professional and Hosting. In other editions Apply still skips any flag the
		/// catalog forbids.
		/// </summary>
		private void DisableCheckBoxesBasedOnCatalogAdminPermissions()
		{
			// if this isn't the superadmin or DT Admin
			if(!DocTypeOrSuperAdmin)
			{
				// Check for catalog permissions
				if (!catalogAdminPermissions.AllowDocView.Value) 
					checkView.Enabled = false;

				if (!catalogAdminPermissions.AllowDocSearch.Value) 
					checkSearch.Enabled = false;

				if (!catalogAdminPermissions.AllowDocEdit.Value) 
					checkEdit.Enabled = false;

				if (!catalogAdminPermissions.AllowDocAdd.Value) 
					checkAdd.Enabled = false;

				if (!catalogAdminPermissions.AllowDocMetaEdit.Value) 
					checkMetaEdit.Enabled = false;

				if (!catalogAdminPermissions.AllowDocDelete.Value) 
					checkDelete.Enabled = false;

				if (!catalogAdminPermissions.AllowDocViewInApprovalQueue.Value) 
					checkDocViewInApprovalQueue.Enabled = false;

				if (!catalogAdminPermissions.AllowDocEditInApprovalQueue.Value) 
					checkDocEditInApprovalQueue.Enabled = false;

				if (!catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value) 
					checkFieldEditInApprovalQueue.Enabled = false;

				if (!catalogAdminPermissions.AllowApprovalProcessAssign.Value) 
					checkApprovalProcessAssign.Enabled = false;
                    
				if (!catalogAdminPermissions.AllowWorkQueueAssign.Value) 
					checkWorkQueueAssign.Enabled = false;
                    
				if (!catalogAdminPermissions.AllowDocShare.Value) 
					checkDocShare.Enabled = false;
                    
				if (!catalogAdminPermissions.AllowApprovalProcessAdmin.Value) 
					checkApprovalProcessAdmin.Enabled = false;
                    
				if (!catalogAdminPermissions.AllowWorkQueueAdmin.Value) 
					checkWorkQueueAdmin.Enabled = false;
                    
				if (!catalogAdminPermissions.AllowRetentionOverride.Value) 
					checkRetentionOverrides.Enabled = false;

				if (!catalogAdminPermissions.AllowDocTypeAdmin.Value) 
					checkDocTypeAdmin.Enabled = false;

				if (!catalogAdminPermissions.AllowAnnotationPrint.Value) 
					checkAllowAnnotationPrint.Enabled = false;

				if (!catalogAdminPermissions.AllowAnnotationWrite.Value) 
					checkAllowAnnotationWrite.Enabled = false;

				if (!catalogAdminPermissions.AllowDocDownload.Value) 
					checkDocDownload.Enabled = false;

				if (!catalogAdminPermissions.AllowApprovalProcessReview.Value)
					checkApprovalProcessReview.Enabled = false;
			}
		}

		/// <summary>
		/// The last-admin check must pass before any flag is copied. If it fails, nothing is saved
		/// and the page stays open with the error.
		/// </summary>
		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Reloads the user into a local that hides the field of the same name.
			User currentUser = myUtil.GetCurrentUser(this);
            
			// if this is a DocType admin check to make sure they are not removing the only DocType admin role.
			if(currentUserIsAdminByDocTypeAdminOnly)
			{
				// if they are removing admin rights
				if(editDP.AllowDocTypeAdmin.Value && !checkDocTypeAdmin.Checked )
				{
					// Tracks the three possible sources of admin rights: the user's own
					// permission, another group the user belongs to, and the group being edited.
					bool userHasAdminRights = false;
					bool otherGroupHasAdminRights = false;
					bool thisGroupHasAdminRights = false;

					// get the permissions that are set on the user
					DocTypePermission dtp = new DocTypePermission();
					// The user's own permission record for this doc type, if one exists.
					if(dtp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, currentUser.Id.Value, GuidType.User))
					{
						if(dtp.AllowDocTypeAdmin.Value)
						{
							userHasAdminRights = true;
						}
					}
                    
					// get the permissions on the groups this user is a member of
					GroupCollection groups = new GroupCollection();
					// Looks at every group of the user except the one being edited, and stops at
					// the first group that grants admin.
					if(groups.LoadCustom(currentUser.Id.Value))
					{
						foreach(Group g in groups)
						{
							if(g.Id.Value != editDP.GroupId.Value)
							{
								dtp = new DocTypePermission();
								if(dtp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, g.Id.Value, GuidType.Group))
								{
									if(dtp.AllowDocTypeAdmin.Value)
									{
										otherGroupHasAdminRights = true;
										break;
									}
								}
							}
						}
					}

					// check to see if this group is giving admin rights to us
					if(editDP.AllowDocTypeAdmin.Value)
					{
						// The edited group only counts as granting rights if the user is a member.
						// A successful membership load is taken as proof of that.
						GroupMembership gm = new GroupMembership();
						if(gm.LoadCustom(editDP.GroupId.Value, currentUser.Id.Value))
						{
							thisGroupHasAdminRights = true;
						}
					}

					// if only this group gives admin rights show the error message
					if(thisGroupHasAdminRights && !userHasAdminRights && !otherGroupHasAdminRights)
					{
						// For example, a user in group A (being edited) and group B, where B has
						// no admin right and the user has no user-level right, is blocked here. If
						// B grants admin, the removal goes ahead.
						labelError.Text = GetLocalResourceObject("SR_RemovingAdminDisableAccess").ToString();
						panelError.Visible = true;
						return;
					}
				}
			}

			// update the properties
                         
			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocView.Value)
				editDP.AllowDocView = checkView.Checked;

			// As with the view flag, each flag is copied only when the user may change it.
			// Otherwise the stored value is kept, whatever state the box was posted with.
			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocSearch.Value)
				editDP.AllowDocSearch = checkSearch.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocEdit.Value)
				editDP.AllowDocEdit = checkEdit.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocAdd.Value)
				editDP.AllowDocAdd = checkAdd.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocMetaEdit.Value)
				editDP.AllowDocMetaEdit = checkMetaEdit.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocDelete.Value)
				editDP.AllowDocDelete = checkDelete.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocViewInApprovalQueue.Value)
				editDP.AllowDocViewInApprovalQueue = checkDocViewInApprovalQueue.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocEditInApprovalQueue.Value)
				editDP.AllowDocEditInApprovalQueue = checkDocEditInApprovalQueue.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value)
				editDP.AllowFieldEditInApprovalQueue = checkFieldEditInApprovalQueue.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowApprovalProcessAssign.Value)
				editDP.AllowApprovalProcessAssign = checkApprovalProcessAssign.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowWorkQueueAssign.Value)
				editDP.AllowWorkQueueAssign = checkWorkQueueAssign.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocShare.Value)
				editDP.AllowDocShare = checkDocShare.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowApprovalProcessAdmin.Value)
				editDP.AllowApprovalProcessAdmin = checkApprovalProcessAdmin.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowWorkQueueAdmin.Value)
				editDP.AllowWorkQueueAdmin = checkWorkQueueAdmin.Checked;
                    
			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowRetentionOverride.Value)
				editDP.AllowRetentionOverride = checkRetentionOverrides.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocTypeAdmin.Value)
				editDP.AllowDocTypeAdmin = checkDocTypeAdmin.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowAnnotationPrint.Value)
				editDP.AllowAnnotationPrint = checkAllowAnnotationPrint.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowAnnotationWrite.Value)
				editDP.AllowAnnotationWrite = checkAllowAnnotationWrite.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowDocDownload.Value)
				editDP.AllowDocDownload = checkDocDownload.Checked;

			if (DocTypeOrSuperAdmin ||
				catalogAdminPermissions.AllowApprovalProcessReview.Value)
				editDP.AllowApprovalProcessReview = checkApprovalProcessReview.Checked;

			// view doc is disallowed, the following should be disallowed as well:
			// edit doc, approval queue edit options
			if (!editDP.AllowDocView.Value)
				editDP.AllowDocEdit = false;

			// These rules run after the copy. Without view, edit is cleared. If both view and
			// approval queue view are off, approval queue edit and field edit are cleared too.
			if (!editDP.AllowDocView.Value)
			{
				if (!editDP.AllowDocViewInApprovalQueue.Value)
				{
					editDP.AllowDocEditInApprovalQueue = false;
					editDP.AllowFieldEditInApprovalQueue = false;
				}
			}

			// allow approval process admin disallows approval process review
			if (editDP.AllowApprovalProcessAdmin.Value)
				editDP.AllowApprovalProcessReview = false;
			
			// Writes the record and returns to the list. The error path above never gets here.
			editDP.Save();

			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
		}

		/// <summary>
		/// Throws away all checkbox changes, because editDP is never saved on this path.
		/// </summary>
		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
		}

		/// <summary>
		/// Same as cancel: nothing is saved.
		/// </summary>
		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
		}

		/// <summary>
		/// Empty here, yet every exit path calls it before redirecting.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion

		#region Checkbox Event Handlers

		protected void checkView_CheckedChanged(object sender, System.EventArgs e)
		{
			checkViewUpdateControls();
		}

		/// <summary>
		/// Runs only in Professional and Hosting. Turning view on disables and clears approval
		/// queue view, since the two are exclusive. Download, annotations and the approval queue
		/// edits need some view access, b. With the content viewer in Professional, edit and share
		/// follow download. For example, with view on and download off, edit and share are both
		/// disabled and cleared, while approval queue edit stays enabled.
		/// </summary>
		private void checkViewUpdateControls()
		{
			if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Hosting) {
				this.checkDocViewInApprovalQueue.Enabled = !this.checkView.Checked;
				if (this.checkView.Checked)
					this.checkDocViewInApprovalQueue.Checked = false;

				// b is true when the group has view access of either kind.
				bool b = this.checkDocViewInApprovalQueue.Checked || this.checkView.Checked;
				this.checkDocDownload.Enabled = b;
				if (!b)
					this.checkDocDownload.Checked = false;

				// edit is enabled if view is enabled, or with the content viewer if download is enabled
				bool cbReset;
				// CV edition
				if (_edition == ContentCentralEdition.Professional && cvs.UseContentViewer) {
					// need to allow authorization for edit if doctype has view to be able to view an annotation with highlight/redaction
					this.checkEdit.Enabled = this.checkDocDownload.Checked;
					// cbReset records whether edit lost its prerequisite, so edit is cleared
					// rather than left checked while disabled.
					cbReset = !this.checkDocDownload.Checked;
				// non CV edition
				} else {
					this.checkEdit.Enabled = this.checkView.Checked;
					cbReset = !this.checkView.Checked;
				}
				if (cbReset)
					this.checkEdit.Checked = false;

				// doc edit in approval queue requires view access and no edit permission
				this.checkDocEditInApprovalQueue.Enabled = b && !this.checkEdit.Checked;
				// Approval queue edit is only offered when full edit is off; the same pattern
				// applies to field edit and metadata edit below.
				if (!b || this.checkEdit.Checked)
					this.checkDocEditInApprovalQueue.Checked = false;

				// doc field edit in approval queue requires view access and no edit meta permission
				this.checkFieldEditInApprovalQueue.Enabled = b && !this.checkMetaEdit.Checked;
				if (!b || this.checkMetaEdit.Checked)
					this.checkFieldEditInApprovalQueue.Checked = false;

				// Stays null outside Professional with the content viewer, so share is left alone
				// in that case.
				bool? bnv = null;
				// CV edition
				if (_edition == ContentCentralEdition.Professional && cvs.UseContentViewer) {
					// need to allow authorization for sharing if email assets is enabled
					this.checkDocShare.Enabled = this.checkDocDownload.Checked;
					bnv = !this.checkDocDownload.Checked;
				}
				if (bnv.HasValue && bnv == true)
					this.checkDocShare.Checked = false;

				// annotation allowed if view, or approval queue view, is allowed
				this.checkAllowAnnotationPrint.Enabled = b;
				if (!b)
					this.checkAllowAnnotationPrint.Checked = false;

				this.checkAllowAnnotationWrite.Enabled = b;
				if (!b)
					this.checkAllowAnnotationWrite.Checked = false;

				// Catalog limits are applied last so they override any enabling done above.
				DisableCheckBoxesBasedOnCatalogAdminPermissions();
			}
		}

		protected void checkApprovalProcessAdmin_CheckedChanged(object sender, System.EventArgs e)
		{
			checkApprovalProcessAdminUpdateControls();
		}

		/// <summary>
		/// Approval process admin rules out review. Checking admin disables and clears review, the
		/// same exclusion Apply enforces before saving.
		/// </summary>
		private void checkApprovalProcessAdminUpdateControls()
		{
			if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Hosting) {
				this.checkApprovalProcessReview.Enabled = !this.checkApprovalProcessAdmin.Checked;
				if (this.checkApprovalProcessAdmin.Checked)
					this.checkApprovalProcessReview.Checked = false;
	            
				DisableCheckBoxesBasedOnCatalogAdminPermissions();
			}
		}
		#endregion
    }
}
