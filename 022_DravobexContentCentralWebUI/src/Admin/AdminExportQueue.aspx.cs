/*
 * Lists workflow export queue items in pages of 50 and lets an administrator delete them, retry
 * them, or reconcile items whose outcome is unknown. The list can be filtered by integration
 * application id or integration type from the query string. LoadQueueItems is the central path. It
 * reads the page number from ViewState, resolves the filter, loads the active or history
 * collection, clamps the page, prefetches document names and binds the repeater. Each button
 * handler reads the ticked ids from the repeater, calls a static collection operation, then
 * reloads and replaces the status label with its own summary. A DocType-context flag, held in
 * HttpContext.Items on the first request and in ViewState after that, decides where History and
 * Back navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI;
using EntitySpaces.Interfaces;

using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;


using System.Web;


namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// Admin page for viewing and managing the workflow export queue.
    /// Shows active export queue items with status, attempt count, last error,
    /// next retry time, and document name. History items are display-only via
    /// a separate mode.
    /// </summary>
    public class AdminExportQueue : AdminBasePage
    {
        /// <summary>
        /// Public key looked up in HttpContext.Items; any non-null value under it marks the request
        /// as coming from the DocType workflow context.
        /// </summary>
        public const string DocTypeContextItemKey = "ExportQueue.FromDocTypeWorkflow";
        /// <summary>
        /// ViewState key that stores true, so the DocType context outlives the first request and is
        /// still known on later postbacks.
        /// </summary>
        private const string DocTypeContextViewStateKey = "FromDocTypeWorkflow";

        protected wucAdminTop WucAdminTop1;
        protected Label       labelHeading;
        protected Label       labelIntegrationFilter;
        protected Label       labelStatus;
        protected Panel  panelOutcomeUnknownWarning;
        protected CheckBox cbConfirmPostedVerified;
        protected CheckBox cbConfirmNotPostedVerified;
        protected CheckBox cbConfirmNotPostedServiceRestarted;
        protected Panel  panelGrid;
        protected Repeater rptItems;
        protected Button btnRetry;
        protected Button btnDelete;
        protected Button btnConfirmPosted;
        protected Button btnConfirmNotPostedRetry;
        protected Button btnRefresh;
        protected Button btnHistory;
        protected Panel  panelPager;
        protected Button btnPrevPage;
        protected Button btnNextPage;
        protected Label  labelPageInfo;
        protected WebImageButton ibBack;

        /// <summary>True when viewing history (completed + permanently-failed items).</summary>
        protected bool ShowHistory { get; set; }

        // Paging state. PageNumber tracks the 1-indexed page displayed; pages
        // are PageSize items at a time.
        protected int PageNumber { get; private set; }
        /// <summary>
        /// Fixed page size; it drives TotalPages, the range shown in the label and the size of each
        /// load.
        /// </summary>
        protected int PageSize   { get { return 50; } }
        protected int TotalCount { get; private set; }
        protected int TotalPages
        {
            // Ceiling division. For example, 120 items give (120 + 49) / 50 = 3 pages, and zero
            // items give zero pages, which hides the page label.
            get { return TotalCount == 0 ? 0 : (TotalCount + PageSize - 1) / PageSize; }
        }

        /// <summary>
        /// Pre-fetched document name/location lookup keyed by DocumentId, populated on
        /// each Load so rendered rows never run a per-row document query. See
        /// <see cref="ExportQueueDocumentInfo.BuildLookup"/>.
        /// </summary>
        protected Dictionary<Guid, ExportQueueDocumentInfo> DocumentInfo { get; private set; }

        /// <summary>
        /// True when the signed-in user is an administrator.
        /// </summary>
        protected bool CurrentUserIsSystemAdministrator { get; private set; }

        #region Page lifecycle

        protected override void OnInit(EventArgs e)
        {
            // Ties the page to the Workflow admin permission; it is assigned ahead of base.OnInit
            // so the value is in place when the base initialization runs.
            PagePermissionType = AdminPermission.PermissionType.Workflow;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Carry the DocType-admin context onto the subsequent Refresh postback: the
            // bookmarkable query string does not survive it, and the context gates what Back
            // returns to (see IsFromDocTypeContext).
            if (!IsPostBack && Context.Items[DocTypeContextItemKey] != null)
            {
                ViewState[DocTypeContextViewStateKey] = true;
            }

            // Data loads only on the first request. On postbacks the repeater is rebuilt from view
            // state, so ticked checkboxes can still be read, and each handler reloads after it
            // acts.
            if (!IsPostBack)
            {
                ApplyHistoryMode();
                LoadQueueItems();
            }
        }

        #endregion

        #region Data loading

        /// <summary>
        /// Hides every mutating button when ShowHistory is set. It does nothing when ShowHistory is
        /// false and never makes buttons visible again.
        /// </summary>
        private void ApplyHistoryMode()
        {
            // History mode is read-only: no retry / delete actions.
            if (ShowHistory)
            {
                labelHeading.Text = "Export History";
                btnDelete.Visible = false;
                btnRetry.Visible = false;
                btnConfirmPosted.Visible = false;
                btnConfirmNotPostedRetry.Visible = false;
            }
        }

        /// <summary>
        /// Resolves the optional integrationApplicationId or integrationType query-string
        /// parameter into the matching IntegrationApplication IDs. Returns null when no filter
        /// was supplied. Sets a label-friendly filter description on success.
        /// </summary>
        private List<Guid> ResolveIntegrationApplicationIdFilter(out string filterLabel)
        {
            // The id parameter takes precedence. A type filter is only considered when the id is
            // absent or fails to parse as a Guid.
            filterLabel = null;
            string idParam   = Request.QueryString["integrationApplicationId"];
            string typeParam = Request.QueryString["integrationType"];

            Guid parsedId;
            if (!string.IsNullOrEmpty(idParam) && Guid.TryParse(idParam, out parsedId))
            {
                // The label is rendered with HTML entities. The Guid is appended as-is, while the
                // free-text type on the other path is HTML-encoded.
                filterLabel = "&nbsp;&mdash;&nbsp;Filtered by Integration: " + parsedId;
                return new List<Guid> { parsedId };
            }

            if (!string.IsNullOrEmpty(typeParam))
            {
                var coll = new IntegrationApplicationCollection();
                // Matches IntegrationApplication rows whose Application value equals the type
                // string exactly. Several rows can match, so a list of ids is returned.
                coll.Query.Where(coll.Query.Application == typeParam);
                if (coll.Query.Load())
                {
                    var ids = new List<Guid>(coll
                        .Cast<IntegrationApplication>()
                        .Where(a => a.Id.HasValue)
                        .Select(a => a.Id.Value));
                    filterLabel = "&nbsp;&mdash;&nbsp;Filtered by Integration Type: " + Server.HtmlEncode(typeParam);
                    return ids;
                }
                // An empty list means a type filter was given but matched nothing. Only a null
                // return means no filter, so callers must keep the two cases apart.
                return new List<Guid>();
            }

            return null;
        }

        private void LoadQueueItems()
        {
            // Reapplies history-mode visibility on every load, because the button handlers reach
            // this method without going through OnLoad.
            ApplyHistoryMode();

            PageNumber = ResolvePageNumber();

            string integrationFilterLabel;
            List<Guid> integrationAppIdFilter = ResolveIntegrationApplicationIdFilter(out integrationFilterLabel);
            // The filter label is only ever made visible here, never hidden. A label value of null
            // (no filter, or a type that matched nothing) leaves the control as it was.
            if (integrationFilterLabel != null)
            {
                labelIntegrationFilter.Visible = true;
                labelIntegrationFilter.Text = integrationFilterLabel;
            }

            var items = new WorkflowExportQueueItemCollection();
            int totalRecs;
            bool found = ShowHistory
                ? items.LoadHistory(integrationAppIdFilter, PageNumber, PageSize, out totalRecs)
                : items.LoadActive(integrationAppIdFilter, PageNumber, PageSize, out totalRecs);
            // TotalCount comes from the first load. It feeds TotalPages, which the clamp check
            // below relies on.
            TotalCount = totalRecs;

            // If the deletions made the saved page index beyond the last page,
            // clamp it and reload so the user is not left on an empty page.
            if (PageNumber > 1 && PageNumber > TotalPages)
            {
                // Example: the user is on page 2, and deletions leave 50 items, so TotalPages is
                // 1. PageNumber becomes 1, is saved, and the page is reloaded. If nothing remains,
                // PageNumber becomes 1 with no reload and the empty branch below handles it.
                PageNumber = Math.Max(1, TotalPages);
                ViewState["PageNumber"] = PageNumber;
                if (TotalCount > 0)
                {
                    items = new WorkflowExportQueueItemCollection();
                    found = ShowHistory
                        ? items.LoadHistory(integrationAppIdFilter, PageNumber, PageSize, out totalRecs)
                        : items.LoadActive(integrationAppIdFilter, PageNumber, PageSize, out totalRecs);
                }
            }

            // Empty result: the grid and the outcome-unknown warning are hidden, and the pager is
            // still updated so stale Prev/Next state is cleared.
            if (!found || TotalCount == 0)
            {
                panelGrid.Visible = false;
                panelOutcomeUnknownWarning.Visible = false;
                labelStatus.Text = ShowHistory ? "No completed exports yet." : "The export queue is empty.";
                UpdatePagerControls();
                return;
            }

            panelGrid.Visible = true;
            // The warning appears only in active mode, and only when at least one row on the
            // current page is OutcomeUnknown; rows on other pages are not checked.
            panelOutcomeUnknownWarning.Visible = !ShowHistory && items.Cast<WorkflowExportQueueItem>()
                .Any(item => item.StatusEnum == WorkflowExportQueueItem.QueueStatus.OutcomeUnknown);
            // With PageNumber 3 and 120 items this shows "101–120 of 120": the upper bound is
            // capped at TotalCount for the last, partial page.
            int displayFrom = (PageNumber - 1) * PageSize + 1;
            int displayTo = Math.Min(PageNumber * PageSize, TotalCount);
            labelStatus.Text = string.Format(
                "Showing {0}–{1} of {2} item{3}.",
                displayFrom, displayTo, TotalCount, TotalCount == 1 ? "" : "s");

            // Pre-fetch document info: one collection load for the whole page instead of
            // a per-row WorkflowExportQueueItem.Document query on every repeater row.
            User currentUser = myUtil.GetCurrentUser(this);
            // False when no user resolves; a missing user counts as a non-administrator.
            CurrentUserIsSystemAdministrator = currentUser != null && currentUser.IsAdministrator();
            // Only rows with a DocumentId are passed in, so the lookup holds at most one entry per
            // distinct document on this page.
            DocumentInfo = ExportQueueDocumentInfo.BuildLookup(currentUser,
                items.Cast<WorkflowExportQueueItem>()
                    .Where(i => i.DocumentId.HasValue)
                    .Select(i => i.DocumentId.Value));

            // Binding raises rptItems_ItemDataBound for each row, and that handler reads
            // DocumentInfo, so the lookup must be filled before DataBind.
            rptItems.DataSource = items;
            rptItems.DataBind();
            UpdatePagerControls();
        }

        private int ResolvePageNumber()
        {
            object saved = ViewState["PageNumber"];
            // Anything missing or not an int in ViewState falls back to page 1, and values below 1
            // are raised to 1. There is no upper bound here; LoadQueueItems clamps that.
            int page = (saved is int) ? (int)saved : 1;
            return page >= 1 ? page : 1;
        }

        private void UpdatePagerControls()
        {
            labelPageInfo.Text = (TotalPages == 0) ? string.Empty :
                string.Format("Page {0} of {1}", PageNumber, TotalPages);

            // Prev is enabled only past page 1, and Next only before the last page. With zero
            // pages both are disabled and the pager panel is hidden.
            btnPrevPage.Enabled = (PageNumber > 1);
            btnNextPage.Enabled = (PageNumber < TotalPages);
            panelPager.Visible = TotalPages > 1;
        }

        protected void btnPrevPage_Click(object sender, EventArgs e)
        {
            ViewState["PageNumber"] = Math.Max(1, ResolvePageNumber() - 1);
            LoadQueueItems();
        }

        protected void btnNextPage_Click(object sender, EventArgs e)
        {
            // The increment is not capped here. A page beyond the end is pulled back by the clamp
            // in LoadQueueItems.
            ViewState["PageNumber"] = ResolvePageNumber() + 1;
            LoadQueueItems();
        }

        #endregion

        #region Repeater events

        protected void rptItems_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item and are skipped.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;

            var item = e.Item.DataItem as WorkflowExportQueueItem;
            var cb   = e.Item.FindControl("cbSelect") as CheckBox;
            if (item == null || cb == null)
                return;

            // Name fallback order: the prefetched name, then the raw DocumentId text when the id
            // has no lookup entry, then this fixed text when the row has no id at all.
            string documentName = "unknown document";
            ExportQueueDocumentInfo info;
            if (item.DocumentId.HasValue && DocumentInfo != null
                && DocumentInfo.TryGetValue(item.DocumentId.Value, out info))
                documentName = info.Name;
            else if (item.DocumentId.HasValue)
                documentName = item.DocumentId.Value.ToString();

            // Builds an accessible label for the row checkbox from the status, the action name and
            // the document name. A missing status renders as the enum value for 0.
            cb.InputAttributes["aria-label"] = string.Format(
                "Select {0} export {1} for {2}",
                RenderQueueStatus(item.Status.GetValueOrDefault()),
                item.WorkflowActionName ?? "unnamed workflow action",
                documentName);
        }

        /// <summary>
        /// Maps the integer Status value to a display string.
        /// </summary>
        protected static string RenderQueueStatus(int status)
        {
            switch ((WorkflowExportQueueItem.QueueStatus)status)
            {
                case WorkflowExportQueueItem.QueueStatus.OutcomeUnknown: return "Outcome Unknown";
                // Other values use the enum name. An integer with no matching member prints as its
                // number.
                default: return ((WorkflowExportQueueItem.QueueStatus)status).ToString();
            }
        }

        #endregion

        #region Button events

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadQueueItems();
        }

        protected void btnHistory_Click(object sender, EventArgs e)
        {
            // Toggle between active and history view by navigating to the appropriate URL.
            string targetUrl = IsFromDocTypeContext()
                ? "~/Admin/Catalogs/Workflow/AdminDocTypeExportHistory.aspx"
                : "~/Admin/Workflow/AdminExportHistory.aspx";
            // Only one filter is carried over, and the id wins over the type, matching the
            // precedence in ResolveIntegrationApplicationIdFilter. The raw values are URL-encoded,
            // not validated.
            string uiIdParam   = Request.QueryString["integrationApplicationId"];
            string uiTypeParam = Request.QueryString["integrationType"];
            string integrationFilterSuffix = null;
            if (!string.IsNullOrEmpty(uiIdParam))
                integrationFilterSuffix = "?integrationApplicationId=" + Server.UrlEncode(uiIdParam);
            else if (!string.IsNullOrEmpty(uiTypeParam))
                integrationFilterSuffix = "?integrationType=" + Server.UrlEncode(uiTypeParam);
            Response.Redirect(targetUrl + (integrationFilterSuffix ?? ""));
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Mutations are refused in history mode even if a postback reaches this handler.
            if (ShowHistory) return;

            var ids = GetSelectedQueueItemIds();
            if (ids.Count == 0)
            {
                // Reloads first because LoadQueueItems overwrites labelStatus. The prompt is set
                // afterwards so it stays visible.
                LoadQueueItems();
                labelStatus.Text = "Select at least one item to delete.";
                return;
            }

            int deleted;
            int skippedInProgress;
            int skippedOutcomeUnknown;
            int skippedReconciled;
            // Returns the count actually deleted. In-progress, outcome-unknown and reconciled
            // items are left in place and reported through the three out counts.
            deleted = WorkflowExportQueueItemCollection.DeleteByIds(ids,
                out skippedInProgress, out skippedOutcomeUnknown, out skippedReconciled);
            var msg = string.Format(
                "{0} queue item{1} deleted.",
                deleted,
                deleted == 1 ? "" : "s");
            if (skippedInProgress > 0)
            {
                msg += string.Format(
                    " {0} in-progress item{1} protected because an accounting provider may still own the attempt. If {2} after every Content Central Integration Service process is stopped, contact support for offline reconciliation; do not force a retry.",
                    skippedInProgress,
                    skippedInProgress == 1 ? " was" : "s were",
                    skippedInProgress == 1 ? "it remains" : "they remain");
            }
            if (skippedOutcomeUnknown > 0)
            {
                msg += string.Format(
                    " {0} outcome-unknown item{1} not deleted; reconcile {2} separately after checking the accounting target.",
                    skippedOutcomeUnknown,
                    skippedOutcomeUnknown == 1 ? " was" : "s were",
                    skippedOutcomeUnknown == 1 ? "it" : "them");
            }
            if (skippedReconciled > 0)
            {
                msg += string.Format(
                    " {0} reconciled item{1} not deleted because its durable reconciliation audit must be retained.",
                    skippedReconciled,
                    skippedReconciled == 1 ? " was" : "s were");
            }
            // The reload rebinds the grid and sets its own status text, so the summary message
            // must be assigned after it.
            LoadQueueItems();
            labelStatus.Text = msg;
        }

        protected void btnRetry_Click(object sender, EventArgs e)
        {
            if (ShowHistory) return;

            var ids = GetSelectedQueueItemIds();
            if (ids.Count == 0)
            {
                LoadQueueItems();
                labelStatus.Text = "Select at least one item to retry.";
                return;
            }

            int reset;
            int skippedOutcomeUnknown;
            // Outcome-unknown items are excluded and counted separately. The message always notes
            // that in-progress items were skipped, whatever their count.
            reset = WorkflowExportQueueItemCollection.RetryByIds(ids, out skippedOutcomeUnknown);
            var msg = string.Format(
                "{0} queue item{1} re-queued for immediate retry. Items currently in progress were skipped.",
                reset,
                reset == 1 ? "" : "s");
            if (skippedOutcomeUnknown > 0)
            {
                msg += string.Format(
                    " {0} outcome-unknown item{1} not retried; reconcile {2} separately after checking the accounting target.",
                    skippedOutcomeUnknown,
                    skippedOutcomeUnknown == 1 ? " was" : "s were",
                    skippedOutcomeUnknown == 1 ? "it" : "them");
            }
            LoadQueueItems();
            labelStatus.Text = msg;
        }

        protected void btnConfirmPosted_Click(object sender, EventArgs e)
        {
            // Each reconcile action is gated by confirmation checkboxes. On refusal nothing is
            // reloaded, and the current grid and its ticked rows are kept.
            if (!cbConfirmPostedVerified.Checked)
            {
                labelStatus.Text = "Accounting-target verification is required before confirming an export as posted.";
                return;
            }

            ReconcileSelectedOutcomeUnknown(true);
        }

        protected void btnConfirmNotPostedRetry_Click(object sender, EventArgs e)
        {
            if (!cbConfirmNotPostedVerified.Checked)
            {
                labelStatus.Text = "Verify that every selected export is absent from the accounting target before retrying.";
                return;
            }
            // Not-posted retry needs two separate confirmations, checked in order, and only the
            // first missing one is reported.
            if (!cbConfirmNotPostedServiceRestarted.Checked)
            {
                labelStatus.Text = "Restart the Content Central Integration Service before retrying an export with an unknown outcome.";
                return;
            }

            ReconcileSelectedOutcomeUnknown(false);
        }

        private void ReconcileSelectedOutcomeUnknown(bool posted)
        {
            // true records the items as posted and moves them to history; false records them as
            // not posted and re-queues them. Both paths stamp the current user id and one UTC time
            // shared by the whole batch.
            if (ShowHistory) return;

            var ids = GetSelectedQueueItemIds();
            if (ids.Count == 0)
            {
                labelStatus.Text = "Select at least one Outcome Unknown item to reconcile.";
                return;
            }

            User currentUser = myUtil.GetCurrentUser(this);
            // A user id is required because it is passed to the collection call as the confirming
            // user. Without one, nothing is sent.
            if (currentUser == null || !currentUser.Id.HasValue)
            {
                labelStatus.Text = "Your authenticated user could not be verified. Sign in again before reconciling exports.";
                return;
            }
            DateTime confirmedAt = DateTime.UtcNow;

            int confirmed = posted
                ? WorkflowExportQueueItemCollection.ConfirmOutcomePostedByIds(ids, currentUser.Id.Value, confirmedAt)
                : WorkflowExportQueueItemCollection.ConfirmOutcomeNotPostedAndRetryByIds(ids, currentUser.Id.Value, confirmedAt);
            // Every selected id that was not confirmed counts as skipped. For example, 5 ticked
            // with 3 confirmed reports 2 skipped, whatever the reason each was refused.
            int skipped = ids.Count - confirmed;
            string message = string.Format(
                posted
                    ? "{0} outcome-unknown item{1} confirmed as posted and moved to history."
                    : "{0} outcome-unknown item{1} confirmed as not posted and re-queued.",
                confirmed,
                confirmed == 1 ? "" : "s");
            if (skipped > 0)
            {
                message += string.Format(
                    " {0} item{1} not reconciled because {2} no longer Outcome Unknown or no longer available.",
                    skipped,
                    skipped == 1 ? " was" : "s were",
                    skipped == 1 ? "it was" : "they were");
            }

            LoadQueueItems();
            labelStatus.Text = message;
            // Clearing all three boxes after a reconcile means the next confirmation needs the
            // boxes ticked again.
            cbConfirmPostedVerified.Checked = false;
            cbConfirmNotPostedVerified.Checked = false;
            cbConfirmNotPostedServiceRestarted.Checked = false;
        }

        private List<Guid> GetSelectedQueueItemIds()
        {
            var ids = new List<Guid>();
            // Reads the checkbox and hidden id posted back for each rendered row. Rows missing
            // either control, or whose id is not a valid Guid, are dropped silently.
            foreach (RepeaterItem ri in rptItems.Items)
            {
                var cb  = ri.FindControl("cbSelect") as CheckBox;
                var hf  = ri.FindControl("hfId") as HiddenField;
                Guid parsed;
                if (cb != null && cb.Checked && hf != null && Guid.TryParse(hf.Value, out parsed))
                    ids.Add(parsed);
            }
            return ids;
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // Calls the session cleanup hook before any redirect; in this class it does nothing.
            RemoveSessionParms();

            // Honor the caller's requested return page when present (used when
            // opened from a DocType's Integration tab to return to
            // AdminDocTypeIntegration). Reject absolute URLs and anything that
            // doesn't start with a single forward slash so this can't become
            // an open redirect.
            string returnUrl = Request.QueryString["returnUrl"];
            // Destination order: a valid local returnUrl first, then the DocType workflow page
            // when in DocType context, otherwise the general workflow page.
            if (!string.IsNullOrEmpty(returnUrl) && IsLocalReturnUrl(returnUrl))
            {
                Response.Redirect(returnUrl);
                return;
            }

            if (IsFromDocTypeContext())
            {
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx");
                return;
            }

            Response.Redirect("~/Admin/Workflow/AdminWorkflow.aspx");
        }

        /// <summary>
        /// True when this page was opened from a DocType's Integration tab, marked by a
        /// one-shot HttpContext.Items entry or carried over in ViewState.
        /// </summary>
        internal bool IsFromDocTypeContext()
        {
            // Context.Items lasts for one request only, so on later postbacks the answer comes
            // from the ViewState flag set in OnLoad.
            if (Context != null && Context.Items[DocTypeContextItemKey] != null)
            {
                return true;
            }
            // ViewState carries the context across the Refresh postback.
            object fromViewState = ViewState[DocTypeContextViewStateKey];
            return fromViewState is bool && (bool)fromViewState;
        }

        /// <summary>
        /// Static check for callers that have only a request. It is true when the context item is
        /// present, or when the URL path contains the Catalogs Workflow folder, compared
        /// case-insensitively. A null request or URL falls back to the item check alone.
        /// </summary>
        internal static bool IsRequestFromDocTypeContext(HttpRequest request)
        {
            if (HttpContext.Current != null && HttpContext.Current.Items[DocTypeContextItemKey] != null)
            {
                return true;
            }

            string path = request != null && request.Url != null ? request.Url.AbsolutePath : null;
            return !string.IsNullOrEmpty(path)
                && path.IndexOf("/Admin/Catalogs/Workflow/", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool IsLocalReturnUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;

            return url.Length > 1
                && url[0] == '/'
                && (url.Length == 1 || (url[1] != '/' && url[1] != '\\')); // reject protocol-relative '//host' and '/\host'
        }
        #endregion

        /// <summary>
        /// Overrides the base hook with no body; ibBack_Click still calls it before redirecting.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
