/*
 * Edits the Creator permission record of one document type. OnInit loads that record, or starts a
 * new one when none exists, and works out whether the current user is a doc-type or super admin.
 * OnLoad hides checkboxes by edition and, on the first request only, fills the labels and
 * checkboxes from the record and runs checkViewUpdateControls. That method links the checkboxes to
 * one another and then disables the ones the catalog admin permissions withhold. ibApply_Click
 * copies back only the flags the user may change, applies the view/edit rules again, saves and
 * redirects; Cancel and Back redirect without saving.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeCreatorPermissions : DocTypeAdminForAnyCatalogBasePage
    {
        //=============================================================================
        private DocTypePermission editDP = new DocTypePermission();
        /// <summary>
        /// Set in OnInit from myUtil.GetCurrentUser and used there for both admin checks.
        /// </summary>
        private User currentUser;
        /// <summary>
        /// Loaded once in OnInit. For users who are not doc-type or super admins, each Allow flag
        /// decides whether the matching checkbox stays enabled and whether ibApply_Click writes
        /// that flag.
        /// </summary>
        private CatalogAdminPermission catalogAdminPermissions;
        /// <summary>
        /// True when CanUpdateDocTypePermissionsWithoutException passes for this catalog and doc
        /// type; when true, the catalog admin permissions are bypassed both in the UI and on save.
        /// </summary>
        private bool DocTypeOrSuperAdmin;
        private bool currentUserIsAdminByDocTypeAdminOnly;
        /// <summary>
        /// Its UseContentViewer flag decides whether the download and annotation checkboxes are
        /// shown and, in Professional, whether Download gates Edit and Share.
        /// </summary>
        private ContentViewerSettings cvs;
        //=============================================================================
        protected override void OnInit(EventArgs e)
        {
            cvs = new ContentViewerSettings();
            base.OnInit(e);

            // A false result means no Creator record exists for this doc type, so one is started
            // in memory, typed Creator and tied to _editDocTypeId; it is only written when
            // ibApply_Click calls Save.
            if (!editDP.LoadForCreatorByDocType(_editDocTypeId))
            {
                editDP.AddNew();
                editDP.TypeEnum = GuidType.Creator;
                editDP.DocTypeId = _editDocTypeId;
            }

            currentUser = myUtil.GetCurrentUser(this);

            catalogAdminPermissions = new Dravobex.ContentCentral.BusinessObjects.CatalogAdminPermission();
            catalogAdminPermissions.Load();

            // Both checks take the catalog reached through the record's doc type. DocTypeId.Value
            // is safe for a new record because it was assigned just above.
            DocTypeOrSuperAdmin = currentUser.CanUpdateDocTypePermissionsWithoutException(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
            currentUserIsAdminByDocTypeAdminOnly = currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
        }
        //=============================================================================
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Every edition other than Professional hides the three ee rows plus the
            // print-annotation and download checkboxes, and Workgroup also hides the eece row. In
            // Corporate, checkViewUpdateControls runs later and sets these two checkboxes' Visible
            // again from cvs.UseContentViewer.
            if (base._edition != ContentCentralEdition.Professional)
            {
                eePermissions01.Visible = false;
                eePermissions02.Visible = false;
                eePermissions03.Visible = false;
                checkAllowAnnotationPrint.Visible = false;
                checkDocDownload.Visible = false;
            }

            if (base._edition == ContentCentralEdition.Workgroup)
            {
                eecePermissions01.Visible = false;
            }

            //-----------------------------------------------------------------------------
            if (!IsPostBack)
            {
                // This runs on the first request only; on postbacks the checkboxes keep their
                // posted state, so the user's changes survive the checkView postback.
                DocType dt = new DocType();
                dt.LoadByPrimaryKey(base._editDocTypeId);

                labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
                // An empty catalog or doc type description hides its whole table row rather than
                // showing a blank label.
                if (!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
                }
                else
                    trCatalogDescription.Visible = false;
                labelDocType.Text = dt.Name;
                if (!string.IsNullOrEmpty(dt.Description))
                {
                    labelDocTypeDescription.Text = dt.Description;
                }
                else
                    trDocTypeDescription.Visible = false;

                // Each flag is read with .Value, so every flag must be non-null here, including on
                // a record just started with AddNew.
                checkView.Checked = editDP.AllowDocView.Value;
                checkSearch.Checked = editDP.AllowDocSearch.Value;
                checkEdit.Checked = editDP.AllowDocEdit.Value;
                checkBrowse.Checked = editDP.AllowDocBrowse.Value;
                checkMetaEdit.Checked = editDP.AllowDocMetaEdit.Value;
                checkDelete.Checked = editDP.AllowDocDelete.Value;
                checkDocViewInApprovalQueue.Checked = editDP.AllowDocViewInApprovalQueue.Value;
                checkDocEditInApprovalQueue.Checked = editDP.AllowDocEditInApprovalQueue.Value;
                checkFieldEditInApprovalQueue.Checked = editDP.AllowFieldEditInApprovalQueue.Value;
                checkApprovalProcessAssign.Checked = editDP.AllowApprovalProcessAssign.Value;
                checkWorkQueueAssign.Checked = editDP.AllowWorkQueueAssign.Value;
                checkDocShare.Checked = editDP.AllowDocShare.Value;
                checkRetentionOverrides.Checked = editDP.AllowRetentionOverride.Value;
                checkAllowAnnotationPrint.Checked = editDP.AllowAnnotationPrint.Value;
                checkAllowAnnotationWrite.Checked = editDP.AllowAnnotationWrite.Value;
                checkDocDownload.Checked = editDP.AllowDocDownload.Value;
                checkApprovalProcessReview.Checked = editDP.AllowApprovalProcessReview.Value;

                // The linking rules are applied to the loaded values so that the first render
                // shows the same enabled and checked states a checkView change would produce.
                checkViewUpdateControls();
            }
        }
        //=============================================================================
        private void DisableCheckBoxesBasedOnCatalogAdminPermissions()
        {
            // Doc-type and super admins skip this method entirely. For other users it only
            // disables, never enables, so a box already disabled by checkViewUpdateControls stays
            // disabled. Download and the annotation boxes have no catalog admin check here.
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
                if (!catalogAdminPermissions.AllowDocBrowse.Value)
                {
                    checkBrowse.Enabled = false;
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
                if (!catalogAdminPermissions.AllowRetentionOverride.Value)
                {
                    checkRetentionOverrides.Enabled = false;
                }
                if (!catalogAdminPermissions.AllowApprovalProcessReview.Value)
                {
                    checkApprovalProcessReview.Enabled = false;
                }
            }
        }
        //=============================================================================
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // A flag is copied only when the user may change it; otherwise the stored value is
            // kept. For example, a catalog admin without AllowDocDelete leaves
            // editDP.AllowDocDelete as loaded, whatever the checkbox posts.
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocView.Value)
                editDP.AllowDocView = checkView.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocSearch.Value)
                editDP.AllowDocSearch = checkSearch.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEdit.Value)
                editDP.AllowDocEdit = checkEdit.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocBrowse.Value)
                editDP.AllowDocBrowse = checkBrowse.Checked;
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
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowRetentionOverride.Value)
                editDP.AllowRetentionOverride = checkRetentionOverrides.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessReview.Value)
                editDP.AllowApprovalProcessReview = checkApprovalProcessReview.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEditInApprovalQueue.Value)
                editDP.AllowDocEditInApprovalQueue = checkDocEditInApprovalQueue.Checked;
            if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowFieldEditInApprovalQueue.Value)
                editDP.AllowFieldEditInApprovalQueue = checkFieldEditInApprovalQueue.Checked;

            // These rules repeat the UI links on the merged values, so they also hold for flags
            // the user could not change. Without View, Edit is cleared, and with neither View nor
            // View-in-approval-queue, both approval-queue edit flags are cleared.
            if (!editDP.AllowDocView.Value)
            {
                editDP.AllowDocEdit = false;
            }
            if (!(editDP.AllowDocView.Value ||
                    editDP.AllowDocViewInApprovalQueue.Value))
            {
                editDP.AllowDocEditInApprovalQueue = false;
                editDP.AllowFieldEditInApprovalQueue = false;
            }

            // The record must be saved before the redirect, because Response.Redirect ends the
            // request.
            editDP.Save();

            // RemoveSessionParms is empty in this class, so this path only saves and returns to
            // the doc type permissions list.
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }
        //=============================================================================
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // editDP is never saved on this path, so any checkbox changes are dropped.
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }
        //=============================================================================
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypePermissions.aspx");
        }
        //=============================================================================
        public override void RemoveSessionParms()
        {
        }
        //=============================================================================
        protected void checkView_CheckedChanged(object sender, System.EventArgs e)
        {
            // Runs on the checkView postback so that the dependent checkboxes are re-linked to the
            // new View state.
            checkViewUpdateControls();
        }
        //=============================================================================
        private void checkViewUpdateControls()
        {
            // The rules apply only in Professional and Corporate. In other editions nothing here
            // runs, including the catalog admin disabling at the end.
            if (_edition == ContentCentralEdition.Professional ||
                _edition == ContentCentralEdition.Corporate)
            {
                // View and View-in-approval-queue exclude each other: ticking View disables and
                // clears the approval-queue view box.
                checkDocViewInApprovalQueue.Enabled = !checkView.Checked;
                if (checkView.Checked)
                {
                    checkDocViewInApprovalQueue.Checked = false;
                }

                bool enable;
                bool uncheck;

                //docview or approval queue can modofy/delete. need for each edition
                enable = (checkDocViewInApprovalQueue.Checked || checkView.Checked);

                checkDocDownload.Visible = cvs.UseContentViewer;
                checkDocDownload.Enabled = enable;
                if (!enable)
                {
                    checkDocDownload.Checked = false;
                }

                // In Professional with the content viewer, Edit depends on Download; otherwise it
                // depends on View. For example, with View ticked and Download unticked in
                // Professional with the viewer, Edit is disabled and cleared.
                if (_edition == ContentCentralEdition.Professional && cvs.UseContentViewer)
                {
                    checkEdit.Enabled = checkDocDownload.Checked;
                    uncheck = !checkDocDownload.Checked;
                }
                else
                {
                    checkEdit.Enabled = checkView.Checked;
                    uncheck = !checkView.Checked;
                }
                if (uncheck)
                {
                    checkEdit.Checked = false;
                }

                // Approval-queue document edit is offered only when a view right exists and full
                // Edit is not ticked; ticking Edit clears it. Field edit follows the same rule
                // against MetaEdit.
                checkDocEditInApprovalQueue.Enabled = (enable && !checkEdit.Checked);
                if (!enable || checkEdit.Checked)
                {
                    checkDocEditInApprovalQueue.Checked = false;
                }
                checkFieldEditInApprovalQueue.Enabled = (enable && !checkMetaEdit.Checked);
                if (!enable || checkMetaEdit.Checked)
                {
                    checkFieldEditInApprovalQueue.Checked = false;
                }

                // uncheck is reset so that Share changes only in Professional with the content
                // viewer; otherwise its checked and enabled state stay as they are.
                uncheck = false;
                if (_edition == ContentCentralEdition.Professional && cvs.UseContentViewer)
                {
                    checkDocShare.Enabled = checkDocDownload.Checked;
                    uncheck = !checkDocDownload.Checked;
                }
                if (uncheck)
                {
                    checkDocShare.Checked = false;
                }

                // The annotation boxes are shown only with the content viewer and follow the same
                // enable rule as Download.
                checkAllowAnnotationPrint.Visible = cvs.UseContentViewer;
                checkAllowAnnotationPrint.Enabled = enable;
                if (!enable)
                {
                    checkAllowAnnotationPrint.Checked = false;
                }

                checkAllowAnnotationWrite.Visible = cvs.UseContentViewer;
                checkAllowAnnotationWrite.Enabled = enable;
                if (!enable)
                {
                    checkAllowAnnotationWrite.Checked = false;
                }

                // The catalog admin restrictions come last so they override the enabling done
                // above; run earlier, these lines could re-enable a withheld box.
                DisableCheckBoxesBasedOnCatalogAdminPermissions();
            }
        }
        //=============================================================================
    }
}
