/*
 * Reads and writes a document's field values and loads document rows by id, by file path or as the
 * primary document of a packet, and saves the first major version together with a new document.
 * Most field lookups briefly set a filter on DocumentFieldCollectionByDocumentId and restore the
 * caller's filter in a finally block. Structured selection snapshots pass through
 * SetFieldSelectionSnapshotCore, which resolves the submitted field id through a map cached per
 * document type and checks the target field's definition before writing. Callers must assign
 * DocTypeId before setting field data, and must call AddNew before the first Save so that Save
 * creates the initial version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
	{
		/// <summary>
		/// Set by AddNew and cleared by Save once the initial major version and its file have been
		/// saved; while true, Save also saves those version records.
		/// </summary>
		public bool isNew = false;
		/// <summary>
		/// Document type for which _setFieldDataFieldIdMap was built; if it differs from the
		/// current DocTypeId, TryResolveSetFieldDataId rebuilds the map.
		/// </summary>
		private System.Nullable<System.Guid> _setFieldDataMapDocTypeId;
		/// <summary>
		/// Maps submitted field ids to this document type's field ids; built by
		/// TryResolveSetFieldDataId and reused until the document type changes.
		/// </summary>
		private System.Collections.Generic.Dictionary<System.Guid, System.Guid> _setFieldDataFieldIdMap;
		private ApprovalProcessCompletionCollection _ApprovalProcessCompletionCollectionByDocumentId;
		private ApprovalProcessStatusCollection _ApprovalProcessStatusCollectionByDocumentId;
		private ApprovalProcessStepCollection _ApprovalProcessStepCollectionByDocumentId;
		private ApprovalProcessStepHistoryCollection _ApprovalProcessStepHistoryCollectionByDocumentId;
		private DocumentS _DocumentS;
		private DocumentApprovalProcessCollection _DocumentApprovalProcessCollectionByDocumentId;
		private DocumentCheckedOutCollection _DocumentCheckedOutCollectionByDocumentId;
		/// <summary>
		/// Backing field for the document's field rows; SetPreloadedDocumentFields assigns it
		/// directly, and every filter-based lookup below works on this collection.
		/// </summary>
		private DocumentFieldCollection _DocumentFieldCollectionByDocumentId;
		private DocumentRetentionPolicy _DocumentRetentionPolicy;
		private DocumentShortLinkCollection _DocumentShortLinkCollectionByDocumentId;
		private DocumentVersionCollection _DocumentVersionCollectionByDocumentId;
		private DocumentVersionFileCBCollection _DocumentVersionFileCBCollectionByDocumentId;
		private IntegrationServiceTaskCollection _IntegrationServiceTaskCollectionByDocumentId;
		private MakeSearchableCollection _MakeSearchableCollectionByExistingDocumentId;
		private QCardCollection _QCardCollectionByDocumentId;
		private RetroFolderFileBuildItem _RetroFolderFileBuildItem;
		private ServiceCommandCollection _ServiceCommandCollectionByDocumentId;
		private SignatureSessionCollection _SignatureSessionCollectionByDocumentId;
		private UserDocumentFavoriteCollection _UserDocumentFavoriteCollectionByDocumentId;
		private WorkflowRuleCompletionCollection _WorkflowRuleCompletionCollectionByDocumentId;
		private WorkQueueDocumentCollection _WorkQueueDocumentCollectionByDocumentId;
		private DocumentQuery query;

        /// <summary>
        /// Looks up the field row through GetDocumentField; if there is none, returns a raw value
        /// built from an empty string, so the caller never receives null.
        /// </summary>
        public FieldSelectionValue GetFieldSelectionValue(Guid fieldId)
        {
            DocumentField field = this.GetDocumentField(fieldId);
            if (field != null)
            {
                return field.GetFieldSelectionValue();
            }

            return FieldSelectionValue.FromRaw(string.Empty, null);
        }

        public Dictionary<Guid, FieldSelectionValue> GetFieldSelectionValues()
        {
            Dictionary<Guid, FieldSelectionValue> values = new Dictionary<Guid, FieldSelectionValue>();
            // The whole field collection is handed to Preload before the loop asks each row for
            // its selection value.
            FieldSelectionStore.Preload(this.DocumentFieldCollectionByDocumentId);

            foreach (DocumentField field in this.DocumentFieldCollectionByDocumentId)
            {
                // Rows with no DocTypeFieldId are skipped, and if two rows share a DocTypeFieldId
                // only the first row's value is kept.
                if (field.DocTypeFieldId.HasValue && !values.ContainsKey(field.DocTypeFieldId.Value))
                {
                    values.Add(field.DocTypeFieldId.Value, field.GetFieldSelectionValue());
                }
            }

            return values;
        }

        /// <summary>
        /// Passes no historical source id, so a structured value can only be written to a field
        /// that passes the multiple-selection list check in SetFieldSelectionSnapshotCore.
        /// </summary>
        public void SetFieldSelectionSnapshot(Guid fieldId, FieldSelectionValue value)
        {
            SetFieldSelectionSnapshotCore(fieldId, value, null);
        }

        /// <summary>
        /// Copies a source field's current selection value; passing the source's DocTypeFieldId
        /// lets the core skip the list-field check when the destination resolves to that same
        /// field. A null source, or one without DocTypeFieldId, throws ArgumentException.
        /// </summary>
        internal void TransferFieldSelectionSnapshot(Guid fieldId, DocumentField source)
        {
            if (source == null || !source.DocTypeFieldId.HasValue)
            {
                throw new ArgumentException("A source field is required.", "source");
            }

            SetFieldSelectionSnapshotCore(fieldId, source.GetFieldSelectionValue(), source.DocTypeFieldId.Value);
        }

        /// <summary>
        /// Same as the DocumentField overload, but reads from a post-scan field row.
        /// </summary>
        internal void TransferFieldSelectionSnapshot(Guid fieldId, PostScanDocumentField source)
        {
            if (source == null || !source.DocTypeFieldId.HasValue)
            {
                throw new ArgumentException("A source field is required.", "source");
            }

            SetFieldSelectionSnapshotCore(fieldId, source.GetFieldSelectionValue(), source.DocTypeFieldId.Value);
        }

        /// <summary>
        /// Resolves the submitted id to a local field id, sends legacy raw values through
        /// SetFieldData, rejects structured values for fields that cannot hold them, creates the
        /// field row if needed, and updates the field's and the document's modification time only
        /// when the value actually changes.
        /// </summary>
        private void SetFieldSelectionSnapshotCore(Guid fieldId, FieldSelectionValue value, Guid? historicalSourceFieldId)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            Guid localFieldId;
            // The submitted id can map to a different local id, so every later step uses
            // localFieldId; an unknown id throws ArgumentException.
            if (!this.TryResolveSetFieldDataId(fieldId, out localFieldId))
            {
                throw new ArgumentException("The field does not belong to this document type.", "fieldId");
            }

            DocumentField field = this.GetDocumentField(localFieldId);
            // Legacy raw values skip the definition load and the cardinality check and are written
            // as plain text; SetFieldData resolves the id again.
            if (value.Representation == FieldSelectionRepresentation.LegacyRaw)
            {
                this.SetFieldData(localFieldId, value.RawValue);
                return;
            }

            // Returning early on an equal value avoids reloading the definition and leaves both
            // modification times untouched.
            if (field != null && FieldSelectionValue.ContentEquals(field.GetFieldSelectionValue(), value))
            {
                return;
            }

            // The definition is read from the database on every call that gets past the equality
            // check; if the row is gone, the method throws InvalidOperationException.
            DocTypeField targetDefinition = new DocTypeField();
            if (!targetDefinition.LoadByPrimaryKey(localFieldId))
            {
                throw new InvalidOperationException("The destination field no longer exists.");
            }

            // The target must have AllowMultiSelect and UseEntryList set, and neither IsLineItem
            // nor MultiLineText set, unless historicalSourceFieldId equals localFieldId. For
            // example, a transfer from field X back into X passes even if X is single-select,
            // whereas SetFieldSelectionSnapshot (null source) into the same field throws.
            if (!(targetDefinition.AllowMultiSelect == true &&
                  targetDefinition.UseEntryList == true &&
                  targetDefinition.IsLineItem != true &&
                  targetDefinition.MultiLineText != true) &&
                historicalSourceFieldId != localFieldId)
            {
                throw new InvalidOperationException("Structured selections require a multiple-selection list field. Convert the value explicitly before changing its cardinality.");
            }

            bool createdField = field == null;
            if (createdField)
            {
                // The caller's filter is cleared for AddNew and restored in finally, so the view
                // the caller had is back in place even if AddNew throws.
                string previousFilter = this.DocumentFieldCollectionByDocumentId.Filter;
                try
                {
                    this.DocumentFieldCollectionByDocumentId.Filter = string.Empty;
                    field = this.DocumentFieldCollectionByDocumentId.AddNew();
                    field.DocTypeFieldId = localFieldId;
                }
                finally
                {
                    this.DocumentFieldCollectionByDocumentId.Filter = previousFilter;
                }
            }

            // A freshly added row is compared here using its initial value, so a value equal to
            // that initial value stops at this point.
            if (FieldSelectionValue.ContentEquals(field.GetFieldSelectionValue(), value))
            {
                return;
            }

            // The scalar projection is updated before the snapshot is stored, and createdField
            // tells it whether the row was just added.
            FieldSelectionSnapshotTransfer.UpdateScalarProjection(field, targetDefinition, value, createdField);
            field.SetFieldSelectionSnapshot(value);
            // The field and the document get the same timestamp; the document's ModifiedUtc setter
            // also sets RequiresIndexing.
            field.ModifiedUtc = DateTime.UtcNow;
            this.ModifiedUtc = field.ModifiedUtc;
        }

        /// <summary>
        /// Serializes both header and line-item fields by id, then adds the selection values keyed
        /// by the same field ids.
        /// </summary>
        public string FieldsAndSelectionsByIdToXml()
        {
            return FieldSelectionXml.AddById(FieldsByIdToXml(this.GetFieldsAndValues(DocTypeFieldLineItemType.Both)), this.GetFieldSelectionValues());
        }

        public Dictionary<string, FieldSelectionValue> GetFieldSelectionValuesByName()
        {
            return MapFieldSelectionSnapshotsByName(this.DocTypeId, this.GetFieldSelectionValues());
        }

        /// <summary>
        /// Keeps only SelectionsV1 values and keys them by field name, ignoring case under the
        /// invariant culture. When there are no such values, or no document type, it returns an
        /// empty dictionary without querying. Values whose id is not a Search field of the document
        /// type are dropped, and when two field names differ only in case, the first one loaded
        /// wins.
        /// </summary>
        internal static Dictionary<string, FieldSelectionValue> MapFieldSelectionSnapshotsByName(Guid? docTypeId, IDictionary<Guid, FieldSelectionValue> values)
        {
            Dictionary<string, FieldSelectionValue> result = new Dictionary<string, FieldSelectionValue>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<Guid, FieldSelectionValue> selectionValues = values
                .Where(pair => pair.Value.Representation == FieldSelectionRepresentation.SelectionsV1)
                .ToDictionary(pair => pair.Key, pair => pair.Value);
            if (selectionValues.Count == 0 || !docTypeId.HasValue)
            {
                return result;
            }

            DocTypeFieldCollection searchFields = new DocTypeFieldCollection();
            searchFields.LoadByDocTypeIdAndFieldType(docTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);

            foreach (DocTypeField field in searchFields)
            {
                if (!field.Id.HasValue)
                {
                    continue;
                }

                FieldSelectionValue selectionValue;
                if (selectionValues.TryGetValue(field.Id.Value, out selectionValue) && !result.ContainsKey(field.Name))
                {
                    result.Add(field.Name, selectionValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when the document has no type. Otherwise it loads all of the type's field
        /// definitions once per document type and caches the submitted-id map; fields added to the
        /// type after the map was built are not seen until DocTypeId changes.
        /// </summary>
        private bool TryResolveSetFieldDataId(Guid submittedFieldId, out Guid localFieldId)
        {
            localFieldId = Guid.Empty;
            if (this.DocTypeId == null)
                return false;

            if (_setFieldDataMapDocTypeId == null ||
                _setFieldDataMapDocTypeId.Value != this.DocTypeId.Value ||
                _setFieldDataFieldIdMap == null)
            {
                DocTypeFieldCollection searchFields = new DocTypeFieldCollection();
                searchFields.Query.Where(searchFields.Query.DocTypeId.Equal(this.DocTypeId.Value));
                searchFields.Query.Load();
                _setFieldDataFieldIdMap = searchFields.BuildSubmittedFieldIdMap();
                _setFieldDataMapDocTypeId = this.DocTypeId.Value;
            }

            return _setFieldDataFieldIdMap.TryGetValue(submittedFieldId, out localFieldId);
        }

        #region Old content

        // [Bug621] Need to make sure the document's version info is always 
		//          loaded as well so that I know what the current version is.
		public override bool LoadByPrimaryKey(Guid id)
		{
            // The current major version is loaded from the id passed in before the document row
            // itself, so it runs even when no document row is found.
            this.CurrentVersionMajor.LoadCurrentMajor(id);
			return base.LoadByPrimaryKey(id);
		}

        // [Bug 480] To avoid update conflicts, we need to lock the document row.
        // Note that a lock on a child DocumentVersionFile can result in a 
        // dropped filestream object (latest file version).
        public bool LoadForPropertyUpdate(Guid id)
        {
            // UPDLOCK with HOLDLOCK makes SQL Server keep an update lock on the row until the
            // enclosing transaction ends; the table and column names are formatted in, and the id
            // is passed as a parameter.
            var query = string.Format(
                "SELECT * FROM [{0}] WITH (UPDLOCK, HOLDLOCK) WHERE [{1}] = @documentId",
                this.es.Source,
                DocumentMetadata.ColumnNames.Id);

            var parms = new esParameters();
            parms.Add("documentId", id);

            var result = this.Load(esQueryType.Text, query, parms);
            if (result)
                this.CurrentVersionMajor.LoadCurrentMajor(id);
            return result;
        }

        /// <summary>
        /// Finds a document by joining document, version, version file and folder, then matching
        /// the folder path and the file name of any version file.
        /// </summary>
        public bool LoadByDocPath(string docPath)
        {
            DocumentVersion        docVersion = new DocumentVersion();
            DocumentVersionFile    docVersionFile = new DocumentVersionFile();
            DocumentFolder         docFolder = new DocumentFolder();
            StringBuilder          sql = new StringBuilder();

            sql.AppendFormat("SELECT * FROM [{0}]", this.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", 
                            docVersion.es.Source, this.es.Source, DocumentMetadata.ColumnNames.Id,
                            DocumentVersion.ColumnNames.DocumentId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                            docVersionFile.es.Source, docVersion.es.Source, DocumentVersionMetadata.ColumnNames.Id,
                            DocumentVersionFile.ColumnNames.DocumentVersionId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                            docFolder.es.Source, docVersionFile.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId,
                            DocumentFolder.ColumnNames.Id);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docFolder", 
                            docFolder.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
            sql.AppendFormat(" AND [{0}].[{1}] = @docFilename", 
                            docVersionFile.es.Source, DocumentVersionFileMetadata.ColumnNames.DocName);

            // The folder is matched with a trailing separator; for example, C:\Docs\a.pdf becomes
            // folder C:\Docs\ and file name a.pdf.
            var docFolderPath = Path.GetDirectoryName(docPath) + Path.DirectorySeparatorChar;
            var docFilename   = Path.GetFileName(docPath);
            var parms = new esParameters();
            parms.Add("docFolder", docFolderPath);
            parms.Add("docFilename", docFilename);

            var result = this.Load(esQueryType.Text, sql.ToString(), parms);
            if (result)
                this.CurrentVersionMajor.LoadCurrentMajor(this.Id.Value);

            return result;
        }
        
        // [Bug 439] LoadPrimaryByPacket to load primary doc using key for packet
        public bool LoadPrimaryByPacket(Packet packet)
        {
            PacketTemplate packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocType docType = new DocType();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField docField = new DocumentField();
            // The packet template's key field decides the column to match: MemoFieldText when that
            // field is multi-line text, otherwise IndexFieldText.
            String fieldTextName = packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value ? DocumentFieldMetadata.ColumnNames.MemoFieldText : DocumentFieldMetadata.ColumnNames.IndexFieldText;

            StringBuilder query = new StringBuilder();

            // TOP 1 together with the ORDER BY on CreatedUtc picks the oldest document of the
            // template's primary document type whose key field value matches.
            query.AppendFormat("SELECT TOP 1 [{0}].* FROM [{0}]", this.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                docType.es.Source, this.es.Source, DocumentMetadata.ColumnNames.DocTypeId, docType.es.Source, DocTypeMetadata.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                packetTemplate.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.PrimaryDocTypeId);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                packetTemplateDocType.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.Id, packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);

            //Added to get the global document field id for the global packet template key document type field id.
            query.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]",
                  docTypeField.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);

            //Added to get the docTypeFieldId from the global template used for the packet template.
            query.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
                  docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId);

            // Matches the document's own field row for the local key field, the one whose
            // GlobalDocTypeFieldId points to the template's global key field.
            query.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]",
                  docField.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId, this.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId);

            query.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.Id);
            query.AppendFormat("  AND [KeyDocumentField].[{0}] = @packetTemplateKeyFieldValue", fieldTextName);

            query.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, DocumentMetadata.ColumnNames.CreatedUtc);

            var parms = new esParameters();
            // Both the template id and the key value are passed as parameters; only names and the
            // chosen column are formatted into the SQL.
            parms.Add("packetTemplateId", packet.PacketTemplateId);
            parms.Add("packetTemplateKeyFieldValue", packet.PacketTemplateKeyFieldValue);

            return this.Load(esQueryType.Text, query.ToString(), parms);
        }

        // [Bug687]
        public override void AddNew()
        {
            base.AddNew();
            // Marks the document as new so that the next Save also saves the initial version.
            this.isNew = true;
            this.ImportDocFieldData = false;
            // Both timestamps get the same value; assigning ModifiedUtc also sets RequiresIndexing
            // through the overridden setter.
            this.CreatedUtc = this.ModifiedUtc = DateTime.UtcNow;
            this.RequiresIndexing = true; // new documents should always need indexing, in either state
            // Creates the initial major version in memory only; Save persists it after the
            // document has an Id.
            this.CurrentVersionMajor.AddNew();
        }

        public override void Save()
        {
			// The document row is saved first, so that Id has a value before the version records
			// are linked to it.
			base.Save();
			if (isNew)
			{
                // The flag is cleared before the version records are saved, so if a version save
                // throws, a later Save does not try again.
                this.isNew = false;
                // Note that the files for the new version's myriad types are not saved until 
                // DocumentVersion.Save is called, so it's important to create and save the 
                // version only now instead of inside DocumentVersion.AddNewMajor, or it will
                // save default/empty values.
                this.CurrentVersionMajor.DocumentId = this.Id.Value;
                this.CurrentVersionMajor.Save();
                // After the version is saved, its Id is copied to the new file and to the file's
                // full-text and thumbnail records before the file is saved.
                this.CurrentVersionMajor.NewVersionFile.DocumentVersionId = this.CurrentVersionMajor.Id.Value;
                this.CurrentVersionMajor.NewVersionFile.DocumentVersionFullText.DocumentVersionId = this.CurrentVersionMajor.Id.Value;
                this.CurrentVersionMajor.NewVersionFile.DocumentVersionThumbnail.DocumentVersionId = this.CurrentVersionMajor.Id.Value;
                this.CurrentVersionMajor.NewVersionFile.Save();
            }
        }

        public override DateTime? ModifiedUtc
        {
            get { return base.ModifiedUtc; }
            // Every assignment, including null or an unchanged value, sets RequiresIndexing before
            // the base value is stored.
            set 
            {    
                this.RequiresIndexing = true;
                base.ModifiedUtc = value; 
            }
        }

        /// <summary>
        /// Requires a saved document Id, and replaces CurrentVersionMajor with the new major
        /// version.
        /// </summary>
        public void AddVersionMajor(string domainUserName, DocumentVersion.ActionEnum actionType)
        {
            this.CurrentVersionMajor = DocumentVersion.AddNewMajor(this.Id.Value, domainUserName, actionType);
        }

        /// <summary>
        /// The minor version is returned to the caller and is not stored on the document.
        /// </summary>
        public DocumentVersion AddVersionMinor(string domainUserName, DocumentVersion.ActionEnum actionType, bool isWorkflowAction)
        {
            return DocumentVersion.AddNewMinor(this.Id.Value, domainUserName, actionType, isWorkflowAction);
        }

        /// <summary>
        /// Replaces the backing field so that later lookups use the supplied collection instead of
        /// the one this document would load.
        /// </summary>
        public void SetPreloadedDocumentFields(DocumentFieldCollection fields)
        {
            _DocumentFieldCollectionByDocumentId = fields;
        }

		/// <summary>
		/// Filters the field rows by DocTypeFieldId and returns the first match, or null if there
		/// is none; the caller's filter is restored whatever happens.
		/// </summary>
		public DocumentField GetDocumentField(Guid docTypeFieldId)
		{
            string savedFilter = this.DocumentFieldCollectionByDocumentId.Filter;

            try
            {
                // The filter values are escaped, and the try/finally ensures the filter is
                // always restored to its previous state, even if an exception is thrown
                // during collection evaluation.
                this.DocumentFieldCollectionByDocumentId.Filter = string.Format("{0} = '{1}'",
                    SQLHelper.DataViewExpression.EscapeColumnName(DocumentFieldMetadata.ColumnNames.DocTypeFieldId),
                    SQLHelper.DataViewExpression.EscapeStringValue(docTypeFieldId.ToString()));

                if (this.DocumentFieldCollectionByDocumentId.Count > 0)
                {
                    DocumentField field = this.DocumentFieldCollectionByDocumentId[0];
                    return field;
                }
                return null;
            }
            finally
            {
                this.DocumentFieldCollectionByDocumentId.Filter = savedFilter;
            }
		}

        /// <summary>
        /// Returns an empty string when the document has no row for the field; otherwise it formats
        /// the value using the row's own field definition.
        /// </summary>
        public string GetFieldData(Guid docTypeFieldId, string dateFormatOverride = null)
        {
            var docField = this.GetDocumentField(docTypeFieldId);
            if (docField == null)
                return "";
            return GetFieldData(docField, docField.UpToDocTypeFieldByDocTypeFieldId, dateFormatOverride);
        }

        public string GetFieldData(DocTypeField docTypeField, string dateFormatOverride = null)
        {
            DateTime? indexedDate;
            return GetFieldData(docTypeField, out indexedDate, dateFormatOverride);
        }

        public string GetFieldData(DocTypeField docTypeField, out DateTime? indexedDate, string dateFormatOverride = null)
        {
            DocumentField docField = this.GetDocumentField(docTypeField.Id.Value);
            // indexedDate gets a value only when the definition's DataType text equals Date
            // (case-insensitive) and a row exists.
            indexedDate = (string.Equals(docTypeField.DataType, "Date", StringComparison.OrdinalIgnoreCase)
                           && docField != null)
                        ? docField.IndexFieldDate
                        : null;
            return (docField == null) ? "" : GetFieldData(docField, docTypeField, dateFormatOverride);
        }

        /// <summary>
        /// Order of precedence: structured selections return IndexFieldText, line-item fields
        /// return the LineItems XML, multi-line fields return MemoFieldText, and a date field with
        /// a format override returns the date formatted with it (or null if there is no date).
        /// Everything else returns IndexFieldText.
        /// </summary>
        private static string GetFieldData(DocumentField docField, DocTypeField dtf, string dateFormatOverride)
        {
            if (HasStructuredSelections(docField))
            {
                return docField.IndexFieldText;
            }

            if (dtf.IsLineItem.Value)
                return docField.LineItems;
            else if (dtf.MultiLineText.Value)
                return docField.MemoFieldText;
            else if (!string.IsNullOrEmpty(dateFormatOverride) && dtf.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                var dt = docField.IndexFieldDate;
                if (!dt.HasValue) return null;
                return dt.GetValueOrDefault().ToString(dateFormatOverride);
            }
            return docField.IndexFieldText;
        }

        private static bool HasStructuredSelections(DocumentField field)
        {
            if (field == null)
            {
                return false;
            }

            // Reads the raw ValueRepresentation column; null or DBNull count as no structured
            // selections, and any other value is compared as a byte with SelectionsV1.
            object value = field.GetColumn(DocumentFieldMetadata.ColumnNames.ValueRepresentation);
            return value != null && value != DBNull.Value && Convert.ToByte(value) == (byte)FieldSelectionRepresentation.SelectionsV1;
        }

        private DocumentField.DocumentFieldLineItems EnsureLineItemDataLoadedAndReturn()
        {
            // With no field id given, picks the first line-item field whose value is not empty, in
            // the order GetFieldsAndValues returns them.
            var fieldValues = this.GetFieldsAndValues(DocTypeFieldLineItemType.LineItem);
            if (fieldValues.Count == 0)
                return null;

            var firstWithValue = fieldValues.FirstOrDefault(kvp => !string.IsNullOrEmpty(kvp.Value));
            // FirstOrDefault on a key/value pair yields a Guid.Empty key when no field has a
            // value, so that key means nothing was found.
            if (firstWithValue.Key == Guid.Empty)
                return null;

            return EnsureLineItemDataLoadedAndReturn(firstWithValue.Key);
        }

        private DocumentField.DocumentFieldLineItems EnsureLineItemDataLoadedAndReturn(Guid docTypeFieldId)
        {
            // Parsed line items are cached per field id in _lineItemData and parsed only once;
            // SetFieldData does not touch this cache.
            if (!this._lineItemData.TryGetValue(docTypeFieldId, out var liData))
            {
                var xml = this.GetFieldData(docTypeFieldId);
                liData = DocumentField.DocumentFieldLineItems.FromXml(xml);
                this._lineItemData.Add(docTypeFieldId, liData);
            }
            return liData;
        }

        /// <summary>
        /// Get the string representation of the indexed field data for a given line item.
        /// </summary>
        /// <param name="docTypeFieldId">The document field for which to get the line item value.</param>
        /// <param name="lineItemIndex">The index of the line item within the document field.</param>
        /// <param name="dateFormatOverride">A date format override for fields that Text, Date or Number. If the field
        ///     is a date and the format is not null or empty, then <seealso cref="DocumentField.IndexFieldDate" /> will
        ///     be used by specifing the date format override, otherwise <seealso cref="DocumentField.IndexFieldText" />
        ///     will be used.</param>
        public string GetFieldDataForLineItems(Guid docTypeFieldId, int lineItemIndex, string dateFormatOverride = null)
        {
            var liData = EnsureLineItemDataLoadedAndReturn(docTypeFieldId);
            // An index at or past the line-item count returns null, as does a field with no parsed
            // data.
            if (liData == null || lineItemIndex >= liData.Count)
                return null;

            var docField = this.GetDocumentField(docTypeFieldId);
            if (docField == null)
                return null;

            var dtf = docField.UpToDocTypeFieldByDocTypeFieldId;
            // With a format override on a date field, the line item's IndexFieldDate is formatted;
            // otherwise the definition's MultiLineText chooses between the item's text and memo
            // values.
            if (!string.IsNullOrEmpty(dateFormatOverride) && dtf.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                // handle date
                var dt = liData[lineItemIndex].IndexFieldDate;
                if (!dt.HasValue) return null;
                return dt.GetValueOrDefault().ToString(dateFormatOverride);
            }
            else if (!dtf.MultiLineText.Value)
            {
                return liData[lineItemIndex].IndexFieldText;
            }
            else // IsMultilineText = true
            {
                return liData[lineItemIndex].MemoFieldText;
            }
        }

        /// <summary>
        /// Get the string representation of the indexed Numeric field data for a given line item.
        /// </summary>
        /// <param name="docTypeFieldId">The document field for which to get the line item value.</param>
        /// <param name="lineItemIndex">The index of the line item within the document field.</param>
        public decimal GetNumericFieldDataForLineItems(Guid docTypeFieldId, int lineItemIndex)
        {
            // Returns 0 when the index is out of range, and also when the line item has no numeric
            // value.
            var liData = EnsureLineItemDataLoadedAndReturn(docTypeFieldId);
            if (liData == null || lineItemIndex >= liData.Count)
                return 0;
            return liData[lineItemIndex].IndexFieldNumeric.GetValueOrDefault();
        }

        public int GetLineItemCount(Guid? docTypeFieldId = null)
        {
            // With no id, the count comes from the first line-item field that has a value, as
            // chosen by the parameterless overload.
            var liData = docTypeFieldId == null ?
                EnsureLineItemDataLoadedAndReturn() :
                EnsureLineItemDataLoadedAndReturn(docTypeFieldId.Value);
            if (liData == null)
                return 0;
            return liData.Count;
        }

        /// <summary>
        /// Gets the corresponding document field data to the passed docTypeFieldId.
        /// </summary>
        /// <param name="docTypeFieldId">A document field GUID for which to get the field data.</param>
        public decimal GetNumericFieldData(Guid docTypeFieldId)
        {
            // Returns 0 when no row exists; if a row exists with a null IndexFieldNumeric, reading
            // .Value throws InvalidOperationException.
            string savedFilter = this.DocumentFieldCollectionByDocumentId.Filter;

            try
            {
                // Refer to GetDocumentField for rationale on the try/finally and escaping.
                this.DocumentFieldCollectionByDocumentId.Filter = string.Format("{0} = '{1}'",
                    SQLHelper.DataViewExpression.EscapeColumnName(DocumentFieldMetadata.ColumnNames.DocTypeFieldId),
                    SQLHelper.DataViewExpression.EscapeStringValue(docTypeFieldId.ToString()));

                if (this.DocumentFieldCollectionByDocumentId.Count > 0)
                {
                    DocumentField field = this.DocumentFieldCollectionByDocumentId[0];
                    return field.IndexFieldNumeric.Value;
                }

                return 0;
            }
            finally
            {
                this.DocumentFieldCollectionByDocumentId.Filter = savedFilter;
            }
        }

        /// <summary>
        /// Gets the corresponding document field data to the passed docTypeFieldId.
        /// </summary>
        /// <param name="docTypeFieldId">A document field GUID for which to get the field data.</param>
        public DateTime GetDateFieldData(Guid docTypeFieldId)
        {
            // Returns DateTime.MinValue when no row exists; if the row's IndexFieldDate is null,
            // reading .Value throws.
            string savedFilter = this.DocumentFieldCollectionByDocumentId.Filter;

            try
            {
                // Refer to GetDocumentField for rationale on the try/finally and escaping.
                this.DocumentFieldCollectionByDocumentId.Filter = string.Format("{0} = '{1}'",
                    SQLHelper.DataViewExpression.EscapeColumnName(DocumentFieldMetadata.ColumnNames.DocTypeFieldId),
                    SQLHelper.DataViewExpression.EscapeStringValue(docTypeFieldId.ToString()));

                if (this.DocumentFieldCollectionByDocumentId.Count > 0)
                {
                    DocumentField field = this.DocumentFieldCollectionByDocumentId[0];
                    return field.IndexFieldDate.Value;
                }

                return DateTime.MinValue;
            }
            finally
            {
                this.DocumentFieldCollectionByDocumentId.Filter = savedFilter;
            }
        }

        /// <summary>
        /// Requires DocTypeId and resolves the submitted id to the local field id. It then updates
        /// the existing row, or adds a row when the field definition exists, and stamps the field
        /// and the document with the same time.
        /// </summary>
        public void SetFieldData(Guid docTypeFieldId, string fieldData)
        {
            if (!this.DocTypeId.HasValue)
            {
                throw new InvalidOperationException("Cannot set field data before the document type is assigned.");
            }

            Guid normalizedFieldId;
            if (!this.TryResolveSetFieldDataId(docTypeFieldId, out normalizedFieldId))
                throw new ArgumentException("The field does not belong to this document type.", nameof(docTypeFieldId));

            docTypeFieldId = normalizedFieldId;
            string savedFilter = this.DocumentFieldCollectionByDocumentId.Filter;
            var docField = new DocumentField();
            try
            {
                this.DocumentFieldCollectionByDocumentId.Filter = string.Format("{0} = '{1}'",
                    SQLHelper.DataViewExpression.EscapeColumnName(DocumentFieldMetadata.ColumnNames.DocTypeFieldId),
                    SQLHelper.DataViewExpression.EscapeStringValue(docTypeFieldId.ToString()));

                if (this.DocumentFieldCollectionByDocumentId.Count > 0)
                {
                    docField = this.DocumentFieldCollectionByDocumentId[0];
                    // An existing row is updated with first flag false; a newly added row below
                    // passes true for the same flag.
                    DocumentPropertiesCommon.SetIndexFieldData(docField, docField.UpToDocTypeFieldByDocTypeFieldId,
                        fieldData, false, true, false, null);
                }
                else
                {
                    // If the definition cannot be loaded, no row is added, and the timestamps
                    // below fall on a detached DocumentField while the document's ModifiedUtc is
                    // still updated.
                    var dtf = new DocTypeField();
                    if (dtf.LoadByPrimaryKey(docTypeFieldId))
                    {
                        this.DocumentFieldCollectionByDocumentId.Filter = "";
                        docField = this.DocumentFieldCollectionByDocumentId.AddNew();
                        docField.DocTypeFieldId = docTypeFieldId;
                        DocumentPropertiesCommon.SetIndexFieldData(docField, docField.UpToDocTypeFieldByDocTypeFieldId,
                            fieldData, true, true, false, null);
                    }
                }

                var updateTime = DateTime.UtcNow;
                docField.ModifiedUtc = updateTime;
                this.ModifiedUtc = updateTime;
            }
            finally
            {
                // This runs in finally, even after an exception. For an auto-increment field whose
                // data parses as a long, the number is recorded as spent; for example, 42 records
                // 42, but 4.2 or text records nothing.
                if (docField.UpToDocTypeFieldByDocTypeFieldId.AutoIncrement.Value
                    && long.TryParse(fieldData, out long spentValue))
                {
                    DocTypeFieldSpentNumericValue.AddValue(docTypeFieldId, spentValue);
                }

                // Restores the caller's filter, which the add branch had cleared.
                this.DocumentFieldCollectionByDocumentId.Filter = savedFilter;
            }
        }

        public string GetFieldsAndValuesTabDelimitedForDtSearch(Guid docTypeId)
		{
			// Loads this document's field rows for the given type and attaches their definitions
			// in one batch before the collection overload builds the text.
			DocumentFieldCollection docFields = new DocumentFieldCollection();
			docFields.LoadByDocTypeIdAndDocId(docTypeId, this.Id.Value);
			SeedDocTypeFieldNavigation(docFields);

			return this.GetFieldsAndValuesTabDelimitedForDtSearch(docFields);
		}

		/// <summary>
		/// Collects the DocTypeFieldId of every row, loads the definitions in batches of 1000, and
		/// assigns each row its definition. Rows with no id, or whose definition is not in the
		/// result, keep their navigation property unchanged.
		/// </summary>
		private static void SeedDocTypeFieldNavigation(DocumentFieldCollection docFields)
		{
			// A null or empty collection returns before any database call.
			if (docFields == null || docFields.Count == 0)
			{
				return;
			}

			var docTypeFieldIds = new List<Guid>();
			foreach (var docField in docFields)
			{
				if (docField.DocTypeFieldId.HasValue)
				{
					docTypeFieldIds.Add(docField.DocTypeFieldId.Value);
				}
			}

			// If no row has a DocTypeFieldId, there is nothing to load, so the batch query is
			// skipped.
			if (docTypeFieldIds.Count == 0)
			{
				return;
			}

			var docTypeFieldMap = DocTypeFieldCollection.LoadByIdsBatch(docTypeFieldIds, 1000);
			foreach (var docField in docFields)
			{
				if (docField.DocTypeFieldId.HasValue &&
					docTypeFieldMap.TryGetValue(docField.DocTypeFieldId.Value, out var docTypeField))
				{
					docField.UpToDocTypeFieldByDocTypeFieldId = docTypeField;
				}
			}
		}

        #endregion
    }
}
