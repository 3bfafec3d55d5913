/*
 * Holds part of the admin page for editing a report template: a serializable ReportFilter type
 * that records one filter row, plus predicate factories and checks over the page's _reportFilters
 * list. Each ReportFilter constructor stores its Guid or string key in a different field,
 * depending on its ReportFilterType. SortReportFilters regroups that list in a fixed type order,
 * and the ReportFiltersHave* properties tell whether any filter of a given type is present. The
 * apply-column handler copies the selected list values into _reportColumn, gives it a new Id,
 * attaches it to _reportColumns and rebinds the views. It and the cancel and back handlers then
 * return to the report view and restore the scroll position saved in Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Classic.Admin;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Builds a "catalog name: doc type name" label for a doc type, or returns an empty string
        /// when no doc type with that key can be loaded.
        /// </summary>
        public string GetCatalogDocTypeDetails(Guid docTypeId)
        {
            var docType = new DocType();
            // For example, a doc type named Vendor in a catalog named Invoices yields "Invoices:
            // Vendor"; the catalog is reached through the loaded doc type's
            // UpToCatalogByCatalogId.
            return docType.LoadByPrimaryKey(docTypeId)
                ? docType.UpToCatalogByCatalogId.Name + ": " + docType.Name
                : "";
        }

        #region ReportFilter class

        [Serializable]
        protected partial class ReportFilter : IEquatable<ReportFilter>
        {
            #region ReportFilter Fields

            /// <summary>
            /// Stays Guid.Empty until the Id property is set, which every constructor except the
            /// parameterless one does.
            /// </summary>
            private Guid      _Id = Guid.Empty;
            /// <summary>
            /// Set to true only by the parameterless constructor, and nothing shown here clears it,
            /// so a filter built with an id reports IsNew as false.
            /// </summary>
            private bool      _IsNew;
            private bool      _IsAdded;       // may be new, or may be one restored from the DB

            private ReportFilterType _Type;
            private string           _Details = "";

            /// <summary>
            /// These four match lists start empty for every filter, so code that reads them after
            /// construction finds an empty list rather than null, unless the public field is
            /// reassigned.
            /// </summary>
            public List<FieldMatch> DocTypeFieldMatches           = new List<FieldMatch>();
            public List<FieldMatch> SystemFieldMatches            = new List<FieldMatch>();
            public List<FieldMatch> ApprovalProcessTimeframeMatches = new List<FieldMatch>();
            public List<FieldMatch> WorkQueueArrivalMatches       = new List<FieldMatch>();

            /// <summary>
            /// Each constructor fills at most one of these ids or keys, picked by the filter's
            /// Type; the rest keep their defaults (Guid.Empty or null).
            /// </summary>
            private Guid             _CatalogId;
            private Guid             _DocTypeId;
            /// <summary>
            /// Nullable, so it stays null unless the doc type field constructor sets it.
            /// </summary>
            private DocTypeFieldDataType? _DocTypeFieldType;
            private Guid             _DocTypeFieldId;
            private string           _SystemFieldKey;
            private string           _ApprovalProcessTimeframeKey;
            private string           _WorkQueueArrivalKey;
            private Guid             _ApprovalProcessId;

            #endregion

            #region ReportFilter Properties

            /// <summary>
            /// Setting Id also marks the filter as added, so every constructor that takes an id
            /// produces a filter with IsAdded true.
            /// </summary>
            public Guid     Id { get { return _Id; } set { _Id = value; _IsAdded = true; } }
            public bool     IsNew { get { return _IsNew; } }
            public bool     IsAdded { get { return _IsAdded; } }

            public ReportFilterType Type { get { return _Type; } set { _Type = value; } }
            /// <summary>
            /// Computed on each read from the current Type, so it follows any later change to Type.
            /// </summary>
            public string TypeString => _Type.ToLocalizedString<ReportFilterType>();

            #endregion


            #region ReportFilter Constructors

            /// <summary>
            /// Produces a blank filter flagged as new; its Id stays Guid.Empty and IsAdded false
            /// until Id is assigned.
            /// </summary>
            public ReportFilter()
            {
                _IsNew = true;
            }
            /// <summary>
            /// Stores itemId in the field that matches the type: catalog, doc type or approval
            /// process.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, Guid itemId, string details)
            {
                this.Id = id;
                this.Type = type;
                // For any other type the switch has no case, so itemId is not stored anywhere and
                // only Id, Type and Details are set.
                switch (this.Type)
                {
                    case ReportFilterType.Catalog:
                        this.CatalogId = itemId;
                        break;
                    case ReportFilterType.DocType:
                        this.DocTypeId = itemId;
                        break;
                    case ReportFilterType.ApprovalProcess:
                        this.ApprovalProcessId = itemId;
                        break;
                }

                this.Details = details;
            }
            /// <summary>
            /// Used for doc type field filters; it stores the field's data type and id whatever
            /// type is passed, and does not check that type is DocTypeField.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, DocTypeFieldDataType docTypeFieldType, Guid docTypeFieldId, string details)
            {
                this.Type = type;
                this.Id = id;

                this.DocTypeFieldType = docTypeFieldType;
                this.DocTypeFieldId = docTypeFieldId;
                this.Details = details;
            }
            /// <summary>
            /// Routes a string key by type: SystemField, ApprovalProcessTimeframe and
            /// WorkQueueArrival each get their own key field, and any other type leaves the key
            /// unstored.
            /// </summary>
            public ReportFilter(Guid id, ReportFilterType type, string key, string details)
            {
                this.Type = type;
                this.Id = id;

                switch (type)
                {
                    case ReportFilterType.SystemField:
                        this.SystemFieldKey = key;
                        break;
                    case ReportFilterType.ApprovalProcessTimeframe:
                        this.ApprovalProcessTimeframeKey = key;
                        break;
                    case ReportFilterType.WorkQueueArrival:
                        this.WorkQueueArrivalKey = key;
                        break;
                }
                this.Details = details;
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Each factory returns a delegate that captures the value it was given, for use with
        /// List&lt;ReportFilter&gt; searches such as Find, Exists or RemoveAll.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterByIdPredicate(Guid id)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.Id == id);
            };
        }
        private static Predicate<ReportFilter> FindReportFilterByCatalogIdPredicate(Guid catalogId)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.CatalogId == catalogId);
            };
        }
        private static Predicate<ReportFilter> FindReportFilterByDocTypeIdPredicate(Guid docTypeId)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.DocTypeId == docTypeId);
            };
        }
        private static Predicate<ReportFilter> FindReportFilterByDocTypeFieldIdPredicate(Guid docTypeFieldId)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.DocTypeFieldId == docTypeFieldId);
            };
        }
        /// <summary>
        /// Compares against the filter's SystemFieldKeyEnum, the enum form of the key, rather than
        /// the raw SystemFieldKey string.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterBySystemFieldKeyPredicate(ReportFilterSystemFieldKeyType systemFieldKey)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.SystemFieldKeyEnum == systemFieldKey);
            };
        }
        private static Predicate<ReportFilter> FindReportFilterByApprovalProcessIdPredicate(Guid approvalProcessId)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.ApprovalProcessId == approvalProcessId);
            };
        }
        private static Predicate<ReportFilter> FindReportFilterByApprovalProcessTimeframeKeyPredicate(ReportFilterApprovalProcessTimeframeKeyType apTimeframeKey)
        {
            return delegate(ReportFilter filter)
            {
                return (filter.ApprovalProcessTimeframeKeyEnum == apTimeframeKey);
            };
        }
        /// <summary>
        /// The parameter is named apTimeframeKey, but it holds a work queue arrival key and is
        /// compared with WorkQueueArrivalKeyEnum.
        /// </summary>
        private static Predicate<ReportFilter> FindReportFilterByWorkQueueArrivalKeyPredicate(ReportFilterWorkQueueArrivalKeyType apTimeframeKey)
        {
            return delegate (ReportFilter filter)
            {
                return (filter.WorkQueueArrivalKeyEnum == apTimeframeKey);
            };
        }

        /// <summary>
        /// Rebuilds _reportFilters grouped by type in a fixed order: catalog, doc type, doc type
        /// field, system field, approval process, approval process timeframe, then work queue
        /// arrival. Each group keeps its existing relative order. For example, [DocType A, Catalog
        /// B, DocType C] becomes [Catalog B, DocType A, DocType C].
        /// </summary>
        protected void SortReportFilters()
        {
            var sortedList = new List<ReportFilter>();

            // catalog
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.Catalog)
                {
                    sortedList.Add(filter);
                }
            }
            // doc type
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.DocType)
                {
                    sortedList.Add(filter);
                }
            }
            // doc type field
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.DocTypeField)
                {
                    sortedList.Add(filter);
                }
            }
            // system field
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.SystemField)
                {
                    sortedList.Add(filter);
                }
            }
            // approval process
            foreach (var filter in _reportFilters)
            {
                if (filter.Type == ReportFilterType.ApprovalProcess)
                {
                    sortedList.Add(filter);
                }
            }
            // approval process timeframe
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.ApprovalProcessTimeframe)
                {
                    sortedList.Add(filter);
                }
            }
            // work queue arrival
            foreach (var filter in this._reportFilters)
            {
                if (filter.Type == ReportFilterType.WorkQueueArrival)
                {
                    sortedList.Add(filter);
                }
            }

            // Replaces the field with a new list instead of reordering in place, so any other
            // reference to the old list keeps the old order. A filter whose Type matches none of
            // the seven passes is not carried over.
            this._reportFilters = sortedList;
        }
        /// <summary>
        /// Each ReportFiltersHave* property scans the list and returns true at the first filter of
        /// its type; an empty list gives false.
        /// </summary>
        protected bool ReportFiltersHaveCatalogFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.Catalog)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        protected bool ReportFiltersHaveDocTypeFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.DocType)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        protected bool ReportFiltersHaveDocTypeFieldFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.DocTypeField)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        protected bool ReportFiltersHaveSystemFieldFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.SystemField)
                    {
                        return true;
                    }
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
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        protected bool ReportFiltersHaveApprovalProcessTimeframeFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.ApprovalProcessTimeframe)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        protected bool ReportFiltersHaveWorkQueueArrivalFilter
        {
            get
            {
                foreach (var filter in this._reportFilters)
                {
                    if (filter.Type == ReportFilterType.WorkQueueArrival)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #region Report Filters - Convert

        /// <summary>
        /// Returns a delegate that matches a FieldMatch by Id, for searching the match lists that
        /// each ReportFilter holds.
        /// </summary>
        private static Predicate<FieldMatch> FindFieldMatchByIdPredicate(Guid FieldMatchId)
        {
            return delegate(FieldMatch filterFieldMatch)
            {
                return (filterFieldMatch.Id == FieldMatchId);
            };
        }

        #endregion

        /// <summary>
        /// Page-level working state: the template being edited, its filters, segments and output
        /// columns.
        /// </summary>
        private ReportTemplate _report = new ReportTemplate();
        /// <summary>
        /// SortReportFilters reassigns this list, and the ReportFiltersHave* checks and the
        /// predicate factories above read or search it.
        /// </summary>
        private List<ReportFilter> _reportFilters = new List<ReportFilter>();

        private ReportSegmentCollection _reportSegments = new ReportSegmentCollection();
        private ReportColumnCollection _reportColumns = new ReportColumnCollection();

        /// <summary>
        /// Fills in _reportColumn from whichever list matches its column type, then attaches it to
        /// _reportColumns and returns to the report view.
        /// </summary>
        protected void ibApplyOutputColumn_Click(object sender, ButtonEventArgs e)
        {
            switch (_reportColumn.TypeEnum)
            {
                case ReportColumnType.ReportType:
                    _reportColumn.ReportTypeKey = listOutputColumnReportTypeFields.SelectedValue;
                    // For any other report type, only ReportTypeKey is set from the list.
                    if (_reportColumn.ReportType == ReportType.ApprovalProcessDocuments)
                    {
                        // Enum.Parse throws if ReportTypeKey is not a member name of this enum, so
                        // every entry in listOutputColumnReportTypeFields must be one while the
                        // report type is ApprovalProcessDocuments.
                        switch ((ReportColumnReportTypeApprovalProcessDocumentsType)Enum.Parse(typeof(ReportColumnReportTypeApprovalProcessDocumentsType), _reportColumn.ReportTypeKey))
                        {
                            // Only the to-stage measures below are per stage, so only they
                            // read the stage list; int.Parse throws if that list's value is not an
                            // integer. Other approval process measures leave the stage unset.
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
                                ((esReportColumn)_reportColumn).ApprovalProcessStage = int.Parse(listOutputColumnApprovalProcessStage.SelectedValue);
                                break;
                        }
                    }
                    break;

                case ReportColumnType.SystemField:
                    _reportColumn.SystemFieldTypeKey = listOutputColumnSystemFields.SelectedValue;
                    break;

                case ReportColumnType.DocTypeField:
                    // A doc type field selection either starts with
                    // outputColumnLikeNamedFieldPrefix, in which case the rest of the value is
                    // kept as a field name, or it is a Guid field id. For example, the prefix
                    // followed by Amount stores the name Amount.
                    if (listOutputColumnDocTypeFields.SelectedValue.StartsWith(outputColumnLikeNamedFieldPrefix))
                    {
                        _reportColumn.DocTypeFieldName = listOutputColumnDocTypeFields.SelectedValue.Substring(outputColumnLikeNamedFieldPrefix.Length);
                    }
                    else
                    {
                        // new Guid throws a FormatException if the selected value is neither
                        // prefixed nor a valid Guid string.
                        _reportColumn.DocTypeFieldId = new Guid(listOutputColumnDocTypeFields.SelectedValue);
                    }
                    break;
            }

            // A new Id is assigned on every apply, even if _reportColumn already had one, before
            // it is attached to the collection.
            _reportColumn.Id = Guid.NewGuid();
            _reportColumns.AttachEntity(_reportColumn);

            // Both the output column list and the filter list are rebound so that the report view
            // shows the new column when it becomes active.
            BindOutputColumns();
            BindFilters();
            mvMain.SetActiveView(viewReport);

            // Restores the vertical scroll position saved in Session under Session_ScrollY; when
            // nothing was saved, scrollY keeps its current value. The cast expects the stored
            // value to be a string.
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        /// <summary>
        /// Leaves the output column editor without attaching _reportColumn, returning to the report
        /// view with the saved scroll position.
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
        /// Does the same as cancel: it switches to the report view and restores the scroll
        /// position, and nothing is attached.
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
        /// Returns the member name from a lambda such as () =&gt; x.Name, which yields "Name".
        /// </summary>
        public static string GetPropertyName<T> (System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            // The body must be a member access; for any other body, such as a method call, the as
            // cast gives null and reading Member throws a NullReferenceException.
            return (propertyExpression.Body as System.Linq.Expressions.MemberExpression).Member.Name;
        }
    }              
}
