/*
 * Presenter for the action box that changes the expiration of work queue items. On first load it
 * shows how many items remain and offers the set-all option only when more than one card is
 * selected. It then loads the current item: it resolves the work queue entry, its document and the
 * current version file, checks admin rights, and either skips the item or fills in the doc type,
 * assignee, name and expiration fields. The Ajax call saves either the current item alone or every
 * selected item, rechecking permission for each item before calling UpdateExpiration.
 */
using System;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Common = Dravobex.ContentCentral.WebUI.Action.Base.Common;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    public class SetExpirationPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Form key of the set-all flag; only the exact value "1" selects the bulk path in
        /// Ajax_GetContent.
        /// </summary>
        private readonly string key_SetAllRemaining = "__wq_setAllRemaining";
        
        #region Constructor
        public SetExpirationPresenter(SetExpirationView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;
            
            // An Ajax presenter skips all of this, so InitCurrentItem's permission check never
            // runs for a save; SetItemExpiration repeats the check instead.
            if (!isAjax)
            {
                _localView.ItemsRemainText = GetItemsRemainText();
        
                // Also update the SetAllRemaining checkbox, as we need it before InitCurrentItem().
                var selectedCardIds = GetSelectedCardIds();
                // Two or more selected cards enable set-all; one card or none disables it.
                _localView.AllowSetAll = selectedCardIds.Count() > 1;

                InitCurrentItem();
            }
        }
        #endregion

        private void InitCurrentItem()
        {
            WorkQueueDocument wqd = GetWorkQueueDocumentByActionItem(GetCurrentActionItemId());

            Document doc = new Document();
            // LoadByPrimaryKey reports failure by returning false, which is turned into an
            // exception naming the document id.
            if(!doc.LoadByPrimaryKey(wqd.DocumentId.Value)) {
                throw new Exception(string.Format(Properties.Resources.exception_CannotLoadDocumentFormat, wqd.DocumentId.Value));
            }

            // The id returned for the current major version is used as the primary key of the
            // DocumentVersionFile loaded next; .Value throws InvalidOperationException if no id
            // comes back.
            Guid currentVersionFileId =
                DocumentVersion.GetVersionMajorIdByVersionId(doc.CurrentVersionMajor.Id.Value).Value;
            DocumentVersionFile currentVersionFile = new DocumentVersionFile();
            currentVersionFile.LoadByPrimaryKey(currentVersionFileId);

            var docTypeId = currentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.DocTypeId.Value;
            var userId = _currentUser.Id.Value;
            var documentId = (Guid?)doc.Id.Value;
            Guid? parentFolderId = null;
            // Permissions are resolved for this doc type, user and document, with no parent
            // folder.
            var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, documentId, null, null,
                parentFolderId);

            var contentLocationIsWorkqueue =
                _localView.ContentLocation == GridColumn.TypeOfGrid.AdminWorkQueue;
            // Any one of the three grants is enough; IsAdministrator is checked first and
            // short-circuits the permission flags.
            var hasViewPermissionForWorkqueue = _currentUser.IsAdministrator() ||
                                                unifiedPermissions.AllowDocTypeAdmin.Value ||
                                                unifiedPermissions.AllowWorkQueueAdmin.Value;
            // Both conditions are required: a user with admin rights outside the AdminWorkQueue
            // grid is skipped, and so is a user in that grid without those rights.
            if (!(contentLocationIsWorkqueue && hasViewPermissionForWorkqueue))
            {
                // if the user does not have permission for the work queue, do not allow them to update
                // element expiration, even if they have active permission to view the document
                Common.SkipCurrentItem(_localView, wqd.Id.Value, Properties.Resources.wq_NoPermissionError);
                // Returning here leaves the doc type, assignee, name and expiration fields
                // unfilled for this item.
                return;
            }

            SetupDocTypeAndAssigneeName(wqd);

            AddExpnAssignItem(doc.CurrentVersionMajor.DocumentVersionFile.BaseName, wqd.ExpirationMultiplier,
                wqd.ExpirationIntervalAsEnum);
        }
        
        private WorkQueueDocument GetWorkQueueDocumentByActionItem(Guid? actionItemId)
        {
            // A missing action item id fails before anything is loaded.
            if(!actionItemId.HasValue)
            {
                throw new Exception(Properties.Resources.exception_CannotLoadWorkQueueDocument);
            }

            WorkQueueDocument wq = new WorkQueueDocument();
            if(!wq.LoadByPrimaryKey(actionItemId.Value))
            {
                throw new Exception(string.Format(Properties.Resources.exception_CannotLoadWorkQueueDocumentFormat, wq.Id.Value));       
            }
            return wq;
        }

        /// <summary>
        /// Shows the document's base name along with the stored multiplier and interval;
        /// ExpirationHelper receives the view through its IExpirationView interface.
        /// </summary>
        private void AddExpnAssignItem(string docName, int? expnMultiplier, WorkQueueIntervalType? expnInterval)
        {
            _localView.ItemName = docName;
            ExpirationHelper.AddExpirationBlock(_localView as IExpirationView, expnMultiplier, expnInterval);
        }

        private void SetupDocTypeAndAssigneeName(WorkQueueDocument wqd)
        {
            string assigneeName = "";
            // Only the User and Group types have a name lookup. Any other type leaves assigneeName
            // empty, while the label still shows the type's localized description.
            switch(wqd.TypeEnum)
            {
                case WorkQueueDocument.MemberType.User:
                    assigneeName = wqd.UpToUserByUserId.DomainUserName;
                    break;
                case WorkQueueDocument.MemberType.Group:
                    assigneeName = wqd.UpToGroupByGroupId.Name;
                    break;
            }

            _localView.DocType = wqd.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name;
            _localView.AssigneeLabel = wqd.TypeEnum.GetLocalizedDescription();
            _localView.AssigneeName = assigneeName;
        }

        /// <summary>
        /// Applies the same rule as InitCurrentItem, but takes the doc type and document from the
        /// work queue entry itself, so it can run for each card in the bulk loop.
        /// </summary>
        private bool HasWorkQueueAdminPermission(WorkQueueDocument wqd)
        {
            var docTypeId = wqd.UpToDocumentByDocumentId.DocTypeId.Value;
            var userId = _currentUser.Id.Value;
            var documentId = (Guid?)wqd.DocumentId.Value;
            Guid? parentFolderId = null;
            var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, documentId, null, null,
                parentFolderId);

            return _currentUser.IsAdministrator() ||
                   unifiedPermissions.AllowDocTypeAdmin.Value ||
                   unifiedPermissions.AllowWorkQueueAdmin.Value;
        }

        private void SetItemExpiration(WorkQueueDocument wqd)
        {
            // For any grid other than AdminWorkQueue the method returns without saving or
            // throwing, and the bulk loop still counts such an item as handled.
            if(_localView.ContentLocation == GridColumn.TypeOfGrid.AdminWorkQueue)
            {
                if (!HasWorkQueueAdminPermission(wqd))
                {
                    throw new Exception(Properties.Resources.wq_NoPermissionError);
                }

                // Both values start null, and ExpirationHelper fills them from the view's
                // expiration inputs before the update.
                int? expMultiplier = null;
                WorkQueueIntervalType? expInterval = null;
                ExpirationHelper.GetExpiration(_localView as IExpirationView, ref expInterval, ref expMultiplier);
                wqd.UpdateExpiration(expInterval, expMultiplier, _currentUser, false /* don't submit compliance rules for this workflow */ );
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            string actionBoxReloadScript = GetActionBoxReloadScript("~/WorkQueue/SetExpiration.ascx");

            // A skipped item ends the cycle without a save.
            if(_localView.SkippedActionItemId != null)
            {                
                return GetContentForContentItemEndCycle(actionBoxReloadScript, false, false, true, false);
            }

            if(_formData[key_SetAllRemaining] != null && _formData[key_SetAllRemaining] == "1")
            {
                // Loop through the remaining content card collection. So far, each has succeeded, but since we
                // can't set the expirations on all until now, we may encounter problems with completing this loop.
                var selectedCardIds = GetSelectedCardIds();
                var itemsNotHandled = 0;
                var itemsHandled = 0;
                foreach(string cardId in selectedCardIds)
                {
                    // Only SetItemExpiration sits inside the try, so an exception while loading a
                    // card's work queue document leaves both the loop and the method.
                    Guid aid = GetActionItemGuidFromCardId(cardId);
                    WorkQueueDocument wqd = GetWorkQueueDocumentByActionItem(aid);
                    try
                    {
                        SetItemExpiration(wqd);
                        itemsHandled++;
                    }
                    catch
                    {
                        // Failures are counted rather than rethrown, so one bad item does not stop
                        // the rest; five cards with one failure give itemsHandled 4 and
                        // itemsNotHandled 1.
                        itemsNotHandled++;
                    }
                }

                // Clean up and redirect to the collection now empty.
                string itemsHandledMessage = string.Format(Properties.Resources.action_setExpiration_ItemsHandledMessageFormat, itemsHandled);
                // With no failures the second part is empty, so the message is just the handled
                // text followed by a space.
                string itemsNotHandledMessage = itemsNotHandled > 0 ? string.Format(Properties.Resources.action_setExpiration_ItemsNotHandledMessageFormat, itemsNotHandled) : string.Empty;

                string message = itemsHandledMessage + " " + itemsNotHandledMessage;
                // Closing the results box runs this function, which reloads the current page.
                var reloadPage = "function() { " + Core.Ajax_GetReloadCurrentPageFunctionString() + " }";

                // The action box is hidden first, and then the results box is shown.
                string ret = HtmlHelper.GetScriptElementAsString("actionbox_hide();" +
                    Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Properties.Resources.approve_SetExpirationResults, message, "", Properties.Resources.button_CLOSE, reloadPage));
                return ret;
            }
            else
            {
                // Commit the intended change for just this item and then reload.
                WorkQueueDocument wqd = GetWorkQueueDocumentByActionItem(GetCurrentActionItemId());

                // A permission failure here throws out of Ajax_GetContent, unlike on the bulk
                // path, where it is only counted.
                SetItemExpiration(wqd);
                return GetContentForContentItemEndCycle(actionBoxReloadScript, true, false, true, false);
            }
        } 

        private SetExpirationView_I _localView { get; set; }
    }
}
