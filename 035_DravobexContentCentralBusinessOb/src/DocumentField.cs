/*
 * Maps a row of the DocumentField table to an entity holding one document field's value in date,
 * numeric, text, memo and line-item form, with custom loads, null and length rules on its text
 * columns, and lazy links to its DocTypeField and Document rows. A lazily built
 * FieldSelectionOwnerState is wired to the row through delegates: it reads the Id, the added flag,
 * the raw IndexFieldText and the header columns, and writes text and header columns back. Every
 * IndexFieldText assignment reports to that state, and Save calls its BeforeSave and AfterSave
 * around the base save inside one transaction scope. ClearData and RejectChanges drop the state so
 * it is rebuilt from the row on next use. The nested DocumentFieldLineItem and
 * DocumentFieldLineItems types carry line items that round-trip through XML and map to per-row
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentField' table
	/// </summary>
	[Serializable]
	public class DocumentField : esDocumentField, DocumentPropertiesCommon.IIndexFieldDataItem
	{
        /// <summary>
        /// Shared by Query and GetDynamicQuery and built on first use; QueryReset clears it and
        /// Load(DocumentFieldQuery) replaces it.
        /// </summary>
        private DocumentFieldQuery query;
        /// <summary>
        /// Null until SelectionState is first read. While it is null, Save and the collection save
        /// hooks skip their selection steps and HasLoadedFieldSelections reports false.
        /// </summary>
        private FieldSelectionOwnerState selectionState;

        public const string AdmCCDocId = "AdmCCDocId";
        public const string AdmCCDocTypeId = "AdmCCDocTypeId";
        public const string AdmCCFormValues = "AdmCCFormValues";
        
        /// <summary>
        /// Dropping the state here keeps state built over the cleared row from being reused; the
        /// next SelectionState read builds new state over the current row.
        /// </summary>
        protected override void ClearData() {
            base.ClearData();
            selectionState = null;
        }

        /// <summary>
        /// Same reset after the base rolls back column values, so the next read rebuilds state from
        /// the restored columns rather than from the discarded edits.
        /// </summary>
        public override void RejectChanges() {
            base.RejectChanges();
            selectionState = null;
        }

        /// <summary>
        /// Creates the state on first read. The text writer delegate assigns base.IndexFieldText
        /// directly, bypassing this class's IndexFieldText setter, so text written by the state is
        /// not reported back through RawAssigned.
        /// </summary>
        private FieldSelectionOwnerState SelectionState {
            get {
                return selectionState ?? (selectionState = new FieldSelectionOwnerState(
                    false,
                    () => Id,
                    () => es.IsAdded,
                    () => base.IndexFieldText,
                    ReadSelectionRevision,
                    HasStructuredSelectionHeader,
                    text => base.IndexFieldText = text,
                    WriteSelectionHeader));
            }
        }

        /// <summary>
        /// Unlike SelectionState, this never creates the state: it stays false until something has
        /// read SelectionState and that state reports IsLoaded.
        /// </summary>
        internal bool HasLoadedFieldSelections {
            get { return selectionState != null && selectionState.IsLoaded; }
        }

        /// <summary>
        /// True when ValueRepresentation holds any value. WriteSelectionHeader stores 1 there only
        /// for SelectionsV1 values and DBNull otherwise, so after a header write this is true only
        /// for a structured value.
        /// </summary>
        internal bool HasStructuredSelectionHeader() {
            object raw = GetColumn("ValueRepresentation");
            return raw != null && raw != DBNull.Value;
        }

        internal void CacheFieldSelections(FieldSelectionValue value) {
            SelectionState.Cache(value);
        }

        public FieldSelectionValue GetFieldSelectionValue() {
            return SelectionState.Get();
        }

        public void SetFieldSelectionSnapshot(FieldSelectionValue value) {
            SelectionState.Set(value);
        }

        /// <summary>
        /// Reads the current value through the state, applies the change to it and stores the
        /// result back; a null change throws before the state is touched.
        /// </summary>
        public void ApplyFieldSelectionChange(FieldSelectionChange change) {
            if (change == null) {
                throw new ArgumentNullException("change");
            }
            SelectionState.Set(change.Apply(SelectionState.Get()));
        }

        /// <summary>
        /// Null and DBNull both map to a null revision; any other value is unboxed as a Guid.
        /// </summary>
        private Guid? ReadSelectionRevision() {
            object raw = GetColumn("ValueRevision");
            return raw == null || raw == DBNull.Value ? default(Guid?) : (Guid)raw;
        }

        /// <summary>
        /// Only SelectionsV1 values get a structured header: representation byte 1 plus entry
        /// count, literal count, retained-legacy flag and digest. Any other representation sets
        /// those five columns to DBNull, while the revision is written in both cases whenever it
        /// has a value, so a non-V1 value with a revision leaves only ValueRevision filled.
        /// </summary>
        private void WriteSelectionHeader(FieldSelectionValue value) {
            bool structured = value.Representation == FieldSelectionRepresentation.SelectionsV1;
            SetColumn("ValueRepresentation", structured ? (object)(byte)1 : DBNull.Value);
            SetColumn("ValueRevision", value.Revision.HasValue ? (object)value.Revision.Value : DBNull.Value);
            SetColumn("ValueEntryCount", structured ? (object)value.EntryCount : DBNull.Value);
            SetColumn("ValueLiteralCount", structured ? (object)value.LiteralCount : DBNull.Value);
            SetColumn("HasRetainedLegacy", structured ? (object)value.HasRetainedLegacy : DBNull.Value);
            SetColumn("ValueDigest", structured ? (object)value.Digest : DBNull.Value);
        }

	    /// <summary>
	    /// Runs the state's BeforeSave, the base save and the state's AfterSave in one
	    /// DatabaseTransactionScope; Complete is reached only if none of them throws. Deleted
	    /// entities skip both hooks, and so does an entity whose selection state was never created.
	    /// </summary>
	    public override void Save(esSqlAccessType sqlAccessType)
	    {
	        using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
	        {
	            if (!es.IsDeleted)
	            {
	                selectionState?.BeforeSave();
	            }

	            base.Save(sqlAccessType);

	            if (!es.IsDeleted)
	            {
	                selectionState?.AfterSave();
	            }

	            scope.Complete();
	        }
	    }

	    /// <summary>
	    /// Split form of the Save hooks for a caller that saves many entities in one base save:
	    /// call this before that save and AfterSelectionCollectionSave after it. Both keep the same
	    /// deleted and null guards as Save.
	    /// </summary>
	    internal void BeforeSelectionCollectionSave()
	    {
	        if (!es.IsDeleted)
	        {
	            selectionState?.BeforeSave();
	        }
	    }

	    internal void AfterSelectionCollectionSave()
	    {
	        if (!es.IsDeleted)
	        {
	            selectionState?.AfterSave();
	        }
	    }

        #region IIndexFieldDataItem Members

        System.Nullable<System.DateTime> DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldDate()
        {
            return this.IndexFieldDate;
        }

        void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldDate(System.Nullable<System.DateTime> value)
        {
            this.IndexFieldDate = value;
        }

        System.Nullable<decimal> DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldNumeric()
        {
            return this.IndexFieldNumeric;
        }

        void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldNumeric(System.Nullable<decimal> value)
        {
            this.IndexFieldNumeric = value;
        }

        string DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldText()
        {
            return this.IndexFieldText;
        }

        void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldText(string value)
        {
            this.IndexFieldText = value;
        }

        string DocumentPropertiesCommon.IIndexFieldDataItem.GetMemoFieldText()
        {
            return this.MemoFieldText;
        }

        void DocumentPropertiesCommon.IIndexFieldDataItem.SetMemoFieldText(string value)
        {
            this.MemoFieldText = value;
        }

        string DocumentPropertiesCommon.IIndexFieldDataItem.GetLineItemData()
        {
            return this.LineItems;
        }

        void DocumentPropertiesCommon.IIndexFieldDataItem.SetLineItemData(string value)
        {
            this.LineItems = value;
        }

        #endregion

        /// <summary>
        /// Defaults a new row: empty Guids for both keys, empty texts, zero numeric and today's
        /// date. The IndexFieldText assignment goes through the override below, so it creates the
        /// selection state and reports the change to it.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            this.DocTypeFieldId = Guid.Empty;
            this.DocumentId = Guid.Empty;
            this.IndexFieldText = "";
            this.IndexFieldNumeric = 0;
            this.IndexFieldDate = DateTime.Today;
            this.MemoFieldText = "";
        }

        /// <summary>
        /// Joins DocTypeField on DocTypeFieldId = Id so the field can be matched by its
        /// definition's Name within one document type. All three inputs are bound as parameters
        /// rather than spliced into the SQL text, and the result is whatever Load returns.
        /// </summary>
        public bool LoadByDocumentAndFieldName(Guid docId, Guid docTypeId, string fieldName)
        {
            var docTypeField = new DocTypeField();

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT [{0}].* FROM {0}", es.Source);
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docTypeField.es.Source, es.Source, "DocTypeFieldId", "Id");
            sb.AppendFormat(" WHERE [{0}].[{1}] = @docId", es.Source, "DocumentId");
            sb.AppendFormat("  AND [{0}].[{1}] = @docTypeId", docTypeField.es.Source, "DocTypeId");
            sb.AppendFormat("  AND [{0}].[{1}] = @fieldName", docTypeField.es.Source, "Name");

            esParameters parms = new esParameters();
            parms.Add("docId",     docId);
            parms.Add("docTypeId", docTypeId);
            parms.Add("fieldName", fieldName);

            return Load(esQueryType.Text, sb.ToString(), parms);
        }

        public override string IndexFieldText
        {
            get
            {
                return base.IndexFieldText;
            }
            // Null is stored as an empty string. RawAssigned gets the old value read before
            // base.IndexFieldText is overwritten; swapping these two lines would hand it the new
            // value as both old and new.
            set
            {
                string newValue = value ?? string.Empty;
                SelectionState.RawAssigned(base.IndexFieldText, newValue);
                base.IndexFieldText = newValue;
            }
        }

        public override string MemoFieldText
        {
            get
            {
                return base.MemoFieldText;
            }
            // Null becomes empty, and text longer than the maximum reported by
            // Common.GetColumnMaxLength is cut to that length: with a maximum of 10, a
            // 12-character value keeps its first 10 characters.
            set
            {
                int maxLength = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(this, "MemoFieldText");
                
                if(value == null)
                {
                    base.MemoFieldText = string.Empty;
                }
                else if(value.Length > maxLength)
                {
                    base.MemoFieldText = value.Substring(0, maxLength);
                }
                else
                {
                    base.MemoFieldText = value;
                }
            }
        }

        /// <summary>
        /// Uses the related DocTypeField's Name, which UpToDocTypeFieldByDocTypeFieldId may load
        /// from the database on first read.
        /// </summary>
        public string NameToLowerToHex()
        {
            return NameToLowerToHex(this.UpToDocTypeFieldByDocTypeFieldId.Name);
        }

        public static string NameToLowerToHex(string name)
        {
            // Convert to lower case, convert each lowercased char to hex equivalent
            string lowerName = name.ToLowerInvariant();
            // Each lowercased character with code 255 or below is written as unpadded uppercase
            // hex, and higher characters are dropped: "Ab" gives "6162", and a tab gives the
            // single digit "9".
            System.Text.StringBuilder sb = new System.Text.StringBuilder(lowerName.Length);
            foreach (char c in lowerName)
            {
                int i = (int)c;
                if (i <= System.Byte.MaxValue)
                {
                    sb.Append(i.ToString("X"));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Finds this document's value for the packet template's key field. The template names a
        /// global DocTypeField through KeyDocTypeFieldId, and the joins pick the DocTypeField whose
        /// GlobalDocTypeFieldId points to that global field and whose Id equals the document
        /// field's DocTypeFieldId, limited to the given document and template. The global field's
        /// MultiLineText decides the column: 1 selects MemoFieldText, anything else IndexFieldText.
        /// </summary>
        public static string GetPacketTemplateKeyFieldValueByPacketTemplateAndDocument(Guid packetTemplateId, Guid documentId)
        {
            DocumentField doc = new DocumentField();
            Document docParent = new Document();
            PacketTemplate pktTpl = new PacketTemplate();
            PacketTemplateDocType pktTplDocType = new PacketTemplateDocType();
            DocTypeField docTypeField = new DocTypeField();
            
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT (CASE [GlobalKeyDocTypeField].[{0}] WHEN 1 THEN [{1}].[{2}] ELSE [{1}].[{3}] END)",
                "MultiLineText", doc.es.Source, "MemoFieldText", "IndexFieldText");
            sb.AppendFormat(" FROM [{0}]", doc.es.Source);
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docParent.es.Source, doc.es.Source, "DocumentId", "Id");
            sb.AppendFormat("  AND [{0}].[{1}] = @documentId",
                docParent.es.Source, "Id");
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                pktTplDocType.es.Source, docParent.es.Source, "DocTypeId", "DocTypeId");
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                pktTpl.es.Source, pktTplDocType.es.Source, "PacketTemplateId", "Id");
            sb.AppendFormat("  AND [{0}].[{1}] = @packetTemplateId",
                pktTpl.es.Source, "Id");
            sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]",
               docTypeField.es.Source, pktTpl.es.Source, "KeyDocTypeFieldId", "Id");
            sb.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
               docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sb.AppendFormat("  AND [KeyDocTypeField].[{0}] = [{1}].[{2}]",
               "Id", doc.es.Source, "DocTypeFieldId");

            esParameters parms = new esParameters();
            parms.Add("documentId", documentId);
            parms.Add("packetTemplateId", packetTemplateId);

            // Anything that is not a non-empty string, such as a missing row or a DBNull column,
            // is returned as an empty string.
            object result = doc.ExecuteScalar(esQueryType.Text, sb.ToString(), parms);
            if (result is string && !string.IsNullOrEmpty((string)result))
                return (string)result;
            else
                return "";
        }

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            // Loads the DocTypeField only on first read and only when DocTypeFieldId has a value,
            // on this entity's connection name. SetPreSave registers it so ApplyPreSaveKeys copies
            // its Id into DocTypeFieldId before saving; a null key leaves the property null.
            get
            {
                if (_UpToDocTypeFieldByDocTypeFieldId == null && DocTypeFieldId.HasValue)
                {
                    _UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                    _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = es.Connection.Name;
                    SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                    _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == DocTypeFieldId);
                    _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                }
                return _UpToDocTypeFieldByDocTypeFieldId;
            }
            // A value ties DocTypeFieldId to value.Id and re-registers the pre-save link; null
            // clears both key and link. PropertyChanged is raised only when the reference changes,
            // so reassigning the same object is silent.
            set
            {
                RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
                bool changed = !object.ReferenceEquals(_UpToDocTypeFieldByDocTypeFieldId, value);

                if (value == null)
                {
                    DocTypeFieldId = null;
                    _UpToDocTypeFieldByDocTypeFieldId = null;
                }
                else
                {
                    DocTypeFieldId = value.Id;
                    _UpToDocTypeFieldByDocTypeFieldId = value;
                    SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                }

                if (changed)
                {
                    OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Document UpToDocumentByDocumentId
        {
            // Same lazy load and pre-save registration as UpToDocTypeFieldByDocTypeFieldId, keyed
            // by DocumentId.
            get
            {
                if (_UpToDocumentByDocumentId == null && DocumentId.HasValue)
                {
                    _UpToDocumentByDocumentId = new Document();
                    _UpToDocumentByDocumentId.es.Connection.Name = es.Connection.Name;
                    SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
                    _UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == DocumentId);
                    _UpToDocumentByDocumentId.Query.Load();
                }
                return _UpToDocumentByDocumentId;
            }
            set
            {
                RemovePreSave("UpToDocumentByDocumentId");
                bool changed = !object.ReferenceEquals(_UpToDocumentByDocumentId, value);

                if (value == null)
                {
                    DocumentId = null;
                    _UpToDocumentByDocumentId = null;
                }
                else
                {
                    DocumentId = value.Id;
                    _UpToDocumentByDocumentId = value;
                    SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
                }

                if (changed)
                {
                    OnPropertyChanged("UpToDocumentByDocumentId");
                }
            }
        }

        /// <summary>
        /// Returns an empty list, so no hierarchical child properties are exposed.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// Before a non-deleted save, each cached related entity's current Id overwrites the
        /// matching foreign key, so the Id the related object holds at save time wins over the one
        /// copied when it was assigned.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId != null)
            {
                DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;
            }
            if (!es.IsDeleted && _UpToDocumentByDocumentId != null)
            {
                DocumentId = _UpToDocumentByDocumentId.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        public DocumentField()
        {
        }

        public DocumentField(DataRow row)
            : base(row)
        {
        }

        protected override IMetadata Meta
        {
            get
            {
                return DocumentFieldMetadata.Meta();
            }
        }

        /// <summary>
        /// Shares the lazily built query field with the Query property, so both return the same
        /// instance until QueryReset.
        /// </summary>
        protected override esDocumentFieldQuery GetDynamicQuery()
        {
            if (query == null)
            {
                query = new DocumentFieldQuery();
                InitQuery(query);
            }
            return query;
        }

        [System.ComponentModel.Browsable(false)]
        public DocumentFieldQuery Query
        {
            get
            {
                if (query == null)
                {
                    query = new DocumentFieldQuery();
                    InitQuery(query);
                }
                return query;
            }
        }

        /// <summary>
        /// The next Query read builds a fresh query, dropping conditions added to the old one.
        /// </summary>
        public void QueryReset()
        {
            query = null;
        }

        /// <summary>
        /// Replaces the current query with the caller's, initializes it for this entity and loads
        /// through it; the caller's query stays set afterwards.
        /// </summary>
        public bool Load(DocumentFieldQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }

		/// <summary>
		/// Plain line-item holder; its XmlType makes each item serialize as a lineItem element
		/// inside DocumentFieldLineItems.
		/// </summary>
		[System.Xml.Serialization.XmlType("lineItem")]
		public class DocumentFieldLineItem : DocumentPropertiesCommon.IIndexFieldDataItem
		{
			#region IIndexFieldDataItem Members

			public string IndexFieldText { get; set; }
			
			public string MemoFieldText { get; set; }

			public decimal? IndexFieldNumeric { get; set; }

			public DateTime? IndexFieldDate { get; set; }

			System.Nullable<System.DateTime> DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldDate()
			{
				return this.IndexFieldDate;
			}

			void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldDate(System.Nullable<System.DateTime> value)
			{
				this.IndexFieldDate = value;
			}

			System.Nullable<decimal> DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldNumeric()
			{
				return this.IndexFieldNumeric;
			}

			void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldNumeric(System.Nullable<decimal> value)
			{
				this.IndexFieldNumeric = value;
			}

			string DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldText()
			{
				return this.IndexFieldText;
			}

			void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldText(string value)
			{
				this.IndexFieldText = value;
			}

			string DocumentPropertiesCommon.IIndexFieldDataItem.GetMemoFieldText()
			{
				return this.MemoFieldText;
			}

			void DocumentPropertiesCommon.IIndexFieldDataItem.SetMemoFieldText(string value)
			{
				this.MemoFieldText = value;
			}

			/// <summary>
			/// A line item has no nested line-item data: reads give null and writes are discarded.
			/// </summary>
			string DocumentPropertiesCommon.IIndexFieldDataItem.GetLineItemData()
			{
				return null;
			}

			void DocumentPropertiesCommon.IIndexFieldDataItem.SetLineItemData(string value)
			{
			}

			#endregion
		}

		/// <summary>
		/// List of line items serialized under a lineItems root element.
		/// </summary>
		[System.Xml.Serialization.XmlRoot("lineItems")]
		public class DocumentFieldLineItems : List<DocumentFieldLineItem>
		{
			public static DocumentFieldLineItems FromXml(string xml)
			{
				// Null or empty XML yields an empty list without parsing; otherwise the text is
				// deserialized through an XmlReader.
				if (string.IsNullOrEmpty(xml))
					return new DocumentFieldLineItems();

				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DocumentFieldLineItems));
				DocumentFieldLineItems result;
				using (System.IO.StringReader sr = new System.IO.StringReader(xml))
				{
					using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr))
					{
						result = (DocumentFieldLineItems)serializer.Deserialize(reader);
						reader.Close();
						sr.Close();
					}
				}
				return result;
			}

			/// <summary>
			/// Serializes with the empty namespace mapping from GetXmlSerializerNamespaces, so the
			/// root carries no xsi or xsd namespace declarations.
			/// </summary>
			public string ToXml()
			{
				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DocumentFieldLineItems));
				using (System.IO.StringWriter sw = new System.IO.StringWriter())
				{
					serializer.Serialize(sw, this, GetXmlSerializerNamespaces());
					return sw.ToString();
				}
			}
			
			private static System.Xml.Serialization.XmlSerializerNamespaces GetXmlSerializerNamespaces()
			{
				System.Xml.Serialization.XmlSerializerNamespaces xmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
				xmlSerializerNamespaces.Add("", "");
				return xmlSerializerNamespaces;
			}

			/// <summary>
			/// Loads the DocTypeField by primary key and uses its MultiLineText flag to choose, for
			/// every item, MemoFieldText when true and IndexFieldText when false, keyed by the
			/// item's position. Two items with the flag false store index 0 as the first item's
			/// IndexFieldText and index 1 as the second's.
			/// </summary>
			public DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex ToLineItemsFieldValuesByRowIndex(Guid docTypeFieldId)
			{
				DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex lineItemFieldValues = new DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex();

				int itemCount = this.Count;
				DocTypeField docTypeField = new DocTypeField();
				docTypeField.LoadByPrimaryKey(docTypeFieldId);
				bool usingMemoField = docTypeField.MultiLineText.Value;

				for (int i = 0; i < itemCount; i++)
				{
					DocumentFieldLineItem lineItem = this[i];
					lineItemFieldValues.SetValue(i, usingMemoField ? lineItem.MemoFieldText : lineItem.IndexFieldText);
				}
				return lineItemFieldValues;
			}
		}
	}
}
