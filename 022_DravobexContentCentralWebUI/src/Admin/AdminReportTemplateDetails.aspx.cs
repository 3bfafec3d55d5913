/*
 * Code-behind for an admin page that creates or edits a report template along with its filters,
 * segments and output columns. On the first request, OnInit either starts a new template or loads
 * the one named by the "id" query string, redirecting to the template list if no row matches.
 * OnLoad then fills the type and file-mode lists and the form from that template. The seven
 * working objects live in Session between requests: OnUnload writes them at the end of every
 * request and OnLoad reads them back on postbacks, so edits carry across round trips. OnLoad
 * routes postback events by checking __EVENTTARGET and a query-string key, and sets flags that
 * OnLoadComplete reads to remove a match, apply a filter or rebuild the match controls, while
 * GetCommonDocTypeFieldsByFilters finds the document type fields shared by every document type the
 * filters bring into scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;

using EntitySpaces.Core;

using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Controls

        /// <summary>
        /// Page controls bound by ID from the markup; the code below reads and sets them by these
        /// names, so an ID changed in the markup has to change here too.
        /// </summary>
        protected wucAdminTop WucAdminTop1;
        protected HtmlInputHidden scrollY;
        protected ScriptManager scriptManager1;
        protected MultiView mvMain;
        protected View viewReport;
        protected Label Label4;
        protected Panel panelContent;
        protected CheckBox cbEnabled;
        protected Label Label6;
        protected TextBox textName;
        protected Label Label7;
        protected TextBox textDescription;
        protected Label labelType;
        protected DropDownList listReportType;
        protected Label lblFilters;
        protected GridViewWithPageInfo gvFilters;
        protected WebImageButton ibAddFilter;
        protected Label lblSegments;
        protected GridViewWithPageInfo gvSegments;
        protected WebImageButton ibAddSegment;
        protected CheckBox cbCreateSegmentHeaders;
        protected Label lblOutput;
        protected Label labelFilename;
        protected TextBox textFilename;
        protected Label labelFilemode;
        protected DropDownList listFilemode;
        protected Label lblOutputColumns;
        protected GridViewWithPageInfo gvOutputColumns;
        protected WebImageButton ibAddOutputColumn;
        protected Panel panelError;
        protected Label labelError;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected View viewFilter;
        protected Label Label1;
        protected Label labelFilterType;
        protected DropDownList listFilterType;
        protected Panel panelFilterContent;
        protected MultiView mvFilter;
        protected View viewFilterTypeCatalog;
        protected Label labelFilterCatalogs;
        protected DropDownList listFilterCatalogs;
        protected View viewFilterTypeDocType;
        protected Label labelFilterDocTypes;
        protected DropDownList listFilterDocTypes;
        protected View viewFilterTypeSystemField;
        protected Label labelFilterSystemFields;
        protected DropDownList listFilterSystemFields;
        protected Panel panelSystemFieldMatches;
        protected View viewFilterTypeDocTypeField;
        protected Label labelFilterDocTypeFields;
        protected DropDownList listFilterDocTypeFields;
        protected Panel panelDocTypeFieldMatches;
        protected WebImageButton ibAddDocTypeFieldMatchItem;
        protected View viewFilterTypeApprovalProcess;
        protected Label labelFilterApprovalProcesses;
        protected DropDownList listFilterApprovalProcesses;
        protected View viewFilterTypeApprovalProcessTimeframe;
        protected Label labelFilterApprovalProcessTimeframes;
        protected DropDownList listFilterApprovalProcessTimeframes;
        protected HtmlGenericControl hrApprovalProcessTimeframeMatches;
        protected Panel panelApprovalProcessTimeframeMatches;
        protected View viewFilterTypeWorkQueueArrival;
        protected Label labelFilterWorkQueueArrivals;
        protected DropDownList listFilterWorkQueueArrivals;
        protected HtmlGenericControl hrWorkQueueArrivalMatches;
        protected Panel panelWorkQueueArrivalMatches;
        protected View viewFilterTypePacketTemplate;
        protected Label labelFilterPacketTemplates;
        protected DropDownList listFilterPacketTemplates;
        protected HtmlGenericControl hrPacketTemplateMatches;
        protected Panel panelPacketTemplateMatches;
        protected Panel panelMatchError;
        protected Label labelMatchError;
        protected Panel panelFilterError;
        protected Label labelFilterError;
        protected Panel panelFilterMainButtons;
        protected WebImageButton ibApplyFilter;
        protected WebImageButton ibCancelFilter;
        protected Panel panelFilterBackButton;
        protected WebImageButton ibBackFilter;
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

        #region Private Instance Variables:

        // report
        private ReportTemplate _report;

        // reportfilter
        private ReportFilter _reportFilter;
        /// <summary>
        /// Child items of the template being edited; on postbacks OnLoad restores them from Session
        /// and OnUnload writes them back.
        /// </summary>
        private List<ReportFilter> _reportFilters;

        // reportsegment
        private ReportSegment _reportSegment;
        private ReportSegmentCollection _reportSegments;

        // reportcolumn
        private ReportColumn _reportColumn;
        private ReportColumnCollection _reportColumns;

        /// <summary>
        /// Set only in OnInit on the first request and not carried across requests, so it is false
        /// on every postback.
        /// </summary>
        private bool isNew;
        private bool isDocTypeFilterLoad;

        #endregion

        #region Constants:

        /// <summary>
        /// Session keys for the working objects; OnLoad reads a key only if it is present, so a
        /// missing key leaves its field at its default.
        /// </summary>
        private const string session_report = "session_report";
        private const string session_reportFilter = "session_reportFilter";
        private const string session_reportFilters = "session_reportFilters";

        private const string session_reportSegment = "session_reportSegment";
        private const string session_reportSegments = "session_reportSegments";

        private const string session_reportColumn = "session_reportColumn";
        private const string session_reportColumns = "session_reportColumns";

        /// <summary>
        /// Per-visit UI state; OnLoad removes these four keys on the first request, so paging and
        /// the chosen filter type from an earlier visit do not carry over.
        /// </summary>
        private const string session_reportFiltersPageNo = "session_reportFiltersPageNo";
        private const string session_reportFilterTypeSelectedValue = "session_reportFilterTypeSelectedValue";
        private const string session_reportSegmentsPageNo = "session_reportSegmentsPageNo";
        private const string session_reportColumnsPageNo = "session_reportColumnsPageNo";

        private const string Session_ScrollY = "Session_ScrollY";

        /// <summary>
        /// Put in front of a control ID to build the UniqueID that ASP.NET posts in __EVENTTARGET
        /// for controls inside the master page's content area, with '$' between naming containers;
        /// a button moved into another naming container would stop matching the checks in OnLoad.
        /// </summary>
        private const string formFieldPrefix = "master$content$";

        // document type filter
        private const string dtfMatchRemovePrefix = "dtfMatchRemove_";
        private const string dtfMatchTypePrefix = "dtfMatchType_";
        private const string dtfMatchInputPrefix = "dtfMatchInput_";
        private const string dtfMatchInput2Prefix = "dtfMatchInput2_";
        /// <summary>
        /// Query-string key whose presence on a postback marks a doc type field match removal; its
        /// value is passed to RemoveDocTypeFieldMatch in OnLoadComplete.
        /// </summary>
        private const string dtfEventRemoveFieldMatch = "dtfEventRemoveFieldMatch";

        // system field filter
        private const string sfMatchRemovePrefix = "sfMatchRemove_";
        private const string sfMatchTypePrefix = "sfMatchType_";
        private const string sfMatchInputPrefix = "sfMatchInput_";
        private const string sfMatchInput2Prefix = "sfMatchInput2_";
        private const string sfEventRemoveFieldMatch = "sfEventRemoveFieldMatch";

        // approval process timeframe filter
        private const string aptfMatchRemovePrefix = "aptfMatchRemove_";
        private const string aptfMatchTypePrefix = "aptfMatchType_";
        private const string aptfMatchInputPrefix = "aptfMatchInput_";
        private const string aptfMatchInput2Prefix = "aptfMatchInput2_";
        private const string aptfEventRemoveFieldMatch = "aptfEventRemoveFieldMatch";

        // work queue arrival filter
        private const string wqaMatchRemovePrefix = "wqaMatchRemove_";
        private const string wqaMatchTypePrefix = "wqaMatchType_";
        private const string wqaMatchInputPrefix = "wqaMatchInput_";
        private const string wqaMatchInput2Prefix = "wqaMatchInput2_";
        private const string wqaEventRemoveFieldMatch = "wqaEventRemoveFieldMatch";

        // packet template filter
        private const string ptMatchRemovePrefix = "ptMatchRemove_";
        private const string ptMatchTypePrefix = "ptMatchType_";
        private const string ptMatchInputPrefix = "ptMatchInput_";
        private const string ptMatchInput2Prefix = "ptMatchInput2_";
        private const string ptEventRemoveFieldMatch = "ptEventRemoveFieldMatch";

        private const string outputColumnLikeNamedFieldPrefix = "oclnfp_";

        #endregion

        #region Filter Match State

        private DropDownList listFilterDocTypeFieldMatch;
        private DropDownList listFilterSystemFieldMatch;
        private DropDownList listFilterApprovalProcessTimeframeMatch;
        private DropDownList listFilterWorkQueueArrivalMatch;
        private DropDownList listFilterPacketTemplateMatch;

        /// <summary>
        /// Set in OnLoad when part of a postback's work has already run there, and read in
        /// OnLoadComplete to decide what still has to run; as instance fields they start false on
        /// each request.
        /// </summary>
        private bool ApplyFilterInLoadComplete;
        private bool AddDocTypeFieldMatchItemCompletedInLoad;
        private bool RemoveDocTypeFieldMatchInLoadComplete;
        private bool AddSystemFieldMatchItemCompletedInLoad;
        private bool AddApprovalProcessTimeframeMatchItemCompletedInLoad;
        private bool AddWorkQueueArrivalMatchItemCompletedInLoad;

        private Dictionary<ReportTemplate.ReportFilterType, int> _reportFiltersSortOrder;

        #endregion

        #region Event Handlers

        // page
        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit is called, so it is already in place while the base
            // class initialises.
            PagePermissionType = AdminPermission.PermissionType.ReportTemplates;

            base.OnInit(e);

            // Only the first request chooses the template; on postbacks OnLoad replaces _report
            // with the copy kept in Session.
            if (!this.IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                {
                    // No id means a new template: a new row is started, isNew marks it for OnLoad
                    // and FillReportTypes, and Enabled starts checked.
                    _report.AddNew();

                    this.isNew = true;

                    cbEnabled.Checked = true;
                }
                else
                {
                    // The id must parse as a Guid, because new Guid throws FormatException
                    // otherwise; if no row matches, the Session entries are cleared before the
                    // redirect.
                    if (_report.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
                    {
                        this.RemoveSessionParms();
                        Response.Redirect("~/Admin/AdminReportTemplates.aspx");
                    }
                }
            }
        }

        // page
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.IsPostBack)
            {
                // Hidden at the start of each postback, so a message set through ShowError lasts
                // only for the request that set it.
                this.panelError.Visible = false;

                // Runs after OnInit, so from here on a postback works on the copies saved by the
                // previous request's OnUnload.
                if (Session[session_report] != null)           _report = (ReportTemplate)Session[session_report];
                if (Session[session_reportFilter] != null)     _reportFilter = (ReportFilter)Session[session_reportFilter];
                if (Session[session_reportFilters] != null)    _reportFilters = (List<ReportFilter>)Session[session_reportFilters];
                if (Session[session_reportSegment] != null)    _reportSegment = (ReportSegment)Session[session_reportSegment];
                if (Session[session_reportSegments] != null)   _reportSegments = (ReportSegmentCollection)Session[session_reportSegments];
                if (Session[session_reportColumn] != null)     _reportColumn = (ReportColumn)Session[session_reportColumn];
                if (Session[session_reportColumns] != null)    _reportColumns = (ReportColumnCollection)Session[session_reportColumns];
            }
            else
            {
                Session.Remove(session_reportFiltersPageNo);
                Session.Remove(session_reportFilterTypeSelectedValue);
                Session.Remove(session_reportSegmentsPageNo);
                Session.Remove(session_reportColumnsPageNo);
            }

            if (!this.IsPostBack)
            {
                this.FillReportTypes();
                this.FillFileModes();

                if (isNew)
                {
                    // Runs the type-change handler once with null sender and args, so a new
                    // template starts as if its default type had just been picked.
                    this.listReportType_SelectedIndexChanged(null, null);
                    this.textFilename.Text = GetReportFilename();
                }
                else
                {
                    textName.Text = _report.Name;
                    textDescription.Text = _report.Description;
                    textFilename.Text = _report.OutputFilename;
                    // SelectedValue has to equal an item value, and FillFileModes uses enum names
                    // as values, so the stored mode must be one of those names; Enabled and
                    // CreateSegmentHeaders are read with .Value, so a stored template needs both
                    // set.
                    listFilemode.SelectedValue = _report.FileOutputMode;
                    cbEnabled.Checked = _report.Enabled.Value;
                    cbCreateSegmentHeaders.Checked = _report.CreateSegmentHeaders.Value;
                    ibAddOutputColumn.Visible = _report.AllowsUserDefinedOutputColumns;

                    this.LoadOutputColumns();
                    this.LoadSegments();
                    this.LoadFilters();
                }

                // The type is selected only if the list holds it, so a stored type with no
                // matching item keeps the current selection instead of throwing as the file mode
                // would.
                var li = listReportType.Items.FindByValue(_report.Type);
                if (li != null) listReportType.SelectedValue = _report.Type;
            }

            // For 'doc type filter' events...
            if (this.IsPostBack)
            {
                // Only records the removal here; the removal itself runs in OnLoadComplete.
                if (Request.QueryString[dtfEventRemoveFieldMatch] != null)
                {
                    RemoveDocTypeFieldMatchInLoadComplete = true;
                }

                // For Apply on the filter view, the match controls of all five filter kinds are
                // rebuilt during Load so their posted values can be read back, and ApplyFilter
                // itself is deferred to OnLoadComplete.
                if (Request.Form["__EVENTTARGET"] == formFieldPrefix + ibApplyFilter.ID)
                {
                    ShowAnyDocTypeFieldMatchControls();
                    ShowAnySystemFieldMatchControls();
                    ShowAnyApprovalProcessTimeframeMatchControls();
                    ShowAnyWorkQueueArrivalMatchControls();
                    ShowAnyPacketTemplateMatchControls();
                    ApplyFilterInLoadComplete = true;
                }

                // Adding a doc type field match item runs entirely in OnLoad, and the flag keeps
                // OnLoadComplete from rebuilding those controls a second time.
                if (Request.Form["__EVENTTARGET"] == formFieldPrefix + ibAddDocTypeFieldMatchItem.ID)
                {
                    AddDocTypeFieldMatchItem();
                    ShowAnyDocTypeFieldMatchControls();
                    AddDocTypeFieldMatchItemCompletedInLoad = true;
                }
            }
        }

        // page
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            // For 'doc type filter' events...
            if (RemoveDocTypeFieldMatchInLoadComplete)
            {
                // The value of the query-string key is passed through unchanged, so it identifies
                // the match to remove.
                RemoveDocTypeFieldMatch(Request.QueryString[dtfEventRemoveFieldMatch]);
            }

            // Applying a filter returns early, which skips the rebuild below; this request's match
            // controls were already rebuilt in OnLoad.
            if (ApplyFilterInLoadComplete)
            {
                ApplyFilter();
                return;
            }

            // Each kind's match controls are rebuilt unless its flag shows OnLoad already handled
            // it this request.
            if (!AddDocTypeFieldMatchItemCompletedInLoad) ShowAnyDocTypeFieldMatchControls();
            if (!AddSystemFieldMatchItemCompletedInLoad) ShowAnySystemFieldMatchControls();
            if (!AddApprovalProcessTimeframeMatchItemCompletedInLoad) ShowAnyApprovalProcessTimeframeMatchControls();
            if (!AddWorkQueueArrivalMatchItemCompletedInLoad) ShowAnyWorkQueueArrivalMatchControls();
        }

        // page
        protected override void OnUnload(EventArgs e)
        {
            // Runs at the end of every request, the first one included; Session.Add replaces any
            // value already stored under the same key.
            Session.Add(session_report, _report);
            Session.Add(session_reportFilter, _reportFilter);
            Session.Add(session_reportFilters, _reportFilters);

            Session.Add(session_reportSegment, _reportSegment);
            Session.Add(session_reportSegments, _reportSegments);

            Session.Add(session_reportColumn, _reportColumn);
            Session.Add(session_reportColumns, _reportColumns);

            base.OnUnload(e);
        }

        /// <summary>
        /// Shows the message in the page's error panel, which stays visible until OnLoad hides it
        /// again on the next postback.
        /// </summary>
        protected void ShowError(string errorMessage)
        {
            panelError.Visible = true;
            labelError.Text = errorMessage;
        }

        protected void FillFileModes()
        {
            listFilemode.Items.Clear();
            // One item per enum value: the text is the localized name and the value is the enum
            // member's name, which is what _report.FileOutputMode is matched against.
            foreach (ReportTemplate.ReportFileOutputMode reportFileOutputMode in Enum.GetValues(typeof(ReportTemplate.ReportFileOutputMode)))
            {
                listFilemode.Items.Add(new ListItem(EnumExtensions.ToLocalizedString<ReportTemplate.ReportFileOutputMode>(reportFileOutputMode), reportFileOutputMode.ToString()));
            }
        }

        protected void FillReportTypes()
        {
            listReportType.Items.Clear();
            foreach (ReportTemplate.ReportType reportType in Enum.GetValues(typeof(ReportTemplate.ReportType)))
            {
                // Item values are enum names, the same form FindByValue in OnLoad uses to find
                // _report.Type.
                listReportType.Items.Add(new ListItem(EnumExtensions.ToLocalizedString<ReportTemplate.ReportType>(reportType), reportType.ToString()));
            }
            // The type can be picked only for a new template; for an existing one the list is
            // shown but disabled.
            listReportType.Enabled = isNew;
        }

        /// <summary>
        /// Collects the non-line-item document type fields present in every document type in scope,
        /// reassigning both ref arguments to new containers. Scope is built in passes: doc types
        /// named by DocType and PacketTemplate filters come first, then the doc types of filtered
        /// catalogs, or of all catalogs when there is no catalog or packet template filter. Returns
        /// true when at least one common field is found.
        /// </summary>
        protected bool GetCommonDocTypeFieldsByFilters(ref List<Guid> docTypeFieldIds, ref Dictionary<Guid, string> docTypeFieldNames)
        {
            // Keyed by field id; the final loop treats each value as the number of processed doc
            // types that contain that field.
            Dictionary<Guid, int> matches = new Dictionary<Guid, int>();

            // initialize docTypeFieldIds and docTypeFieldNames...
            docTypeFieldIds = new List<Guid>();
            docTypeFieldNames = new Dictionary<Guid, string>();

            // docTypesChecked gives the denominator a field's count must reach; catalogsChecked
            // lets the catalog passes skip catalogs already reached through a filtered doc type.
            List<Guid> catalogsChecked = new List<Guid>();
            List<Guid> docTypesChecked = new List<Guid>();

            HashSet<Guid> docTypeIdsDerivedFromPacketTemplates = new HashSet<Guid>();

            // get a list of all selected document type ids for all filters...
            foreach (Guid docTypeId in _reportFilters.SelectMany(filter =>
            {
                if (filter.Type == ReportTemplate.ReportFilterType.DocType)
                {
                    return new Guid[] { filter.DocTypeId };
                }
                if (filter.Type == ReportTemplate.ReportFilterType.PacketTemplate)
                {
                    PacketTemplate packetTemplate = new PacketTemplate();
                    // If the packet template cannot be loaded, its filter adds no doc types.
                    if (packetTemplate.LoadByPrimaryKey(filter.PacketTemplateId))
                    {
                        return packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.Select(x => x.DocTypeId.Value);
                    }
                }
                return new Guid[] { };
            }))
            {
                // Each doc type taken from a filter raises the total that a field must reach to be
                // kept.
                docTypesChecked.Add(docTypeId);

                // match fields regardless of whether its parent catalog is user selected...
                DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                // Loads fields of every field type but excludes line-item fields, the same query
                // used in the catalog passes.
                if (docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                {
                    // add docTypeFields to matches...
                    this.AddDocTypeFieldsToList(docTypeFields, ref matches, ref docTypeFieldNames);
                }

                // inbed catalogs also shouldn't be double processed...
                if (!catalogsChecked.Contains(docTypeFields[0].UpToDocTypeByDocTypeId.CatalogId.Value))
                {
                    // The catalog is taken from the first field's parent doc type; recording it
                    // means the catalog passes skip that whole catalog, so its other doc types are
                    // never added.
                    catalogsChecked.Add(docTypeFields[0].UpToDocTypeByDocTypeId.CatalogId.Value);
                }
            }

            bool case1 = ReportFiltersHaveCatalogFilter;
            bool case2 = ReportFiltersHavePacketTemplateFilter;

            // With a catalog filter, scope widens to the doc types of each filtered catalog,
            // skipping catalogs and doc types already processed.
            if (case1 || case2)
            {
                // get a list of filtered catalog IDs...
                IEnumerable<Guid> catalogIds = case1 ? _reportFilters.Where(x => x.Type == ReportTemplate.ReportFilterType.Catalog).Select(x => x.CatalogId)
                    : docTypeIdsDerivedFromPacketTemplates;

                foreach (Guid catalogId in catalogIds)
                {
                    if (!catalogsChecked.Contains(catalogId))
                    {
                        // get a list of doc types that the selected catalog contains...
                        DocTypeCollection docTypes = new DocTypeCollection();
                        if (docTypes.LoadByCatalogId(catalogId))
                        {
                            foreach (DocType docType in docTypes)
                            {
                                // ignore doc types whose fields have already been processed...
                                if (!docTypesChecked.Contains(docType.Id.Value))
                                {
                                    docTypesChecked.Add(docType.Id.Value);

                                    DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                                    if (docTypeFields.LoadByDocTypeIdAndFieldType(docType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                                    {
                                        // add docTypeFields to matches...
                                        this.AddDocTypeFieldsToList(docTypeFields, ref matches, ref docTypeFieldNames);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With neither catalog nor packet template filters, every catalog is scanned,
            // including when only DocType filters exist; a catalog that held a filtered doc type
            // is skipped, but the doc types of every other catalog are added.
            if(!case1 && !case2)
            {
                // get a list of all catalogs...
                CatalogCollection catalogs = new CatalogCollection();
                if (catalogs.LoadAll())
                {
                    foreach (Catalog catalog in catalogs)
                    {
                        // process catalog and its doc types only if catalog hasn't already been processed...
                        if (!catalogsChecked.Contains(catalog.Id.Value))
                        {
                            // get a list of doc types that the selected catalog contains...
                            DocTypeCollection docTypes = new DocTypeCollection();
                            if (docTypes.LoadByCatalogId(catalog.Id.Value))
                            {
                                foreach (DocType docType in docTypes)
                                {
                                    // ignore doc types whose fields have already been processed...
                                    if (!docTypesChecked.Contains(docType.Id.Value))
                                    {
                                        docTypesChecked.Add(docType.Id.Value);

                                        DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                                        if (docTypeFields.LoadByDocTypeIdAndFieldType(docType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                                        {
                                            // add docTypeFields to matches...
                                            this.AddDocTypeFieldsToList(docTypeFields, ref matches, ref docTypeFieldNames);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // got to do a count of the total number of doc types that met this criteria...
            foreach (KeyValuePair<Guid, int> match in matches)
            {
                Guid docTypeId = match.Key;
                int count = match.Value;
                // A field is kept only if every processed doc type had it: with doc types A
                // (fields f1, f2) and B (fields f1, f3), the counts are f1=2, f2=1 and f3=1
                // against docTypesChecked.Count of 2, so only f1 is kept.
                if (count == docTypesChecked.Count)
                {
                    docTypeFieldIds.Add(docTypeId);
                }
            }

            // False when nothing is shared, including when no doc types were processed and matches
            // stayed empty.
            return docTypeFieldIds.Count > 0;
        }

        #endregion
    }
}
