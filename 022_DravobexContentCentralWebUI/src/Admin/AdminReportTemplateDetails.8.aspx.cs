/*
 * Handles the output-column editor and the in-memory report filter list of the report template
 * admin page. The apply handler copies the selected list values onto `_reportColumn` according to
 * its column type, gives it a new Id, attaches it to `_reportColumns`, rebinds output columns and
 * filters, and then returns to the report view. Apply, cancel and back all restore the scroll
 * position saved in session. The predicate factories build lookup delegates over `ReportFilter`
 * and `FieldMatch`. `SortReportFilters` reorders `_reportFilters` by the rank that
 * `_reportFiltersSortOrder` gives each filter type, and the `ReportFiltersHave...` properties scan
 * that same list for a given type. `ReportFilter` is a serializable nested partial class whose
 * constructors route an id or key into the field that matches the filter type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Commits the column being edited. `_reportColumn` must already carry its `TypeEnum`,
        /// because that value alone decides which list control is read.
        /// </summary>
        protected void ibApplyOutputColumn_Click(object sender, ButtonEventArgs e)
        {
            // Only report-type, system-field and doc-type-field columns copy a list value. Any
            // other type skips the switch but is still given a new Id and attached.
            switch (_reportColumn.TypeEnum)
            {
                case ReportColumnType.ReportType:
                    // The stored key is later parsed as an enum member name, so for
                    // approval-process document columns every list value must exactly name a
                    // `ReportColumnReportTypeApprovalProcessDocumentsType` member, or `Enum.Parse`
                    // throws.
                    _reportColumn.ReportTypeKey = listOutputColumnReportTypeFields.SelectedValue;
                    if (_reportColumn.ReportType == ReportType.ApprovalProcessDocuments)
                    {
                        ReportColumnReportTypeApprovalProcessDocumentsType reportTypeKey =
                            (ReportColumnReportTypeApprovalProcessDocumentsType)
                            Enum.Parse(
                                typeof (ReportColumnReportTypeApprovalProcessDocumentsType),
                                _reportColumn.ReportTypeKey);

                        // Only the first/latest approval or rejection "to stage" keys, in their
                        // plain, Multiple, _User and _Notes forms, need a stage. Any other key
                        // leaves `ApprovalProcessStage` as it was.
                        switch (reportTypeKey)
                        {
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
                            case ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
                                // `int.Parse` throws a `FormatException` if the stage list has no
                                // numeric selection, for example when it is empty.
                                _reportColumn.ApprovalProcessStage = int.Parse(listOutputColumnApprovalProcessStage.SelectedValue);
                                break;
                        }
                    }
                    break;
                case ReportColumnType.SystemField:
                    _reportColumn.SystemFieldTypeKey = listOutputColumnSystemFields.SelectedValue;
                    break;
                case ReportColumnType.DocTypeField:
                    // Values starting with `outputColumnLikeNamedFieldPrefix` select a field by
                    // name, and only the text after the prefix is stored. For example, the prefix
                    // followed by `Amount` stores `Amount`.
                    if (listOutputColumnDocTypeFields.SelectedValue.StartsWith(outputColumnLikeNamedFieldPrefix))
                    {
                        _reportColumn.DocTypeFieldName = listOutputColumnDocTypeFields.SelectedValue.Substring(outputColumnLikeNamedFieldPrefix.Length);
                    }
                    else
                    {
                        // Every other value must be a GUID string; the `Guid` constructor throws a
                        // `FormatException` otherwise.
                        _reportColumn.DocTypeFieldId = new Guid(listOutputColumnDocTypeFields.SelectedValue);
                    }
                    break;
            }

            // A fresh Id is assigned on every apply, so the column enters the collection under a
            // new identity each time.
            _reportColumn.Id = Guid.NewGuid();
            _reportColumns.AttachEntity(_reportColumn);

            // Rebinding happens after the attach so the new column shows up. Filters are rebound
            // too because their choices can depend on the output columns.
            BindOutputColumns();
            BindFilters();

            mvMain.SetActiveView(viewReport);

            // The scroll offset saved in session is written to the `scrollY` field so the report
            // view can scroll back. Nothing is written when no offset was saved, and a non-string
            // session value would make the cast throw.
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }

        }

        /// <summary>
        /// Cancelling only switches views. `_reportColumn` is never attached, so nothing edited on
        /// the column page reaches `_reportColumns`.
        /// </summary>
        protected void ibCancelOutputColumn_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }

        }

        /// <summary>
        /// Back behaves exactly like cancel: it returns to the report view and restores the scroll
        /// offset.
        /// </summary>
        protected void ibBackOutputColumn_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }

        }

        /// <summary>
        /// Binding the filters currently just reorders `_reportFilters` into type order.
        /// </summary>
        protected void BindReportFilters() {
            SortReportFilters();

        }

        /// <summary>
        /// Each factory captures its argument in a closure and returns a delegate for
        /// `List&lt;ReportFilter&gt;` methods such as `Find` or `FindAll`.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterByIdPredicate(Guid id)
        {
            return delegate(ReportFilter filter)
             {
                 return filter.Id == id;
             };
        }
        private static Predicate<ReportFilter> FindReportFilterByCatalogIdPredicate(Guid catalogId)
        {
            return delegate(ReportFilter filter)
            {
                return filter.CatalogId == catalogId;
            };
        }

        private static Predicate<ReportFilter> FindReportFilterByDocTypeIdPredicate(Guid docTypeId)
        {
            return delegate(ReportFilter filter)
            {
                return filter.DocTypeId == docTypeId;
            };
        }

        private static Predicate<ReportFilter> FindReportFilterByDocTypeFieldIdPredicate(Guid docTypeFieldId)
        {
            return delegate(ReportFilter filter)
            {
                return filter.DocTypeFieldId == docTypeFieldId;
            };
        }

        /// <summary>
        /// Filters with no system field key never match, whatever key is searched for.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterBySystemFieldKeyPredicate(ReportFilterSystemFieldKeyType systemFieldKey)
        {
            return delegate(ReportFilter filter)
            {
                return filter.SystemFieldKeyEnum != null &&
                   filter.SystemFieldKeyEnum == systemFieldKey;
            };
        }

        private static Predicate<ReportFilter> FindReportFilterByApprovalProcessIdPredicate(Guid approvalProcessId)
        {
            return delegate(ReportFilter filter)
            {
                return filter.ApprovalProcessId == approvalProcessId;
            };
        }

        /// <summary>
        /// Filters without a timeframe key never match.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterByApprovalProcessTimeframeKeyPredicate(ReportFilterApprovalProcessTimeframeKeyType apTimeframeKey)
        {
            return delegate(ReportFilter filter)
            {
                return filter.ApprovalProcessTimeframeKeyEnum != null &&
                   filter.ApprovalProcessTimeframeKeyEnum == apTimeframeKey;
            };
        }

        /// <summary>
        /// Same pattern for work-queue arrival keys. Despite its name, the parameter holds a
        /// `ReportFilterWorkQueueArrivalKeyType` value.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterByWorkQueueArrivalKeyPredicate(ReportFilterWorkQueueArrivalKeyType apTimeframeKey)
        {
            return delegate(ReportFilter filter)
            {
                return filter.WorkQueueArrivalKeyEnum != null &&
                   filter.WorkQueueArrivalKeyEnum == apTimeframeKey;
            };
        }

        private static Predicate<ReportFilter> FindReportFilterByPacketTemplateIdPredicate(Guid packetTemplateId)
        {
            return delegate(ReportFilter filter)
            {
                return filter.PacketTemplateId == packetTemplateId;
            };
        }
        
        /// <summary>
        /// `OrderBy` is a stable sort, so filters of the same type keep their relative order. The
        /// sort-order lookup must succeed for the type of every filter in the list. A new list
        /// replaces the field rather than being sorted in place.
        /// </summary>
        protected void SortReportFilters()
        {
            List<ReportFilter> sortedReportFilters = new List<ReportFilter>(_reportFilters.OrderBy(filter => _reportFiltersSortOrder[filter.Type]));
            _reportFilters = sortedReportFilters;
        }

        [Serializable()]
        protected partial class ReportFilter : IEquatable<ReportFilter>
        {
            /// <summary>
            /// Only this constructor sets `_IsNew`, so `IsNew` is true just for filters created
            /// through it.
            /// </summary>
            public ReportFilter()
            {
                _IsNew = true;
            }

            /// <summary>
            /// `itemId` lands in the field that matches `type`. DocTypeField, SystemField and any
            /// type not listed discard it; only `Id`, `Type` and `Details` are kept.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, Guid itemId, string details)
            {
                // Assigning `Id` through the property also sets `_IsAdded`, so filters built by
                // this constructor report `IsAdded` as true.
                Id = id;
                Type = type;
                switch (Type)
                {
                    case ReportFilterType.Catalog:
                        CatalogId = itemId;
                        break;
                    case ReportFilterType.DocType:
                        DocTypeId = itemId;
                        break;
                    case ReportFilterType.ApprovalProcess:
                        ApprovalProcessId = itemId;
                        break;
                    case ReportFilterType.PacketTemplate:
                        PacketTemplateId = itemId;
                        break;
                    case ReportFilterType.DocTypeField:
                        break;
                    case ReportFilterType.SystemField:
                        break;
                }
                Details = details;
            }

            /// <summary>
            /// Meant for doc-type-field filters, but it stores the field data type and id without
            /// checking `type`.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, DocTypeFieldDataType docTypeFieldType, Guid docTypeFieldId, string details)
            {
                Type = type;
                Id = id;
                DocTypeFieldType = docTypeFieldType;
                DocTypeFieldId = docTypeFieldId;
                Details = details;
            }

            /// <summary>
            /// `key` is kept only for SystemField, ApprovalProcessTimeframe and WorkQueueArrival
            /// filters; for any other type it is dropped.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, string key, string details)
            {
                Type = type;
                Id = id;
                switch (type)
                {
                    case ReportFilterType.SystemField:
                        SystemFieldKey = key;
                        break;
                    case ReportFilterType.ApprovalProcessTimeframe:
                        ApprovalProcessTimeframeKey = key;
                        break;
                    case ReportFilterType.WorkQueueArrival:
                        WorkQueueArrivalKey = key;
                        break;
                }
                Details = details;
            }

            private bool _IsNew;
            /// <summary>
            /// Becomes true the first time `Id` is assigned, including inside the parameterised
            /// constructors.
            /// </summary>
            private bool _IsAdded;
            private Guid _Id = Guid.Empty;
            private ReportFilterType _Type;
            private Guid _CatalogId;
            private Guid _DocTypeId;
            /// <summary>
            /// Nullable so that filters which are not doc-type-field filters can leave the data
            /// type unset.
            /// </summary>
            private DocTypeFieldDataType? _DocTypeFieldType;
            private Guid _DocTypeFieldId;
            private string _SystemFieldKey;
            private string _ApprovalProcessTimeframeKey;
            private string _WorkQueueArrivalKey;
            private Guid _ApprovalProcessId;
            private Guid _PacketTemplateId;
            /// <summary>
            /// Starts as an empty string rather than null, so callers can use `Details` without a
            /// null check.
            /// </summary>
            private string _Details = "";
            /// <summary>
            /// The match lists start empty rather than null, so callers can add matches without
            /// allocating them first.
            /// </summary>
            public List<FieldMatch> DocTypeFieldMatches = new List<FieldMatch>();
            public List<FieldMatch> SystemFieldMatches = new List<FieldMatch>();
            public List<FieldMatch> ApprovalProcessTimeframeMatches = new List<FieldMatch>();
            public List<FieldMatch> WorkQueueArrivalMatches = new List<FieldMatch>();
            public List<FieldMatch> PacketTemplateMatches = new List<FieldMatch>();

            public Guid Id
            {
                get { return _Id; }
                // Every assignment, even of `Guid.Empty`, marks the filter as added.
                set { _Id = value; _IsAdded = true; }
            }

            public bool IsNew
            {
                get { return _IsNew; }
            }

            public bool IsAdded
            {
                get { return _IsAdded; }
            }

            public ReportFilterType Type
            {
                get { return _Type; }
                set { _Type = value; }
            }

            /// <summary>
            /// `Type` rendered through `ToLocalizedString` for display.
            /// </summary>
            public string TypeString
            {
                get
                { return Type.ToLocalizedString(); }
            }

        }

        /// <summary>
        /// Returns true at the first catalog filter found. An empty `_reportFilters` yields false,
        /// as in each of the sibling properties below.
        /// </summary>
        protected bool ReportFiltersHaveCatalogFilter
        {
            get
            {
                foreach (ReportFilter  filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.Catalog)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveDocTypeFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.DocType)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveDocTypeFieldFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.DocTypeField)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveSystemFieldFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.SystemField)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveApprovalProcessFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.ApprovalProcess)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveApprovalProcessTimeframeFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.ApprovalProcessTimeframe)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHaveWorkQueueArrivalFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.WorkQueueArrival)
                        return true;
                }
                return false;
            }
        }

        protected bool ReportFiltersHavePacketTemplateFilter
        {
            get
            {
                foreach (var filter in _reportFilters)
                {
                    if (filter.Type == ReportFilterType.PacketTemplate)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Counts PacketTemplate filters instead of only testing whether one exists, so callers can
        /// tell a single filter from several.
        /// </summary>
        protected int ReportFiltersHavingPacketTemplateFilterCount
        {
            get
            {
                return _reportFilters.Count(x => x.Type == ReportFilterType.PacketTemplate);
            }
        }

        /// <summary>
        /// Builds a `Find` delegate that matches a `FieldMatch` by its Id.
        /// </summary>
        private static Predicate<FieldMatch> FindFieldMatchByIdPredicate(Guid FieldMatchId)
        {
            return delegate(FieldMatch filterFieldMatch)
             {
                 return filterFieldMatch.Id == FieldMatchId;
             };
        }

        /// <summary>
        /// Loads the doc type by primary key and returns "CatalogName: DocTypeName". For example,
        /// catalog `Invoices` and doc type `Vendor` give "Invoices: Vendor". An empty string is
        /// returned when no doc type is found.
        /// </summary>
        public string GetCatalogDocTypeDetails(Guid docTypeId)
        {
            DocType docType = new DocType();
            if (docType.LoadByPrimaryKey(docTypeId))
            {
                return docType.UpToCatalogByCatalogId.Name + ": " + docType.Name;
            }

            return "";
        }

        /// <summary>
        /// Returns the name of the member accessed in the lambda body; for example, `() =&gt;
        /// x.Name` gives "Name". If the body is not a member access, such as a method call,
        /// `memberExpression` is null and reading `Member` throws a `NullReferenceException`.
        /// </summary>
        public static string GetPropertyName<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            var lambda = propertyExpression as System.Linq.Expressions.LambdaExpression;
            var memberExpression = lambda.Body as System.Linq.Expressions.MemberExpression;

            return memberExpression.Member.Name;
        }
    }
}
