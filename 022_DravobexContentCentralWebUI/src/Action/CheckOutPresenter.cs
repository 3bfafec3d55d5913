/*
 * Runs the check-out action for a content item. The constructor prepares the view on a normal page
 * load. Ajax_GetContent resolves the item's DocInfo, checks that the current user may edit
 * documents of that type, and then asks DocumentHelper or PostScanHelper to check it out, turning
 * their output into a client script. Permission refusals and unexpected exceptions are caught and
 * also returned as a script element that shows an error box, rather than being thrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.CC;
using Dravobex.ContentCentral.WebUI.MaterialDesign;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.NetExt.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Components.Core.PostScan;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Summary description for CheckOutPresenter.
    /// </summary>
    public class CheckOutPresenter : CheckOutPresenterBase
    {
        #region Constructor

        public CheckOutPresenter(CheckOutView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            // On the Ajax path the view is the unrendered CheckOut built in Ajax_GetPresenter, and
            // this view setup is skipped.
            if (!isAjax)
            {
                // Set this class variable so that we can also check/set the button state, etc. later.
                _localView = view as CheckOut;
                _localView.SkipMessage = Resources.action_checkOut_SkipMessage_ContentItemUnknown;

                // Prepare the view.
                view.SubmitButtonText = Resources.action_checkOut;

                // Requires the view's ContentLocation to hold a value. The call receives that
                // location along with the current form data and user.
                ContentItemHelper.EnsureDenyCheckOut(_localView.ContentLocation.Value, _formData, _currentUser);
            }
            // This is assigned again outside the if so that the Ajax path, which skips the block
            // above, also has _localView for the ContentLocation reads in Ajax_GetContent.
            _localView = view as CheckOut;
        }

        #endregion Constructor

        #region Interface Implementation

        /// <summary>
        /// Declared with new, so it hides any base member of the same name, and the calls in
        /// Ajax_GetContent bind here. It throws CheckOutNotPermittedException when there is no
        /// current user, or when the unified permissions for the document type and user deny
        /// document edit.
        /// </summary>
        private new void CanCheckOutDocument(DocInfo docInfo)
        {
            if (_currentUser == null)
            {
                throw new CheckOutNotPermittedException(Resources.action_CheckOut_DocumentCheckOut_NoPermission_AlreadyCheckedOut);
            }

            DocTypePermission perms = new DocTypePermission();

            // Exactly one of DocId or PostScanId is passed, depending on the DocInfo subtype; the
            // other argument is null.
            if (docInfo is DocIdDocInfo)
            {
                perms = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, _currentUser.Id.Value, (docInfo as DocIdDocInfo).DocId, null);   // Document
            }
            else if (docInfo is PostScanDocInfo)
            {
                perms = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, _currentUser.Id.Value, null, (docInfo as PostScanDocInfo).PostScanId);    // Post Scanned Document
            }

            if (!perms.AllowDocEdit.Value)
            {
                throw new CheckOutNotPermittedException(Resources.action_CheckOut_DocumentCheckOut_NoPermission_AlreadyCheckedOut);
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            try
            {
                CheckOutView_I checkOutView = _view as CheckOutView_I;
                // Both checkbox choices are read once, before the loop, and passed to whichever
                // check-out helper runs below.
                bool sendCheckInRequestToAdmin = ((checkOutView.SendCheckInRequestToAdmin) ? true : false);
                bool sendCheckInRequestToUser = ((checkOutView.SendCheckInRequestToUser) ? true : false);

                Guid[] contentItemIds = GetContentItemIds();
                // Every path through the loop body returns or throws, so only the first id is
                // handled. An empty array skips the loop and reaches the generic exception at the
                // end, which the last catch turns into an error box.
                foreach (Guid contentItemId in contentItemIds)
                {
                    // The second argument is true exactly when no form entry exists under the
                    // object key prefix plus the id in N format (32 hex digits, no hyphens).
                    DocInfo docInfo = ContentItemHelper.GetDocInfoByContentItemId(contentItemId, (_formData[ContentItemHelper._objectKeyPrefix + contentItemId.ToString("N")] == null));
                    TypeOfGrid contentLocation = _localView.ContentLocation.Value;
                    
                    // Setup metric name & permission check.
                    switch (contentLocation)
                    {
                        // Every listed grid runs the same permission check. A location not listed
                        // throws NotImplementedException, which is caught and logged by the
                        // general catch.
                        case TypeOfGrid.FavoritesGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.SearchBoxGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.CheckedOutDocsGrid:
                            CanCheckOutDocument(docInfo); 
                            break;
                        case TypeOfGrid.ApprovalProcessesGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.CaseFilesGrid:
                            CanCheckOutDocument(docInfo);  
                            break;
                        case TypeOfGrid.DocTypesGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.UncategorizedScanningGrid:
                            // Error case.  The document's own permissions still apply.
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.ReferencesGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.ReferencedByGrid:
                            CanCheckOutDocument(docInfo);
                            break;
                        case TypeOfGrid.FolderViewGrid:
                            CanCheckOutDocument(docInfo); 
                            break;
                        case TypeOfGrid.DeletedContentGrid:
                            // Error case.  The document's own permissions still apply.
                            CanCheckOutDocument(docInfo);
                            break;
                        default:
                            throw new NotImplementedException();
                    }

                    // Error report.
                    string errorReport = string.Empty;
                    List<Guid> successfullyHandledContentItemAndCardIds = new List<Guid>();

                    // Get console output.
                    string output;
                    // Document and post-scan items go to different helpers with the same user and
                    // notification flags; any other DocInfo subtype throws.
                    if (docInfo is DocIdDocInfo)
                    {
                        Guid docId = (docInfo as DocIdDocInfo).DocId;
                        output = DocumentHelper.CheckOutDocRaw(docId, _currentUser.Id.Value, sendCheckInRequestToUser, sendCheckInRequestToAdmin);
                    } 
                    else if (docInfo is PostScanDocInfo)
                    {
                        output = PostScanHelper.CheckOutPostScannedDocRaw((docInfo as PostScanDocInfo).PostScanId, _currentUser.Id.Value, sendCheckInRequestToUser, sendCheckInRequestToAdmin);
                    } 
                    else
                    {
                        throw new NotImplementedException();
                    }

                    if (!string.IsNullOrEmpty(output))
                    {
                        string script = HtmlHelper.GetScriptElementAsString(output);
                        script = script.Replace("URL_PlaceHolder", UrlProvider.ContentCentralMvc.Action_NavigateToContentItem_Action(ContentItemHelper.EditType(_localView.ContentLocation.Value), contentItemId, _localView.IsAdministratorContext, JsEscapeMode.AddSlashes, GlobalApplicationProvider.Get(GlobalApplicationItem.WebNetworkRootPath), contentLocation: _localView.ContentLocation.Value));
                       
                        // What happens if the action returns an error.
                        errorReport = "CheckOutFile() operation failed.  The file could not be checked out.";
                        script = script.Replace("/*JS_PLACEHOLDER*/",
                                string.Format(@"showInfoMessageBox('Error', '{0}'); function onCloseFunction() {{ {1}; }}; actionbox_hide();", errorReport, Ajax_GetReloadCurrentPageFunctionString()));

                        errorReport = string.Empty;
                        successfullyHandledContentItemAndCardIds.Add(contentItemId);

                        // Return the console output.
                        return HtmlHelper.GetScriptElementAsString(@"try { actionbox_hide() } catch (e) { }; " + script);
                    }
                    else if (checkOutView.AdditionalConfirmationNeeded)
                    {
                        // We need additional confirmation - send us back to the view to get it.
                        checkOutView.ViewType = CheckOutViewType.AlreadyCheckedOutByAnotherUser;
                        // This branch is reached only when the helper returned nothing. It
                        // switches the view to the already-checked-out panel and reloads only the
                        // accordion console, without hiding the action box.
                        return HtmlHelper.GetScriptElementAsString(@"reload_currentaccordionconsole(); ");
                    }

                    // Close this window and refresh the page.
                    string closeFunctionString = @"function() { " + Ajax_GetReloadCurrentPageFunctionString() + @" }";

                    // Results.
                    string results1 = string.Format(Resources.action_checkOut_ItemsHandledMessageFormat, successfullyHandledContentItemAndCardIds.Count);
                    // results2 stays empty, so the shown text is the handled-count message
                    // followed by a single space.
                    string results2 = string.Empty;
                    string results3 = (results1 + " " + results2);

                    // Return the console output.
                    return HtmlHelper.GetScriptElementAsString(@"actionbox_hide();" +
                        Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Resources.delete_DeleteResults, results3, string.Empty, Resources.button_CLOSE, closeFunctionString));
                }
                throw new Exception("Unknown error occurred!");
            }
            catch (CheckOutNotPermittedException ex)
            {
                // Refusal messages go to the user unchanged and, unlike the general catch below,
                // are not logged.
                string errorReport = ex.Message;
                return HtmlHelper.GetScriptElementAsString(@"showInfoMessageBox('Error', '" + errorReport + @"'); " +
                    @"function onCloseFunction() { " + Ajax_GetReloadCurrentPageFunctionString() + @" }; actionbox_hide();");
            }
            catch (DocumentOnApprovalProcessException ex)
            {
                string errorReport = ex.Message;
                return HtmlHelper.GetScriptElementAsString(@"showInfoMessageBox('Error', '" + errorReport + @"'); " +
                    @"function onCloseFunction() { " + Ajax_GetReloadCurrentPageFunctionString() + @" }; actionbox_hide();");
            }
            catch (Exception ex)
            {
                // Unexpected failures are logged before being shown. These include
                // NotImplementedException from an unknown location or DocInfo type, and the
                // exception for an empty id list.
                LogMessageToFile(ex);
                string errorReport = ex.Message;
                return HtmlHelper.GetScriptElementAsString(@"showInfoMessageBox('Error', '" + errorReport + @"'); " +
                    @"function onCloseFunction() { " + Ajax_GetReloadCurrentPageFunctionString() + @" }; actionbox_hide();");
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Singular and plural confirmations share one resource string, so the prompt does not
        /// change with the number of items.
        /// </summary>
        protected override string ConfirmationMessageSingular
        {
            get
            {
                return Resources.funcNav_checkOut;
            }
        }
        protected override string ConfirmationMessagePlural
        {
            get
            {
                return Resources.funcNav_checkOut;
            }
        }

        #endregion Properties
    }
}
