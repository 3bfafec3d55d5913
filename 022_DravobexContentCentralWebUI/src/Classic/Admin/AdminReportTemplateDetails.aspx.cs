/*
 * Code-behind for an admin page that creates or edits a report template, together with its
 * filters, segments and output columns. OnInit decides whether the template is new or loaded by
 * the id query-string value. On postbacks, OnLoad restores the working objects from Session; on
 * the first request it fills the form. OnUnload writes those objects back to Session, so each
 * request picks up the objects left by the one before it. Some postback actions are only flagged
 * in OnLoad and carried out in OnLoadComplete, once the dynamic match controls have been rebuilt.
 * GetCommonDocTypeFieldsByFilters and AddDocTypeFieldsToList work out which document type fields
 * are shared by every document type that the current filters reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI;
using System.Web.UI;
using System.Xml.Linq;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        #region Protected Controls

        /// <summary>
        /// These fields match the markup control IDs and are assigned when ASP.NET builds the
        /// page's control tree. mvMain switches between the report view and the views for a single
        /// filter, segment and output column.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden scrollY;
        protected System.Web.UI.ScriptManager scriptManager1;
        protected System.Web.UI.WebControls.MultiView mvMain;
        protected System.Web.UI.WebControls.View viewReport;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Panel panelContent;
        protected System.Web.UI.WebControls.CheckBox cbEnabled;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.TextBox textName;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.TextBox textDescription;
        protected System.Web.UI.WebControls.Label labelType;
        protected System.Web.UI.WebControls.DropDownList listReportType;
        protected System.Web.UI.WebControls.Label lblFilters;
        protected GridViewWithPageInfo gvFilters;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddFilter;
        protected System.Web.UI.WebControls.Label lblSegments;
        protected GridViewWithPageInfo gvSegments;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddSegment;
        protected System.Web.UI.WebControls.CheckBox cbCreateSegmentHeaders;
        protected System.Web.UI.WebControls.Label lblOutput;
        protected System.Web.UI.WebControls.Label labelFilename;
        protected System.Web.UI.WebControls.TextBox textFilename;
        protected System.Web.UI.WebControls.Label labelFilemode;
        protected System.Web.UI.WebControls.DropDownList listFilemode;
        protected System.Web.UI.WebControls.Label lblOutputColumns;
        protected GridViewWithPageInfo gvOutputColumns;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddOutputColumn;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.View viewFilter;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelFilterType;
        protected System.Web.UI.WebControls.DropDownList listFilterType;
        protected System.Web.UI.WebControls.Panel panelFilterContent;
        protected System.Web.UI.WebControls.MultiView mvFilter;
        protected System.Web.UI.WebControls.View viewFilterTypeCatalog;
        protected System.Web.UI.WebControls.Label labelFilterCatalogs;
        protected System.Web.UI.WebControls.DropDownList listFilterCatalogs;
        protected System.Web.UI.WebControls.View viewFilterTypeDocType;
        protected System.Web.UI.WebControls.Label labelFilterDocTypes;
        protected System.Web.UI.WebControls.DropDownList listFilterDocTypes;
        protected System.Web.UI.WebControls.View viewFilterTypeSystemField;
        protected System.Web.UI.WebControls.Label labelFilterSystemFields;
        protected System.Web.UI.WebControls.DropDownList listFilterSystemFields;
        protected System.Web.UI.WebControls.Panel panelSystemFieldMatches;
        protected System.Web.UI.WebControls.View viewFilterTypeDocTypeField;
        protected System.Web.UI.WebControls.Label labelFilterDocTypeFields;
        protected System.Web.UI.WebControls.DropDownList listFilterDocTypeFields;
        protected System.Web.UI.WebControls.Panel panelDocTypeFieldMatches;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddDocTypeFieldMatchItem;
        protected System.Web.UI.WebControls.View viewFilterTypeApprovalProcess;
        protected System.Web.UI.WebControls.Label labelFilterApprovalProcesses;
        protected System.Web.UI.WebControls.DropDownList listFilterApprovalProcesses;
        protected System.Web.UI.WebControls.View viewFilterTypeApprovalProcessTimeframe;
        protected System.Web.UI.WebControls.Label labelFilterApprovalProcessTimeframes;
        protected System.Web.UI.HtmlControls.HtmlGenericControl hrApprovalProcessTimeframeMatches;
        protected System.Web.UI.WebControls.DropDownList listFilterApprovalProcessTimeframes;
        protected System.Web.UI.WebControls.Panel panelApprovalProcessTimeframeMatches;
        protected System.Web.UI.WebControls.View viewFilterTypeWorkQueueArrival;
        protected System.Web.UI.WebControls.Label labelFilterWorkQueueArrivals;
        protected System.Web.UI.WebControls.DropDownList listFilterWorkQueueArrivals;
        protected System.Web.UI.HtmlControls.HtmlGenericControl hrWorkQueueArrivalMatches;
        protected System.Web.UI.WebControls.Panel panelWorkQueueArrivalMatches;
        protected System.Web.UI.WebControls.Panel panelMatchError;
        protected System.Web.UI.WebControls.Label labelMatchError;
        protected System.Web.UI.WebControls.Panel panelFilterError;
        protected System.Web.UI.WebControls.Label labelFilterError;
        protected System.Web.UI.WebControls.Panel panelFilterMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApplyFilter;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancelFilter;
        protected System.Web.UI.WebControls.Panel panelFilterBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBackFilter;
        protected View viewSegment;
        protected Label Label2;
        protected Panel panelSegmentContent;
        protected Label labelSegmentType;
        protected DropDownList listSegmentType;
        protected Panel panelSegmentDocTypeFields;
        protected Label labelSegmentDocTypeFields;
        protected DropDownList listSegmentDocTypeFields;
        protected Panel panelSegmentError;                                        
        protected Label labelSegmentError;
        protected Panel panelSegmentMainButtons;
        protected WebImageButton ibApplySegment;
        protected WebImageButton ibCancelSegment;
        protected Panel panelSegmentBackButton;
        protected WebImageButton ibBackSegment;
        protected View viewOutput;
        protected Label labelOutputColumnDetails;
        protected Label labelOutputColumnType;
        protected DropDownList listOutputColumnType;
        protected Panel panelOutputContent;
        protected MultiView mvOutputColumn;
        protected View viewOutputColumnReportType;
        protected Label labelOutputColumnReportTypeFields;
        protected DropDownList listOutputColumnReportTypeFields;
        protected Panel panelOutputColumnApprovalProcessStage;
        protected Label labelOutputColumnApprovalProcessStage;
        protected DropDownList listOutputColumnApprovalProcessStage;
        protected View viewOutputColumnSystemFields;
        protected Label labelOutputColumnSystemFields;
        protected DropDownList listOutputColumnSystemFields;
        protected View viewOutputColumnDocTypeFields;
        protected Label labelOutputColumnDocTypeFields;
        protected DropDownList listOutputColumnDocTypeFields;
        protected Panel panelOutputColumnError;
        protected Label labelOutputError;
        protected Panel panelOutputColumnMainButtons;
        protected WebImageButton ibApplyOutputColumn;
        protected WebImageButton ibCancelOutputColumn;
        protected Panel panelOutputColumnBackButton;
        protected WebImageButton ibBackOutputColumn;

        #endregion

        /// <summary>
        /// Session keys for the template and its child objects. OnUnload writes each of them, and
        /// OnLoad reads each one back on a postback.
        /// </summary>
        private const string session_report = "session_report";
        private const string session_reportFilter = "session_reportFilter";
        private const string session_reportFilters = "session_reportFilters";
        private const string session_reportSegment = "session_reportSegment";
        private const string session_reportSegments = "session_reportSegments";
        private const string session_reportColumn = "session_reportColumn";
        private const string session_reportColumns = "session_reportColumns";

        /// <summary>
        /// Paging and selection keys. On each fresh, non-postback visit, OnLoad removes the first
        /// four so no stale values carry over from an earlier visit.
        /// </summary>
        private const string session_reportFiltersPageNo = "session_reportFiltersPageNo";
        private const string session_reportFilterTypeSelectedValue = "session_reportFilterTypeSelectedValue";
        private const string session_reportSegmentsPageNo = "session_reportSegmentsPageNo";
        private const string session_reportColumnsPageNo = "session_reportColumnsPageNo";
        private const string Session_ScrollY = "Session_ScrollY";

        /// <summary>
        /// Five strings for each kind of match list. dtfEventRemoveFieldMatch is also read as a
        /// query-string key, whose value OnLoadComplete passes to RemoveDocTypeFieldMatch.
        /// </summary>
        private const string dtfMatchRemovePrefix = "dtfMatchRemove_";
        private const string dtfMatchTypePrefix = "dtfMatchType_";
        private const string dtfMatchInputPrefix = "dtfMatchInput_";
        private const string dtfMatchInput2Prefix = "dtfMatchInput2_";
        private const string dtfEventRemoveFieldMatch = "dtfEventRemoveFieldMatch";
        private const string sfMatchRemovePrefix = "sfMatchRemove_";
        private const string sfMatchTypePrefix = "sfMatchType_";
        private const string sfMatchInputPrefix = "sfMatchInput_";
        private const string sfMatchInput2Prefix = "sfMatchInput2_";
        private const string sfEventRemoveFieldMatch = "sfEventRemoveFieldMatch";
        private const string aptfMatchRemovePrefix = "aptfMatchRemove_";
        private const string aptfMatchTypePrefix = "aptfMatchType_";
        private const string aptfMatchInputPrefix = "aptfMatchInput_";
        private const string aptfMatchInput2Prefix = "aptfMatchInput2_";
        private const string aptfEventRemoveFieldMatch = "aptfEventRemoveFieldMatch";
        private const string wqaMatchRemovePrefix = "wqaMatchRemove_";
        private const string wqaMatchTypePrefix = "wqaMatchType_";
        private const string wqaMatchInputPrefix = "wqaMatchInput_";
        private const string wqaMatchInput2Prefix = "wqaMatchInput2_";
        private const string wqaEventRemoveFieldMatch = "wqaEventRemoveFieldMatch";

        private const string outputColumnLikeNamedFieldPrefix = "oclnfp_";

        DropDownList listFilterDocTypeFieldMatch;
        DropDownList listFilterSystemFieldMatch;
        DropDownList listFilterApprovalProcessTimeframeMatch;
        DropDownList listFilterWorkQueueArrivalMatch;

        /// <summary>
        /// The single filter, segment and column objects are kept across postbacks through Session,
        /// in the same way as _report and the collections.
        /// </summary>
        private ReportFilter _reportFilter;
        private ReportSegment _reportSegment;
        private ReportColumn _reportColumn;

        /// <summary>
        /// Set only in OnInit on the first request without an id. A new page object is built for
        /// every request, so this is false on every postback.
        /// </summary>
        private bool isNew;

        /// <summary>
        /// These flags are raised in OnLoad and read in OnLoadComplete, which lets work be deferred
        /// or duplicate control drawing be skipped.
        /// </summary>
        private bool ApplyFilterInLoadComplete;
        private bool AddDocTypeFieldMatchItemCompletedInLoad;
        private bool RemoveDocTypeFieldMatchInLoadComplete;
        private bool AddSystemFieldMatchItemCompletedInLoad;
        private bool AddApprovalProcessTimeframeMatchItemCompletedInLoad;
        private bool AddWorkQueueArrivalMatchItemCompletedInLoad;
        private bool isDocTypeFilterLoad;

        #region Page Level Events

        /// <summary>
        /// Only the first request chooses the template: with no id a new row is added to _report,
        /// otherwise the row is loaded by that GUID. Nothing is loaded here on postbacks, because
        /// OnLoad replaces _report with the copy kept in Session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.ReportTemplates;
            base.OnInit(e);

            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                {
                    // AddNew starts a fresh entity. isNew becomes true only for this first
                    // request.
                    _report.AddNew();
                    isNew = true;

                    //set defaults
                    cbEnabled.Checked = true;
                    // Returning here skips the primary-key load below, which would otherwise try
                    // to parse an id that is absent.
                    return;
                }

                // new Guid throws a FormatException when the id is not in GUID format. A
                // well-formed id with no matching row clears the page's session values and sends
                // the user back to the template list.
                if (!_report.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Session is the page's store between requests: each postback starts from the objects
            // that OnUnload saved at the end of the previous request. A null entry is skipped, so
            // that field keeps whatever value it already had.
            if (IsPostBack)
            {
                // The panel is hidden on every postback, so a message set through ShowError
                // appears for one response only.
                panelError.Visible = false;

                if (Session[session_report] != null) { _report = (ReportTemplate)Session[session_report]; }
                if (Session[session_reportFilter] != null) { _reportFilter = (ReportFilter)Session[session_reportFilter]; }
                if (Session[session_reportFilters] != null) { _reportFilters = (List<ReportFilter>)Session[session_reportFilters]; }
                if (Session[session_reportSegment] != null) { _reportSegment = (ReportSegment)Session[session_reportSegment]; }
                if (Session[session_reportSegments] != null) { _reportSegments = (ReportSegmentCollection)Session[session_reportSegments]; }
                if (Session[session_reportColumn] != null) { _reportColumn = (ReportColumn)Session[session_reportColumn]; }
                if (Session[session_reportColumns] != null) { _reportColumns = (ReportColumnCollection)Session[session_reportColumns]; }
            }
            else
            {
                // A fresh visit drops any paging and filter-type choices left in Session from an
                // earlier visit to this page.
                Session.Remove(session_reportFiltersPageNo);
                Session.Remove(session_reportFilterTypeSelectedValue);
                Session.Remove(session_reportSegmentsPageNo);
                Session.Remove(session_reportColumnsPageNo);
            }

            if (!IsPostBack)
            {
                FillReportTypes();
                FillFileModes();

                if (isNew)
                {
                    // The handler is called directly with null arguments so a new template gets
                    // the same setup as when the user changes the type. It therefore must not
                    // depend on its sender or event args.
                    listReportType_SelectedIndexChanged(null, null);
                    textFilename.Text = GetReportFilename();
                }
                else
                {
                    textName.Text = _report.Name;
                    textDescription.Text = _report.Description;
                    textFilename.Text = _report.OutputFilename;
                    // SelectedValue must match an item value, and FillFileModes sets those values
                    // to the enum member names. A stored mode not in the list makes the
                    // DropDownList throw.
                    listFilemode.SelectedValue = _report.FileOutputMode;
                    // Calling .Value on these nullable flags requires a stored value; a null flag
                    // would throw InvalidOperationException.
                    cbEnabled.Checked = _report.Enabled.Value;
                    cbCreateSegmentHeaders.Checked = _report.CreateSegmentHeaders.Value;
                    // The button for adding output columns is visible only for templates whose
                    // type allows user-defined columns.
                    ibAddOutputColumn.Visible = _report.AllowsUserDefinedOutputColumns;
                    LoadOutputColumns();
                    LoadSegments();
                    LoadFilters();
                }

                // Looking the value up first avoids the exception that SelectedValue throws for a
                // type FillReportTypes did not list. When there is no match, the list keeps its
                // default, first-item selection.
                ListItem item = listReportType.Items.FindByValue(_report.Type);

                if (item != null)
                {
                    listReportType.SelectedValue = _report.Type;
                }
            }

            if (IsPostBack)
            {
                // The remove request arrives as a query-string value, not a control event. It is
                // only flagged here and handled in OnLoadComplete.
                if (Request.QueryString[dtfEventRemoveFieldMatch] != null)
                {
                    RemoveDocTypeFieldMatchInLoadComplete = true;
                }

                // ASP.NET fills the __EVENTTARGET form field with the control that raised the
                // postback; here it is compared with the button's ID. All four kinds of match
                // controls are rebuilt first, so they exist again before ApplyFilter runs in
                // OnLoadComplete.
                if (Request.Form["__EVENTTARGET"] == ibApplyFilter.ID)
                {
                    ShowAnyDocTypeFieldMatchControls();
                    ShowAnySystemFieldMatchControls();
                    ShowAnyApprovalProcessTimeframeMatchControls();
                    ShowAnyWorkQueueArrivalMatchControls();

                    ApplyFilterInLoadComplete = true;
                }

                // The new match row is added and the controls are drawn right away. The flag stops
                // OnLoadComplete from drawing the doc type field matches a second time.
                if (Request.Form["__EVENTTARGET"] == ibAddDocTypeFieldMatchItem.ID)
                {
                    AddDocTypeFieldMatchItem();
                    ShowAnyDocTypeFieldMatchControls();

                    AddDocTypeFieldMatchItemCompletedInLoad = true;
                }
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            // The removal runs before anything else here, so it happens before any apply in the
            // same request.
            if (RemoveDocTypeFieldMatchInLoadComplete)
            {
                RemoveDocTypeFieldMatch(Request.QueryString[dtfEventRemoveFieldMatch]);
            }

            if (ApplyFilterInLoadComplete)
            {
                // An apply ends the work for this request. Its match controls were already rebuilt
                // in OnLoad, so the redraws below are skipped.
                ApplyFilter();
                return;
            }

            // Each kind of match control is redrawn unless its flag shows that OnLoad already drew
            // it in this request; drawing twice would add the same controls again.
            if (!AddDocTypeFieldMatchItemCompletedInLoad)
            {
                ShowAnyDocTypeFieldMatchControls();
            }

            if (!AddSystemFieldMatchItemCompletedInLoad)
            {
                ShowAnySystemFieldMatchControls();
            }

            if (!AddApprovalProcessTimeframeMatchItemCompletedInLoad)
            {
                ShowAnyApprovalProcessTimeframeMatchControls();
            }

            if (!AddWorkQueueArrivalMatchItemCompletedInLoad)
            {
                ShowAnyWorkQueueArrivalMatchControls();
            }

        }

        /// <summary>
        /// Saving at unload captures every change made during the request. Session.Add replaces any
        /// entry with the same key, and a null field is stored as null, which OnLoad then skips.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            Session.Add(session_report, _report);
            Session.Add(session_reportFilter, _reportFilter);
            Session.Add(session_reportFilters, _reportFilters);
            Session.Add(session_reportSegment, _reportSegment);
            Session.Add(session_reportSegments, _reportSegments);
            Session.Add(session_reportColumn, _reportColumn);
            Session.Add(session_reportColumns, _reportColumns);

            base.OnUnload(e);
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Shows the message in the page's error panel. OnLoad hides the panel again on the next
        /// postback.
        /// </summary>
        protected void ShowError(string errorMessage)
        {
            panelError.Visible = true;
            labelError.Text = errorMessage;
        }

        #endregion

        #region List Functions

        /// <summary>
        /// Adds one item per enum member, ordered by value. Each item shows localized text and uses
        /// the member name as its value, which is the form OnLoad matches against
        /// _report.FileOutputMode.
        /// </summary>
        protected void FillFileModes()
        {
            listFilemode.Items.Clear();

            foreach (ReportTemplate.ReportFileOutputMode mode in Enum.GetValues(typeof(ReportTemplate.ReportFileOutputMode)))
            {
                listFilemode.Items.Add(new ListItem(mode.ToLocalizedString<ReportTemplate.ReportFileOutputMode>(), mode.ToString()));
            }
        }

        /// <summary>
        /// Builds the type list the same way: localized text, with the enum member name as each
        /// item's value.
        /// </summary>
        protected void FillReportTypes()
        {
            listReportType.Items.Clear();

            foreach (ReportTemplate.ReportType type in Enum.GetValues(typeof(ReportTemplate.ReportType)))
            {
                listReportType.Items.Add(new ListItem(type.ToLocalizedString<ReportTemplate.ReportType>(), type.ToString()));
            }

            // The type can only be chosen for a new template. On postbacks and for existing
            // templates the list stays disabled.
            listReportType.Enabled = isNew;
        }

        /// <summary>
        /// Finds the field keys present on every doc type in scope. Scope starts with the DocType
        /// filters. It then adds either the doc types of the Catalog filters or, when there is no
        /// catalog filter, those of every catalog; in both cases, catalogs already reached through
        /// a DocType filter are skipped. Both ref arguments are replaced with new objects. The
        /// method returns true when at least one common field is found.
        /// </summary>
        protected bool GetCommonDocTypeFieldsByFilters(ref List<Guid> docTypeFieldIds, ref Dictionary<Guid, string> docTypeFieldNames)
        {
            // docTypeFieldCount maps a field key to the number of in-scope doc types that carry
            // it. The names dictionary keeps every field seen, not only the common ones.
            var docTypeFieldCount = new Dictionary<Guid, int>();
            docTypeFieldIds = new List<Guid>();
            docTypeFieldNames = new Dictionary<Guid, string>();
            var testFilterCatalogIds = new List<Guid>();
            var testFilterDocTypeIds = new List<Guid>();

            // Each distinct DocType filter adds its doc type once. Its catalog is recorded so the
            // later passes do not expand that catalog into all of its doc types.
            foreach (var filter in _reportFilters)
            {
                if (filter.Type == ReportTemplate.ReportFilterType.DocType && !testFilterDocTypeIds.Contains(filter.DocTypeId))
                {
                    testFilterDocTypeIds.Add(filter.DocTypeId);

                    var docTypeFields2 = new DocTypeFieldCollection();

                    if (docTypeFields2.LoadByDocTypeIdAndFieldType(
                        filter.DocTypeId,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.NonLineItem))
                    {
                        AddDocTypeFieldsToList(docTypeFields2, ref docTypeFieldCount, ref docTypeFieldNames);
                    }

                    if (!testFilterCatalogIds.Contains(docTypeFields2[0].UpToDocTypeByDocTypeId.CatalogId.Value))
                    {
                        testFilterCatalogIds.Add(docTypeFields2[0].UpToDocTypeByDocTypeId.CatalogId.Value);
                    }
                }
            }

            // Catalog filters widen the scope to every doc type in their catalogs.
            // testFilterDocTypeIds stops any doc type from being counted twice.
            if (ReportFiltersHaveCatalogFilter)
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportTemplate.ReportFilterType.Catalog && !testFilterCatalogIds.Contains(filter.CatalogId))
                    {
                        DocTypeCollection docTypes = new DocTypeCollection();

                        if (docTypes.LoadByCatalogId(filter.CatalogId))
                        {
                            foreach (DocType dt in docTypes)
                            {
                                if (!testFilterDocTypeIds.Contains(dt.Id.Value))
                                {
                                    testFilterDocTypeIds.Add(dt.Id.Value);

                                    var docTypeFields2 = new DocTypeFieldCollection();

                                    if (docTypeFields2.LoadByDocTypeIdAndFieldType(
                                        dt.Id.Value,
                                        DocTypeFieldType.All,
                                        DocTypeFieldLineItemType.NonLineItem))
                                    {
                                        AddDocTypeFieldsToList(docTypeFields2, ref docTypeFieldCount, ref docTypeFieldNames);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With no catalog filter, every catalog is searched, again skipping catalogs already
            // reached through a DocType filter.
            if (!ReportFiltersHaveCatalogFilter)
            {
                var catalogs = new CatalogCollection();

                if (catalogs.LoadAll())
                {
                    foreach (var c in catalogs)
                    {
                        if (!testFilterCatalogIds.Contains(c.Id.Value))
                        {
                            DocTypeCollection docTypes = new DocTypeCollection();

                            if (docTypes.LoadByCatalogId(c.Id.Value))
                            {
                                foreach (DocType dt in docTypes)
                                {
                                    if (!testFilterDocTypeIds.Contains(dt.Id.Value))
                                    {
                                        testFilterDocTypeIds.Add(dt.Id.Value);

                                        var docTypeFields2 = new DocTypeFieldCollection();

                                        if (docTypeFields2.LoadByDocTypeIdAndFieldType(
                                            dt.Id.Value,
                                            DocTypeFieldType.All,
                                            DocTypeFieldLineItemType.NonLineItem))
                                        {
                                            AddDocTypeFieldsToList(docTypeFields2, ref docTypeFieldCount, ref docTypeFieldNames);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Example: doc types A and B are in scope, A has fields keyed G and X, and B has G and
            // Y. The counts are G=2, X=1 and Y=1 against 2 doc types, so only G is kept. A doc
            // type whose field load returns false still counts toward the total, so in that case
            // no field can match.
            foreach (var item in docTypeFieldCount)
            {
                Guid docTypeFieldId = item.Key;
                int count = item.Value;

                if (count == testFilterDocTypeIds.Count)
                {
                    docTypeFieldIds.Add(docTypeFieldId);
                }
            }

            return (docTypeFieldIds.Count > 0);
        }

        /// <summary>
        /// Keys each field by its GlobalDocTypeFieldId when set, and otherwise by its own Id.
        /// Fields tied to the same global field on different doc types therefore share one counter.
        /// The first name seen for a key is kept, and the key's count rises by one for each field
        /// passed in.
        /// </summary>
        protected void AddDocTypeFieldsToList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, int> docTypeFieldCount, ref Dictionary<Guid, string> docTypeFieldNames)
        {
            foreach (var dtf in dtfc)
            {
                if (dtf.GlobalDocTypeFieldId.HasValue)
                {
                    if (!docTypeFieldNames.ContainsKey(dtf.GlobalDocTypeFieldId.Value))
                    {
                        docTypeFieldNames.Add(dtf.GlobalDocTypeFieldId.Value, dtf.Name);
                    }

                    if (docTypeFieldCount.ContainsKey(dtf.GlobalDocTypeFieldId.Value))
                    {
                        docTypeFieldCount[dtf.GlobalDocTypeFieldId.Value]++;
                    }
                    else
                    {
                        docTypeFieldCount.Add(dtf.GlobalDocTypeFieldId.Value, 1);
                    }
                }
                else
                {
                    if (!docTypeFieldNames.ContainsKey(dtf.Id.Value))
                    {
                        docTypeFieldNames.Add(dtf.Id.Value, dtf.Name);
                    }

                    if (docTypeFieldCount.ContainsKey(dtf.Id.Value))
                    {
                        docTypeFieldCount[dtf.Id.Value]++;
                    }
                    else
                    {
                        docTypeFieldCount.Add(dtf.Id.Value, 1);
                    }
                }
            }
        }

        #endregion
    }
}
