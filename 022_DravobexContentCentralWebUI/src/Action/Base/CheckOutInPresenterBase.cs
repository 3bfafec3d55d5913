/*
 * Base presenter for check-out/check-in actions. On initial load it shows the remaining-items text
 * and the current document's name, then sorts the document by checkout state and the user's
 * permissions. It hands the document to one of three abstract hooks that derived presenters
 * implement, or skips it when the user may do nothing. Ajax requests skip all of this.
 * GetDocInfoForCurrentActionItem gives derived classes the document ids for later requests.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Anthem;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.NetExt;
using EntitySpaces.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Action.Base
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public abstract class CheckOutInPresenterBase<TView>
        : LocalUserControlMaterialDesignPresenter
        where TView : CheckOutInView_I
    {
        #region Constructor
        public CheckOutInPresenterBase(TView view, NameValueCollection formData = null,
                bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            //  this should be called on initial load only
            if (!isAjax)
            {
                // The remaining-items text is set before InitCurrentItem, which may skip the
                // current item.
                _localView.ItemsRemainText = GetItemsRemainText();
    
                InitCurrentItem();
            }
        }
        #endregion

        #region Properties
        protected TView _localView { get; set; }
        #endregion

        #region ICC : Implementation Required
        /// <summary>
        /// Each hook is called with the current action item id once InitCurrentItem has chosen its
        /// case.
        /// </summary>
        protected abstract void InitCurrentItemAction_NotCheckedOut(Guid actionItemId,
            bool isOnApprovalProcessAndCheckoutNotAllowed);
        protected abstract void InitCurrentItemAction_CheckedOutToCurrentUser(Guid actionItemId);
        protected abstract void InitCurrentItemAction_CheckedOutToAnotherUser(Guid actionItemId,
                Guid checkedOutToUserId, bool currentUserCanUndoCheckOut);
        #endregion

        #region Private Methods
        private void InitCurrentItem()
        {
            var currentActionItemId = GetCurrentActionItemId();
            if (currentActionItemId == null)
            {
                throw new Exception(Resources.exception_CannotLoadDocument);
            }
            var currentDocument = GetDocumentFromIdByContentLocation(currentActionItemId);

            Guid docId = currentDocument.Id.Value;
            Guid docVersionMajorId = Document.GetDocCurrentVersionMajorId(docId).Value;
            DocIdDocInfo docIdInfo = new DocIdDocInfo(currentDocument.DocTypeId.Value, docId,
                docVersionMajorId);

            string docPath = DocumentVersion.GetDocPathByDocVersionId(docVersionMajorId);
            string fileName = System.IO.Path.GetFileName(docPath);

            DocumentVersionFile dvf = new DocumentVersionFile();
            // When a version file record exists, its BaseName replaces the file name taken from
            // the stored path as the displayed name.
            if (dvf.LoadByPrimaryKey(docVersionMajorId))
            {
                fileName = dvf.BaseName;
            }

            _localView.ItemName = fileName;

            DocTypePermission docTypePermission = DocTypePermission
                .GetUnifiedPermissions(docIdInfo.DocTypeId, _currentUser.Id.Value,
                    docIdInfo.DocId);
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            bool docIsCheckedOut = docCheckedOut.LoadCustom(docId);

            bool permissionsAllowed = docTypePermission.AllowDocEdit.Value
                || (_localView.ContentLocation == TypeOfGrid.ApprovalQueue
                    && docTypePermission.AllowDocEditInApprovalQueue.Value);
            // The branches are tried in order. If the document is not checked out and the user may
            // edit, it goes to NotCheckedOut. If it is checked out to this user and they may edit,
            // it goes to CheckedOutToCurrentUser. Any other checkout the user may edit or
            // administer goes to CheckedOutToAnotherUser. Everything else, including an
            // unchecked-out document without edit rights, is skipped.
            if (!docIsCheckedOut && permissionsAllowed)
            {
                //  check if document is on approval process
                ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
                // Checkout is blocked only when the approval settings disallow it and the document
                // has at least one approval process step.
                bool docIsOnApprovalProcessAndCheckoutNotAllowed = !approvalProcessSettings.AllowCheckOut
                    && (ApprovalProcessStepCollection.GetCountByDocument(docId) > 0);
                
                InitCurrentItemAction_NotCheckedOut(
                    currentActionItemId.Value, docIsOnApprovalProcessAndCheckoutNotAllowed);
            }
            else if (docIsCheckedOut
                && (docCheckedOut.UserId == _currentUser.Id)
                && permissionsAllowed)
            {
                InitCurrentItemAction_CheckedOutToCurrentUser(currentActionItemId.Value);
            }
            else if (docIsCheckedOut
                && (_currentUser.IsAdministrator() || docTypePermission.AllowDocTypeAdmin.Value
                    || permissionsAllowed))
            {
                // Undo is allowed only for system or doc-type administrators. A user with edit
                // rights alone reaches this branch with false.
                InitCurrentItemAction_CheckedOutToAnotherUser(
                    currentActionItemId.Value, (Guid)docCheckedOut.UserId,
                    _currentUser.IsAdministrator() || docTypePermission.AllowDocTypeAdmin.Value);
            }
            else
            {
                //  no permissions to anything
                Common.SkipCurrentItem((ISkippableActionView)_localView, currentActionItemId.Value,
                    Resources.action_checkoutin_NoPermissionError);
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// This repeats the item lookup from InitCurrentItem and throws the same exception when
        /// there is no current action item.
        /// </summary>
        protected DocIdDocInfo GetDocInfoForCurrentActionItem()
        {
            Guid? currentActionItemId = GetCurrentActionItemId();
            if (currentActionItemId == null)
            {
                throw new Exception(Resources.exception_CannotLoadDocument);
            }
            Document currentDocument = GetDocumentFromIdByContentLocation(currentActionItemId);

            Guid docId = currentDocument.Id.Value;
            Guid docVersionMajorId = Document.GetDocCurrentVersionMajorId(docId).Value;
            DocIdDocInfo docInfo = new DocIdDocInfo(currentDocument.DocTypeId.Value, docId,
                docVersionMajorId);
            return docInfo;
        }

        #endregion
    }
}
