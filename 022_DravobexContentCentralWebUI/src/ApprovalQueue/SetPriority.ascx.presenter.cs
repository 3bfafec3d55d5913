/*
 * Presenter for the set-priority action box. On a normal load, InitCurrentItem finds the current
 * action item and checks that it is still the current step of its process. It then shows the item
 * name and either skips the item (no permission, or checked out by someone else) or fills the
 * priority list and preselects the stored priority. On the Ajax submit, Ajax_GetContent ends the
 * cycle at once if the view reports a skipped item. Otherwise SetPriorityOnItem repeats the
 * permission and checkout checks, throwing instead of skipping, and then calls
 * ApprovalProcessStep.AssignPriority. Both paths build the same reload script for the action box.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class SetPriorityPresenter : LocalUserControlMaterialDesignPresenter
    {
        // private methods
        #region Members

        private SetPriorityView_I _localView { get; set; }

        #endregion

        // public methods
        #region Constructors

        public SetPriorityPresenter(SetPriorityView_I view, NameValueCollection formData = null, bool isAjax = false) :
            base(view, formData, isAjax)
        {
            // strongly type reference to view
            _localView = view as SetPriorityView_I;

            // First-render setup runs only on normal loads; the Ajax instance is built around a
            // fresh view and only has to process the submission.
            if (!isAjax)
            {
                // set items remain text
                _localView.ItemsRemainText = GetItemsRemainText();

                // May throw or skip the item; when it skips, the list and the selected priority
                // are never set.
                InitCurrentItem();
            }
        }

        #endregion

        #region Private Methods

        private void InitCurrentItem()
        {
            // With no current action item id there is nothing to load, so this is treated as an
            // error and not as a skip.
            Guid? apsId = GetCurrentActionItemId();
            if (apsId == null)
            {
                throw new Exception(Resources.exception_CannotLoadApprovalProcessItem);
            }

            // get item, if there is one
            ApprovalProcessStep apStep = new ApprovalProcessStep();
            if (!apStep.LoadByPrimaryKey(apsId.Value))
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, apStep.Id));
            }

            // get the ap process the item is in
            ApprovalProcessStep currentStep = new ApprovalProcessStep();
            // Loads whichever step is currently active for the same process and document, so the
            // comparison below can detect an item that is no longer current.
            currentStep.LoadCurrentStepInProcess(apStep.ApprovalProcessId.Value, apStep.DocumentId.Value);

            // make sure the current step is the step we have (shoudl always be the case)
            if (currentStep.Id.Value != apStep.Id.Value)
            {
                // The loaded step is not the active one, so an exception is thrown instead of
                // editing it.
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, apStep.Id));
            }

            // get doc type permissions
            Document upToDoc = apStep.UpToDocumentByDocumentId;
            upToDoc.CurrentVersionMajor.LoadCurrentMajor(upToDoc.Id.Value);
            // The current major version is loaded first so that the name can be built from its
            // file.
            _localView.ItemName = ApprovalQueueHelper.GetApprovalQueueItemName(apStep, upToDoc.CurrentVersionMajor.DocumentVersionFile);

            // Unified permissions for this doc type, user and document; SetPriorityOnItem makes
            // the same call so both paths judge the same rights.
            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(upToDoc.DocTypeId.Value, _currentUser.Id.Value,
                upToDoc.Id.Value, null, null, null);

            ApprovalProcessSettings settings = new ApprovalProcessSettings();

            // do we have permissions to do this (Administrator groups are pre-loaded in sp)
            if (_localView.ContentLocation == GridColumn.TypeOfGrid.AdminApprovalQueue && (
                    _localView.ContentLocation == GridColumn.TypeOfGrid.AdminApprovalQueue && !dtp.AllowDocTypeAdmin.Value &&
                    !dtp.AllowApprovalProcessAdmin.Value && !_currentUser.IsAdministrator())
                || !dtp.AllowApprovalProcessAssign.Value)
            {
                // Reached when either of two cases holds. The first is the admin queue when the
                // user has none of doc type admin, approval process admin or administrator. The
                // second is any location when assign permission is missing. For example, an
                // administrator without AllowApprovalProcessAssign is still skipped. The return
                // keeps the priority list unloaded.
                Action.Base.Common.SkipCurrentItem(_localView, apsId.Value, Resources.ap_NoPermissionError);
                return;
            }

            // check if is checked out
            Document document = upToDoc;
            DocumentCheckedOutCollection checkedOut = document.DocumentCheckedOutCollectionByDocumentId;
            // A checkout matters only when settings allow checkouts and hide checked-out items;
            // only the first checkout record's user is compared.
            if (checkedOut.Count > 0 && settings.AllowCheckOut && settings.HideWhenCheckedOut)
            {
                if (checkedOut[0].UserId != _currentUser.Id.Value)
                {
                    // The current user's own checkout does not block; a checkout by someone else
                    // skips the item.
                    Action.Base.Common.SkipCurrentItem(_localView, apsId.Value, Resources.ap_CheckedOutError);
                    return;
                }
            }

            // load priority combo
            _localView.PriorityList = new OnDemandComboBox2dDataTableDataSource(Common.GetPriorityListDataTable());

            // set priority
            _localView.Priority = apStep.Priority.Value;
        }

        private void SetPriorityOnItem()
        {
            Guid? apsId = GetCurrentActionItemId();
            if (apsId == null)
            {
                throw new Exception(Resources.exception_CannotLoadApprovalProcessItem);
            }

            // The required-priority check runs before any database load, so an empty or
            // non-numeric selection fails early.
            if (!_localView.Priority.HasValue)
            {
                throw new Exception(Resources.ap_PriorityRequiredError);
            }

            // get item, if there is one
            ApprovalProcessStep apStep = new ApprovalProcessStep();
            if (!apStep.LoadByPrimaryKey(apsId.Value))
            {
                // This error reports the requested id, since the load failed.
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessFormat, apsId));
            }

            // get doc type permissions
            Document upToDoc = apStep.UpToDocumentByDocumentId;
            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(upToDoc.DocTypeId.Value, _currentUser.Id.Value,
                upToDoc.Id.Value, null, null, null);

            ApprovalProcessSettings settings = new ApprovalProcessSettings();

            // do we have permissions to do this (Administrator groups are pre-loaded in sp)
            if (_localView.ContentLocation == GridColumn.TypeOfGrid.AdminApprovalQueue && (
                    _localView.ContentLocation == GridColumn.TypeOfGrid.AdminApprovalQueue && !dtp.AllowDocTypeAdmin.Value &&
                    !dtp.AllowApprovalProcessAdmin.Value && !_currentUser.IsAdministrator())
                || !dtp.AllowApprovalProcessAssign.Value)
            {
                // Same permission rule as InitCurrentItem, but here it throws, and the exception
                // leaves Ajax_GetContent because nothing there catches it.
                throw new Exception(Resources.ap_NoPermissionError);
            }

            // check if is checked out
            DocumentCheckedOutCollection checkedOut = upToDoc.DocumentCheckedOutCollectionByDocumentId;
            if (checkedOut.Count > 0 && settings.AllowCheckOut && settings.HideWhenCheckedOut)
            {
                if (checkedOut[0].UserId != _currentUser.Id.Value)
                {
                    // Another user's checkout blocks the assignment, just as it skipped the item
                    // on first render.
                    throw new Exception(Resources.ap_CheckedOutError);
                }
            }

            // assign the priority
            ApprovalProcessStep.AssignPriority(_currentUser, apStep, _localView.Priority.Value, false);
        }
        #endregion

        #region Ajax

        /// <summary>
        /// The reload script is built before the skip check because both end-of-cycle calls below
        /// need it.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // reload the actionbox if necessary
            string reloadScript = GetActionBoxReloadScript("~/ApprovalQueue/SetPriority.ascx");

            // skip if we should
            if (_localView.SkippedActionItemId.HasValue)
            {
                // The item was skipped, so no assignment is made and the second argument is false.
                return GetContentForContentItemEndCycle(reloadScript, false, false, true, false);
            }

            // make the actual assignment
            SetPriorityOnItem();

            // Reached only if SetPriorityOnItem did not throw; the second argument is true here,
            // unlike the skip path.
            return GetContentForContentItemEndCycle(reloadScript, true, false, true, false);
        }
        #endregion
    }
}
