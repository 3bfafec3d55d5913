/*
 * Edits one document-type permission record for one group, selected by the "id" query string.
 * OnInit loads the record, places the offered checkboxes into layout cells based on edition and
 * content viewer setting, and works out whether the current user may change every right or only
 * the ones the catalog admin permission allows. On the first request OnLoad fills the labels and
 * checkboxes. The dependent-checkbox methods keep related boxes consistent. Apply stops a
 * doctype-only admin from removing their own last admin right, copies each permitted box into the
 * record, enforces two dependencies, saves and redirects to the permission list, which Cancel and
 * Back also do without saving.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDocTypeGroupPermissions : DocTypeAdminForAnyCatalogBasePage
    {
        // private fields
        DocTypePermission editDP = new DocTypePermission();

        /// <summary>
        /// Fetched in OnInit and used by the apply guard only indirectly; ibApply_Click fetches the
        /// user again into a local of the same name.
        /// </summary>
        private User currentUser;
        /// <summary>
        /// Loaded with no arguments in OnInit. When the user is not a doctype or super admin, each
        /// of its flags decides whether the matching box is enabled and whether that box is copied
        /// into the record on apply.
        /// </summary>
        private CatalogAdminPermission catalogAdminPermissions;
        /// <summary>
        /// True when the user may update this doc type's permissions; then every box is editable
        /// and every box's value is copied on apply, whatever the catalog admin flags say.
        /// </summary>
        private bool DocTypeOrSuperAdmin;
        /// <summary>
        /// Drives the guard in ibApply_Click that stops this user from removing the DocTypeAdmin
        /// right they may depend on.
        /// </summary>
        private bool currentUserIsAdminByDocTypeAdminOnly;

        /// <summary>
        /// Maps each laid-out checkbox to whether it is offered; the order of the Add calls sets
        /// the order of the Td cells the offered boxes go into. checkDocTypeAdmin is not in this
        /// map, so it is never moved here.
        /// </summary>
        Dictionary<CheckBox, bool> cbOrder;
        /// <summary>
        /// Created in OnInit before SetCheckBoxDefaults, which reads UseContentViewer from it.
        /// </summary>
        ContentViewerSettings cvs;

        protected override void OnInit(EventArgs e)
        {
            // Must come before SetCheckBoxDefaults, which reads cvs.UseContentViewer.
            cvs = new ContentViewerSettings();
            // Moving the boxes into their cells during Init puts them in the control tree before
            // view state and posted values are applied, so their states survive postbacks.
            SetCheckBoxDefaults();
            base.OnInit(e);

            // A missing id or one with no matching record sends the user back to the list. A
            // malformed id makes the Guid constructor throw, not redirect. Redirect ends the
            // response, so the code below runs only with a loaded record.
            if (Request.QueryString["id"] == null ||
                editDP.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
            }

            // Later permission checks need this user together with the catalog and doc type of the
            // loaded record.
            currentUser = myUtil.GetCurrentUser(this);

            // Loaded on every request, postbacks included, because SetCheckBoxValues and
            // ibApply_Click both read it.
            catalogAdminPermissions = new CatalogAdminPermission();
            catalogAdminPermissions.Load();

            // The catalog id comes from the record's doc type, so the check uses the catalog that
            // owns this doc type.
            DocTypeOrSuperAdmin = (currentUser.CanUpdateDocTypePermissionsWithoutException((editDP.UpToDocTypeByDocTypeId.CatalogId.Value), editDP.DocTypeId.Value) == true);

            currentUserIsAdminByDocTypeAdminOnly = (currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value));
        }

        protected override void OnLoad(EventArgs e)
        {
            // call base method
            base.OnLoad(e);

            // Runs only on the first request. On postback the box states come from view state and
            // posted data, and setting them again here would overwrite the user's edits.
            if (!Page.IsPostBack)
            {
                DocType editDT = new DocType();
                editDT.LoadByPrimaryKey(editDP.DocTypeId.Value);

                Group editGr = new Group();
                editGr.LoadByPrimaryKey(editDP.GroupId.Value);

                labelCatalogName.Text = editDT.UpToCatalogByCatalogId.Name;
                // Each description row is hidden when its text is null or empty, so no blank rows
                // are shown.
                if (!String.IsNullOrEmpty(editDT.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = editDT.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = editDT.Name;
                if (!String.IsNullOrEmpty(editDT.Description))
                {
                    labelDocTypeDescription.Text = editDT.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                labelGroupName.Text = editGr.Name;
                if (!String.IsNullOrEmpty(editGr.Description))
                {
                    labelGroupDescription.Text = editGr.Description;
                }
                else
                {
                    trGroupDescription.Visible = false;
                }
                // The group name appears both in the detail table and in the header.
                labelGroupHeader.Text = editGr.Name;

                SetCheckBoxValues();
            }
        }

        private void SetCheckBoxDefaults()
        {
            // Rebuilt on every request because OnInit calls this each time, and the dynamic
            // placement has to be repeated on every request.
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

            // handle Workgroup and Corporate
            if (_edition == ContentCentralEdition.Workgroup || _edition == ContentCentralEdition.Corporate)
            {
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
                cbOrder[checkApprovalProcessReview] = false;
            }
            // Without the content viewer, or in Hosting, annotation and download rights
            // are not offered.
            if (_edition == ContentCentralEdition.Hosting || cvs.UseContentViewer == false)
            {
                cbOrder[checkAllowAnnotationWrite] = false;
                cbOrder[checkAllowAnnotationPrint] = false;
                cbOrder[checkDocDownload] = false;
            }

            // Cells are numbered from 1 and only offered boxes take a number. In Workgroup, Search
            // goes to Td1, Add to Td2, View to Td3, Delete to Td4, Edit to Td5 and MetaEdit to
            // Td6. With all 17 offered they fill Td1 to Td17. The page must have a Td cell for
            // every offered box, or FindControl returns null and the Add call throws.
            int Tdidx = 1;
            foreach (KeyValuePair<CheckBox, bool> item in cbOrder)
            {
                if (item.Value)
                {
                    item.Key.Visible = true;
                    FindControl("Td" + Tdidx.ToString()).Controls.Add(item.Key);
                    Tdidx++;
                }
                else
                {
                    // Boxes that are not offered are not moved. They are hidden where the markup
                    // put them.
                    item.Key.Visible = false;
                }
            }
        }

        /// <summary>
        /// Each flag on the record is read with .Value, so every flag must be non-null or this
        /// throws InvalidOperationException.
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

            // The dependency rules run after the stored values are loaded, so a stored combination
            // that breaks them shows with the dependent box cleared. In Enterprise, a stored
            // download right with both view boxes off shows download cleared and disabled. The
            // record itself changes only on apply.
            checkViewUpdateControls();
            checkApprovalProcessAdminUpdateControls();
            
            // grey checkboxes if user is not DocType admin and catalog admin permission is not checked
            if (!DocTypeOrSuperAdmin)
            {
                checkView.Enabled = catalogAdminPermissions.AllowDocView.Value;
                checkSearch.Enabled = catalogAdminPermissions.AllowDocSearch.Value;
                checkEdit.Enabled = catalogAdminPermissions.AllowDocEdit.Value;
                checkAdd.Enabled = catalogAdminPermissions.AllowDocAdd.Value;
                checkMetaEdit.Enabled = catalogAdminPermissions.AllowDocMetaEdit.Value;
                checkDelete.Enabled = catalogAdminPermissions.AllowDocDelete.Value;
                checkDocViewInApprovalQueue.Enabled = catalogAdminPermissions.AllowDocViewInApprovalQueue.Value;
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

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            User currentUser = myUtil.GetCurrentUser(this);
            // Only users whose admin right on this doc type comes from doctype admin alone are
            // checked, and only when the record grants DocTypeAdmin now and the box has been
            // cleared.
            if (currentUserIsAdminByDocTypeAdminOnly) // this might be the group, check at least one other group has DocType Admin
            {
                if (editDP.AllowDocTypeAdmin.Value && checkDocTypeAdmin.Checked == false)
                {
                    bool currentUserGroupHasDocTypeAdmin = false;
                    bool anotherGroupHasDocTypeAdmin = false;
                    bool currentUserIsInDTPerm = false;

                    DocTypePermission dtp = new DocTypePermission();
                    // Looks for a permission on this doc type stored for the user directly rather
                    // than for a group. If it grants DocTypeAdmin, the user keeps admin after this
                    // change.
                    if (dtp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, currentUser.Id.Value, GuidType.User))
                    { // user perm found, check it
                        if (dtp.AllowDocTypeAdmin.Value)
                        {
                            currentUserGroupHasDocTypeAdmin = true; // don't worry about checking if user is a member of the DT Perm group, need to check if at least one other DT has permissions
                        }
                    }
                    GroupCollection groups = new GroupCollection();
                    // Walks the user's groups except the one being edited and stops at the first
                    // that grants DocTypeAdmin on this doc type.
                    if (groups.LoadCustom(currentUser.Id.Value))
                    {
                        foreach (Group gr in groups)
                        {
                            if (gr.Id.Value != editDP.GroupId.Value) // the perm is for the selected group, there is already code in place to prevent removal of ADA if this person it only group with ADA specified
                            {
                                dtp = new DocTypePermission();
                                if (dtp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, gr.Id.Value, GuidType.Group))
                                {
                                    if (dtp.AllowDocTypeAdmin.Value)
                                    {
                                        anotherGroupHasDocTypeAdmin = true;
                                        break; // exit loop, another group has ADA
                                    }
                                }
                            }
                        }
                    }
                    // Always true here, given the condition above. Membership in the edited group
                    // decides whether removing its right affects the current user at all.
                    if (editDP.AllowDocTypeAdmin.Value)
                    {
                        GroupMembership gm = new GroupMembership();
                        if (gm.LoadCustom(editDP.GroupId.Value, currentUser.Id.Value))
                        {
                            currentUserIsInDTPerm = true;
                        }
                    }
                    // Blocks the change only when the user belongs to the edited group and has no
                    // direct or other-group admin right. Example: a user in groups A and B edits
                    // A, and neither B nor a direct permission grants admin, so the error shows.
                    // If B grants it, the save goes ahead.
                    if (currentUserIsInDTPerm && currentUserGroupHasDocTypeAdmin == false && anotherGroupHasDocTypeAdmin == false)
                    {
                        // Returning here leaves every flag unchanged, so nothing is saved and the
                        // page stays on screen with the error.
                        labelError.Text = this.GetLocalResourceObject("SR_RemovingAdminDisableAccess").ToString();
                        panelError.Visible = true;
                        return;
                    }
                }
            }


            // check catalogue-level right for each form element by security level

            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocView.Value))
            {
                editDP.AllowDocView = checkView.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocSearch.Value))
            {
                editDP.AllowDocSearch = checkSearch.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEdit.Value))
            {
                editDP.AllowDocEdit = checkEdit.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocAdd.Value))
            {
                editDP.AllowDocAdd = checkAdd.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocMetaEdit.Value))
            {
                editDP.AllowDocMetaEdit = checkMetaEdit.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDelete.Value))
            {
                editDP.AllowDocDelete = checkDelete.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocViewInApprovalQueue.Value))
            {
                editDP.AllowDocViewInApprovalQueue = checkDocViewInApprovalQueue.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAssign.Value))
            {
                editDP.AllowApprovalProcessAssign = checkApprovalProcessAssign.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAssign.Value))
            {
                editDP.AllowWorkQueueAssign = checkWorkQueueAssign.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocShare.Value))
            {
                editDP.AllowDocShare = checkDocShare.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAdmin.Value))
            {
                editDP.AllowApprovalProcessAdmin = checkApprovalProcessAdmin.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAdmin.Value))
            {
                editDP.AllowWorkQueueAdmin = checkWorkQueueAdmin.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowRetentionOverride.Value))
            {
                editDP.AllowRetentionOverride = checkRetentionOverrides.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocTypeAdmin.Value))
            {
                editDP.AllowDocTypeAdmin = checkDocTypeAdmin.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationPrint.Value))
            {
                editDP.AllowAnnotationPrint = checkAllowAnnotationPrint.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationWrite.Value))
            {
                editDP.AllowAnnotationWrite = checkAllowAnnotationWrite.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDownload.Value))
            {
                editDP.AllowDocDownload = checkDocDownload.Checked;
            }
            if ((DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessReview.Value))
            {
                editDP.AllowApprovalProcessReview = checkApprovalProcessReview.Checked;
            }
            // then handle special cases where CB forces other CBS to have certain values
            if (!editDP.AllowDocView.Value)
            {
                editDP.AllowDocEdit = false;
            }
            // Approval admin and approval review are kept exclusive on the server too, so the
            // saved record follows checkApprovalProcessAdminUpdateControls even if review is
            // posted checked.
            if (editDP.AllowApprovalProcessAdmin.Value)
            {
                editDP.AllowApprovalProcessReview = false;
            }

            // save and return
            editDP.Save();

            // RemoveSessionParms has an empty body on this page, so this call clears nothing
            // before the redirect.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Discards every checkbox change, because the record is saved only in ibApply_Click.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Same effect as Cancel: no save, straight back to the permission list.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Overrides the base page's method with an empty body, so the calls before each redirect
        /// do nothing here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        // dependent checkbox event handlers
        protected void checkView_CheckedChanged(object sender, EventArgs e)
        {
            // Called when the view box changes, and also from SetCheckBoxValues on the first load,
            // so both paths apply the same chain.
            checkViewUpdateControls();
        }

        /// <summary>
        /// This applies only to Hosting and Enterprise, and it enforces the chain view,
        /// then download, then edit and share. Any box that becomes disabled is also cleared, so a
        /// greyed box never stays checked.
        /// </summary>
        private void checkViewUpdateControls()
        {
            // In Workgroup and Corporate nothing changes here; those editions offer none of the
            // dependent boxes.
            if (_edition == ContentCentralEdition.Hosting || _edition == ContentCentralEdition.Enterprise)
            {
                // Viewing in the approval queue is disabled and cleared while full view is
                // checked. Otherwise it is enabled when the catalog allows it or the user is a
                // doctype or super admin.
                checkDocViewInApprovalQueue.Enabled = (checkView.Checked) ? false : (catalogAdminPermissions.AllowDocViewInApprovalQueue.GetValueOrDefault() || DocTypeOrSuperAdmin);
                if (!checkDocViewInApprovalQueue.Enabled)
                {
                    checkDocViewInApprovalQueue.Checked = false;
                }
                // Download needs either view box checked, and its permission side uses the
                // catalog's view flag rather than its download flag.
                checkDocDownload.Enabled = ((checkDocViewInApprovalQueue.Checked || checkView.Checked) && (catalogAdminPermissions.AllowDocView.GetValueOrDefault(false) || DocTypeOrSuperAdmin));
                if (!checkDocDownload.Enabled)
                {
                    checkDocDownload.Checked = false;
                }
                // Edit is recalculated only in Enterprise with the content viewer. Otherwise it
                // keeps its current Enabled state, and the clearing below applies only if it was
                // already disabled.
                if (_edition == ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    checkEdit.Enabled = ((checkDocDownload.Checked == true) && (catalogAdminPermissions.AllowDocEdit.GetValueOrDefault(false) || DocTypeOrSuperAdmin));
                }
                if (!checkEdit.Enabled)
                {
                    checkEdit.Checked = false;
                }
                // Share follows the same rule as edit. With the viewer in Enterprise, an admin
                // user checking view and then download gets both edit and share enabled.
                if (_edition == ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    checkDocShare.Enabled = ((checkDocDownload.Checked == true) && (catalogAdminPermissions.AllowDocShare.GetValueOrDefault(false) || DocTypeOrSuperAdmin));
                }
                if (!checkDocShare.Enabled)
                {
                    checkDocShare.Checked = false;
                }
                // Both annotation boxes need one kind of view checked plus the matching catalog
                // flag or admin rights. They do not depend on download.
                checkAllowAnnotationPrint.Enabled = ((checkView.Checked || checkDocViewInApprovalQueue.Checked) && (catalogAdminPermissions.AllowAnnotationPrint.GetValueOrDefault(false) || DocTypeOrSuperAdmin));
                if (!checkAllowAnnotationPrint.Enabled)
                {
                    checkAllowAnnotationPrint.Checked = false;
                }
                checkAllowAnnotationWrite.Enabled = ((checkView.Checked || checkDocViewInApprovalQueue.Checked) && (catalogAdminPermissions.AllowAnnotationWrite.GetValueOrDefault(false) || DocTypeOrSuperAdmin));
                if (!checkAllowAnnotationWrite.Enabled)
                {
                    checkAllowAnnotationWrite.Checked = false;
                }
            }
        }

        protected void checkApprovalProcessAdmin_CheckedChanged(object sender, EventArgs e)
        {
            // Called when approval admin changes, and also from SetCheckBoxValues on the first
            // load.
            checkApprovalProcessAdminUpdateControls();
        }

        /// <summary>
        /// In Hosting and Enterprise, the review right is offered only while approval
        /// admin is unchecked, and it is cleared when approval admin is checked.
        /// </summary>
        private void checkApprovalProcessAdminUpdateControls()
        {
            if (_edition == ContentCentralEdition.Hosting || _edition == ContentCentralEdition.Enterprise)
            {
                // Checking approval admin greys and clears review. Unchecking it enables review
                // again but leaves it unchecked.
                checkApprovalProcessReview.Enabled = checkApprovalProcessAdmin.Checked == false;
                if (!checkApprovalProcessReview.Enabled)
                {
                    checkApprovalProcessReview.Checked = false;
                }
            }
        }
    }
}
