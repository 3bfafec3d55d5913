/*
 * Shows the current user's approval queue as a table of content cards, and turns approve or reject
 * links into a redirect to the document detail page. OnLoad sets up the view, then builds
 * ApprovalQueuePresenter from the query string. While it is being constructed, the presenter may
 * fill PageRedirectUrl, and OnLoad redirects straight away if it did. Otherwise the presenter has
 * already added the first page of cards, the total count and the admin and history queue
 * visibility to the view. Ajax requests go through Ajax_GetPresenter instead, which builds a fresh
 * view and an Ajax-mode presenter that skips all of that and only serves later pages through
 * Ajax_GetNextPage.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.WebUI.Action.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ApprovalQueue : Base.ViewBase, ApprovalQueueView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ContentContainer_DefaultContentMode = ContentModeType.table;
            Toolbar_Title = Properties.Resources.md_ToolBar_Title_ApprovalQueue;
            InfoBar_SetCommonOptions();
            ContentContainer_RefreshContentOnBrowserBackButton = true;

            // Information required for toolbar options on selection
            ContentLocation = TypeOfGrid.ApprovalQueue;
            
            // This must come before the redirect check below, because the presenter constructor is
            // what sets PageRedirectUrl when the query string carries an approve or reject id for
            // a step that is still current.
            _presenter = new ApprovalQueuePresenter(this, Request.QueryString);

            if (!String.IsNullOrEmpty(PageRedirectUrl))
            {
                // Response.Redirect with one argument also ends the response, so no queue content
                // is rendered once an approve or reject form is being opened.
                Response.Redirect(PageRedirectUrl);
            }
        }

        /// <summary>
        /// Serves Ajax calls. The presenter gets the posted form data and isAjax true, so its
        /// constructor skips query handling and card loading, and a new view instance stands in for
        /// the page.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            ApprovalQueue view = new ApprovalQueue();
            view.EnableEventValidation = false;
            return new ApprovalQueuePresenter(view, formData, true);
        }
        /// <summary>
        /// Stays empty unless the presenter found an approve or reject id whose step is still
        /// current; OnLoad reads it once, right after building the presenter.
        /// </summary>
        public string PageRedirectUrl { get; set; }

    }

    /// <summary>
    /// For loading the approval queue.
    /// </summary>
    public class ApprovalQueuePresenter : LocalMaterialDesignPresenter
    {
        private ApprovalQueueView_I _localView { get; set; }

        public ApprovalQueuePresenter(ApprovalQueueView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                if (!isAjax)
                {
                    // When both ids are present, only the approve id is acted on, since the reject
                    // branch is an else-if.
                    Guid? approveId = ApprovalQueueHelper.GetApproveIdFromCollection(_formData);
                    Guid? rejectId = ApprovalQueueHelper.GetRejectIdFromCollection(_formData);
                    if (approveId.HasValue || rejectId.HasValue)
                    {
                        ApprovalProcessStep arStep = new ApprovalProcessStep();
                        ApprovalProcessStep arCurrentStep = new ApprovalProcessStep();
                        bool showStepProcessedMessage = false;
                        if (approveId.HasValue)
                        {
                            // Three cases raise the warning instead of a redirect: the step id
                            // does not load, the process has no current step for the document, or
                            // the current step is a different one. For example, a link to a step
                            // another approver has since completed still loads, but it no longer
                            // matches the current step id.
                            if (arStep.LoadByPrimaryKey(approveId.Value))
                            {
                                // make sure this is the current step
                                if (arCurrentStep.LoadCurrentStepInProcess((Guid)arStep.ApprovalProcessId, (Guid)arStep.DocumentId))
                                {
                                    if (arCurrentStep.Id.Value == arStep.Id.Value)
                                    {
                                        // show approve ascx below
                                        _localView.PageRedirectUrl = DocumentDetail.Utility.GetDocumentDetailRedirectLocationAndQuery(TypeOfGrid.ApprovalQueue,
                                            approveId.Value, arStep.DocumentId.Value, "~/ApprovalQueue/Approve.ascx",
                                            Action.Base.Common.GetFormDataForCloseWindowOnActionCompletion());
                                    }
                                    else
                                    {
                                        showStepProcessedMessage = true;
                                    }
                                }
                                else
                                {
                                    showStepProcessedMessage = true;
                                }
                            }
                            else
                            {
                                showStepProcessedMessage = true;
                            }
                        }
                        else if (rejectId.HasValue)
                        {
                            if (arStep.LoadByPrimaryKey(rejectId.Value))
                            {
                                // make sure this is the current step
                                if (arCurrentStep.LoadCurrentStepInProcess((Guid)arStep.ApprovalProcessId, (Guid)arStep.DocumentId))
                                {
                                    if (arCurrentStep.Id.Value == arStep.Id.Value)
                                    {
                                        // show reject ascx
                                        _localView.PageRedirectUrl = DocumentDetail.Utility.GetDocumentDetailRedirectLocationAndQuery(TypeOfGrid.ApprovalQueue,
                                            rejectId.Value, arStep.DocumentId.Value, "~/ApprovalQueue/Reject.ascx",
                                            Action.Base.Common.GetFormDataForCloseWindowOnActionCompletion());
                                    }
                                    else
                                    {
                                        showStepProcessedMessage = true;
                                    }
                                }
                                else
                                {
                                    showStepProcessedMessage = true;
                                }
                            }
                            else
                            {
                                showStepProcessedMessage = true;
                            }
                        }

                        if (showStepProcessedMessage)
                        {
                            // The warning is queued as a post script, so the message box appears
                            // over the rendered page while the queue still loads below it.
                            _localView.AddPostScript(Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScriptContent(
                                       Resources.md_MessageBox_Title_Warning, Resources.msg_DocumentAlreadyApprovedOrRejected,
                                       string.Empty, Resources.button_CLOSE), null);
                        }
                    }
                    
                    // Get existing record grid data source
                    ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();

                    // The total counts every record for the info bar, while only the page at
                    // _initialPageNumber is turned into cards.
                    int totalFiles = dataSource.GetTotalFiles();

                    // Use the base method to add the current records to the files location
                    IContentCardCollection contentCardCollection = this.GetContentCardCollection(dataSource, _initialPageNumber);
                    _localView.AddContentCardCollectionToContent(contentCardCollection);

                    _localView.Infobar_TotalFiles = totalFiles;

                    // Shows or hides the admin and history queue options according to the current
                    // user's id.
                    Dravobex.ContentCentral.WebUI.ApprovalQueue.Common.SetAdminAndHistoryQueueVisibility(
                       view, this._currentUser.Id.Value);
                }
            }
            catch (Exception ex)
            {
                // Any failure during the non-Ajax load, including a step with missing ids, is
                // logged and shown on the page instead of escaping the constructor.
                _localView.LogAndShowException(ex);
            }

            
        }

        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            Guid? actionItemId;
       
            // Check for a prefiltered id for current user
            actionItemId = null;
            // An optional Id value narrows the queue to one action item. A value that is not a
            // Guid makes the Guid constructor throw a FormatException.
            if (base._formData["Id"] != null)
            {
                actionItemId = new Guid(base._formData["id"]);
            }
            return new ContentCardCollectionApprovalQueueDataSource(_localView.GetPage(), _currentUser, actionItemId, _localView.GetSessionState());
        }

        /// <summary>
        /// Rebuilds the data source on each call and returns HTML for only the page whose number is
        /// posted in the form data.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            IContentCardCollection contentCardCollection = this.GetContentCardCollection(GetContentCardCollectionDataSource());
            contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
            return contentCardCollection.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Returns null, because this page supplies no Ajax content beyond paging.
            return null;
        }
    }
}
