using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.FilterPresenter;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter;
using BusinessObjects = Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Linq;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    /// <summary>
    /// Abstract class responsible for generating a collection of cards based on the specified data table and page parameters.
    /// </summary>
    public abstract class ContentCardCollectionDocumentDataSource : LocalContentCardCollectionDataSource, IFilterableDataSource, IFilterableOrSortableDataSourceBase, ISortableDataSource
    {
        //This can be needed for filtering during CC operations
        public const string ServerSideMetadataName_Catalog = "Catalog";

        public const string ServerSideMetadataName_DocType = "DocType";

        protected Nullable<Guid> _documentId { get; set; }
        protected Packet _packet { get; set; }
        protected GridColumn.TypeOfGrid _contentLocation { get; set; }

        private BusinessObjects.GridColumn.ColumnInfoCollection _fieldsForFiltering { get; set; }

        protected ColumnFilters2 _filters { get; set; }

        //Filter Restrictions will be used for restricting filter operations for certain fields associated with certain profile
        //For example, DocType filtering will not be done if catalog level packet profiles are selected(if set in class) 
        private Dictionary<string, FilterRestrictions> _filterRestrictions;

        protected DataOrder _dataOrder { get; set; }

        protected NameValueCollection _formData { get; set; }

        public GridColumn.ColumnInfoCollection FieldsForFilteringOrSorting { get=> _fieldsForFiltering; }

        public ColumnFilters2 Filters => _filters;

        public Dictionary<string, FilterRestrictions> FilterRestrictions => _filterRestrictions;

        public Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter.DataOrder SortOrder => Common.ConvertDataOrderClass_ContentCardCollectionDataSourceToFilterAndSort(_dataOrder);

        /// <summary>
        /// This assumes any filter in the collection counts as applied, including filters with an
        /// empty condition.
        /// </summary>
        public bool IsFilterApplied => _filters is not null && _filters.Count >= 1;

        public bool IsSortApplied => _dataOrder != null && !string.IsNullOrEmpty(_dataOrder.ColumnInfoKey);

        //These two variables will be used as a cached total number of documents and folders
        //that must be loaded from the filesystem, the user end filtering, or initialized later using querystring
        protected Nullable<int> TotalFilesCached { get; set; }
        protected Nullable<int> TotalFoldersCached { get; set; }

        /// <summary>
        /// Folder browsing related variables from BrowseCatalogPage
        /// </summary>
        protected string _browsePath = String.Empty;

        protected FolderInfo _folderInfo;
        protected Guid _browseCatalogId;

        /// <summary>
        /// Returns the document types contained in the dataset for the specified metadata filters
        /// </summary>
        /// <returns>The document types in the dataset</returns>
        public abstract DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters);

        public ContentCardCollectionDocumentDataSource(Page page, User currentUser, Nullable<Guid> documentId, Packet packet, HttpSessionState sessionState, TypeOfGrid contentLocation, string encryptedFolderInfo = null, NameValueCollection formData = null) :
            base(page, currentUser, sessionState, contentLocation)
        {
            _documentId = documentId;
            _packet = packet;
            _contentLocation = contentLocation;
            _formData = formData;

            if (!String.IsNullOrEmpty(encryptedFolderInfo))
            {
                SetCatalogBrowserVariables(encryptedFolderInfo);
            }

            //InitMetadata will set the Filter, DataOrder, and FilterRestriction variables
            InitMetadata();
        }

        private void SetCatalogBrowserVariables(string encryptedPath)
        {
            // The constructor already guards against an empty value, but the early return keeps
            // this method safe to call on its own.
            if (String.IsNullOrEmpty(encryptedPath))
            {
                _browsePath = String.Empty;
                return;
            }

            _folderInfo = FolderInfo.CreateFromEncrypted(encryptedPath);
            _browseCatalogId = _folderInfo.CatalogId;
            _browsePath = _folderInfo.FullPath;
        }

        private static string GetBrowsePathFromEncryptedFolderInfo(string encryptedFolderInfo)
        {
            if (String.IsNullOrEmpty(encryptedFolderInfo))
            {
                return "";
            }

            return FolderInfo.CreateFromEncrypted(encryptedFolderInfo).FullPath;
        }

        /// <summary>
        /// Sets filtering metadata associated with the page being rendered. Once set, fields for filtering and sorting must be reinitialized.
        /// </summary>
        private void InitMetadata()
        {
            DocPropsSettings settings = new DocPropsSettings();

            //Initialize the filters collection that will be sent to the doctype collection load object
            //These filters only pertain to metadata associated with specific locations and will include the following fields:
            //Catalog (Database grid metadata)
            //Document Type (Database grid metadata)
            ColumnFilters2 metadataFilters = new ColumnFilters2();
            //Don't want to sort these collections coming only from the database
            IGridResultsFieldCollection<IGridResultsField> db_gridResultsFields;
            
            //Store the values of all of these filters in a single list for persistence
            #region Metadata Filters

            #region Load Grid Results, Select Catalog Filters, and Build Metadata Filter            
            if (Common.LoadUserGridResultsFields(_contentLocation, _currentUser, _browsePath, out db_gridResultsFields, true, _browseCatalogId))
            {
                //From the fields, select the document grid result field that pertains to the catalog
                IGridResultsField gridResultField = db_gridResultsFields.Where((gr) => gr.GridColumnKey == ContentCardCollectionDocumentDataSource.ServerSideMetadataName_Catalog).FirstOrDefault();
                if (gridResultField != null)
                {
                    // IsFiltered.Value throws when the saved field has no IsFiltered value.
                    if (gridResultField.IsFiltered.Value && !string.IsNullOrEmpty(gridResultField.FilterCondition))
                    {
                        // The Catalog and DocumentType filters are always built as Text, whatever
                        // data type the column has elsewhere.
                        metadataFilters.Add(
                            GetColumnFilterFromDatabaseField(
                                dataType: BusinessObjects.GridColumn.TypeOfData.Text,
                                db_field: gridResultField,
                                dataFormatString: null));
                    }   
                }
                
                //From the fields, select the document grid result field that pertains to the doctype
                gridResultField = db_gridResultsFields.Where((gr) => gr.GridColumnKey == "DocumentType").FirstOrDefault();
                if (gridResultField != null)
                {
                    if (gridResultField.IsFiltered.Value && !string.IsNullOrEmpty(gridResultField.FilterCondition))
                    {                        
                        metadataFilters.Add(
                            GetColumnFilterFromDatabaseField(
                                dataType: BusinessObjects.GridColumn.TypeOfData.Text,
                                db_field: gridResultField,
                                dataFormatString: null));
                    }
                }                
            }
            #endregion
            
            // The doc types are worked out from the saved Catalog and DocumentType filters only.
            // They then decide which doc-type fields and which custom system fields show up below.
            var docTypes = GetDocTypesInDataset(metadataFilters);
            
            #endregion
            
            //Get a collection of field infos from the area represented by the location of the CC instance
            var infos_areaSpecific = GridColumn.GetMasterGridColumnInfoByGridType(_contentLocation);

            //There are some cases where the thumbnail field may show up in certain document grids and not others. If this shows up in a grid,
            //we don't want this to be represented in the filtering area as it interferes with database sorting and column displays for the grid where thumbnails
            //are specified in the grid layout
            ColumnInfoCollection infos_areaSpecificCleaned = new();
            foreach(var info in infos_areaSpecific.Items)
            {
                // The cleaned list drives display, so a Thumbnail column never appears there.
                if(info.Key == "Thumbnail") continue;

                infos_areaSpecificCleaned.Add(info);
            }

            var isArchived = _contentLocation.ToString() == "Archived";
            var isCatalog = _contentLocation == TypeOfGrid.BrowseCatalog;
            var isPostScanDocumentCenter = _contentLocation == TypeOfGrid.CodingQueue;
            var infos_systemFields = SystemField.GetMasterColumnInfo
            (
                userId: _currentUser.Id,
                isForCatalogBrowser: isCatalog, isForFieldOnlySearch: false, isForCodingQueue: isPostScanDocumentCenter
            );

            //Filter out any fields that should not be allowed by the user account
            var infos_systemFields_Cleaned = new ColumnInfoCollection();

            foreach(var info in infos_systemFields.Items)
            {
                if (!info.AllowUserAccess) continue;

                // Admin-only system fields reach non-administrators only when the setting allows
                // it. Administrators always see them.
                if (info.IsAdminOnly && !settings.AllowAdminOnlySystemFieldsForUsers && !_currentUser.IsAdministrator()) continue;

                if (info.SystemFieldType.HasValue)
                {
                    if (info.CustomGuid.HasValue)
                    {
                        switch (info.SystemFieldType.Value)
                        {
                            case SystemField.TypeOfField.ApprovalProcessStatus:
                                var ap = new ApprovalProcess();
                                if (!ap.LoadByPrimaryKey(info.CustomGuid.Value)) continue;
                                // An approval-process system field is offered only when its
                                // process loads and its DocTypeId is among the doc types present
                                // in the current dataset. It reads DocTypeId.Value, so a process
                                // without a doc type would throw here.
                                if (docTypes.Where((dt) => dt.Id == ap.DocTypeId.Value).Count() <= 0) continue;
                                break;

                            case SystemField.TypeOfField.PacketCompletionStatus:
                                var ptdts = new PacketTemplateDocTypeCollection();
                                // A packet-template field is kept only if at least one of the
                                // template's doc types is in the dataset. The loop keeps going
                                // after the first match, but the result is the same.
                                if (!ptdts.LoadByPacketTemplate(info.CustomGuid.Value)) continue;

                                bool inResults = false;
                                foreach (PacketTemplateDocType ptdt in ptdts)
                                {
                                    if (docTypes.Where((dt) => dt.Id == ptdt.DocTypeId.Value).Count() <= 0) continue;
                                    inResults = true;
                                }

                                if (!inResults) continue;
                                break;

                            // A system field that has a CustomGuid but any other field type is
                            // always dropped.
                            default:
                                continue;
                        }
                    }
                }

                infos_systemFields_Cleaned.Add(info);
            }
            
            var infos_docTypeFields = GetNonLineItemDocTypeFieldItems(_contentLocation, docTypes);

            //Build the combined collection
            var combinedCollection_forInitForView = BuildCombinedFieldCollection(infos_areaSpecificCleaned, infos_systemFields_Cleaned, infos_docTypeFields);

            // Display fields are initialised from the thumbnail-free area list.
            InitializeFields(combinedCollection_forInitForView, infos_areaSpecificCleaned);

            // Unlike the display collection, this one is built from the uncleaned area fields, so
            // a Thumbnail column can still be matched by saved filters and sort keys. Duplicates
            // are again dropped by field name or table.column, with the first source winning.
            _fieldsForFiltering = BuildCombinedFieldCollection(infos_areaSpecific, infos_systemFields_Cleaned, infos_docTypeFields);
            
            //Store the values of all of these filters in a single list for persistence
            #region Document Filters

            #region Select Sort Filters And Get Data Order and Data Order

            //Select the filters from the database that pertain to sort by 
            //checking the database field SortIndex
            Common.LoadUserGridResultsFields(_contentLocation, _currentUser, _browsePath, out IGridResultsFieldCollection<IGridResultsField> db_docFields, true, _browseCatalogId);
            var sortFields = GetSortFieldsFromDatabase(db_docFields);

            //Set the data order of the source with the database sort override if available
            //otherwise fall back on a default sort
           if (sortFields.Count > 0)
                _dataOrder = GetDataOrderFromSortFields(sortFields, combinedCollection_forInitForView);

            // When no default is defined for the content location, this stays an empty DataOrder
            // with no table or column, never null.
            if (_dataOrder == null)
                //Set the default filter for the contents area
                _dataOrder = GetDefaultDataOrder(_contentLocation);

            #endregion

            #region Select Filters And Get Query Filters
            //Initialize the filters object to save all of the form data that could be pertinent to the filtering of select queries
            //for use with select queries 
            ColumnFilters2 filters = new ColumnFilters2();

            //Select the filters from the database that pertain to the filtering of the system and generate a list 
            //checking the databse field IsFiltered
            UpdateFiltersFromDatabase(ref filters, db_docFields, _fieldsForFiltering);

            //Initialize the filter collection for the contents data source for the select queries and UI rendering
            _filters = filters;
            #endregion
            
            //Generate the filter restrictions 
            SetFilterRestrictions();

            #endregion
        }
        /// <summary>
        /// Method to set filter restrictions in inherited class 
        /// </summary>
        protected virtual void SetFilterRestrictions()
        {
            //This will not do anything in the base class and will be implemented in the inherited classes 
            //return from this base class 
            return;
        }
        /// <summary>
        /// Method used to set filter restrictions across all types of DataSource, to be called from inherited classes
        /// </summary>
        /// <param name="filterRestrictions"></param>
        protected void SetFilterRestrictions(Dictionary<string, FilterRestrictions> filterRestrictions)
        {
            _filterRestrictions = filterRestrictions;
        }
        private static BusinessObjects.GridColumn.ColumnInfoCollection BuildCombinedFieldCollection(ColumnInfoCollection fields_areaSpecific, ColumnInfoCollection fields_systemFields, ColumnInfoCollection fields_docTypeFields)
        {
            // List of columns
            HashSet<string> encounteredColumns = new HashSet<string>();
            var fields = new ColumnInfoCollection();

            // Function to add column if it is unique or non existant
            void addIfColumnIsUnique(ColumnInfo colInfo)
            {
                string fieldId = null;

                // Default column
                if (!string.IsNullOrEmpty(colInfo.DocTypeFieldName))
                    fieldId = colInfo.DocTypeFieldName;
                // Dynamic column
                else if (!string.IsNullOrEmpty(colInfo.DataTable) && !string.IsNullOrEmpty(colInfo.DataColumn))
                    fieldId = $"{colInfo.DataTable}.{colInfo.DataColumn}";

                // Check if identifying string uniqued at encounteredColumns
                if (fieldId == null || !encounteredColumns.Contains(fieldId))
                {
                    if (fieldId != null)
                        encounteredColumns.Add(fieldId);

                    fields.Add(colInfo);
                }
            };

            // The order sets precedence: area fields, then system fields, then doc-type fields.
            // The first field with a given identity is kept.
            foreach (var area in fields_areaSpecific.Items)
            {
                addIfColumnIsUnique(area);
            }

            foreach (var system in fields_systemFields.Items)
            {
                addIfColumnIsUnique(system);
            }

            foreach (var docType in fields_docTypeFields.Items)
            {
                addIfColumnIsUnique(docType);
            }

            return fields;
        }

        private ColumnInfoCollection GetNonLineItemDocTypeFieldItems(TypeOfGrid contentLocation, DocTypeCollection docTypes)
        {
            var infos_docTypes = new ColumnInfoCollection();
            
            //To track how many doc types have the same doctype field in different capacities
            var keyToDuplicates_docTypes = new Dictionary<string, int>();
            var duplicatesWithDifferentDataTypes = new List<string>();

            foreach (var dt in docTypes)
            {
                var fields = new DocTypeFieldCollection();
                fields.LoadByDocTypeIdAndFieldType
                (
                    docTypeId: dt.Id.Value,
                    fieldType: DocTypeFieldType.All,
                    lineItemFieldTypes: DocTypeFieldLineItemType.NonLineItem
                );

                foreach (var item in fields)
                {
                    // Specific fields are already added to fields so skip creation of columninfo for specific fields
                    if (BusinessObjects.DocTypeField.SpecialResultsFields.Contains(item.Name, StringComparer.InvariantCulture))
                        continue;

                    //Create a column info 
                    var infoType = GridColumn.TypeOfField.DocType;
                    // Hidden fields are left out of the column collection and are not counted as
                    // duplicates.
                    if (!item.HideFieldInUI.Value)
                    {
                        var info = new ColumnInfo(infoType, item.Name, GridColumn.TypeOfData.Text, item.Format, item.UseNumberGroupSeparator.Value, item.ZeroFillDecimal.Value, item.DecimalLength.Value, item.es.Source, "Name");
                        info.isMemoField = ((item.DataTypeEnum == DocTypeFieldDataType.Text) && (item.MultiLineText.Value == true));
                        info.LocalizedHeader = item.DisplayName;
                        info.DocTypeFieldName = item.Name;
                        switch (item.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Numeric:
                                info.DataType = GridColumn.TypeOfData.Numeric;
                                break;
                            case DocTypeFieldDataType.Date:
                                info.DataType = GridColumn.TypeOfData.Date;
                                break;
                            case DocTypeFieldDataType.Text:
                            default:
                                info.DataType = GridColumn.TypeOfData.Text;
                                break;
                        }

                        //Track keys to discover duplicates
                        if (!keyToDuplicates_docTypes.ContainsKey(info.Key))
                            keyToDuplicates_docTypes.Add(info.Key, 1);
                        else
                            keyToDuplicates_docTypes[info.Key] += 1;

                        //A field shared by doc types with different data types is treated as text
                        if (infos_docTypes.AllKeys.Contains(info.Key) && !duplicatesWithDifferentDataTypes.Contains(info.Key))
                        {
                            if (infos_docTypes.FromKey(info.Key).DataType != info.DataType)
                            {
                                infos_docTypes.FromKey(info.Key).DataType = GridColumn.TypeOfData.Text;
                                duplicatesWithDifferentDataTypes.Add(info.Key);
                            }
                        }
                        else if (!infos_docTypes.AllKeys.Contains(info.Key))
                        {
                            infos_docTypes.Add(info);
                        }
                    }

                }
            }

            return infos_docTypes;
        }

        private List<SortedColumn> GetSortFieldsFromDatabase(IGridResultsFieldCollection<IGridResultsField> db_fields)
        {
            List<SortedColumn> sortFields = new List<SortedColumn>();
            // Only the lowest positive SortIndex is used, so at most one sort column is restored.
            // The Filter and Sort set here stay on the collection.
            db_fields.Filter = string.Format("{0} > 0", BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName("SortIndex"));
            db_fields.Sort = string.Format("{0} ASC", BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName("SortIndex"));

            if (db_fields.Count > 0)
            {
                sortFields.Add(new SortedColumn(db_fields.GetAtIndex(0).GridColumnKey, db_fields.GetAtIndex(0).SortDirection));
            }

            return sortFields;
        }

        private DataOrder GetDataOrderFromSortFields(List<SortedColumn> sortFields, ColumnInfoCollection fields)
        {
            // Select a sorted column that doesn't have a null data format string
            ColumnInfo info = null;
            SortedColumn sort = null;

            foreach (var sortCompare in sortFields)
            {
                if (fields.AllKeys.Contains(sortCompare.Key))
                {
                    info = fields.FromKey(sortCompare.Key);
                    sort = sortCompare;
                    break;
                }
            }

            // The first saved key found in the fields is used. If none match, the result is null
            // and the caller falls back to the default order.
            if (info == null)
                return null;

            //Create the data order object and apply the column key
            DataOrder dataOrder = new DataOrder();
            dataOrder.DataTable = info.DataTable;
            dataOrder.DataColumn = info.DataColumn;
            dataOrder.ColumnInfoKey = info.Key;

            switch (info.FieldTypeEnum)
            {
                case GridColumn.TypeOfField.DocType:
                    dataOrder.Custom = info.DocTypeFieldName;
                    break;
                case GridColumn.TypeOfField.System:
                    if (info.CustomGuid.HasValue)
                        dataOrder.Custom = info.CustomGuid.Value.ToString("N");
                    break;
                default:
                    dataOrder.Custom = null;
                    break;
            }

            dataOrder.DataType = info.DataType;

            if (sort.Direction == BusinessObjects.SortDirection2.Descending)
                dataOrder.Descending = true;
            else
                dataOrder.Descending = false;

            return dataOrder;
        }

        private DataOrder GetDefaultDataOrder(TypeOfGrid contentLocation)
        {
            //Create the data order
            var dataOrder = new DataOrder();

            //Get the default data order based on the type of grid
            switch (contentLocation)
            {
                case TypeOfGrid.PacketSearch:
                    dataOrder.DataTable = new PacketTemplateDocType().es.Source;
                    dataOrder.DataColumn = PacketTemplateDocType.ColumnNames.ItemOrder;
                    break;
                case TypeOfGrid.BrowseCatalog:
                    dataOrder.DataTable = new DocumentS().es.Source;
                    dataOrder.DataColumn = DocumentS.ColumnNames.CurrentBaseName;
                    break;
                case var unlistedGrid when unlistedGrid.ToString() == "Archived":
                    dataOrder.DataTable = new DocumentVersionFileCB().es.Source;
                    dataOrder.DataColumn = DocumentVersionFileCB.ColumnNames.BaseName;
                    break;
                case TypeOfGrid.CodingQueue:
                    dataOrder.DataTable = new PostScanDocument().es.Source;
                    dataOrder.DataColumn = PostScanDocument.ColumnNames.CreatedUtc;
                    break;
                case TypeOfGrid.AdminCodingQueue:
                    dataOrder.DataTable = new PostScanDocument().es.Source;
                    dataOrder.DataColumn = PostScanDocument.ColumnNames.CreatedUtc;
                    break;
                case var unlistedGrid when unlistedGrid.ToString() == "Recycled":
                    dataOrder.DataTable = new DocumentVersionFile().es.Source;
                    dataOrder.DataColumn = DocumentVersionFile.ColumnNames.BaseName;
                    break;
                case TypeOfGrid.AllVersions:
                    dataOrder.DataTable = new DocumentVersion().es.Source;
                    dataOrder.DataColumn = DocumentVersion.ColumnNames.VersionMajor;
                    dataOrder.Descending = true;
                    break;
                case TypeOfGrid.Retention:
                    dataOrder.DataTable = new DocumentRetentionPolicy().es.Source;
                    dataOrder.DataColumn = DocumentRetentionPolicyCollection.OrderByExpiration;
                    break;
                case TypeOfGrid.ApprovalQueue:
                    dataOrder.DataTable = new ApprovalProcessStep().es.Source;
                    dataOrder.DataColumn = ApprovalProcessStepCollection.OrderByMemberDeadline;
                    break;
                case var unlistedGrid when unlistedGrid.ToString() == "Actions" || unlistedGrid.ToString() == "TempWork":
                    dataOrder.DataTable = "OrderByProcessDeadline";
                    dataOrder.DataColumn = "CreatedUtc";
                    break;
                case TypeOfGrid.HistoryApprovalQueue:
                    dataOrder.DataTable = new ApprovalProcessCompletion().es.Source;
                    dataOrder.DataColumn = ApprovalProcessCompletion.ColumnNames.EndDateUtc;
                    dataOrder.Descending = true;
                    break;
                case var unlistedGrid when unlistedGrid.ToString() == "RoleMembers":
                    dataOrder.DataTable = new DocumentVersionFile().es.Source;
                    dataOrder.DataColumn = DocumentVersionFile.ColumnNames.BaseName;
                    break;
                case var unlistedGrid when unlistedGrid.ToString() == "RoleMemberPrimary":
                    dataOrder.DataTable = new DocumentVersionFile().es.Source;
                    dataOrder.DataColumn = DocumentVersionFile.ColumnNames.BaseName;
                    break;
                case TypeOfGrid.SignatureQueue:
                case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    dataOrder.DataTable = new DocumentVersionFile().es.Source;
                    dataOrder.DataColumn = DocumentVersionFile.ColumnNames.BaseName;
                    break;

            }

            return dataOrder;
        }

        private void UpdateFiltersFromDatabase(ref ColumnFilters2 filters, IGridResultsFieldCollection<IGridResultsField> db_fields, GridColumn.ColumnInfoCollection fields)
        {
            // This replaces the earlier SortIndex filter on the same collection. The Sort set by
            // GetSortFieldsFromDatabase still applies.
            db_fields.Filter = string.Format("{0} > 0", BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName("IsFiltered"));

            bool removedIrrelevantFilter = false;
            foreach (var field in db_fields)
            {
                // "All" means no filtering, so no condition is built for it.
                if (String.IsNullOrEmpty(field.FilterCondition) || field.FilterCondition == "All") continue;

                //The result column key may not be in the fields collection and will cause an application exception
                //To prevent application errors, simply skip over the iteration and continue with the other available result fields
                if (fields.FromKey(field.GridColumnKey) is not GridColumn.ColumnInfo colInfo) continue;

                try
                {
                    var filter = GetColumnFilterFromDatabaseField(field, colInfo.DataType, colInfo.DataFormatString);
                    // A filter whose FilterCondition is empty comes back without a condition and
                    // is not added.
                    if (filter.Condition is not null)
                    {
                        filters.Add(filter);
                    }
                }
                catch
                {
                    removedIrrelevantFilter = true;
                }

            }

            if (removedIrrelevantFilter)
            {
                //Reinitialize the relevant filter update in the database
                ApplyFilter(filters);
            }
        }

        private ColumnFilter2 GetColumnFilterFromDatabaseField(IGridResultsField db_field, GridColumn.TypeOfData dataType, string dataFormatString)
        {
            ColumnFilter2 filter = new ColumnFilter2();
            filter.ColumnKey = db_field.GridColumnKey;
            filter.DataType = dataType;

            // An empty condition returns a filter with only its key and data type set, and no
            // Condition.
            if(String.IsNullOrEmpty(db_field.FilterCondition)) return filter;

            switch (dataType)
            {
                case GridColumn.TypeOfData.Numeric:
                    RuleNumberNode2 ruleNumberNode = new RuleNumberNode2();
                    // Enum.Parse is case-sensitive and throws on a name that does not match a rule
                    // of this data type. UpdateFiltersFromDatabase depends on that throw to drop
                    // the filter.
                    ruleNumberNode.Rule = (NumericFilterRules2)Enum.Parse(typeof(NumericFilterRules2), db_field.FilterCondition);

                    if (db_field.FilterNumeric != null)
                        ruleNumberNode.Value = (decimal)db_field.FilterNumeric;

                    filter.Condition = ruleNumberNode;
                    
                    break;
                case GridColumn.TypeOfData.Date:
                    RuleDateNode2 ruleDateNode = new RuleDateNode2(dataFormatString);
                    ruleDateNode.Rule = (DateTimeFilterRules2)Enum.Parse(typeof(DateTimeFilterRules2), db_field.FilterCondition);

                    if (db_field.FilterDate.HasValue)
                        ruleDateNode.Value = db_field.FilterDate.Value;

                    filter.Condition = ruleDateNode;
                    
                    break;
                case GridColumn.TypeOfData.Text:
                default:                    
                    RuleTextNode2 ruleTextNode = new RuleTextNode2();
                    ruleTextNode.Rule = (TextFilterRules2)Enum.Parse(typeof(TextFilterRules2), db_field.FilterCondition);

                    if (!string.IsNullOrEmpty(db_field.FilterText))
                    {
                        ruleTextNode.Value = db_field.FilterText;
                    }

                    filter.Condition = ruleTextNode;
                    
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Applies filter for all fields
        /// </summary>
        /// <param name="columnFilters"></param>
        public virtual void ApplyFilter(ColumnFilters2 columnFilters)
        {
            // This saves the given filters to the user's grid layout. It does not change _filters
            // on this instance.
            Common.SaveGridLayoutFromFilter(this, _contentLocation, _currentUser, null, columnFilters);
        }
        /// <summary>
        /// Applies sorting for fields
        /// </summary>
        /// <param name="sortedColumns"></param>
        /// <param name="isSavingCatalogSort"></param>
        public virtual void ApplySort(List<Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter.DataOrder> sortedColumns, bool isSavingCatalogSort)
        {

            Common.SaveGridLayoutFromSort(this, _contentLocation, _currentUser, null, _browseCatalogId, sortedColumns, isSavingCatalogSort);

        }
        /// <summary>
        /// Used to determine if catalog level sorting is done 
        /// </summary>
        public virtual bool AllowCatalogLevelSort => true;

        /// <summary>
        /// Retrieves System Filters from DataSorce
        /// </summary>
        /// <returns></returns>
        public ColumnFilters2 GetSystemFieldFilters()
        {
            ColumnFilters2 systemFilters = new ColumnFilters2();
            foreach (var info in from f in _fieldsForFiltering.Items
                                 where f.FieldTypeEnum == TypeOfField.System
                                 select f)
            {
                // Only the first filter per system-field key is returned, in the order of the
                // filtering fields.
                var filter = (from f in _filters
                              where f.ColumnKey == info.Key
                              select f).FirstOrDefault();
                if (filter != null)
                {
                    systemFilters.Add(filter);
                }
            }

            return systemFilters;
        }

        // ===================================================================
        // Performance optimization: pre-load all related data in bulk queries
        // to avoid N+1 query problem when rendering document cards.
        // ===================================================================

        /// <summary>
        /// Pre-loads DocumentFields by DocumentId and DocTypeField name for an entire page
        /// of documents.
        /// Returns Dictionary[DocumentId][DocTypeFieldName] = DocumentField.
        /// </summary>
        internal static Dictionary<Guid, Dictionary<string, BusinessObjects.DocumentField>> LoadDocumentFieldsByNameForDocumentIds(
            IEnumerable<Guid> documentIds)
        {
            // Duplicates are removed so that ToDictionary below does not throw on a repeated id. A
            // null sequence is treated as empty.
            var docIdList = documentIds == null
                ? []
                : documentIds.Distinct().ToList();

            // Every requested id gets an empty inner dictionary up front. Callers can therefore
            // index any requested document without a key check, even when it has no fields or the
            // load returns false.
            var result = docIdList.ToDictionary(
                x => x,
                x => new Dictionary<string, BusinessObjects.DocumentField>(StringComparer.InvariantCultureIgnoreCase));

            if (docIdList.Count == 0)
                return result;

            var docFields = new DocumentFieldCollection();

            if (docFields.LoadByDocumentIdsWithOnlyDocumentsCurrentDocType(docIdList))
            {
                // The 1000 passed here is a chunk size for the id lookup. Field rows whose
                // DocTypeFieldId is missing or has no name are skipped below rather than failing
                // the page.
                var docTypeFieldIds = BusinessObjects.DocTypeFieldCollection.LoadNamesByIds(
                    docFields.Where(x => x.DocTypeFieldId.HasValue).Select(x => x.DocTypeFieldId.Value), 1000);

                foreach (var docFieldItem in docFields)
                {
                    if (docFieldItem.DocumentId.HasValue &&
                        docFieldItem.DocTypeFieldId.HasValue &&
                        docTypeFieldIds.TryGetValue(docFieldItem.DocTypeFieldId.Value, out var fieldName) &&
                        fieldName != null)
                    {
                        // If a document holds several fields whose DocTypeField ids resolve to the
                        // same name, the last one enumerated wins. Name lookups ignore case, so
                        // "Amount" and "amount" land in the same slot.
                        result[docFieldItem.DocumentId.Value][fieldName] = docFieldItem;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pre-loads all per-document data needed for card rendering in bulk:
        /// - Current major versions
        /// - Document files and DocType/Catalog metadata
        /// </summary>
        internal static DocumentCardBatch BuildDocumentCardBatch(IEnumerable<Guid> documentIds)
        {
            var batch = new DocumentCardBatch();
            // Ids are de-duplicated so a document repeated on a page is not loaded twice or split
            // across chunks. A null sequence gives an empty batch.
            var docIds = documentIds == null
                ? []
                : documentIds.Distinct().ToList();

            if (docIds.Count == 0)
                return batch;

            // Load Document objects (for DocType/Catalog lookup)
            for (int i = 0; i < docIds.Count; i += 1000)
            {
                var chunk = docIds.Skip(i).Take(1000).ToList();
                foreach (var doc in BusinessObjects.DocumentCollection.LoadByIdsBatch(chunk))
                {
                    if (doc.Id.HasValue)
                        batch.DocumentByDocId[doc.Id.Value] = doc;
                }
            }

            // Load DocType and Catalog for each doc
            foreach (var doc in batch.DocumentByDocId.Values)
            {
                if (doc.DocTypeId.HasValue)
                {
                    if (!batch.DocTypeById.ContainsKey(doc.DocTypeId.Value))
                    {
                        var docType = new BusinessObjects.DocType();
                        if (docType.LoadByPrimaryKey(doc.DocTypeId.Value))
                        {
                            batch.DocTypeById[doc.DocTypeId.Value] = docType;
                            if (docType.CatalogId.HasValue)
                            {
                                if (!batch.CatalogById.ContainsKey(docType.CatalogId.Value))
                                {
                                    var cat = new BusinessObjects.Catalog();
                                    if (cat.LoadByPrimaryKey(docType.CatalogId.Value))
                                        batch.CatalogById[docType.CatalogId.Value] = cat;
                                }
                            }
                        }
                    }
                }
            }

            // Bulk-load current major versions
            for (int i = 0; i < docIds.Count; i += 1000)
            {
                var chunk = docIds.Skip(i).Take(1000).ToList();
                foreach (var version in BusinessObjects.DocumentVersionCollection.LoadCurrentMajorsByDocumentIds(chunk))
                {
                    // If more than one current major version comes back for a document, only the
                    // first one returned is kept.
                    if (version.DocumentId.HasValue && !batch.CurrentMajorVersionByDocId.ContainsKey(version.DocumentId.Value))
                        batch.CurrentMajorVersionByDocId[version.DocumentId.Value] = version;
                }
            }

            // Load all document files in one bulk query
            var versionIds = batch.CurrentMajorVersionByDocId.Values
                .Where(v => v.Id.HasValue)
                .Select(v => v.Id.Value)
                .Distinct()
                .ToList();

            var docVersionFileByVersionId = new Dictionary<Guid, BusinessObjects.DocumentVersionFile>();
            for (int i = 0; i < versionIds.Count; i += 1000)
            {
                var chunk = versionIds.Skip(i).Take(1000).ToList();
                foreach (var file in BusinessObjects.DocumentVersionFileCollection.LoadByDocumentVersionIdsBatch(chunk))
                {
                    // Only the first file per version is kept. A version with several files is
                    // attached to just that one.
                    if (file.DocumentVersionId.HasValue && !docVersionFileByVersionId.ContainsKey(file.DocumentVersionId.Value))
                        docVersionFileByVersionId[file.DocumentVersionId.Value] = file;
                }

                // Load thumbnail paths for versions on this chunk
                var thumbnailResults = BusinessObjects.DocumentVersionThumbnailCollection.LoadThumbnailPathsByVersionIds(chunk);
                foreach (var kvp in thumbnailResults)
                {
                    batch.ThumbnailPathByVersionId[kvp.Key] = kvp.Value;
                }
            }

            // Attach files to version objects, populate VersionIdsWithFile
            foreach (var version in batch.CurrentMajorVersionByDocId.Values)
            {
                if (!version.Id.HasValue) continue;
                if (docVersionFileByVersionId.TryGetValue(version.Id.Value, out var file))
                {
                    version.SetPreloadedDocumentVersionFile(file);
                    batch.VersionIdsWithFile.Add(version.Id.Value);
                }
            }

            // Load DocFields per document, batch-query DocTypeField names
            batch.DocFieldsByName = LoadDocumentFieldsByNameForDocumentIds(docIds);

            return batch;
        }

        /// <summary>
        /// Holds pre-loaded data for a batch of documents, populated once per page load.
        /// </summary>
        internal sealed class DocumentCardBatch
        {
            // Documents and their DocTypes/Catalogs
            public Dictionary<Guid, BusinessObjects.Document> DocumentByDocId = new();
            public Dictionary<Guid, BusinessObjects.DocType> DocTypeById = [];
            public Dictionary<Guid, BusinessObjects.Catalog> CatalogById = [];

            // Current major versions
            public Dictionary<Guid, BusinessObjects.DocumentVersion> CurrentMajorVersionByDocId = new();

            // Versions in batch that have a DocumentVersionFile (pre-loaded, not fetched per-card)
            public HashSet<Guid> VersionIdsWithFile = [];

            // Thumbnail paths
            public Dictionary<Guid, string> ThumbnailPathByVersionId = [];

            // DocFields pre-loaded per document
            public Dictionary<Guid, Dictionary<string, BusinessObjects.DocumentField>> DocFieldsByName = [];
        }
    }
}
