/*
 * Deletes selected content items through DeletedContent.AddAndDeleteOriginal. The constructor
 * override counts how many resolved items the user may not delete. Ajax_GetContent checks and
 * processes each item in turn, collecting failures instead of stopping, and returns a script that
 * reports the counts. When a __navKey is posted, _formData is replaced with a copy, and missing
 * item ids are filled in from the session navigation map or the grid. After a successful single
 * delete, the item is removed from that map and the close button moves on to a neighbouring item.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Summary description for DeletePresenter.
    /// </summary>
    public class DeletePresenter : DeletePresenterBase
    {
        #region Constructor

        public DeletePresenter(DeleteView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            // The note is set only on the page-load path; Ajax presenters leave the view's
            // messages alone.
            if (!isAjax)
            {
                // Set note.
                view.SecondaryMessage = Resources.action_delete_deleteNote;
            }
        }

        /// <summary>
        /// Sets totalItemsDisallowed to the number of entries in docInfoList that fail
        /// CanDeleteDocument. Only the pass or fail result is used; the message it returns is
        /// dropped.
        /// </summary>
        protected override void Constructor_HandleContentItems(Guid[] contentItemIds, out int totalItemsDisallowed)
        {
            List<DocInfo> docInfoList = new List<DocInfo>();

            string navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");
            // With a navigation key, _formData is replaced by a copy, so
            // EnsureContentItemInFormData can add entries to it. The copy lives only in this
            // presenter.
            if (!string.IsNullOrEmpty(navKey))
            {
                _formData = new NameValueCollection(_formData);
            }

            foreach (Guid contentItemId in contentItemIds)
            {
                EnsureContentItemInFormData(contentItemId, navKey);

                // Load the doc info.
                ContentItemHelper.AddContentItemToDocInfoList(contentItemId, ref docInfoList, _localView.ContentLocation.Value, _formData);
            }

            string message = string.Empty;
            totalItemsDisallowed = 0;
            foreach (DocInfo docInfo in docInfoList)
            {
                if (!CanDeleteDocument(docInfoList.Count > 0, docInfo, out message))
                {
                    totalItemsDisallowed++;
                }
            }
        }
        #endregion Constructor

        #region Process Documents

        /// <summary>
        /// Deletes one item and records the outcome in the caller's shared state. On success the id
        /// is added to the list. Any exception, including the one raised for a false result, is
        /// appended to errorReport as the item id in D format, a colon, the message and a line
        /// break, and itemsNotRemoved is incremented. One failure therefore does not stop the rest
        /// of the batch.
        /// </summary>
        private void ProcessItem(ref string errorReport, ref int itemsNotRemoved, List<Guid> successfullyHandledContentItemAndCardIds, Guid contentItemId, DocInfo docInfo)
        {
            string itemIdentifier = string.Empty;

            try
            {
                string userHostAddress = HttpContext.Current.Request.UserHostAddress;
                bool success = false;
                // A DocInfo of any other subtype leaves success false and is reported as a
                // failure.
                if (docInfo is DocIdDocInfo)
                {
                    Guid docId = (docInfo as DocIdDocInfo).DocId;
                    success = DeletedContent.AddAndDeleteOriginal(docId, DeletedContent.DocumentType.Document, _currentUser.Id.Value, userHostAddress, ContentCentralEdition.Enterprise);
                }
                else if (docInfo is PostScanDocInfo)
                {
                    success = DeletedContent.AddAndDeleteOriginal((docInfo as PostScanDocInfo).PostScanId, DeletedContent.DocumentType.PostScan, _currentUser.Id.Value, userHostAddress, ContentCentralEdition.Enterprise);
                }

                if (!success)
                {
                    throw new Exception(Resources.action_delete_SendToDeletedContentFailed);
                }

                successfullyHandledContentItemAndCardIds.Add(contentItemId);
            }
            catch (Exception ex)
            {
                errorReport += ((!string.IsNullOrEmpty(itemIdentifier)) ? itemIdentifier : contentItemId.ToString()) + ": " + ex.Message + "<br />";
                itemsNotRemoved++;
            }
        }

        /// <summary>
        /// Returns false with a user-facing message in error, choosing the "at least one" wording
        /// when isMulti is true. The checks run in order. First, delete permission for the document
        /// type and item must be granted. Then, for regular documents only, if a check-out record
        /// exists, deletion is refused when the document has approval process steps or is checked
        /// out by another user. Post-scanned items pass once permission is granted.
        /// </summary>
        private bool CanDeleteDocument(bool isMulti, DocInfo docInfo, out string error)
        {
            error = "";

            DocTypePermission perms = new DocTypePermission();

            if (docInfo is DocIdDocInfo)
            {
                perms = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, _currentUser.Id.Value, (docInfo as DocIdDocInfo).DocId, null);   // Document
            }
            else if (docInfo is PostScanDocInfo)
            {
                perms = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, _currentUser.Id.Value, null, (docInfo as PostScanDocInfo).PostScanId);    // Post Scanned Document
            }

            if (!perms.AllowDocDelete.Value)
            {
                error = (isMulti ? Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_NoPermissionOnAtLeastOne : Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_NoPermission);
                return false;
            }

            if (docInfo is DocIdDocInfo)
            {
                DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
                Guid docId = (docInfo as DocIdDocInfo).DocId;
                // LoadCustom returning true means a check-out record exists. With no record, the
                // document passes this stage.
                if (docCheckedOut.LoadCustom(docId))
                {
                    // this document is either checked out or on a workflow
                    if (docCheckedOut.UpToDocumentByDocumentId.ApprovalProcessStepCollectionByDocumentId.Count > 0)
                    {
                        error = (isMulti ? Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_OnAPAtLeastOne : Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_OnAP);
                        return false;
                    }
                    // A document checked out by the current user may still be deleted.
                    if (docCheckedOut.UserId != _currentUser.Id.Value)
                    {
                        error = (isMulti ? Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_DocCheckedOutAnotherUserAtLeastOne : Dravobex.ContentCentral.WebUI.Properties.Resources.action_delete_DocCheckedOutAnotherUser);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Injects a content item GUID into _formData if not already present and the item
        /// is resolvable from session or from the grid.
        /// </summary>
        private void EnsureContentItemInFormData(Guid contentItemId, string navKey)
        {
            // The key is the object key prefix plus the content item id in N format. The value
            // stored is the resolved document id, also in N format.
            string key = ContentItemHelper._objectKeyPrefix + contentItemId.ToString("N");
            if (_formData[key] != null)
            {
                return; // already present
            }

            // Without a navigation key nothing is resolved, and _formData, which is copied only
            // when a key exists, is left untouched.
            if (string.IsNullOrEmpty(navKey))
            {
                return; // no session context available
            }

            // Attempt 1: resolve via session node map.
            Guid? docId = null;
            // The session map is tried first. The grid lookup by content location runs only when
            // there is no session or the session has no id for this item. If neither yields an id,
            // the key stays absent.
            if (HttpContext.Current?.Session is System.Web.SessionState.HttpSessionState session)
            {
                docId = SessionNavigationContext.GetDocumentId(session, navKey, contentItemId);
            }

            if (!docId.HasValue)
            {
                docId = ContentItemHelper.ResolveDocumentIdByContentLocation(contentItemId, _localView.ContentLocation);
            }

            if (docId.HasValue)
            {
                _formData[key] = docId.Value.ToString("N");
            }
        }

        #endregion Process Documents

        #region Interface Implementation
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // itemsNotRemoved counts both permission refusals and failed deletes. error is shared
            // as an out and ref argument, so it holds only the latest message, and it does not
            // appear in the returned result.
            string error = string.Empty;
            int itemsNotRemoved = 0;
            List<Guid> successfullyHandledContentItemAndCardIds = new List<Guid>();

            List<DocInfo> docInfoList = new List<DocInfo>();

            TypeOfGrid contentLocation = _localView.ContentLocation.Value;

            // Ensure we have a working copy of the form data so we don't try to modify it if it's readonly.
            string navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");
            if (!string.IsNullOrEmpty(navKey))
            {
                _formData = new NameValueCollection(_formData);
            }

            bool isSingle = false;
            Guid[] contentItemIds = GetContentItemIds(out isSingle);
            // isMulti selects the plural permission messages. For example, three ids from a list
            // selection with isSingle false give isMulti true, while a single-item view gives
            // false.
            bool isMulti = !isSingle && contentItemIds.Length != 0;

            foreach (Guid contentItemId in contentItemIds)
            {
                // The check and delete below treat the last entry of docInfoList as this item's
                // DocInfo, so they rely on the helper call adding one entry per id.
                EnsureContentItemInFormData(contentItemId, navKey);

                // Load the doc info.
                ContentItemHelper.AddContentItemToDocInfoList(contentItemId, ref docInfoList, contentLocation, _formData);

                // Check...
                if (CanDeleteDocument(isMulti, docInfoList[docInfoList.Count - 1], out error))
                {
                    // Process...
                    ProcessItem(ref error, ref itemsNotRemoved, successfullyHandledContentItemAndCardIds, contentItemId, docInfoList[docInfoList.Count - 1]);
                }
                else
                {
                    // Refused items are counted as not removed, but their message is not added to
                    // any report.
                    itemsNotRemoved++;
                }
            }

            // Close this window and refresh the page.
            string closeFunctionString = @"function() { " + Ajax_GetReloadCurrentPageFunctionString() + @" }";
            // The navigation below applies only to a single-item delete that succeeded. Otherwise
            // the close button reloads the current page.
            if (isSingle && successfullyHandledContentItemAndCardIds.Count > 0)
            {
                // Was this a successful single delete?  If so, we should close the window and go to the next or previous content item in the order.
                // Otherwise, close the window and reload the current content list.
                // Try to find a remaining valid content item ID, using session if available.
                string nextItemFunct = null;
                if (!string.IsNullOrEmpty(navKey))
                {
                    if (HttpContext.Current?.Session is System.Web.SessionState.HttpSessionState session)
                    {
                        var contentItemIds2 = SessionNavigationContext.GetContentItemIds(session, navKey);
                        if (contentItemIds2 != null)
                        {
                            // If the current item is not in the session list, nextItemFunct stays
                            // null.
                            int currentIndex = contentItemIds2.IndexOf(_localView.ContentItemId.Value);
                            if (currentIndex >= 0)
                            {
                                nextItemFunct = ContentItemHelper.GetNextContentItemFunctionStringWithNavKey(_localView.ContentLocation.Value, contentItemIds2, currentIndex, navKey);
                            }
                        }
                    }
                }
                else
                {
                    nextItemFunct = ContentItemHelper.GetNextContentItemFunctionString(_localView.ContentLocation.Value, _localView.ContentItemId.Value, _formData, true);
                }

                // Remove the deleted item from session so the next navigation iteration doesn't go stale.
                if (!string.IsNullOrEmpty(navKey))
                {
                    if (HttpContext.Current?.Session is System.Web.SessionState.HttpSessionState session)
                    {
                        // Removal runs after the next item has been computed, so the neighbour is
                        // found from the item's old position in the list.
                        SessionNavigationContext.RemoveContentItem(session, navKey, _localView.ContentItemId.Value);
                    }
                }

                // The close function changes only if the item was also removed from the form data
                // collection. With no next item, it goes back in history, or to the site root when
                // there is no history.
                if (ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(_localView.ContentItemId.Value, _formData))
                {
                    // The guid we were working on has been successfully removed from the session...
                    if (!string.IsNullOrEmpty(nextItemFunct))
                    {
                        // Go to the next or previous content item automatically.
                        closeFunctionString = @"function() { " + nextItemFunct + @" }";
                    }
                    else
                    {
                        // No more content items are available in the list - perform action once done.
					    closeFunctionString = @"function () { if (history.length > 1) history.back(); else window.location.href = '/'; }";
                    }
                }
            }

            // Results.
            string results1 = string.Format(Resources.action_delete_ItemsHandledMessageFormat, successfullyHandledContentItemAndCardIds.Count);
            // For example, 3 deleted and 1 refused gives the handled text for 3 followed by the
            // not-handled text for 1. With no failures, the handled text is followed only by a
            // space.
            string results2 = (itemsNotRemoved > 0) ? string.Format(Resources.action_delete_ItemsNotHandledMessageFormat, itemsNotRemoved) : string.Empty;
            string results3 = (results1 + " " + results2);

            // Return the console output.
            return HtmlHelper.GetScriptElementAsString(@"actionbox_hide();" +
                Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Resources.delete_DeleteResults, results3, string.Empty, Resources.button_CLOSE, closeFunctionString));
        }
        #endregion
        #region Properties

        /// <summary>
        /// Unlike check-out, the singular and plural confirmations use different resource strings.
        /// </summary>
        protected override string ConfirmationMessageSingular
        {
            get
            {
                return Resources.delete_confirmDelete;
            }
        }
        protected override string ConfirmationMessagePlural
        {
            get
            {
                return Resources.action_delete_confirmDeleteItems;
            }
        }

        #endregion Properties
    }
}
