/*
 * Builds the dashboard widget that shows, for one approval process, how many steps currently sit
 * with each process member, and turns a click on a row into an Admin Approval Queue filter. On a
 * full render the constructor points the widget's edit action at the settings control and loads
 * the rows. Rows are shown only to administrators or to users with approval-process or doc-type
 * admin permission on the process's document type. Each member with current steps yields a
 * StageTotal row, and a group member with Multi routing adds a sub-row for each user. In an Ajax
 * call the presenter reads a row's filter values from form data, applies them as admin-queue
 * column filters, and returns a redirect script.
 */
using Dravobex.ContentCentral.BusinessObjects;
using APM = Dravobex.ContentCentral.BusinessObjects.ApprovalProcessMember;
using APS = Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStep;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalProcessStageTotals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class ApprovalProcessStageTotalsWidgetPresenter : WidgetPresenter
    {
        /// <summary>
        /// Form keys that Ajax_GetContent reads a clicked row's catalog, document type, process,
        /// stage name and stage position from.
        /// </summary>
        internal static class Constants
        {
            public const string _ApprProcStageTotals_FormKey_CatalogNameForFiltering = "_ApprProcStageTotals_CatalogNameForFiltering";
            public const string _ApprProcStageTotals_FormKey_DocTypeNameForFiltering = "_ApprProcStageTotals_DocTypeNameForFiltering";
            public const string _ApprProcStageTotals_FormKey_APNameForFiltering = "_ApprProcStageTotals_APNameForFiltering";
            public const string _ApprProcStageTotals_FormKey_APStageNameForFiltering = "_ApprProcStageTotals_APStageNameForFiltering";
            public const string _ApprProcStageTotals_FormKey_APStagePositionForFiltering = "_ApprProcStageTotals_APStagePositionForFiltering";
        }

        private ApprovalProcessStageTotalsWidgetView_I _localView { get; set; }

        public ApprovalProcessStageTotalsWidgetPresenter(ApprovalProcessStageTotalsWidgetView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;

            if (!isAjax)
            {
                // Tells the base widget which control edits this widget's settings.
                _localView.UpdateWidgetUserControlPath = "~/Dashboard/Widgets/ApprovalProcessStageTotalsWidgetConfigure.ascx";
                LoadApprovalProcessStageTotals();
            }
        }

        public void LoadApprovalProcessStageTotals()
        {
            // Any widget type other than stage totals leaves the view empty.
            var widget = _UserDashboardItem.Widget as UserDashboardItem.ApprovalProcessStageTotalsWidget;
            if (widget == null) return;

            bool isAdmin = _currentUser.IsAdministrator();

            // A non-administrator is checked against the unified permissions for the process's
            // document type; either the approval-process admin flag or the doc-type admin flag is
            // enough.
            if (isAdmin == false)
            {
                var perm = DocTypePermission.GetUnifiedPermissions(widget.ApprovalProcess.DocTypeId.Value, _currentUser.Id.Value, null, null, null, null);
                isAdmin = perm.AllowApprovalProcessAdmin.Value || perm.AllowDocTypeAdmin.Value;
            }

            // Without permission the method returns before the process name or the no-documents
            // message is set, so the widget stays blank.
            if (isAdmin == false) return;

            _localView.ProcessName = widget.ApprovalProcess.Name.ToUpperInvariant();

            bool foundAtLeastOneStage = false;

            // Get Approval Process members for the process
            ApprovalProcessMemberCollection memberCollection = new ApprovalProcessMemberCollection();
            memberCollection.LoadByApprovalProcess(widget.ApprovalProcessId);
            // Each member of the process is visited in the order the collection loaded them, and
            // each can add at most one main row.
            foreach (var apm in memberCollection)
            {
                // For each member, get the number of steps where the member is current
                int stageCount = ApprovalProcessStepCollection.GetCountByApprovalProcessMember(apm.Id.Value, true);
                // A member with no current steps gets no row and does not set
                // foundAtLeastOneStage.
                if (stageCount > 0)
                {
                    foundAtLeastOneStage = true;

                    // The catalog and document type names come from the process's document type,
                    // so they are the same for every row.
                    DocType dt = widget.ApprovalProcess.UpToDocTypeByDocTypeId;

                    // Add the stage total row
                    bool success = AddStageTotalRow(widget.ApprovalProcess
                        , dt.UpToCatalogByCatalogId.Name, dt.Name
                        , apm, stageCount, false, null);

                    // Add the "by individual" sub-totals
                    if (success && apm.TypeEnum == APM.MemberType.Group && apm.GroupMemberRoutingTypeEnum == APM.GroupRoutingType.Multi)
                    {
                        // Sub-rows exist only for group members with Multi routing, and only when
                        // that member's main row was added. The set makes each user counted once
                        // even if they own several steps: steps for users A, A, B run two per-user
                        // counts, one for A and one for B.
                        HashSet<Guid> uniqueUserIds = new HashSet<Guid>();
                        foreach (var aps in apm.ApprovalProcessStepCollectionByApprovalProcessMemberId)
                        {
                            // Steps with no assigned user add no sub-row.
                            if (aps.UserId.HasValue)
                            {
                                if (uniqueUserIds.Add(aps.UserId.Value))
                                {
                                    // The same count as the main row, narrowed to one user; a user
                                    // whose steps are not current gets no sub-row.
                                    int userStageCount = ApprovalProcessStepCollection.GetCountByApprovalProcessMember(apm.Id.Value, true, aps.UserId.Value);
                                    if (userStageCount > 0)
                                    {
                                        AddStageTotalRow(widget.ApprovalProcess
                                           , dt.UpToCatalogByCatalogId.Name, dt.Name
                                           , apm, userStageCount, true, aps);
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // The no-documents message is set only for a permitted user when no member had a
            // current step.
            if (foundAtLeastOneStage == false)
            {
                _localView.ShowNoDocsMessage = true;
            }
        }

        /// <summary>
        /// Loads a StageTotal control and fills in its display text and the values a click will
        /// filter on, then adds it to the view. Returns false only when the control could not be
        /// loaded, and that also suppresses the member's per-user sub-rows.
        /// </summary>
        private bool AddStageTotalRow(ApprovalProcess ap, string catalogName, string docTypeName, APM apm, int stageCount, bool isSubheading, APS aps)
        {
            // A new Page serves only as the object that loads the user control.
            Page page = new Page();

            StageTotal st = (StageTotal)page.LoadControl("~/Dashboard/Widgets/ApprovalProcessStageTotals/StageTotal.ascx");
            if (st != null)
            {
                string memberNameForDisplay;
                string memberNameForFiltering = null;

                // For displaying, use the member name override if specified
                if (isSubheading == false)
                {
                    // A main row shows the member name override if one is set, otherwise the
                    // member name. Its filter name stays null, so a click on it filters by stage
                    // position without a current-member condition.
                    memberNameForDisplay = !string.IsNullOrEmpty(apm.MemberNameOverride)
                        ? apm.MemberNameOverride
                                : apm.MemberName;
                }
                else
                {
                    // Use the person for displays for people subheadings
                    memberNameForDisplay = aps.UpToUserByUserId.DomainUserName;

                    // Build Approval Process Current Member Expression
                    if (apm.TypeEnum != APM.MemberType.Background)
                    {
                        bool needsPrefix;
                        // A per-user sub-row for a non-background member gets a current-member
                        // expression for the CurrentMember filter; a background member's sub-row
                        // keeps a null filter name.
                        memberNameForFiltering = MaterialDesign.DataAccess.ContentCardCollectionAdminApprovalQueueDataSource.GetApprovalProcessCurrentMemberExpression(apm, aps, null, ap, out needsPrefix);
                    }
                }

                st.IsSubheading = isSubheading;
                st.StageNameForDisplay = memberNameForDisplay;
                st.StageNameForFiltering = memberNameForFiltering;
                // The member's position is what ties a row to a stage when the queue is filtered.
                st.StagePositionForFiltering = apm.Position.Value;
                st.CatalogNameForFiltering = catalogName;
                st.DocTypeNameForFiltering = docTypeName;
                st.ApprovalProcessNameForFiltering = ap.Name;
                st.Total = stageCount;

                _localView.AddStageTotal(st);
                return true;
            }

            return false;
        }        

        /// <summary>
        /// Makes the given element call dashboard_widget_click with the admin-queue URL when
        /// clicked.
        /// </summary>
        public static void AddOnClickHandler(HtmlControl div)
        {
            div.Attributes.Add("onclick", GetDashboardWidgetRedirectHandler(true));
        }

        /// <summary>
        /// Produces one of two scripts for the same absolute admin-queue URL: the click handler for
        /// a widget element, or the redirect returned after an Ajax filter has been applied.
        /// </summary>
        private static string GetDashboardWidgetRedirectHandler(bool isOnClick)
        {
            string url = VirtualPathUtility.ToAbsolute("~/ApprovalQueue/AdminQueue.aspx");

            if (isOnClick == false) return string.Format("md_redirectTo('{0}', true);", url);

            return string.Format("dashboard_widget_click('{0}');", url);
        }

        /// <summary>
        /// Turns the filter values posted by a clicked row into Admin Approval Queue column
        /// filters, then returns a script that redirects to the queue.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            try
            {
                string catalogName = _formData[Constants._ApprProcStageTotals_FormKey_CatalogNameForFiltering];
                string docTypeName = _formData[Constants._ApprProcStageTotals_FormKey_DocTypeNameForFiltering];
                string apName = _formData[Constants._ApprProcStageTotals_FormKey_APNameForFiltering];
                string stageName = _formData[Constants._ApprProcStageTotals_FormKey_APStageNameForFiltering];
                string stagePositionStr = _formData[Constants._ApprProcStageTotals_FormKey_APStagePositionForFiltering];

                int stagePos;
                // A process name and a parsable stage position are both required, and otherwise
                // null is returned and no filter is applied. For example, "3" parses to 3, while
                // "" or "x" returns null. The catalog and document type are not checked and are
                // added as Equals conditions even when null.
                if (string.IsNullOrEmpty(apName) || int.TryParse(stagePositionStr, out stagePos) == false) return null;

                // Catalog, document type, process name and stage position are each matched
                // exactly.
                ColumnFilters2 cfs = new ColumnFilters2();

                cfs.Add(new ColumnFilter2()
                {
                    ColumnKey = "Catalog",
                    DataType = GridColumn.TypeOfData.Text,
                    Condition = new RuleTextNode2() { Rule = TextFilterRules2.Equals, Value = catalogName }
                });

                cfs.Add(new ColumnFilter2()
                {
                    ColumnKey = "DocumentType",
                    DataType = GridColumn.TypeOfData.Text,
                    Condition = new RuleTextNode2() { Rule = TextFilterRules2.Equals, Value = docTypeName }
                });

                cfs.Add(new ColumnFilter2()
                {
                    ColumnKey = "ApprovalProcess",
                    DataType = GridColumn.TypeOfData.Text,
                    Condition = new RuleTextNode2() { Rule = TextFilterRules2.Equals, Value = apName }
                });

                cfs.Add(new ColumnFilter2()
                {
                    ColumnKey = "ApprovalProcessStagePosition",
                    DataType = GridColumn.TypeOfData.Numeric,
                    Condition = new RuleNumberNode2() { Rule = NumericFilterRules2.Equals, Value = stagePos }
                });

                // The current-member condition is added only when the row carried a member
                // expression, which happens only for per-user sub-rows.
                if (string.IsNullOrEmpty(stageName) == false)
                {
                    cfs.Add(new ColumnFilter2()
                    {
                        ColumnKey = "CurrentMember",
                        DataType = GridColumn.TypeOfData.Text,
                        Condition = new RuleTextNode2() { Rule = TextFilterRules2.Equals, Value = stageName }
                    });
                }

                // A FilterPresenter in Ajax mode, built on a new Filter view and the same form
                // data, applies the filter set before the redirect script is returned.
                var sf = new FilterPresenter(new Filter(), _formData, true);
                sf.Ajax_ApplyFilter(cfs);

                return GetDashboardWidgetRedirectHandler(false);
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown in a message box built from the outer message
                // and the inner message, if there is one, with line breaks turned into spaces.
                LogHelper.Log(ex);
                return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScriptContent("Error setting Admin Approval Queue filter." + "<br /><br />" + ex.Message.Replace(Environment.NewLine, " "), (ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty));
            }
        }
    }
}
