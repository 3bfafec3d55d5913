/*
 * Edits one user's permission record for one document type, chosen by the "id" query string.
 * OnInit loads that record before anything else and works out whether the current user may change
 * every flag or only those the catalog admin permissions allow. It also lays the checkboxes out in
 * numbered table cells and hides the ones the edition or Content Viewer setting rules out, on
 * every request. OnLoad fills labels and checkboxes on the first request only, then applies the
 * dependency rules between checkboxes. Apply runs two blocking checks, copies the permitted
 * checkboxes back, enforces the same dependencies on the record, saves and returns to the
 * permissions list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeUserPermissions : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Record being edited. It is loaded in OnInit from the query string, then read by every
        /// later step and written back by ibApply_Click.
        /// </summary>
        Dravobex.ContentCentral.BusinessObjects.DocTypePermission editDP = new Dravobex.ContentCentral.BusinessObjects.DocTypePermission();
        Dravobex.ContentCentral.BusinessObjects.User currentUser;
        Dravobex.ContentCentral.BusinessObjects.CatalogAdminPermission catalogAdminPermissions;
        /// <summary>
        /// True when CanUpdateDocTypePermissionsWithoutException allows the current user to update
        /// this doc type. When false, each checkbox is limited by the matching
        /// catalogAdminPermissions flag, both in the UI and when saving.
        /// </summary>
        bool DocTypeOrSuperAdmin;
        /// <summary>
        /// Read only by ibApply_Click, where it turns on the check that stops the last doc type
        /// admin permission from being removed.
        /// </summary>
        bool currentUserIsAdminByDocTypeAdminOnly;
        /// <summary>
        /// Maps each checkbox to whether it is shown. Visible entries are placed into cells Td1,
        /// Td2 and so on, in the order the dictionary enumerates them.
        /// </summary>
        private Dictionary<CheckBox, bool> cbOrder;
        /// <summary>
        /// Its UseContentViewer flag decides which checkboxes SetCheckBoxDefaults hides and which
        /// rule checkViewUpdateControls uses for edit and share.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings cvs;

        /// <summary>
        /// Runs on every request, postbacks included, so the checkbox layout and the permission
        /// flags are rebuilt before any event handler uses them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Must be created before SetCheckBoxDefaults, which reads cvs.UseContentViewer.
            cvs = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings();
            SetCheckBoxDefaults();
            base.OnInit(e);
            // A missing id, or an id that loads no record, sends the user back to the list page.
            // Guid.Parse throws on a malformed id. Response.Redirect with one argument ends the
            // response, so the lines below run only when the record loaded.
            if (Request.QueryString["id"] == null || !editDP.LoadByPrimaryKey((Guid.Parse(Request.QueryString["id"]))))
            {
                // RemoveSessionParms is empty on this page, so this call has no effect here.
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
            }
            
            currentUser = myUtil.GetCurrentUser(this);
            catalogAdminPermissions = new Dravobex.ContentCentral.BusinessObjects.CatalogAdminPermission();
            catalogAdminPermissions.Load();

            // Both flags use the catalog reached through the record's doc type, together with the
            // doc type id, so they describe the current user's rights over this one doc type.
            DocTypeOrSuperAdmin = currentUser.CanUpdateDocTypePermissionsWithoutException(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
            currentUserIsAdminByDocTypeAdminOnly = currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
        }

        /// <summary>
        /// Controls are filled only on the first request. On postbacks the checkboxes keep the
        /// values the user posted, and ibApply_Click reads those.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                Dravobex.ContentCentral.BusinessObjects.DocType docType = new Dravobex.ContentCentral.BusinessObjects.DocType();
                Dravobex.ContentCentral.BusinessObjects.User user = new Dravobex.ContentCentral.BusinessObjects.User();
                // Loads the doc type and the user the permission belongs to, only to show their
                // details. The load results are not checked.
                docType.LoadByPrimaryKey(editDP.DocTypeId.Value);
                user.LoadByPrimaryKey(editDP.UserId.Value);
                labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
                
                // An empty description hides its whole table row instead of showing a blank label.
                // The first name, last name and email rows below follow the same rule.
                if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;

                }
                else
                {
                    trCatalogDescription.Visible = false;
                }
                labelDocType.Text = docType.Name;
                if (!String.IsNullOrEmpty(docType.Description))
                {
                    labelDocTypeDescription.Text = docType.Description;

                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }
                labelUsername.Text = user.DomainUserName;
                if (!String.IsNullOrEmpty(user.FirstName))
                {
                    labelFirstName.Text = user.FirstName;

                }
                else
                {
                    trFirstName.Visible = false;
                }
                if (!String.IsNullOrEmpty(user.LastName))
                {
                    labelLastName.Text = user.LastName;

                }
                else
                {
                    trLastName.Visible = false;
                }
                if (!String.IsNullOrEmpty(user.Email))
                {
                    labelEmail.Text = user.Email;

                }
                else
                {
                    trEmailAddress.Visible = false;
                }
                labelUserHeader.Text = user.DomainUserName;
                // Runs last, so the dependency rules and catalog limits act on the values just
                // loaded from the record.
                SetCheckBoxValues();
                
            }
        }

        /// <summary>
        /// Builds the 19-entry visibility map and moves each visible checkbox into the next
        /// numbered cell. checkDocTypeAdmin is not in the map, so it keeps its markup placement and
        /// visibility.
        /// </summary>
        private void SetCheckBoxDefaults()
        {
            cbOrder = new Dictionary<CheckBox, bool>();
            cbOrder.Add(checkSearch, true);
            cbOrder.Add(checkAdd, true);
            cbOrder.Add(checkView, true);
            cbOrder.Add(checkDelete, true);
            cbOrder.Add(checkEdit, true);
            cbOrder.Add(checkMetaEdit, true);
            cbOrder.Add(checkDocDownload, true);
            cbOrder.Add(checkDocShare, true);
            cbOrder.Add(checkApprovalProcessAssign, true);
            cbOrder.Add(checkWorkQueueAssign, true);
            cbOrder.Add(checkApprovalProcessAdmin, true);
            cbOrder.Add(checkWorkQueueAdmin, true);
            cbOrder.Add(checkApprovalProcessReview, true);
            cbOrder.Add(checkRetentionOverrides, true);
            cbOrder.Add(checkAllowAnnotationWrite, true);
            cbOrder.Add(checkAllowAnnotationPrint, true);
            cbOrder.Add(checkDocViewInApprovalQueue, true);
            cbOrder.Add(checkDocEditInApprovalQueue, true);
            cbOrder.Add(checkFieldEditInApprovalQueue, true);
            // Workgroup and Standard editions hide every entry except search, add, view, delete,
            // edit and meta edit. That leaves six checkboxes, placed in Td1 to Td6.
            if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup || _edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Standard)
            {
                // these can't be on
                cbOrder[checkDocDownload] = false;
                cbOrder[checkDocShare] = false;
                cbOrder[checkDocDownload] = false;
                cbOrder[checkDocShare] = false;
                cbOrder[checkApprovalProcessAssign] = false;
                cbOrder[checkWorkQueueAssign] = false;
                cbOrder[checkApprovalProcessAdmin] = false;
                cbOrder[checkWorkQueueAdmin] = false;
                cbOrder[checkRetentionOverrides] = false;
                cbOrder[checkAllowAnnotationWrite] = false;
                cbOrder[checkAllowAnnotationPrint] = false;
                cbOrder[checkDocViewInApprovalQueue] = false;
                cbOrder[checkDocEditInApprovalQueue] = false;
                cbOrder[checkFieldEditInApprovalQueue] = false;
                cbOrder[checkApprovalProcessReview] = false;
            }
            // Applies on top of the edition rule. Hosting, or any edition with the Content Viewer
            // off, hides both annotation boxes and download. On Enterprise with the viewer off, 16
            // checkboxes remain.
            if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Hosting || !cvs.UseContentViewer)
            {
                // These can't be on
                cbOrder[checkAllowAnnotationWrite] = false;
                cbOrder[checkAllowAnnotationPrint] = false;
                cbOrder[checkDocDownload] = false;
            }

                //fill tds with existing checkboxes
                int i = 1;
            // The counter moves only for visible checkboxes, so the cells are filled without gaps.
            // With every entry visible, Td1 to Td19 are used. The page must contain a cell for
            // each visible checkbox, or the cast yields null and Controls.Add fails.
            foreach (KeyValuePair<CheckBox, bool> entry in cbOrder)
            {
                if (entry.Value == true)
                {
                    entry.Key.Visible = true;
                    ((HtmlTableCell)(FindControl("master$content$Td" + i.ToString()))).Controls.Add(entry.Key);
                    i++;
                } else
                {
                    entry.Key.Visible = false;
                }
                
            }
        }

        /// <summary>
        /// Copies each Allow flag of the record into its checkbox, hidden ones included. It then
        /// applies the view and approval admin dependency rules.
        /// </summary>
        protected void SetCheckBoxValues()
        {
            checkView.Checked = editDP.AllowDocView.Value;
            checkSearch.Checked = editDP.AllowDocSearch.Value;
            checkEdit.Checked = editDP.AllowDocEdit.Value;
            checkAdd.Checked = editDP.AllowDocAdd.Value;
            checkMetaEdit.Checked = editDP.AllowDocMetaEdit.Value;
            checkDelete.Checked = editDP.AllowDocDelete.Value;
            checkDocViewInApprovalQueue.Checked = editDP.AllowDocViewInApprovalQueue.Value;
            checkDocEditInApprovalQueue.Checked = editDP.AllowDocEditInApprovalQueue.Value;
            checkFieldEditInApprovalQueue.Checked = editDP.AllowFieldEditInApprovalQueue.Value;
            checkApprovalProcessAssign.Checked = editDP.AllowApprovalProcessAssign.Value;
            checkWorkQueueAssign.Checked = editDP.AllowWorkQueueAssign.Value;
            checkDocShare.Checked = editDP.AllowDocShare.Value;
            checkApprovalProcessAdmin.Checked = editDP.AllowApprovalProcessAdmin.Value;
            checkWorkQueueAdmin.Checked = editDP.AllowWorkQueueAdmin.Value;
            checkRetentionOverrides.Checked = editDP.AllowRetentionOverride.Value;
            checkDocTypeAdmin.Checked = editDP.AllowDocTypeAdmin.Value;
            checkAllowAnnotationWrite.Checked = editDP.AllowAnnotationWrite.Value;
            checkAllowAnnotationPrint.Checked = editDP.AllowAnnotationPrint.Value;
            checkDocDownload.Checked = editDP.AllowDocDownload.Value;
            checkApprovalProcessReview.Checked = editDP.AllowApprovalProcessReview.Value;
            checkViewUpdateControls();
            checkApprovalProcessAdminUpdateControls();
            // For users who are not doc type or super admins, each Enabled is set straight to the
            // catalog flag. This replaces whatever the two update methods above set, so a
            // catalog-allowed box can end up enabled again.
            if (!DocTypeOrSuperAdmin)
            {
                checkView.Enabled = catalogAdminPermissions.AllowDocView.Value;
                checkSearch.Enabled = catalogAdminPermissions.AllowDocSearch.Value;
                checkEdit.Enabled = catalogAdminPermissions.AllowDocEdit.Value;
                checkAdd.Enabled = catalogAdminPermissions.AllowDocAdd.Value;
                checkMetaEdit.Enabled = catalogAdminPermissions.AllowDocMetaEdit.Value;
                checkDelete.Enabled = catalogAdminPermissions.AllowDocDelete.Value;
                checkDocViewInApprovalQueue.Enabled = catalogAdminPermissions.AllowDocViewInApprovalQueue.Value;
                checkDocEditInApprovalQueue.Enabled = catalogAdminPermissions.AllowDocEditInApprovalQueue.Value;
                checkFieldEditInApprovalQueue.Enabled = catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value;
                checkApprovalProcessAssign.Enabled = catalogAdminPermissions.AllowApprovalProcessAssign.Value;
                checkWorkQueueAssign.Enabled = catalogAdminPermissions.AllowWorkQueueAssign.Value;
                checkDocShare.Enabled = catalogAdminPermissions.AllowDocShare.Value;
                checkApprovalProcessAdmin.Enabled = catalogAdminPermissions.AllowApprovalProcessAdmin.Value;
                checkWorkQueueAdmin.Enabled = catalogAdminPermissions.AllowWorkQueueAdmin.Value;
                checkRetentionOverrides.Enabled = catalogAdminPermissions.AllowRetentionOverride.Value;
                checkDocTypeAdmin.Enabled = catalogAdminPermissions.AllowDocTypeAdmin.Value;
                checkAllowAnnotationPrint.Enabled = catalogAdminPermissions.AllowAnnotationPrint.Value;
                checkAllowAnnotationWrite.Enabled = catalogAdminPermissions.AllowAnnotationWrite.Value;
                checkDocDownload.Enabled = catalogAdminPermissions.AllowDocDownload.Value;
                checkApprovalProcessReview.Enabled = catalogAdminPermissions.AllowApprovalProcessReview.Value;
            }
        }

        /// <summary>
        /// Only ever turns Enabled off, never on. Calling it at the end of the update methods keeps
        /// catalog limits in force after the dependency rules have enabled a box. It does nothing
        /// for doc type or super admins.
        /// </summary>
        private void DisableCheckBoxesBasedOnCatalogAdminPermissions()
        {
            if (!DocTypeOrSuperAdmin)
            {
                if (!catalogAdminPermissions.AllowDocView.Value)
                {
                    checkView.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocSearch.Value)
                {
                    checkSearch.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocEdit.Value)
                {
                    checkEdit.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocAdd.Value)
                {
                    checkAdd.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocMetaEdit.Value)
                {
                    checkMetaEdit.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocDelete.Value)
                {
                    checkDelete.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocViewInApprovalQueue.Value)
                {
                    checkDocViewInApprovalQueue.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocEditInApprovalQueue.Value)
                {
                    checkDocEditInApprovalQueue.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value)
                {
                    checkFieldEditInApprovalQueue.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowApprovalProcessAssign.Value)
                {
                    checkApprovalProcessAssign.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowWorkQueueAssign.Value)
                {
                    checkWorkQueueAssign.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocShare.Value)
                {
                    checkDocShare.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowApprovalProcessAdmin.Value)
                {
                    checkApprovalProcessAdmin.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowWorkQueueAdmin.Value)
                {
                    checkWorkQueueAdmin.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowRetentionOverride.Value)
                {
                    checkRetentionOverrides.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocTypeAdmin.Value)
                {
                    checkDocTypeAdmin.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowAnnotationPrint.Value)
                {
                    checkAllowAnnotationPrint.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowAnnotationWrite.Value)
                {
                    checkAllowAnnotationWrite.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowDocDownload.Value)
                {
                    checkDocDownload.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowApprovalProcessReview.Value)
                {
                    checkApprovalProcessReview.Enabled = false;   
                }
            }
        }

        /// <summary>
        /// Runs in order: the last-admin check, the approval process check, copying the permitted
        /// flags, enforcing the dependencies, saving and redirecting. A failed check shows
        /// panelError and returns without saving.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The same user as currentUser, fetched again.
            Dravobex.ContentCentral.BusinessObjects.User user = myUtil.GetCurrentUser(this);
            // Before validating anything else, if this user is currently a Doc Type Admin by DocTypeAdmin only (e.g., not by Catalog Admin or SuperAdmin)
            // then they are editing the Doc Type Admin permission to another user, must be sure that the doc type still has at least one user with
            // doc type admin permissions, otherwise they will have given the permission away and no one will have it
            if (currentUserIsAdminByDocTypeAdminOnly)
            {
                // currentuser is doc type admin only (not on those other two levels)
                // check to see if they still have the doc type admin permission
                if (editDP.AllowDocTypeAdmin.Value && !checkDocTypeAdmin.Checked)
                {
                    // they removed their doc type admin permission, check to see if there are any other people with type admin for this
                    // document type, if not show an error and cancel the update
                    bool found = false;
                    // Only the groups returned by LoadCustom for the current user's id are
                    // searched. The loop stops at the first group whose permission on this doc
                    // type has AllowDocTypeAdmin.
                    Dravobex.ContentCentral.BusinessObjects.GroupCollection groupColl = new Dravobex.ContentCentral.BusinessObjects.GroupCollection();
                    if (groupColl.LoadCustom(user.Id.Value))
                    {
                        // loop through the groups and see if there are any doc type admins.
                        foreach (Dravobex.ContentCentral.BusinessObjects.Group g in groupColl)
                        {
                            Dravobex.ContentCentral.BusinessObjects.DocTypePermission groupDp = new Dravobex.ContentCentral.BusinessObjects.DocTypePermission();
                            // A group with no permission record for this doc type is skipped and
                            // does not count as an admin.
                            if (groupDp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, g.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group))
                            {
                                // found a group permission , make sure they have doc type admin permission
                                if (groupDp.AllowDocTypeAdmin.Value)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }

                    // When no such group is found, both resource strings are shown on separate
                    // lines and nothing is saved.
                    if (!found)
                    {
                        // load up the error
                        labelError.Text = GetLocalResourceObject("SR_NoPermission").ToString() + "<br />" + GetLocalResourceObject("SR_RemovingPermission").ToString()  ;
                        panelError.Visible = true;
                        return;
                    }
                }

            }
            // check to see if the user whose permissions we are updating is in an active approval queue which this document type if so
            //  then the we must make sure that they don't have doc type admin permission
            Dravobex.ContentCentral.BusinessObjects.User approvalUser = new Dravobex.ContentCentral.BusinessObjects.User();
            // The user whose permission is being edited, which may differ from the current user.
            approvalUser.LoadByPrimaryKey(editDP.UserId.Value);

            // The group and membership checks run only when this user belongs to at least one
            // approval process.
            if (approvalUser.ApprovalProcessMemberCollectionByUserId.Count > 0)
            {
                    // check to see if there are any doc type permissions through a group and utilize that if found
                bool groupDocTypePermissionExists = false;
                Dravobex.ContentCentral.BusinessObjects.GroupCollection groupColl = new Dravobex.ContentCentral.BusinessObjects.GroupCollection();
                // Any group permission record on this doc type counts, whatever its flags. Unlike
                // the admin loop above, this one has no break and visits every group.
                if (groupColl.LoadCustom(approvalUser.Id.Value))
                {
                    // loop through the groups and see if there are any doc type permissions.
                    foreach (Dravobex.ContentCentral.BusinessObjects.Group g in groupColl)
                    {
                        Dravobex.ContentCentral.BusinessObjects.DocTypePermission groupDp = new Dravobex.ContentCentral.BusinessObjects.DocTypePermission();
                        if (groupDp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, g.Id.Value, Dravobex.ContentCentral.BusinessObjects.GuidType.Group))
                        {
                            // found a group permission
                            groupDocTypePermissionExists = true;
                        }
                    }
                }
                // Without a group permission, one membership in an approval process for this doc
                // type blocks the whole save, not only the doc type admin flag.
                if (!groupDocTypePermissionExists)
                {
                    foreach (Dravobex.ContentCentral.BusinessObjects.ApprovalProcessMember apm in approvalUser.ApprovalProcessMemberCollectionByUserId)
                    {
                        if (apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value == editDP.DocTypeId.Value)
                        {
                            // load up the error
                            labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString()  ;
                            panelError.Visible = true;
                            // The main buttons are hidden and only Back is shown, so the user can
                            // leave but cannot apply again.
                            panelMainButtons.Visible = false;
                            panelBackButton.Visible = true;
                            return;
                        }
                    }
                }
            }

                // A flag is written only when the user is a doc type or super admin, or the
                // catalog allows that flag. Otherwise the stored value stays, whatever was posted.
                // Hidden checkboxes are copied too.
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocView.Value) { editDP.AllowDocView = checkView.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocSearch.Value) { editDP.AllowDocSearch = checkSearch.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEdit.Value) { editDP.AllowDocEdit = checkEdit.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocAdd.Value) { editDP.AllowDocAdd = checkAdd.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocMetaEdit.Value) { editDP.AllowDocMetaEdit = checkMetaEdit.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDelete.Value) { editDP.AllowDocDelete = checkDelete.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocViewInApprovalQueue.Value) { editDP.AllowDocViewInApprovalQueue = checkDocViewInApprovalQueue.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEditInApprovalQueue.Value) { editDP.AllowDocEditInApprovalQueue = checkDocEditInApprovalQueue.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value) { editDP.AllowFieldEditInApprovalQueue = checkFieldEditInApprovalQueue.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAssign.Value) { editDP.AllowApprovalProcessAssign = checkApprovalProcessAssign.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAssign.Value) { editDP.AllowWorkQueueAssign = checkWorkQueueAssign.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocShare.Value) { editDP.AllowDocShare = checkDocShare.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAdmin.Value) { editDP.AllowApprovalProcessAdmin = checkApprovalProcessAdmin.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAdmin.Value) { editDP.AllowWorkQueueAdmin = checkWorkQueueAdmin.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowRetentionOverride.Value) { editDP.AllowRetentionOverride = checkRetentionOverrides.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocTypeAdmin.Value) { editDP.AllowDocTypeAdmin = checkDocTypeAdmin.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationPrint.Value) { editDP.AllowAnnotationPrint = checkAllowAnnotationPrint.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationWrite.Value) { editDP.AllowAnnotationWrite = checkAllowAnnotationWrite.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDownload.Value) { editDP.AllowDocDownload = checkDocDownload.Checked; }
                if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessReview.Value) { editDP.AllowApprovalProcessReview = checkApprovalProcessReview.Checked; }
                    

                // After copying, the same dependencies as the UI are enforced on the record,
                // whatever the edition. Without view permission, edit permission is cleared.
                if (!editDP.AllowDocView.Value)
                {
                    editDP.AllowDocEdit = false;
                }
                // Queue edits are cleared only when neither view nor view in approval queue is
                // set. With view false and queue view true, both queue edit flags are kept.
                if (!editDP.AllowDocView.Value)
                {
                    if (!editDP.AllowDocViewInApprovalQueue.Value)
                    {
                        editDP.AllowDocEditInApprovalQueue = false;
                        editDP.AllowFieldEditInApprovalQueue = false;
                    }
                }
                // Approval admin and approval review are exclusive, as in
                // checkApprovalProcessAdminUpdateControls, so admin wins.
                if (editDP.AllowApprovalProcessAdmin.Value)
                {
                    editDP.AllowApprovalProcessReview = false;
                }
                // The record is saved only after every check has passed. The redirect then ends
                // the response.
                editDP.Save();
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Empty on this page, so each call before a redirect does nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
            
        }
        /// <summary>
        /// Re-applies the view dependency rules after the view checkbox changes.
        /// </summary>
        protected void checkView_CheckedChanged(object sender, EventArgs e)
        {
            checkViewUpdateControls();

        }

        /// <summary>
        /// Makes the checkboxes depend on each other, changing Enabled and clearing Checked.
        /// Editions other than Enterprise and Hosting are left unchanged.
        /// </summary>
        private void checkViewUpdateControls()
        {
            // This only applies to Enterprise and Content Viewer Enterprise
            if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Enterprise || _edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Hosting)
            {
                // View and view in approval queue are exclusive. Checking view disables the queue
                // option and clears it.
                checkDocViewInApprovalQueue.Enabled = !checkView.Checked;
                if (checkView.Checked)
                {
                    checkDocViewInApprovalQueue.Checked = false;
                }
                // A document counts as visible when either view option is checked. Download, queue
                // edits and annotations all require this.
                bool checkDocVisible = checkDocViewInApprovalQueue.Checked || checkView.Checked;
                checkDocDownload.Enabled = checkDocVisible;
                if (!checkDocVisible)
                {
                    checkDocDownload.Checked = false;
                }
                bool checkEditEnabled = false;
                // Enterprise with the Content Viewer on ties edit to download. Hosting, or
                // Enterprise without the viewer, ties edit to view. checkEditEnabled is true when
                // edit must be cleared. For example, Enterprise with the viewer, view checked and
                // download unchecked disables edit and unchecks it.
                if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    checkEdit.Enabled = checkDocDownload.Checked;
                    checkEditEnabled = !checkDocDownload.Checked;
                }
                else
                {
                    checkEdit.Enabled = checkView.Checked;
                    checkEditEnabled = !checkView.Checked;
                }

                if (checkEditEnabled)
                {
                    checkEdit.Checked = false;
                }
                // Edit and edit in approval queue are exclusive. The queue option also needs a
                // visible document.
                checkDocEditInApprovalQueue.Enabled = checkDocVisible && !checkEdit.Checked;
                if (!checkDocVisible || checkEdit.Checked)
                    checkDocEditInApprovalQueue.Checked = false;

                // Field edit in the queue is exclusive with meta edit. It is evaluated here, using
                // the current meta edit state.
                checkFieldEditInApprovalQueue.Enabled = checkDocVisible && !checkMetaEdit.Checked;
                if (!checkDocVisible || checkMetaEdit.Checked)
                    checkFieldEditInApprovalQueue.Checked = false;

                // Share depends on download only on Enterprise with the Content Viewer. In other
                // cases it is left as it is.
                bool shareEnabled = false;
                if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    checkDocShare.Enabled = checkDocDownload.Checked;
                    shareEnabled = !checkDocDownload.Checked;
                }
                if (shareEnabled)
                    checkDocShare.Checked = false;

                // Annotation print and write need a visible document and are cleared when there is
                // none.
                checkAllowAnnotationPrint.Enabled = checkDocVisible;
                if (!checkDocVisible)
                {
                    checkAllowAnnotationPrint.Checked = false;
                }

                checkAllowAnnotationWrite.Enabled = checkDocVisible;
                if (!checkDocVisible)
                {
                    checkAllowAnnotationWrite.Checked = false;
                }

                // Applied last, so catalog limits override anything enabled above.
                DisableCheckBoxesBasedOnCatalogAdminPermissions();
            }
        }

        protected void checkApprovalProcessAdmin_CheckedChanged(object sender, EventArgs e)
        {
            checkApprovalProcessAdminUpdateControls();
        }

        /// <summary>
        /// Approval process admin disables approval review and clears it, matching the rule
        /// enforced when saving. Only Enterprise and Hosting are affected.
        /// </summary>
        private void checkApprovalProcessAdminUpdateControls()
        {
            // These controls don't apply to ST + SC
            if (_edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Enterprise || _edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Hosting)
            {
                checkApprovalProcessReview.Enabled = !checkApprovalProcessAdmin.Checked;
                if (!checkApprovalProcessReview.Enabled)
                {
                    checkApprovalProcessReview.Checked = false;
                }
                DisableCheckBoxesBasedOnCatalogAdminPermissions();
            }

        }
    }
}
