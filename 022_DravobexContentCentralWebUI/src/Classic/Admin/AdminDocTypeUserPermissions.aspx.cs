/*
 * Edits one user's permission record for one document type, picked by the "id" query-string value,
 * through a grid of checkboxes. OnInit sets out which checkboxes appear for the licensed edition
 * and content-viewer setting, loads the record, and works out whether the current user may change
 * every permission or only those the catalog admin flags allow. OnLoad fills the catalog, document
 * type and user labels and the checkbox states on the first request. Two dependency handlers
 * enable or clear related boxes in Enterprise and Hosting. Apply runs two guards, copies the
 * permitted box values into the record, enforces two cross-field rules, saves and returns to the
 * list page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using Infragistics.WebUI.WebDataInput;
using Page = System.Web.UI.Page;


namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDocTypeUserPermissions : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// The permission record being edited. OnInit loads it from the query string, every later
        /// step reads from it, and only ibApply_Click saves it.
        /// </summary>
        DocTypePermission editDP = new DocTypePermission();
        private User currentUser;
        private CatalogAdminPermission catalogAdminPermissions;
        /// <summary>
        /// When true, the catalog admin flags stop limiting the user: every box can be enabled, and
        /// every box value is copied on Apply.
        /// </summary>
        private bool DocTypeOrSuperAdmin;
        /// <summary>
        /// Set when the current user's doc-type admin right on this document type comes only by
        /// that route. Apply uses it to decide whether clearing the doc-type admin box needs the
        /// group check.
        /// </summary>
        private bool currentUserIsAdminByDocTypeAdminOnly;
        /// <summary>
        /// Maps each permission checkbox to whether it is shown. SetCheckBoxDefaults walks this map
        /// to hand the visible boxes, one after another, to the cells Td1, Td2 and so on.
        /// </summary>
        private Dictionary<CheckBox, bool> cbOrder;
        /// <summary>
        /// Content viewer settings. OnInit creates this before SetCheckBoxDefaults runs, because
        /// both that method and checkViewUpdateControls read UseContentViewer.
        /// </summary>
        private ContentViewerSettings cvs;

        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label11;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label13;
        protected Label labelCatalogDescription;
        protected Label Label1;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label3;
        protected Label labelDocTypeDescription;
        protected Label Label15;
        protected Label labelUsername;
        protected HtmlTableRow trFirstName;
        protected Label Label16;
        protected Label labelFirstName;
        protected HtmlTableRow trLastName;
        protected Label Label18;
        protected Label labelLastName;
        protected HtmlTableRow trEmailAddress;
        protected Label Label20;
        protected Label labelEmail;
        protected Label Label17;
        protected Label labelUserHeader;
        /// <summary>
        /// The numbered cells take the visible permission checkboxes. They are found by the string
        /// "Td" plus a count starting at 1, so renaming or renumbering a cell breaks placement.
        /// </summary>
        protected HtmlTableCell Td1;
        protected HtmlTableCell Td2;
        protected HtmlTableCell Td3;
        protected HtmlTableCell Td4;
        protected HtmlTableCell Td5;
        protected HtmlTableCell Td6;
        protected HtmlTableCell Td7;
        protected HtmlTableCell Td8;
        protected HtmlTableCell Td9;
        protected HtmlTableCell Td10;
        protected HtmlTableCell Td11;
        protected HtmlTableCell Td12;
        protected HtmlTableCell Td13;
        protected HtmlTableCell Td14;
        protected HtmlTableCell Td15;
        protected HtmlTableCell Td16;
        protected Panel panelHoldingCell;
        protected CheckBox checkSearch;
        protected CheckBox checkAdd;
        protected CheckBox checkView;
        protected CheckBox checkDelete;
        protected CheckBox checkEdit;
        protected CheckBox checkMetaEdit;
        protected CheckBox checkDocDownload;
        protected CheckBox checkDocShare;
        protected CheckBox checkApprovalProcessAssign;
        protected CheckBox checkWorkQueueAssign;
        protected CheckBox checkApprovalProcessAdmin;
        protected CheckBox checkWorkQueueAdmin;
        protected CheckBox checkApprovalProcessReview;
        protected CheckBox checkRetentionOverrides;
        protected CheckBox checkAllowAnnotationWrite;
        protected CheckBox checkAllowAnnotationPrint;
        protected CheckBox checkDocViewInApprovalQueue;
        protected HtmlGenericControl divDocTypeAdmin;
        /// <summary>
        /// The doc-type admin box is not in cbOrder, so edition and viewer settings never hide or
        /// move it. It stays where the markup puts it.
        /// </summary>
        protected CheckBox checkDocTypeAdmin;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Order matters here. cvs must exist before SetCheckBoxDefaults reads it, and the record
        /// must load before the admin checks read its catalog and document type ids.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            cvs = new ContentViewerSettings();
            SetCheckBoxDefaults();
            base.OnInit(e);

            // A missing id, or an id with no matching record, sends the user back to the list.
            // Response.Redirect with one argument ends the request, so the lines below never run
            // with an empty record. An id that is not a Guid makes the Guid constructor throw
            // instead.
            if (Request.QueryString["id"] == null || !editDP.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
            }

            currentUser = myUtil.GetCurrentUser(this);
            // These catalog admin flags gate each box for users without doc-type or super admin
            // rights. They gate both which boxes are enabled and which values Apply copies.
            catalogAdminPermissions = new CatalogAdminPermission();
            catalogAdminPermissions.Load();
            DocTypeOrSuperAdmin = currentUser.CanUpdateDocTypePermissionsWithoutException(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
            currentUserIsAdminByDocTypeAdminOnly = currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only on the first request. On postback the boxes keep their posted and view-state
            // values, and reloading from editDP here would overwrite the user's changes.
            if (!IsPostBack)
            {
                DocType tmpDocType = new DocType();
                tmpDocType.LoadByPrimaryKey(editDP.DocTypeId.Value);

                User tmpUser = new User();
                tmpUser.LoadByPrimaryKey(editDP.UserId.Value);

                labelCatalogName.Text = tmpDocType.UpToCatalogByCatalogId.Name;

                // Each optional detail (descriptions, first and last name, email) hides its whole
                // table row when empty, rather than showing a blank label.
                if (!String.IsNullOrEmpty(tmpDocType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = tmpDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = tmpDocType.Name;

                if (!String.IsNullOrEmpty(tmpDocType.Description))
                {
                    labelDocTypeDescription.Text = tmpDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                labelUsername.Text = tmpUser.DomainUserName;

                if (!String.IsNullOrEmpty(tmpUser.FirstName))
                {
                    labelFirstName.Text = tmpUser.FirstName;
                }
                else
                {
                    trFirstName.Visible = false;
                }

                if (!String.IsNullOrEmpty(tmpUser.LastName))
                {
                    labelLastName.Text = tmpUser.LastName;
                }
                else
                {
                    trLastName.Visible = false;
                }

                if (!String.IsNullOrEmpty(tmpUser.Email))
                {
                    labelEmail.Text = tmpUser.Email;
                }
                else
                {
                    trEmailAddress.Visible = false;
                }

                labelUserHeader.Text = tmpUser.DomainUserName;
                // Runs after the labels are filled. It also applies the dependency rules to the
                // stored values.
                SetCheckBoxValues();
            }
        }

        /// <summary>
        /// Builds the visibility map. Every box starts visible; Standard and Workgroup hide all but
        /// the six basic document rights; Hosting, or a disabled viewer, also hides annotation
        /// write, annotation print and download.
        /// </summary>
        private void SetCheckBoxDefaults()
        {
            cbOrder = new Dictionary<CheckBox, bool>();

            //DocType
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

            // In Standard or Workgroup, only Search, Add, View, Delete, Edit and MetaEdit remain
            // visible. These fill Td1 to Td6.
            if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Standard || _edition == BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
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

            // Annotation and download rights need the content viewer. They are hidden in
            // Hosting and whenever the viewer is off.
            if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Hosting || !cvs.UseContentViewer)
            {
                cbOrder[checkAllowAnnotationWrite] = false;
                cbOrder[checkAllowAnnotationPrint] = false;
                cbOrder[checkDocDownload] = false;
            }

            // The count starts at 1 to match Td1 and rises only for visible boxes, so the filled
            // cells have no gaps. A hidden box does not use up a cell number.
            int count = 1;
            foreach (KeyValuePair<CheckBox, bool> pair in cbOrder)
            {
                if (pair.Value)
                {
                    pair.Key.Visible = true;
                    // Moves the checkbox into its numbered cell. If no control has that name,
                    // FindControl returns null and this line throws.
                    FindControl("Td" + count).Controls.Add(pair.Key);
                    count++;
                }
                else
                {
                    // A hidden box is never placed in a cell. Being invisible, it renders nothing
                    // and posts no value.
                    pair.Key.Visible = false;
                }
            }

        }

        /// <summary>
        /// Copies each stored flag onto its box, then applies the dependency rules and the catalog
        /// admin limits. Each flag is read with .Value, so a null column throws
        /// InvalidOperationException.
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

            // These run after the stored values are set, so they can disable and clear boxes whose
            // stored value was true. For example, in Enterprise with the viewer on, a record with
            // download false shows Edit cleared and disabled.
            checkViewUpdateControls();
            checkApprovalProcessAdminUpdateControls();

            // This block runs after the dependency handlers. For users without doc-type or super
            // admin rights, its Enabled values replace the ones set there. Checked values those
            // handlers cleared stay cleared.
            if (!DocTypeOrSuperAdmin)
            {
                //disable the checkboxes if neccessary.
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

        /// <summary>
        /// Both guards can return before anything is saved: the first keeps the doc-type admin
        /// right in place, the second keeps approval-process members. If both pass, only the
        /// permitted boxes are copied, two cross-field rules are applied, and the record is saved.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            User currentUser = myUtil.GetCurrentUser(this);

            // The first guard applies only when the record currently grants doc-type admin and the
            // box has been cleared. It then looks for a group of the current user whose permission
            // record on this document type grants doc-type admin.
            if (currentUserIsAdminByDocTypeAdminOnly)
            {
                if (editDP.AllowDocTypeAdmin.Value && !checkDocTypeAdmin.Checked)
                {
                    //This is the special case where we don't let them loose their DocType Admin privilege 
                    //unless they have it another way as well.

                    bool foundPermissibleGroup = false;
                    GroupCollection gc = new GroupCollection();
                    // If LoadCustom returns false, no group is examined. foundPermissibleGroup
                    // stays false and the change is refused.
                    if (gc.LoadCustom(currentUser.Id.Value))
                    {
                        foreach (Group g in gc)
                        {
                            DocTypePermission tmpDP = new DocTypePermission();
                            if (tmpDP.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, g.Id.Value, GuidType.Group))
                            {
                                if (tmpDP.AllowDocTypeAdmin.Value)
                                {
                                    foundPermissibleGroup = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!foundPermissibleGroup)
                    {
                        // The error joins two localized messages with an HTML line break. The page
                        // stays open, and the user can re-check the box and apply again.
                        labelError.Text = GetLocalResourceObject(
                                "SR_NoPermission").
                                    ToString() +
                            "<br />" +
                                GetLocalResourceObject(
                                    "SR_RemovingPermission").
                                    ToString();
                        panelError.Visible = true;
                        return;
                    }
                }
            }

            User tmpUser = new User();
            tmpUser.LoadByPrimaryKey(editDP.UserId.Value);
            
            // The second guard runs on every Apply, whatever boxes changed. It looks for any group
            // of the edited user that has a permission record on this document type; the record's
            // allow flags are not checked.
            if (tmpUser.ApprovalProcessMemberCollectionByUserId.Count > 0)
            {
                //One cannot be removed from an Approval Process unless they also
                //belong to a group that has permissions on this DocType.

                bool foundAPMemberGroup = false;
                GroupCollection gc = new GroupCollection();
                if (gc.LoadCustom(tmpUser.Id.Value))
                {
                    foreach (Group g in gc)
                    {
                        DocTypePermission tmpDP = new DocTypePermission();
                        if (tmpDP.LoadByDocTypeAndGuid(editDP.DocTypeId.Value,
                            g.Id.Value,
                            GuidType.Group))
                        {
                            foundAPMemberGroup = true;
                        }
                    }
                }

                // With no such group, the change is refused only if one of the user's approval
                // processes belongs to this document type. For example, a member of a process on
                // another document type passes.
                if (!foundAPMemberGroup)
                {
                    foreach (ApprovalProcessMember apm in tmpUser.ApprovalProcessMemberCollectionByUserId)
                    {
                        if (apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value ==
                            editDP.DocTypeId.Value)
                        {
                            labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString();
                            panelError.Visible = true;
                            // The main buttons are swapped for the Back button, so this screen can
                            // only leave without saving.
                            panelMainButtons.Visible = false;
                            panelBackButton.Visible = true;
                            return;
                        }
                    }
                }
            }

            // Each box is copied only when the user may change that permission. Otherwise the
            // record keeps its stored value, even if a different value was posted.
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocView.Value)
                editDP.AllowDocView = checkView.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocSearch.Value)
                editDP.AllowDocSearch = checkSearch.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEdit.Value)
                editDP.AllowDocEdit = checkEdit.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocAdd.Value)
                editDP.AllowDocAdd = checkAdd.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocMetaEdit.Value)
                editDP.AllowDocMetaEdit = checkMetaEdit.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDelete.Value)
                editDP.AllowDocDelete = checkDelete.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocViewInApprovalQueue.Value)
                editDP.AllowDocViewInApprovalQueue = checkDocViewInApprovalQueue.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAssign.Value)
                editDP.AllowApprovalProcessAssign = checkApprovalProcessAssign.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAssign.Value)
                editDP.AllowWorkQueueAssign = checkWorkQueueAssign.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocShare.Value)
                editDP.AllowDocShare = checkDocShare.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAdmin.Value)
                editDP.AllowApprovalProcessAdmin = checkApprovalProcessAdmin.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAdmin.Value)
                editDP.AllowWorkQueueAdmin = checkWorkQueueAdmin.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowRetentionOverride.Value)
                editDP.AllowRetentionOverride = checkRetentionOverrides.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocTypeAdmin.Value)
                editDP.AllowDocTypeAdmin = checkDocTypeAdmin.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationPrint.Value)
                editDP.AllowAnnotationPrint = checkAllowAnnotationPrint.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowAnnotationWrite.Value)
                editDP.AllowAnnotationWrite = checkAllowAnnotationWrite.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDownload.Value)
                editDP.AllowDocDownload = checkDocDownload.Checked;

            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessReview.Value)
                editDP.AllowApprovalProcessReview = checkApprovalProcessReview.Checked;

            // These rules act on the record after copying, in every edition. For example, with
            // view false and edit true, edit is saved as false; with approval admin true, review
            // is saved as false.
            if (!editDP.AllowDocView.Value)
                editDP.AllowDocEdit = false;

            if (editDP.AllowApprovalProcessAdmin.Value)
                editDP.AllowApprovalProcessReview = false;

            // Save runs only after both guards pass, and the redirect follows the save.
            // Response.Redirect with one argument ends the request.
            editDP.Save();

            RemoveSessionParms();
            Response.Redirect(
                "~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Leaves without saving. Changes made to the boxes are discarded.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// Used after the approval-process refusal hides the main buttons. Like Cancel, it never
        /// saves.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(
                "~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }

        /// <summary>
        /// The override has an empty body, so the calls before each redirect clear nothing here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Runs when the View box changes on a postback, so the dependent boxes are re-gated before
        /// the page renders again.
        /// </summary>
        protected void checkView_CheckedChanged(object sender, EventArgs e)
        {
            checkViewUpdateControls();
        }

        /// <summary>
        /// Enables and clears dependent boxes in a fixed chain: View gates queue view; View or
        /// queue view gates download; download, or View alone, gates Edit and Share; View or queue
        /// view gates the two annotation rights. In non-admin cases, each step also needs the
        /// matching catalog admin flag.
        /// </summary>
        private void checkViewUpdateControls()
        {
            // The dependency rules between checkboxes apply only in Enterprise and
            // Hosting. In other editions, each checkbox is independent on the page.
            if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise ||
                _edition == BusinessObjects.Licensing.ContentCentralEdition.Hosting)
            {

                // Queue-only viewing is offered only while View is unchecked. Checking View
                // disables queue view and clears it.
                checkDocViewInApprovalQueue.Enabled = !checkView.Checked &&
                                                      (catalogAdminPermissions.AllowDocViewInApprovalQueue.GetValueOrDefault() || DocTypeOrSuperAdmin);
                if (!checkDocViewInApprovalQueue.Enabled)
                {
                    checkDocViewInApprovalQueue.Checked = false;
                }

                // This must follow the queue-view step, because a queue view cleared just above
                // must disable download too. Download is gated by the catalog view flag, not the
                // download flag.
                checkDocDownload.Enabled = (checkDocViewInApprovalQueue.Checked || checkView.Checked)
                    && (catalogAdminPermissions.AllowDocView.GetValueOrDefault() || DocTypeOrSuperAdmin) ;
                if (!checkDocDownload.Enabled)
                {
                    checkDocDownload.Checked = false;
                }

                // With Enterprise and the content viewer, edit depends on download. Otherwise
                // edit follows view only.
                if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    //If Enterprise edition allow them to edit on checked out file, if they have view permissions.
                    checkEdit.Enabled = (checkDocDownload.Checked &&
                                         (catalogAdminPermissions.AllowDocEdit.GetValueOrDefault() ||
                                          DocTypeOrSuperAdmin));
                }
                else
                {
                    //If edition is not Enterprise then allow edit to check out file if they have view permissions
                    checkEdit.Enabled = checkView.Checked;
                }
                // Clearing a disabled box keeps its value from being posted as true when the user
                // cannot change it.
                if (!checkEdit.Enabled)
                {
                    checkEdit.Checked = false;
                }

                // Share is re-gated only in Enterprise with the viewer. In other cases it
                // keeps its earlier Enabled state and is cleared only if that was already false.
                if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise && cvs.UseContentViewer)
                {
                    checkDocShare.Enabled = (checkDocDownload.Checked &&
                                             (catalogAdminPermissions.AllowDocShare.GetValueOrDefault() ||
                                              DocTypeOrSuperAdmin));
                }
                if (!checkDocShare.Enabled)
                {
                    checkDocShare.Checked = false;
                }

                // Both annotation rights follow the same test. At least one view right must be
                // checked, and the user needs either the catalog annotation flag or doc-type or
                // super admin rights.
                checkAllowAnnotationPrint.Enabled = ((checkView.Checked || checkDocViewInApprovalQueue.Checked) &&
                                                     (catalogAdminPermissions.AllowAnnotationPrint.GetValueOrDefault() ||
                                                      DocTypeOrSuperAdmin));
                if (!checkAllowAnnotationPrint.Enabled)
                {
                    checkAllowAnnotationPrint.Checked = false;
                }

                checkAllowAnnotationWrite.Enabled = ((checkView.Checked || checkDocViewInApprovalQueue.Checked) &&
                                                     (catalogAdminPermissions.AllowAnnotationWrite.GetValueOrDefault() ||
                                                      DocTypeOrSuperAdmin));
                if (!checkAllowAnnotationWrite.Enabled)
                {
                    checkAllowAnnotationWrite.Checked = false;
                }
            }
        }

        /// <summary>
        /// Runs when the approval admin box changes on a postback.
        /// </summary>
        protected void checkApprovalProcessAdmin_CheckedChanged(object sender, EventArgs e)
        {
            checkApprovalProcessAdminUpdateControls();
        }

        /// <summary>
        /// In Enterprise and Hosting, checking approval admin disables and clears review. The same
        /// rule is enforced on the record in ibApply_Click, whatever the edition.
        /// </summary>
        private void checkApprovalProcessAdminUpdateControls()
        {
            if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise ||
                _edition == BusinessObjects.Licensing.ContentCentralEdition.Hosting)
            {
                checkApprovalProcessReview.Enabled = !checkApprovalProcessAdmin.Checked;
                if (!checkApprovalProcessReview.Enabled)
                {
                    checkApprovalProcessReview.Checked = false;
                }
            }
        }
    }
}
