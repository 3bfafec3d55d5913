using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class RemovePresenter : LocalUserControlMaterialDesignPresenter
    {
        // private methods
        #region Members

        private RemoveView_I _localView { get; set; }

        #endregion

        // public methods
        #region Constructors

        public RemovePresenter(RemoveView_I view, NameValueCollection formData = null, bool isAjax = false) :
            base(view, formData, isAjax)
        {
            // strongly type reference to view
            _localView = view as RemoveView_I;

            if (!isAjax)
            {
                // set items total text
                _localView.ItemsTotalText = GetItemsTotalText();

                if (GetTotalActionItems() > 1)
                {
                    _localView.SubmitButtonText = Resources.button_REMOVEALL;
                    _localView.ConfirmationMessage = Resources.ap_confirmRemoveSelectedItems;
                }

                // show pin input is necessary
                ApprovalProcessSettings settings = new ApprovalProcessSettings();
                if (settings.RequirePINForApproval && settings.PINLength > 0)
                {
                    _localView.ShowPINInput = true;
                }
            }
        }

        #endregion

        #region Private Methods

        private string InitItemRemovalAndReturnName(Guid apsId)
        {
            // get item, if there is one
            ApprovalProcessStep apStep = new ApprovalProcessStep();
            if (!apStep.LoadByPrimaryKey(apsId))
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, apStep.Id));
            }

            // get the ap process the item is in
            ApprovalProcessStep currentStep = new ApprovalProcessStep();
            currentStep.LoadCurrentStepInProcess(apStep.ApprovalProcessId.Value, apStep.DocumentId.Value);

            // make sure the current step is the step we have (shoudl always be the case)
            if (currentStep.Id.Value != apStep.Id.Value)
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, apStep.Id));
            }

            // get doc type permissions
            Document upToDoc = apStep.UpToDocumentByDocumentId;
            upToDoc.CurrentVersionMajor.LoadCurrentMajor(upToDoc.Id.Value);

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(upToDoc.DocTypeId.Value, _currentUser.Id.Value,
                upToDoc.Id.Value, null, null, null);

            ApprovalProcessSettings settings = new ApprovalProcessSettings();

            // do we have permissions to do this (Administrator groups are pre-loaded in sp)
            if (!dtp.AllowDocTypeAdmin.Value)
            {
                if (!dtp.AllowApprovalProcessAdmin.Value && !_currentUser.IsAdministrator())
                {
                    throw new Exception(Resources.ap_NoPermissionError);
                }
            }

            // return the name
            return ApprovalQueueHelper.GetApprovalQueueItemName(apStep, upToDoc.CurrentVersionMajor.DocumentVersionFile);
        }

        private void RemoveItem(Guid apsId)
        {
            // remove the item
            ApprovalProcessStep theItem = new ApprovalProcessStep();
            if (!theItem.LoadByPrimaryKey(apsId))
            {
                throw new Exception(string.Format("{0} {1}", Resources.exception_CannotLoadApprovalProcessItem, apsId));
            }

            // PIN check, if necessary
            ApprovalProcessSettings settings = new ApprovalProcessSettings();
            if (settings.RequirePINForApproval)
            {
                if (string.IsNullOrEmpty(_localView.PIN) ||
                    _currentUser.Pin != SHA1.GetHash(_localView.PIN))
                {
                    throw new Exception(Resources.ap_PinIncorrect);
                }

                LogHelper.Log("PIN Remove made by " + _currentUser.UserName + " for ApprovalProcessStep " + apsId.ToString(), TraceEventType.Information, "Security");
            }

            // do remove setting the IsPrematurlyFinal bit
            theItem.DoPrematureFinalStep(ApprovalProcessStep.RemovalType.Administrator, _currentUser, true,
                default(ContentCentralEdition), string.Empty, false, settings);
        }
        #endregion

        #region Ajax

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // get the result of approval
            string removeResults = string.Empty;
            int removed = 0;
            int notRemoved = 0;

            bool isViewAction = _localView.ContentItemId.HasValue;

            HttpSessionState session = _localView.GetSessionState();

            // this will be true when viewing an item in preview or doctype/document form
            if (isViewAction)
            {
                string itemName = string.Empty;
                try
                {
                    // get item now bcoz it may no longer available
                    itemName = InitItemRemovalAndReturnName(_localView.ContentItemId.Value);

                    RemoveItem(_localView.ContentItemId.Value);
                    removed++;
                }
                catch (Exception e)
                {
                    removeResults += (!string.IsNullOrEmpty(itemName) ? itemName : _localView.ContentItemId.Value.ToString()) + ": " + e.Message + "<br />";
                    notRemoved++;
                }
            }
            else
            {
                IEnumerable<string> updateCardIds = GetSelectedCardIds();

                // loop
                foreach (string cardId in updateCardIds)
                {
                    string itemName = string.Empty;
                    Guid apsId = Guid.Empty;
                    try
                    {
                        // get item now bcoz it may no longer available
                        apsId = GetActionItemGuidFromCardId(cardId);
                        itemName = InitItemRemovalAndReturnName(apsId);

                        RemoveItem(apsId);
                        removed++;
                    }
                    catch (Exception e)
                    {
                        removeResults += (!string.IsNullOrEmpty(itemName) ? itemName : apsId.ToString()) + ": " + e.Message + "<br />";
                        notRemoved++;
                    }
                }
            }

            string functionString = "function() { " + Core.Ajax_GetReloadCurrentPageFunctionString() + " }";

            // the item has been removed so naviagte to the next item
            if (isViewAction && removed > 0)
            {
                string closeFunction = null;

                // check the nav key here if there is one
                string navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");
                // this will be true when view action item is in the ap queue and it has a nav key
                // eg. the user is in the preview page and it come from the search queue grid view
                if (!string.IsNullOrEmpty(navKey))
                {
                    // get the session state
                    HttpSessionState mySession = HttpContext.Current?.Session;

                    // only proceed if session state has id's
                    if (mySession != null)
                    {
                        // get the content item id list
                        List<Guid> contentItemIds = SessionNavigationContext.GetContentItemIds(mySession, navKey);

                        // update close function if ids is not empty
                        if (contentItemIds != null)
                        {
                            // get the index of the current item id
                            int index = contentItemIds.IndexOf(_localView.ContentItemId.Value);

                            // only update functions and controls if the index is greater than or equal to zero
                            if (index >= 0)
                            {
                                // set close function
                                closeFunction = ContentItemHelper.GetNextContentItemFunctionStringWithNavKey(
                                    _localView.ContentLocation.Value, contentItemIds, index, navKey);
                            }
                        }

                        // remove the item details info even if contentItemIds is null or count is zero
                        SessionNavigationContext.RemoveContentItem(mySession, navKey, _localView.ContentItemId.Value);
                    }
                }
                else 
                {
                    // update close function
                    closeFunction = ContentItemHelper.GetNextContentItemFunctionString(
                        _localView.ContentLocation.Value, _localView.ContentItemId.Value, _formData, true);
                }

                // set function to reload page
                // first: remove the removed item from the collection
                if (ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(
                    _localView.ContentItemId.Value, _formData))
                {
                    // which will only be true if there is another item to preview
                    if (!string.IsNullOrEmpty(closeFunction))
                    {
                        functionString = "function() { " + closeFunction + " }";
                    }
                    else
                    {
                        functionString = "function () { if (history.length > 1) history.back(); else window.location.href = '/'; }";
                    }
                }
            }

            // whatever happens with the above, do not overwrite the msg
            string messageApproved = string.Format(Resources.ap_ItemsRemovedMessageFormat, removed);
            string messageNotApproved = notRemoved > 0 ? string.Format(Resources.ap_ItemsNotRemovedMessageFormat, notRemoved) : string.Empty;
            string message = messageApproved + " " + messageNotApproved;

            return HtmlHelper.GetScriptElementAsString(
                "actionbox_hide();" + Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Resources.ap_RemoveResults,
                message, string.Empty, Resources.button_CLOSE, functionString));
        }
        #endregion
    }
}
