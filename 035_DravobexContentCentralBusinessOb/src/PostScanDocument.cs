using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocument : esPostScanDocument, DocumentPropertiesCommon.IIndexFieldData
	{
		#region Private Members

		// Convenience.
		public bool isNew = false;

		private System.Nullable<Guid> _setFieldDataMapDocTypeId;
		private Dictionary<Guid, Guid> _setFieldDataFieldIdMap;

		// For storing LineItems field data in memory so we just have to load fields once, but can retrieve row data
		// multiple times without needing to parse the fields value again
		Dictionary<Guid, DocumentField.DocumentFieldLineItems> _lineItemData 
			= new Dictionary<Guid, DocumentField.DocumentFieldLineItems>();

		private PostScanDocumentQuery _query;

		#endregion  // Private Members

		/// <summary>
		/// Loads this row and its field rows with UPDLOCK and HOLDLOCK, so other writers cannot
		/// change them until the surrounding transaction ends. Without an open write transaction
		/// the locks would be released at once, which is why the method refuses to run without one.
		/// </summary>
		public bool LoadForPropertyUpdate(Guid id)
		{
			var txOption = esTransactionScope.GetCurrentTransactionScopeOption();
			if (txOption != esTransactionScopeOption.Required
				&& txOption != esTransactionScopeOption.RequiresNew)
			{
				// The scope option is checked, not whether a transaction exists. A Suppress scope
				// or no scope at all is rejected.
				throw new InvalidOperationException(
					"Coding property locks require an existing write transaction.");
			}
			esParameters parameters = new esParameters();
			parameters.Add("ownerId", id);
			if (!Load(
				esQueryType.Text,
				string.Format(
					"SELECT * FROM [{0}] WITH (UPDLOCK,HOLDLOCK) WHERE [{1}]=@ownerId",
					es.Source,
					PostScanDocumentMetadata.ColumnNames.Id),
				parameters))
			{
				return false;
			}
			// Setting the property to null drops any cached field rows. The next read then creates
			// a fresh collection, and the locked load fills it.
			PostScanDocumentFieldCollectionByPostScanDocumentId = null;
			PostScanDocumentFieldCollectionByPostScanDocumentId.LoadLockedForPropertyUpdate(id);
			return true;
		}

		public Dictionary<string, FieldSelectionValue> GetFieldSelectionValuesByName()
		{
			return Document.MapFieldSelectionSnapshotsByName(
				DocTypeId, GetFieldSelectionValues());
		}

		public FieldSelectionValue GetFieldSelectionValue(Guid fieldId)
		{
			foreach (PostScanDocumentField field
				in PostScanDocumentFieldCollectionByPostScanDocumentId)
			{
				if (field.DocTypeFieldId == fieldId)
				{
					return field.GetFieldSelectionValue();
				}
			}
			return FieldSelectionValue.FromRaw(string.Empty);
		}

		public Dictionary<Guid, FieldSelectionValue> GetFieldSelectionValues()
		{
			var values = new Dictionary<Guid, FieldSelectionValue>();
			FieldSelectionStore.Preload(PostScanDocumentFieldCollectionByPostScanDocumentId);
			foreach (PostScanDocumentField field
				in PostScanDocumentFieldCollectionByPostScanDocumentId)
			{
				if (field.DocTypeFieldId.HasValue
					&& !values.ContainsKey(field.DocTypeFieldId.Value))
				{
					values.Add(
						field.DocTypeFieldId.Value,
						field.GetFieldSelectionValue());
				}
			}
			return values;
		}

		public void SetFieldSelectionSnapshot(Guid fieldId, FieldSelectionValue value)
		{
			SetFieldSelectionSnapshotCore(fieldId, value, null);
		}

		internal void TransferFieldSelectionSnapshot(
			Guid fieldId,
			PostScanDocumentField source)
		{
			if (source == null || !source.DocTypeFieldId.HasValue)
			{
				throw new ArgumentException("A source field is required.", "source");
			}
			SetFieldSelectionSnapshotCore(
				fieldId,
				source.GetFieldSelectionValue(),
				source.DocTypeFieldId.Value);
		}

		/// <summary>
		/// Writes a field's selection value through the submitted-to-local id map. Legacy values go
		/// through SetFieldData. Structured values need a field that allows multiple selections
		/// from an entry list and is a line item or memo field. The one exception is a transfer
		/// from the same local field, which keeps its existing cardinality.
		/// </summary>
		private void SetFieldSelectionSnapshotCore(
			Guid fieldId,
			FieldSelectionValue value,
			Guid? historicalSourceFieldId)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			Guid localId;
			if (!TryResolveSetFieldDataId(fieldId, out localId))
			{
				throw new ArgumentException(
					"The field does not belong to this document type.",
					"fieldId");
			}
			// Legacy values are stored as plain text, so the ordinary field path handles them,
			// including the auto-increment bookkeeping.
			if (value.Representation == FieldSelectionRepresentation.LegacyRaw)
			{
				SetFieldData(localId, value.RawValue);
				return;
			}
			var row = PostScanDocumentFieldCollectionByPostScanDocumentId.FirstOrDefault(
				item => item.DocTypeFieldId == localId);
			// Returns early when the content is the same, so nothing is marked modified and
			// ModifiedUtc stays as it was.
			if (row != null
				&& FieldSelectionValue.ContentEquals(
					row.GetFieldSelectionValue(), value))
			{
				return;
			}
			var field = new DocTypeField();
			if (!field.LoadByPrimaryKey(localId))
			{
				throw new InvalidOperationException(
					"The destination field no longer exists.");
			}
			bool allowsSelections =
				(field.AllowMultiSelect ?? false)
				&& (field.UseEntryList ?? false)
				&& ((field.IsLineItem ?? false) || (field.MultiLineText ?? false));
			// historicalSourceFieldId is set only by TransferFieldSelectionSnapshot. A transfer
			// onto the same local field may therefore keep a structured value on a field that no
			// longer allows selections.
			if (!allowsSelections
				&& (historicalSourceFieldId == null
					|| historicalSourceFieldId.Value != localId))
			{
				throw new InvalidOperationException(
					"Structured selections require a multiple-selection list field. Convert the value explicitly before changing its cardinality.");
			}
			if (row == null)
			{
				// AddNew on a filtered collection can add a row the filter hides. The filter is
				// cleared for the add and then restored, even if the add throws.
				string oldFilter = PostScanDocumentFieldCollectionByPostScanDocumentId.Filter;
				try
				{
					PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = string.Empty;
					row = PostScanDocumentFieldCollectionByPostScanDocumentId.AddNew();
					row.DocTypeFieldId = localId;
				}
				finally
				{
					PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = oldFilter;
				}
			}
			// This compare runs again because a newly added row may already give back a value
			// equal to the new one.
			if (FieldSelectionValue.ContentEquals(row.GetFieldSelectionValue(), value))
			{
				return;
			}
			// The scalar projection is refreshed before the snapshot is stored, so plain-text
			// readers see a value that matches. Values that cannot be projected are cleared rather
			// than left stale.
			FieldSelectionSnapshotTransfer.UpdateScalarProjection(
				row, field, value, onlySetValueIfFieldDataHasContent: false);
			row.SetFieldSelectionSnapshot(value);
			row.ModifiedUtc = DateTime.UtcNow;
		}

		public string FieldsAndSelectionsByIdToXml()
		{
			return FieldSelectionXml.AddById(
				Document.FieldsByIdToXml(GetFieldsAndValues()),
				GetFieldSelectionValues());
		}

		/// <summary>
		/// Maps a field id submitted by a caller to the matching field id of this document's
		/// current type. The map is cached and rebuilt whenever DocTypeId changes, so ChangeDocType
		/// resolves against the new type. With no DocTypeId, this always returns false.
		/// </summary>
		private bool TryResolveSetFieldDataId(Guid submittedFieldId, out Guid localFieldId)
		{
			localFieldId = Guid.Empty;
			if (!DocTypeId.HasValue)
			{
				return false;
			}

			if (!_setFieldDataMapDocTypeId.HasValue
				|| _setFieldDataMapDocTypeId.Value != DocTypeId.Value
				|| _setFieldDataFieldIdMap == null)
			{
				var fields = new DocTypeFieldCollection();
				fields.Query.Where(fields.Query.DocTypeId == DocTypeId.Value);
				fields.Query.Load();

				_setFieldDataFieldIdMap = fields.BuildSubmittedFieldIdMap();
				_setFieldDataMapDocTypeId = DocTypeId.Value;
			}

			return _setFieldDataFieldIdMap.TryGetValue(submittedFieldId, out localFieldId);
		}


		public bool LoadCustom(string docPath)
		{
			this.Query.Where(this.Query.DocumentPath == docPath);
			return this.Query.Load();
		}

		/// <summary>
		/// Sets defaults right after the base AddNew, so a new row never carries a null UserId,
		/// QueueType or CreatedUtc. isNew tells Save to create the thumbnail row.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			isNew = true;

			// These are defaults that are basically required to avoid null reference exceptions in some places
			UserId = Guid.Empty;
			QueueType = QCardQueueType.User.ToString();
			CreatedUtc = DateTime.UtcNow;
		}

		/// <summary>
		/// A row marked deleted here is being removed because it was moved, not deleted by a user.
		/// Its pending changes are rejected and its service commands removed before the delete is
		/// marked again. Otherwise the command cleanup would react to a row update and delete this
		/// row a second time.
		/// </summary>
		public override void Save()
		{
			if (es.RowState == DataRowState.Deleted)
			{
				// This will only occur if this document is being deleted as a result of being moved somewhere else,
				// NOT if it is being deleted.

				// We need to reject any changes made to this - otherwise our call to OdbcMaintenanceCommand.DeletePostScanDocumentId
				// causes 2 updates to happen on this because the odbc command deletes the row and therefore because it sets the
				// modified date field to null or something on the record for this PostScanDocument row itself, it Odbc receives row
				// update notification causing those ODBC objects to delete themselves too - specifically, the PostScanDocumentSpool
				// object which in turn deletes this object again).  By rejecting changes, the service to clear out the odbc commands
				// will never receive a row update notification and will therefore not attempt to delete the record again.
				base.RejectChanges();

				// Delete ODBC commands for PostScanDocumentId
				// Need to do this before we delete ourselves
				ServiceCommandCollection.DeleteByPostScanDocumentId(this.Id.Value);

				// Ensure that deletion happens if row is marked for deletion. 
				// Doesn't make sense for there to be any other changes at this point!
				MarkAsDeleted();
			}

			base.Save();

			// Create and save record in PostScanDocumentThumbnail
			if (isNew)
			{
				isNew = false;
				PostScanDocumentThumbnail.AddNew();
				PostScanDocumentThumbnail.PostScanDocumentId = Id.Value;
				PostScanDocumentThumbnail.Save();
			}
		}

		public static bool Exists(Guid psDocId)
		{
			PostScanDocumentQuery query = new PostScanDocumentQuery();
			query.Where(query.Id == psDocId);
			query.es.CountAll = true;

			// The count is read with a direct cast to int, so the scalar has to come back boxed as
			// an int.
			int count = (int)query.ExecuteScalar();
			if (count > 0)
			{
				return true;
			}

			return false;
		}

		public QCardQueueType? QueueTypeEnum
		{
			get
			{
				// Parsing ignores case. A stored value that matches no QCardQueueType member
				// throws instead of returning null.
				if (QueueType == null)
					return null;

				else
					return (QCardQueueType)Enum.Parse(
						typeof(QCardQueueType), this.QueueType, true);
			}
			set
			{
				if (value.HasValue)
				{
					QueueType = value.ToString();
				}
				else
				{
					QueueType = null;
				}
			}
		}

		/// <summary>
		/// Holds one entry for every search field of the type, whether or not a row exists. Fields
		/// with no row map to an empty string.
		/// </summary>
		public Dictionary<Guid, string> GetFieldsAndValues(
			DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both)
		{
			Dictionary<Guid, string> fieldsAndValues = new Dictionary<Guid, string>();

			DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();
			docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
				this.DocTypeId.Value, DocTypeFieldType.Search, fieldLineItemType);
			foreach (DocTypeField docTypeField in docTypeFieldCollection)
			{
				fieldsAndValues.Add(docTypeField.Id.Value, GetFieldData(docTypeField.Id.Value));
			}

			return fieldsAndValues;
		}

		/// <summary>
		/// The names are keyed without regard to case, so two fields whose names differ only in
		/// case throw on Add.
		/// </summary>
		public Dictionary<string, string> GetFieldNamesAndValues(
			DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both)
		{
			Dictionary<string, string> fieldsAndValues
				= new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

			DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();
			docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
				this.DocTypeId.Value, DocTypeFieldType.Search, fieldLineItemType);
			foreach (DocTypeField docTypeField in docTypeFieldCollection)
			{
				fieldsAndValues.Add(docTypeField.Name, GetFieldData(docTypeField.Id.Value));
			}

			return fieldsAndValues;
		}

		/// <summary>
		/// This method gets the value of a field by its field ID.
		/// 
		/// In the event that the value of these fields can have dates, the dateFormatOverride is used to determine 
		/// on what format i want it to return in. If this is left as null or empty, it will return whatever value is contained
		/// in IndexFieldText. Should be supplied in .NET-compatible format. NULL for none.
		/// 
		/// </summary>
		public string GetFieldData(Guid docTypeFieldId, string dateFormatOverride = null)
		{
			string oldFilter = PostScanDocumentFieldCollectionByPostScanDocumentId.Filter;

			try
			{

				// The id is escaped as a string literal, so the filter compares the column's text
				// form with the Guid's default "D" format.
				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter =
					string.Format("{0} = '{1}'"
						, SQLHelper.DataViewExpression.EscapeColumnName("DocTypeFieldId")
						, SQLHelper.DataViewExpression.EscapeStringValue(
							docTypeFieldId.ToString()));

				if (PostScanDocumentFieldCollectionByPostScanDocumentId.Count > 0)
				{
					PostScanDocumentField postScanDocumentField
						= PostScanDocumentFieldCollectionByPostScanDocumentId[0];
					DocTypeField docTypeField = postScanDocumentField.UpToDocTypeFieldByDocTypeFieldId;
					object representation = postScanDocumentField.GetColumn("ValueRepresentation");
					// The raw column is checked before the line item flag. A stored selection then
					// wins even on a line item field.
					if (representation != null && representation != DBNull.Value
						&& Convert.ToByte(representation)
							== (byte)FieldSelectionRepresentation.SelectionsV1)
					{
						return postScanDocumentField.FieldText;
					}

					// Might be a line item - this handles returning a serialized line item object rather than a single line value
					if (docTypeField.IsLineItem.Value)
					{
						return postScanDocumentField.LineItems;
					}

					// returning value as specific format for date
					if (!String.IsNullOrEmpty(dateFormatOverride) && docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
					{
						return postScanDocumentField.FieldDate.HasValue
							? postScanDocumentField.FieldDate.Value.ToString(dateFormatOverride) : null;
					}
					else
					{
						return postScanDocumentField.FieldText;
					}
				}
				else
				{
					return "";
				}
			}
			finally
			{
				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = oldFilter;
			}
		}

		/// <summary>
		/// Chooses the first line item field that has any value and reads its rows. Every line item
		/// field of a queued document is kept at the same row count. With no line item fields, or
		/// none that have values, this returns null.
		/// </summary>
		private DocumentField.DocumentFieldLineItems EnsureLineItemDataLoadedAndReturn()
		{
			Dictionary<Guid, string> lineItemFieldsAndValues =
				this.GetFieldsAndValues(DocTypeFieldLineItemType.LineItem);
			if (lineItemFieldsAndValues.Count == 0)
			{
				return null;
			}

			// PostScanDocuments have a single set of line items, and are allowed to have many line item fields.  However,
			// they must all have the same number of rows at all times (otherwise how would we record all the information?).
			// Therefore, all we need to do here is find any line item field that has data, and that's all we need to look at.
			// From that record, we know how many total rows we need to look at, and we should be able to fill in all
			// those rows regardless of which field was selected (that's what normalization of line items is for - to ensure
			// that all line item fields thave the same rows for that bogus record (eg. in the bank systems, 5 row first name, last name,
			// postcode, and dob would be recorded as one line item set with 5 rows where as line item fields on catalogued documents
			// would record each field's row seperately as a special unique value (that value would only consist of results for that
			// particular field))
			KeyValuePair<Guid, string> fieldAndValue = lineItemFieldsAndValues.FirstOrDefault(
				kvp => !String.IsNullOrEmpty(kvp.Value));

			// FirstOrDefault returns default(KeyValuePair) when nothing matches, and its key is
			// Guid.Empty, so an empty key here means no field had data.
			if (fieldAndValue.Key == Guid.Empty)
			{
				return null;
			}

			return EnsureLineItemDataLoadedAndReturn(fieldAndValue.Key);
		}


		private DocumentField.DocumentFieldLineItems EnsureLineItemDataLoadedAndReturn(
			Guid docTypeFieldId)
		{
			DocumentField.DocumentFieldLineItems lineItems;

			// Parsed line items are cached per field for the life of this object. Changes made
			// later through SetFieldData are not seen by these readers.
			if (!_lineItemData.TryGetValue(docTypeFieldId, out lineItems))
			{
				string lineItemXml = GetFieldData(docTypeFieldId);

				lineItems = DocumentField.DocumentFieldLineItems.FromXml(lineItemXml);

				// Save memory values in case we need them again later
				_lineItemData.Add(docTypeFieldId, lineItems);
			}

			return lineItems;
		}

		/// <summary>
		/// Gets the data for a docTypeFieldID that is a line item - specifying which line item result with the index number.
		/// </summary>
		/// <param name="docTypeFieldId"></param>
		/// <param name="lineItemIndex"></param>
		/// <returns></returns>
		public string GetFieldDataForLineItems(Guid docTypeFieldId, int lineItemIndex,
			string dateFormatOverride = null)
		{
			DocumentField.DocumentFieldLineItems lineItems =
				EnsureLineItemDataLoadedAndReturn(docTypeFieldId);

			// A negative index is not caught here. Only an index at or past the row count returns
			// null.
			if (lineItems == null || lineItemIndex >= lineItems.Count)
			{
				return null;
			}

			PostScanDocumentField postScanDocumentField = PostScanDocumentFieldCollectionByPostScanDocumentId[0];

			// returning value as specific format for date
			if (!String.IsNullOrEmpty(dateFormatOverride)
				&& postScanDocumentField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum == DocTypeFieldDataType.Date)
			{
				return lineItems[lineItemIndex].IndexFieldDate == null
					? null : lineItems[lineItemIndex].IndexFieldDate.Value.ToString(dateFormatOverride);
			}
			else
			{
				return lineItems[lineItemIndex].IndexFieldText;
			}
		}

		public decimal GetNumericFieldDataForLineItems(Guid docTypeFieldId,
			int lineItemIndex)
		{
			DocumentField.DocumentFieldLineItems lineItems =
				EnsureLineItemDataLoadedAndReturn(docTypeFieldId);

			// An index past the end returns 0 rather than null, the same value as an empty numeric
			// cell.
			if (lineItems == null || lineItemIndex >= lineItems.Count)
			{
				return 0.0M;
			}

			return lineItems[lineItemIndex].IndexFieldNumeric.GetValueOrDefault();
		}

		/// <summary>
		/// With no id, this counts the rows of the first line item field that has data. With an id,
		/// it counts that field's rows. Missing data in either case gives 0.
		/// </summary>
		public int GetLineItemCount(Guid? docTypeFieldId = null)
		{
			DocumentField.DocumentFieldLineItems lineItems = docTypeFieldId == null
				? EnsureLineItemDataLoadedAndReturn()
				: EnsureLineItemDataLoadedAndReturn(docTypeFieldId.Value);

			if (lineItems == null)
			{
				return 0;
			}

			return lineItems.Count;
		}

		/// <summary>
		/// This method gets the value of a numeric field by its field ID
		/// </summary>
		public decimal GetNumericFieldData(Guid fieldId)
		{
			string oldFilter = PostScanDocumentFieldCollectionByPostScanDocumentId.Filter;

			try
			{

				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter =
					string.Format("{0} = '{1}'"
						, SQLHelper.DataViewExpression.EscapeColumnName("DocTypeFieldId")
						, SQLHelper.DataViewExpression.EscapeStringValue(fieldId.ToString()));

				if (PostScanDocumentFieldCollectionByPostScanDocumentId.Count > 0)
				{
					// A row that exists but has no numeric value throws here, because Value is
					// read without a check.
					return PostScanDocumentFieldCollectionByPostScanDocumentId[0].FieldNumeric.Value;
				}
				else
				{
					return 0.0M;
				}
			}
			finally
			{
				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = oldFilter;
			}
		}

		/// <summary>
		/// This method sets the value of a field by its field ID
		/// </summary>
		public void SetFieldData(Guid fieldId, string fieldData)
		{
			if (!DocTypeId.HasValue)
			{
				throw new InvalidOperationException(
					"Cannot set field data before the document type is assigned.");
			}

			var localFieldId = Guid.Empty;
			if (!TryResolveSetFieldDataId(fieldId, out localFieldId))
			{
				throw new ArgumentException(
					"The field does not belong to this document type.",
					"fieldId");
			}

			fieldId = localFieldId;

			string oldFilter = PostScanDocumentFieldCollectionByPostScanDocumentId.Filter;

			PostScanDocumentField postScanDocumentField = new PostScanDocumentField();

			try
			{
				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter =
					string.Format("{0} = '{1}'"
						, SQLHelper.DataViewExpression.EscapeColumnName("DocTypeFieldId")
						, SQLHelper.DataViewExpression.EscapeStringValue(fieldId.ToString()));
				if (PostScanDocumentFieldCollectionByPostScanDocumentId.Count > 0)
				{
					postScanDocumentField = PostScanDocumentFieldCollectionByPostScanDocumentId[0];

					DocumentPropertiesCommon.SetIndexFieldData(
						postScanDocumentField,
						postScanDocumentField.UpToDocTypeFieldByDocTypeFieldId,
						fieldData, false, true);
					postScanDocumentField.ModifiedUtc = DateTime.UtcNow;
				}
				else
				{
					// Need to check that DocTypeField exists otherwise we get OLE db error for foreign key related things.

					DocTypeField docTypeField = new DocTypeField();
					// A field row is added only when its DocTypeField still exists. Otherwise the
					// save would break the foreign key. If the field is missing, nothing is
					// written.
					if (docTypeField.LoadByPrimaryKey(fieldId))
					{
						// The filter is cleared so the added row is not hidden. The finally block
						// puts the caller's filter back.
						PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = "";
						postScanDocumentField = PostScanDocumentFieldCollectionByPostScanDocumentId.AddNew();
						postScanDocumentField.DocTypeFieldId = fieldId;

						DocumentPropertiesCommon.SetIndexFieldData(postScanDocumentField,
							postScanDocumentField.UpToDocTypeFieldByDocTypeFieldId,
							fieldData, true, true);

						postScanDocumentField.ModifiedUtc = DateTime.UtcNow;
					}
				}
			}
			finally
			{
				// Update DocNumber spent value
				if (postScanDocumentField.UpToDocTypeFieldByDocTypeFieldId.AutoIncrement.Value == true)
				{
					long spentNumber = 0;
					if (long.TryParse(fieldData, out spentNumber))
					{
						DocTypeFieldSpentNumericValue.AddValue(fieldId, spentNumber);
					}
				}

				PostScanDocumentFieldCollectionByPostScanDocumentId.Filter = oldFilter;
			}
		}

		/// <summary>
		/// Returns a dictionary where key is the approval process group ID and value is the selected group member's ID.
		/// </summary>
		/// <param name="approvalProcessUsers">Output parameter that returns approval process group ID vs. selected user ID,
		/// for processes where a specific user has been selected.</param>
		/// <returns></returns>
		public Dictionary<Guid, Guid> GetApprovalProcesses(out Dictionary<Guid, Guid> approvalProcessUsers)
		{
			approvalProcessUsers = new Dictionary<Guid, Guid>();
			Dictionary<Guid, Guid> returnDict = new Dictionary<Guid, Guid>();
			foreach (PostScanDocumentApprovalProcess tempFA in
				PostScanDocumentApprovalProcessCollectionByPostScanDocumentId)
			{
				returnDict.Add(tempFA.ApprovalProcessGroupId.Value, tempFA.ApprovalProcessGroupMemberId.Value);

				if (tempFA.ApprovalProcessGroupMemberUserId != null)
				{
					approvalProcessUsers.Add(tempFA.ApprovalProcessGroupId.Value,
						tempFA.ApprovalProcessGroupMemberUserId.Value);
				}
			}
			return returnDict;
		}

		/// <summary>
		/// Returns the ID of the selected group member for the specified approval process
		/// </summary>
		/// <param name="approvalProcessGroupId"></param>
		/// <param name="approvalProcessGroupMemberUserId"></param>
		/// <returns></returns>
		public Guid GetApprovalProcess(Guid approvalProcessGroupId, out Guid? approvalProcessGroupMemberUserId)
		{
			approvalProcessGroupMemberUserId = null;


			string oldFilter = PostScanDocumentFieldCollectionByPostScanDocumentId.Filter;

			try
			{
				PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Filter =
					string.Format("{0} = '{1}'"
						, SQLHelper.DataViewExpression.EscapeColumnName("ApprovalProcessGroupId")
						, SQLHelper.DataViewExpression.EscapeStringValue(approvalProcessGroupId.ToString()));

				// Exactly one row must match. None or several both return Guid.Empty.
				if (PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Count == 1)
				{
					PostScanDocumentApprovalProcess postScanDocumentField
						= PostScanDocumentApprovalProcessCollectionByPostScanDocumentId[0];
					approvalProcessGroupMemberUserId =
						PostScanDocumentApprovalProcessCollectionByPostScanDocumentId[0].ApprovalProcessGroupMemberUserId;
					return postScanDocumentField.ApprovalProcessGroupMemberId.Value;
				}
				else
				{
					return Guid.Empty;
				}
			}
			finally
			{
				PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Filter = oldFilter;
			}
		}

		/// <summary>
		/// Inserts, updates or removes the selection for one approval group. An empty member id
		/// means nobody is chosen: a new group adds no row and an existing row is marked deleted. A
		/// null user id leaves any stored user id unchanged.
		/// </summary>
		public void SetApprovalProcess(Guid approvalProcessGroupId, Guid approvalProcessGroupMemberId,
			Guid? approvalprocessGroupMemberUserId)
		{
			string oldFilter = PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Filter;
			PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Filter =
				string.Format("{0} = '{1}'"
					, SQLHelper.DataViewExpression.EscapeColumnName("ApprovalProcessGroupId")
					, SQLHelper.DataViewExpression.EscapeStringValue(approvalProcessGroupId.ToString()));

			// When two or more rows match, this placeholder object is the one that gets the
			// values. It is not in the collection, so those values are never saved.
			PostScanDocumentApprovalProcess postScanDocumentField = new PostScanDocumentApprovalProcess();
			try
			{
				if (PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Count == 0)
				{
					// If they selected nobody, don't add anything.
					if (approvalProcessGroupMemberId != Guid.Empty)
					{
						postScanDocumentField = PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.AddNew();
					}
					else
					{
						return; // nothing
					}
				}
				else if (PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Count == 1)
				{
					// If they selected nobody, delete.
					if (approvalProcessGroupMemberId == Guid.Empty)
					{
						PostScanDocumentApprovalProcessCollectionByPostScanDocumentId[0].MarkAsDeleted();
						return;
					}

					postScanDocumentField
						= PostScanDocumentApprovalProcessCollectionByPostScanDocumentId[0];
				}
			}
			finally
			{
				PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Filter = oldFilter;
			}

			postScanDocumentField.ApprovalProcessGroupId = approvalProcessGroupId;
			postScanDocumentField.ApprovalProcessGroupMemberId = approvalProcessGroupMemberId;

			if (approvalprocessGroupMemberUserId != null)
			{
				postScanDocumentField.ApprovalProcessGroupMemberUserId =
					approvalprocessGroupMemberUserId.Value;
			}
		}

		/// <summary>
		/// Moves this PostScanDocument into the main document catalogue.
		/// </summary>
		/// <param name="currentUser">Who is performing the move action - used for auto done tasks in workflow.</param>
		/// <param name="destinationFilePath">Filepath where the saved real document is to be placed, with
		/// appropriate folder structural information within the folder based on the new catalog doctype.</param>
		/// <param name="indexNow">If true, indices indexation is trigggered immediately after the document is moved.</param>
		/// <returns>The new document in the document catalog</returns>
		public Document Move(Guid originalDocTypeId, Guid newDocTypeId, User currentUser,
			string baseFileName, string destinationFilePath,
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker,
			Licensing.ContentCentralEdition ccEdition, bool indexNow)
		{
			// This overload drops the secondary path. Even so, a failed move still tries to delete
			// that copy.
			string secondaryPath;
			return Move(
				originalDocTypeId, newDocTypeId, currentUser, baseFileName,
				destinationFilePath, folderTracker, ccEdition, indexNow,
				out secondaryPath);
		}

		/// <summary>
		/// Moves this queued document into the catalogue inside one database transaction, then
		/// moves the files. Any failure rolls back the database and tries to put the files back
		/// where they were. The catalogue document is returned only after Complete has been called.
		/// </summary>
		public Document Move(Guid originalDocTypeId, Guid newDocTypeId, User currentUser,
			string baseFileName, string destinationFilePath,
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker,
			Licensing.ContentCentralEdition ccEdition, bool indexNow,
			out string createdSecondaryPath)
		{
			createdSecondaryPath = null;
			string sourcePath = null;
			string sourceThumbnail = null;
			string destinationThumbnail = null;
			string createdSecondaryDestinationPath = null;
			bool movedDocument = false;
			bool movedThumbnail = false;

			try
			{
				using (var FCE_NESTED_TS = new DatabaseTransactionScope())
				{
					this.CreatedByUserId = currentUser.Id;

					// Add to catalog
					Document catalogDocument = Document.AddDocToCatalog(
						this.Id, newDocTypeId, baseFileName, destinationFilePath,
						false, currentUser, folderTracker);

					// Copy page count.
					catalogDocument.CurrentVersionMajor.PagesCaptured = this.PagesCaptured;

					// Its fields will be created when we create the fields (that is they are of type Search)
					// The user, user, and approval process info will be created below in this method

					// create document fields - those that are common between doc types
					var postScanDocFields = this.PostScanDocumentFieldCollectionByPostScanDocumentId;
					var fieldCollection = new DocTypeFieldCollection();
					fieldCollection.LoadByDocTypeIdAndFieldType(
						newDocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);

					List<Guid> commonFieldDocTypes = new List<Guid>();
					foreach (PostScanDocumentField psField in postScanDocFields)
					{
						// A field is common to both document types only when its Id is present in
						// the new type and its line item flag is the same. A line item field never
						// copies into a single-value field with the same Id, or the other way
						// round.
						fieldCollection.Filter =
							string.Format("{0} = '{1}' AND {2} = {3}",
								SQLHelper.DataViewExpression.EscapeColumnName("Id"),
								SQLHelper.DataViewExpression.EscapeStringValue(
									psField.DocTypeFieldId.Value.ToString()),
								SQLHelper.DataViewExpression.EscapeColumnName("IsLineItem"),
								SQLHelper.DataViewExpression.EscapeBoolValue(
									psField.UpToDocTypeFieldByDocTypeFieldId.IsLineItem.Value)
							);

						if (fieldCollection.Count > 0)
						{
							FieldSelectionValue selectionSnapshot = psField.GetFieldSelectionValue();
							// Structured selections move through the snapshot path so they keep
							// their representation. Every other value is copied as the plain text
							// returned by GetFieldData.
							if (selectionSnapshot.Representation
								== FieldSelectionRepresentation.SelectionsV1)
							{
								catalogDocument.TransferFieldSelectionSnapshot(
									psField.DocTypeFieldId.Value, psField);
							}
							else
							{
								catalogDocument.SetFieldData(
									psField.DocTypeFieldId.Value, GetFieldData(psField.DocTypeFieldId.Value));
							}
							commonFieldDocTypes.Add(psField.DocTypeFieldId.Value);

						}
					}
					// The filter is cleared so later readers of fieldCollection see every row
					// again.
					fieldCollection.Filter = "";

					// Empty out any other unused fields on the coded Document for this fresh new document
					var nonCaptureFields = new DocTypeFieldCollection();
					if (nonCaptureFields.LoadNonCaptureFields(newDocTypeId))
					{
						foreach (DocTypeField indexField in nonCaptureFields)
						{
							// Any non-capture field of the new type that was not copied is set to
							// empty. Every field then has a row on the new catalogue document.
							if (!commonFieldDocTypes.Contains(indexField.Id.Value))
							{
								catalogDocument.SetFieldData(indexField.Id.Value, "");
							}
						}
					}

					// Records the field values on the version before it is saved, so the first
					// version carries the captured values.
					Document.StoreFieldsInDocumentVersionForTracking(
						catalogDocument.GetFieldsAndValues(DocTypeFieldLineItemType.Both),
						catalogDocument.UpToDocTypeByDocTypeId,
						catalogDocument);

					// Need to save now to ensure the document gets updated with fields and .....
					// the workflow trigger save below references catalogDocument fields
					catalogDocument.Save();

					// Copy approval processes to the Document
					if (this.PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Count > 0)
					{
						foreach (PostScanDocumentApprovalProcess postApproval
							in this.PostScanDocumentApprovalProcessCollectionByPostScanDocumentId)
						{
							catalogDocument.SetApprovalProcess(
								postApproval.ApprovalProcessGroupId.Value,
								postApproval.ApprovalProcessGroupMemberId.Value,
								postApproval.ApprovalProcessGroupMemberUserId);

						}
						// Saves a second time only when approval rows were copied. This keeps an
						// extra round trip off documents that have none.
						catalogDocument.Save();
					}

					string captureSource = this.CaptureSource;

					var approvalProcessUsers = new Dictionary<Guid, Guid>();
					var approvalProcesses =
						GetApprovalProcesses(out approvalProcessUsers);

					// Get old path BEFORE marking for deletion and saving.
					sourcePath = this.DocumentPath;

					// Save thumbnail path beforehand, since we cannot access data after deleting the row (save calls MarkForDeletion())
					sourceThumbnail = this.PostScanDocumentThumbnail.ThumbnailPath;

					// The row must be marked deleted and saved before any file moves. If the
					// database step fails, no file has moved yet and nothing needs restoring on
					// disk.
					this.MarkAsDeleted();	// this must occur before we do any moving of files
					this.Save();

					if (indexNow)
					{
						List<Guid> ccdocumentVersionsToUpdate = new List<Guid>();
						ccdocumentVersionsToUpdate.Add(catalogDocument.CurrentVersionMajor.Id.Value);

						ServiceCommand catalogCommand = new ServiceCommand();
						catalogCommand.SetCatalogCommandAddAndUpdateListedAtomic(
							catalogDocument.UpToDocTypeByDocTypeId.CatalogId.Value,
							ccdocumentVersionsToUpdate);
						catalogCommand.Save();
					}

					// The trigger's service command is created inside the same transaction. If the
					// file move fails, no workflow fires for a document that never reached the
					// catalogue.
					var trigger = new WorkflowTrigger.CodingQueueCommit.DocType(null, false);
					var parameters = new Dictionary<string, string>();

					parameters.Add("CatalogId",
						catalogDocument.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
					parameters.Add("DocTypeId",
						catalogDocument.DocTypeId.Value.ToString("N"));

					parameters.Add("CaptureSource", captureSource);
					// CaptureFormat is the extension of baseFileName, dot included, for example
					// ".pdf". A name with no extension gives an empty string.
					parameters.Add("CaptureFormat", Path.GetExtension(baseFileName));

					parameters.Add("DocTypeFieldValues",
						catalogDocument.FieldsAndSelectionsByIdToXml());
					parameters.Add("ApprovalProcesses",
						Document.ApprovalProcessesToXml(approvalProcesses, approvalProcessUsers));
					parameters.Add("UserId", currentUser.Id.Value.ToString("N"));

					trigger.CreateServiceCommand(catalogDocument.Id.Value, true, false, parameters);

					// We must now move the document to the catalogued destination
					// To improve possible speed, we could check to see if files are accessible on the same drive, but for now 
					// keeping it simple

					if (!String.IsNullOrEmpty(sourceThumbnail))
					{
						destinationThumbnail =
							catalogDocument.CurrentVersionMajor.DocumentVersionFile.
							DocumentVersionThumbnail.ConstructAndSaveThumbnailPath(
							destinationFilePath, Path.GetExtension(sourceThumbnail), false);
					}

					//Copy doc and secondary captures
					if (File.Exists(destinationFilePath))
					{
						// This will throw IOException and will most likely move us deeper into the document folder structure
						// the next time we go there.
						throw new IOException("The destination document path already exists.");
					}

					// Wait for document to not be in use first, or wait x seconds, throw exception otherwise
					try
					{
						DateTime start = DateTime.Now;
						// Retries the move every 250 ms for up to 15 seconds, which is about 60
						// attempts, because the capture process may still hold the source file
						// open. A missing source fails at once, since waiting cannot fix it.
						while (true)
						{
							try
							{
								// Move files.
								File.Move(sourcePath, destinationFilePath);
								movedDocument = true;
								break;
							}
							catch (System.IO.FileNotFoundException)
							{
								// A missing source is rethrown right away instead of being retried
								// until the timeout.
								throw;
							}
							catch
							{
								//Source file is probably locked at the moment - keep going until free or times out
							}

							// DateTime.Now is wall-clock time. A change to the system clock during
							// the wait can make the timeout shorter or longer.
							if (DateTime.Now >= start.AddSeconds(15))
							{
								throw new ApplicationException("File is locked. Waited for 15 seconds.");
							}

							System.Threading.Thread.Sleep(250);
						}

						// Move the thumbnail.
						if (!String.IsNullOrEmpty(sourceThumbnail) && File.Exists(sourceThumbnail))
						{
							File.Move(sourceThumbnail, destinationThumbnail);
							movedThumbnail = true;
						}

						createdSecondaryDestinationPath = Document.CopyToDocumentSecondaryOwned(
							destinationFilePath,
							catalogDocument.UpToDocTypeByDocTypeId
								.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
							catalogDocument.CurrentVersionMajor.DocumentVersionFile.BaseName,
							catalogDocument.Id.Value);

						// Everything's fine and dandy, closes the TransactionScope
						FCE_NESTED_TS.Complete();
					}
					catch
					{
						// The inner handler undoes the file moves while the transaction is still
						// open. The outer handler repeats the same guarded moves, but the
						// File.Exists checks make the second attempt do nothing once the first has
						// worked.
						try
						{
							// Moves the thumbnail back only if this call moved it, it still sits
							// at the destination, and nothing has since taken the source path.
							// This stops a file from being overwritten or a restore from being
							// attempted twice.
							if (movedThumbnail && File.Exists(destinationThumbnail)
								&& !File.Exists(sourceThumbnail))
							{
								File.Move(destinationThumbnail, sourceThumbnail);
							}
						}
						catch (Exception e)
						{
							LogHelper.Log(e);
						}

						try
						{
							// The same guard applies to the main file. The check on sourcePath
							// stops the restore from colliding with a file that was re-captured
							// under the same name.
							if (movedDocument && File.Exists(destinationFilePath)
								&& !File.Exists(sourcePath))
							{
								File.Move(destinationFilePath, sourcePath);
							}
						}
						catch (Exception e)
						{
							LogHelper.Log(e);
						}

						// Rethrowing means Complete is never called, so the database work in the
						// scope rolls back along with the file moves.
						throw;
					}

					return catalogDocument;
				}
			}
			catch
			{
				// This outer handler also covers failures raised after the inner handler has run,
				// including a failure when the transaction scope is disposed. The steps run in
				// reverse order: delete the secondary copy first, then move back the thumbnail,
				// then the main file. Each step has its own try so that one cleanup failure cannot
				// stop the others.
				try
				{
					// The secondary copy exists only if CopyToDocumentSecondaryOwned returned. It
					// is deleted rather than moved, because there is nothing to restore it to.
					if (!String.IsNullOrEmpty(createdSecondaryDestinationPath)
						&& File.Exists(createdSecondaryDestinationPath))
					{
						File.Delete(createdSecondaryDestinationPath);
					}
				}
				catch (Exception e)
				{
					LogHelper.Log(e);
				}

				try
				{
					if (movedThumbnail && File.Exists(destinationThumbnail)
						&& !File.Exists(sourceThumbnail))
					{
						File.Move(destinationThumbnail, sourceThumbnail);
					}
				}
				catch (Exception e)
				{
					LogHelper.Log(e);
				}

				try
				{
					if (movedDocument && File.Exists(destinationFilePath)
						&& !File.Exists(sourcePath))
					{
						File.Move(destinationFilePath, sourcePath);
					}
				}
				catch (Exception e)
				{
					LogHelper.Log(e);
				}

				// Rethrows the original failure once cleanup is done, so callers never take a
				// partial move for a success.
				throw;
			}
			finally
			{
				// This is set in finally so a caller also sees the secondary path when an
				// exception is thrown. By then the outer handler has already tried to delete the
				// copy.
				createdSecondaryPath = createdSecondaryDestinationPath;
			}
		}

		/// <summary>
		/// Saves the new type and path first, then moves the file inside the same scope. If the
		/// move throws, Complete never runs and the database change rolls back. Paths that differ
		/// only in case or in surrounding spaces are treated as the same, and no file is moved.
		/// </summary>
		public void Update(Guid originalDocTypeId, Guid newDocTypeId, 
			string destinationFilePath)
		{
			using (var FCE_NESTED_TS = new DatabaseTransactionScope())
			{
				string sourcePath = this.DocumentPath;

				this.DocTypeId = newDocTypeId;
				this.DocumentPath = destinationFilePath;
				this.Save();

				// At the moment not moving thumbnail

				if (String.Compare(sourcePath.Trim(), destinationFilePath.Trim(),
					StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					File.Move(sourcePath, destinationFilePath);
				}

				// Everything's fine and dandy, closes the TransactionScope
				FCE_NESTED_TS.Complete();
			}
		}

		/// <summary>
		/// DocTypeId is set before the fields are copied, so TryResolveSetFieldDataId builds its
		/// map for the new type. Fields are matched by name. Fields that have no match in the new
		/// type keep their old rows.
		/// </summary>
		public void ChangeDocType(Guid newDocTypeId)
		{
			Guid originalDocTypeId = this.DocTypeId.Value;
			//旧文档类型
			// Do the base part first, so that this.Save() calls are valid down below.
			this.DocTypeId = newDocTypeId;
			//新文档类型

			bool anyDirty = false;
			// ToList takes a copy, so rows added by SetFieldData during the loop do not disturb
			// the enumeration.
			foreach (PostScanDocumentField field in PostScanDocumentFieldCollectionByPostScanDocumentId.ToList())
			{
				DocTypeField newDocTypeField = new DocTypeField();
				if(newDocTypeField.LoadByDocTypeAndName(newDocTypeId, field.UpToDocTypeFieldByDocTypeFieldId.Name))
				{
					FieldSelectionValue selectionSnapshot = field.GetFieldSelectionValue();
					if (selectionSnapshot.Representation
						== FieldSelectionRepresentation.SelectionsV1)
					{
						TransferFieldSelectionSnapshot(
							newDocTypeField.Id.Value, field);
					}
					else
					{
						SetFieldData(newDocTypeField.Id.Value, field.FieldText);
					}
					anyDirty = true;
				}
			}

			if (anyDirty)
				this.Save();

			// Get this saved to db either way as we have changed doc type.
			this.Save();
		}

		public WorkflowTrigger.TriggerType.CaptureSourceType CaptureSourceEnum
		{
			get
			{
				// Parsing is case-sensitive here, unlike QueueTypeEnum. A null, unknown or
				// differently cased value falls back to All.
				try
				{
					return (WorkflowTrigger.TriggerType.CaptureSourceType)Enum.Parse(
						typeof(WorkflowTrigger.TriggerType.CaptureSourceType), this.CaptureSource);
				}
				catch { }

				return WorkflowTrigger.TriggerType.CaptureSourceType.All;
			}
		}

		/// <summary>
		/// This will modify the field data to ensure that in the case of a line item doc type, there are
		/// an equal number of rows for each element in the line item field group.
		/// 
		/// This occurs for situations where we are recording field data for a bogus line item situation (eg. document capturing)
		/// - once they are added to the primary document, line items become special cases where there is only one field
		/// per line item set.
		/// </summary>
		/// <returns></returns>
		public static Dictionary<Guid, string> NormalizeLineItemFields(Dictionary<Guid, string> fieldsAndValues, Guid docTypeId)
		{
			if (fieldsAndValues == null || fieldsAndValues.Count == 0)
			{
				return fieldsAndValues;
			}

			// Load fields for document type - check if line items.  If none are line items, 
			// we don't need to normalize anything, so just exit straight after initializing this DataView
			DocTypeFieldCollection lineItemFields = new DocTypeFieldCollection();
			lineItemFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All,
				DocTypeFieldLineItemType.LineItem);
			if (lineItemFields.Count == 0)
			{
				return fieldsAndValues;
			}

			// Changes go into a copy, so the caller's dictionary is never modified.
			Dictionary<Guid, string> normalizedFieldsAndValues = new Dictionary<Guid, string>(fieldsAndValues);

			// We have at least one field that needs to be normalized (we'll do all of them even though they might be right, since it would be
			// a lot slower to check which ones are broken first)

			// Need to store line item fields objects so we can modify them later (eg. adding empty rows).  We need to put them
			// actually in a collection rather than just referencing the others in the dataview since we might blow them away
			// later and re-add them, which in turn would invalidate the other dataview references.
			Dictionary<Guid, DocumentField.DocumentFieldLineItems> docTypeLineItems =
				new Dictionary<Guid, DocumentField.DocumentFieldLineItems>();

			// Keep a track of all field values as dictionaries - makes it easier to modify rows for fields to fix count errors, the
			// dictionaries to track these values will be stored here.
			Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> higherRowFieldValues
				= new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>();

			// Load values we have with fill in any unset ones with empty strings
			bool fixesNeeded;
			foreach (DocTypeField lineItemField in lineItemFields)
			{
				string fieldValue;

				if (lineItemField.IsLineItem.Value)
				{
					if (fieldsAndValues.TryGetValue(lineItemField.Id.Value, out fieldValue))
					{
						// This field has a value, use it.
						if (!String.IsNullOrEmpty(fieldValue))
						{
							DocumentField.DocumentFieldLineItems lineItems =
								DocumentField.DocumentFieldLineItems.FromXml(fieldValue);

							if (lineItems != null && lineItems.Count > 0)
							{
								docTypeLineItems[lineItemField.Id.Value] = lineItems;
								// We will modify items later.
								higherRowFieldValues[lineItemField.Id.Value] = lineItems.ToLineItemsFieldValuesByRowIndex(
									lineItemField.Id.Value);
							}
						}
					}
				}
			}

			if (higherRowFieldValues.Count <= 1)
				return fieldsAndValues;

			// Determine maximum row count for set of line item fields.
			int maxRowCount = higherRowFieldValues.Max(kvp => kvp.Value.Count);
			if (maxRowCount == 0)
				return fieldsAndValues;

			// Modify fields that are less than maximum row count, or fill them all in.

			// Track if we fix anything so we know whether to log it.
			fixesNeeded = false;

			foreach (KeyValuePair<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>
				normalizedFieldRows in higherRowFieldValues)
			{
				int ourRowCount = normalizedFieldRows.Value.Count;

				// If this field doesn't have enough rows for some reason, add empty rows.
				if (ourRowCount < maxRowCount)
				{
					// Add blank rows to end of row collection for this field.
					for (int i = ourRowCount; i < maxRowCount; i++)
					{
						normalizedFieldRows.Value.SetValue(i, string.Empty);
					}

					// We're going to wipe out our old XML and regenerate it from scratch, it's not worth
					// trying to update individual elements, we'll just create an object, populate it, then serialize it.
					// and save it back to the field.
					DocumentField.DocumentFieldLineItems lineItems = docTypeLineItems[normalizedFieldRows.Key];

					// A padded field is cleared and rebuilt from text only. Any date or numeric
					// values in its earlier rows are not carried across.
					lineItems.Clear();

					DocTypeField docTypeField = new DocTypeField();
					docTypeField.LoadByPrimaryKey(normalizedFieldRows.Key);

					bool isMemoField = docTypeField.MultiLineText.Value;

					foreach (KeyValuePair<int, string> allFieldValues
						in normalizedFieldRows.Value.GetAllValuesByRowIndex().OrderBy(x => x.Key))
					{
						DocumentField.DocumentFieldLineItem lineItem = new DocumentField.DocumentFieldLineItem();

						if (isMemoField)
						{
							lineItem.MemoFieldText = allFieldValues.Value;
						}
						else
						{
							// Set index field values.
							lineItem.IndexFieldText = allFieldValues.Value;
						}

						lineItems.Add(lineItem);
					}

					// Save modified field back as serialized description of line items
					normalizedFieldsAndValues[normalizedFieldRows.Key] = lineItems.ToXml();

					fixesNeeded = true;
				}
			}

			if (fixesNeeded == true)
			{
				LogHelper.Log(
					string.Format("Normalized line item fields for document type {0}. Maximum row count: {1}",
						docTypeId.ToString("N"), 
						maxRowCount),
					TraceEventType.Verbose,
					"ODBC");
			}

			return normalizedFieldsAndValues;
		}
		/// <summary>
		/// Builds, but does not save, a queue row for a file that must not yet exist at filePath. A
		/// row already stored under the same path is reused. Structured selections are added to the
		/// plain values as projections, then normalised, and written last so they replace the plain
		/// text of their fields.
		/// </summary>
		public static PostScanDocument AddDocToPostScanQueue(
			Guid? reservedDocumentId, Guid docTypeId,
			QCardQueueType queueType, Guid userId, Guid createdByUserId,
			string createdByDomainUserName, string filePath,
			Dictionary<Guid, string> fieldsAndValues, int pagesCaptured,
			WorkflowTrigger.TriggerType.CaptureSourceType? captureSource,
			IDictionary<Guid, FieldSelectionValue> fieldSelections = null)
		{
			// The path is checked before any row is touched. An existing file stops the call
			// before anything is loaded or built.
			if (File.Exists(filePath))
			{
				throw new Exception(
					string.Format(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_PostScanDocument_AddDocToPostScanQueue_DocExistsOnDisk, filePath));
			}

			PostScanDocument hashPostScanDocument = new PostScanDocument();
			if (!hashPostScanDocument.LoadCustom(filePath))
				hashPostScanDocument.AddNew();

			// add the record
			if (reservedDocumentId != null && reservedDocumentId != Guid.Empty)
			{
				hashPostScanDocument.Id = reservedDocumentId.Value;
			}
			hashPostScanDocument.UserId = userId;
			hashPostScanDocument.DocTypeId = docTypeId;
			hashPostScanDocument.QueueTypeEnum = queueType;
			hashPostScanDocument.DocumentPath = filePath;
			// A null captureSource keeps the value already on a reused row, and leaves a new row's
			// value null.
			hashPostScanDocument.CaptureSource = captureSource.HasValue
				? captureSource.ToString() : hashPostScanDocument.CaptureSource;
			hashPostScanDocument.CreatedByUserId = createdByUserId;
			hashPostScanDocument.CreatedByDomainUserName = createdByDomainUserName;
			hashPostScanDocument.PagesCaptured = (int)pagesCaptured;
			if (fieldSelections != null)
			{
				if (fieldsAndValues == null)
				{
					fieldsAndValues = new Dictionary<Guid, string>();
				}
				foreach (var fieldSelection in fieldSelections)
				{
					// A plain value the caller gave for the same field takes precedence over the
					// selection's projection.
					if (!fieldsAndValues.ContainsKey(fieldSelection.Key))
					{
						fieldsAndValues.Add(fieldSelection.Key, fieldSelection.Value.Projection);
					}
				}
				fieldSelections = FieldSelectionSnapshotTransfer.MatchEffectiveValues(
					fieldSelections, fieldsAndValues);
			}

			if (fieldsAndValues != null)
			{
				var normalisedFieldsAndValues = NormalizeLineItemFields(fieldsAndValues, docTypeId);
				foreach (KeyValuePair<Guid, string> fieldAndValue in normalisedFieldsAndValues)
				{
					if (fieldSelections == null
						|| !fieldSelections.ContainsKey(fieldAndValue.Key))
					{
						// Fields that carry a selection are skipped here.
						// SetFieldSelectionSnapshot writes them afterwards, so they are not
						// written twice.
						hashPostScanDocument.SetFieldData(fieldAndValue.Key,
							fieldAndValue.Value);
					}
				}
			}
			if (fieldSelections != null)
			{
				foreach (var fieldSelection in fieldSelections)
				{
					hashPostScanDocument.SetFieldSelectionSnapshot(
						fieldSelection.Key,
						fieldSelection.Value);
				}
			}

			return hashPostScanDocument;
		}

		/// <summary>
		/// The file is always written as .jpg whatever the source format. FileMode.Create
		/// overwrites an existing thumbnail. Null or empty data writes nothing.
		/// </summary>
		public void SaveThumbnail(byte[] thumbnailData)
		{
			if (thumbnailData != null && thumbnailData.Length > 0)
			{
				string thumbnailFilePath
					= this.PostScanDocumentThumbnail.ConstructAndSaveThumbnailPath(".jpg");

				if (!String.IsNullOrEmpty(thumbnailFilePath))
				{
					// Save thumbnail
					using (FileStream fs = new FileStream(thumbnailFilePath, FileMode.Create))
					{
						fs.Write(thumbnailData, 0, thumbnailData.Length);
					}
				}
			}
		}

		/// <summary>
		/// Thumbnails are made only when both the global setting and the document type allow them.
		/// Failures are logged and never passed on, so a bad image cannot block capture.
		/// </summary>
		public void CreateThumbnail(byte[] imageData)
		{
			// Make sure through 2 settings flags that thumbnails creation should actually occur
			XmlKeyedSection.GridSettings settings = new XmlKeyedSection.GridSettings();
			if (!settings.EnableThumbnails)
			{
				return;
			}

			// EnableThumbnails on the document type is read with Value and no check, so a null
			// there throws before the try block.
			if (!this.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
			{
				return;
			}

			try
			{
				if (imageData != null && imageData.Length > 0)
				{
					using (Imaging.Thumbnails.ThumbnailCreator thumbnailCreator = new
						Imaging.Thumbnails.ThumbnailCreator())
					{
						SaveThumbnail(thumbnailCreator.CreateJpeg(
							imageData, settings.ThumbnailWidth));
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Log(
					string.Format(
						"Could not create thumbnail image for PostScanDocument {0}. "
							+ "Exception: {1}", Id.Value.ToString("N"), ex.Message),
					System.Diagnostics.TraceEventType.Error,
					"Imaging"
				);
			}
		}

		public void CreateThumbnail(string filePath)
		{
			// Make sure through 2 settings flags that thumbnails creation should actually occur
			XmlKeyedSection.GridSettings settings = new XmlKeyedSection.GridSettings();
			if (!settings.EnableThumbnails)
			{
				return;
			}

			if (!this.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
			{
				return;
			}

			try
			{
				if (File.Exists(filePath))
				{
					using (Imaging.Thumbnails.ThumbnailCreator thumbnailCreator = new Imaging.Thumbnails.ThumbnailCreator())
					{
						SaveThumbnail(thumbnailCreator.CreateJpeg(filePath, settings.ThumbnailWidth));
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Log(
					string.Format(
						"Could not create thumbnail image for PostScanDocument {0}. Exception: {1}",
						Id.Value.ToString("N"),
						ex.Message),
					System.Diagnostics.TraceEventType.Error,
					"Imaging"
				);
			}
		}

		/// <summary>
		/// Xml descriptor allows other applications aside from the Dravobex capturing application to send
		/// a request for documents to be entered into ContentCentral, including specifiying values for fields.
		/// </summary>
		/// <param name="outputFileName"></param>
		/// <returns></returns>
		public string GetXmlDescriptor(string outputFileName,
			bool includeStructuredSelections = false)
		{
			XmlDocument doc = new XmlDocument();

			XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
			doc.AppendChild(docNode);

			XmlElement rootNode = doc.CreateElement("document",
				includeStructuredSelections
					? "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.8"
					: "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.2");
			doc.AppendChild(rootNode);

			XmlElement electronicFileNode = doc.CreateElement("electronicFile", rootNode.NamespaceURI);
			XmlText electronicFileTextNode = doc.CreateTextNode(outputFileName);
			electronicFileNode.AppendChild(electronicFileTextNode);
			rootNode.AppendChild(electronicFileNode);

			XmlElement destNode = doc.CreateElement("destination", rootNode.NamespaceURI);

			XmlElement psNode = doc.CreateElement("postCapture", rootNode.NamespaceURI);
			XmlAttribute attrib = doc.CreateAttribute("queue");
			// QueueType is lower-cased with no null check, so a null queue type throws here.
			attrib.Value = this.QueueType.ToLower();
			psNode.Attributes.Append(attrib);

			// Occurs for both users and user queues - queue itself knows what user it is the queue for though
			XmlElement catalogNode = doc.CreateElement("catalog", rootNode.NamespaceURI);
			XmlAttribute catalogAttrib = doc.CreateAttribute("documentType");
			catalogAttrib.Value = this.UpToDocTypeByDocTypeId.Name;
			catalogNode.Attributes.Append(catalogAttrib);
			XmlText catalogNameText =
				doc.CreateTextNode(this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
			catalogNode.AppendChild(catalogNameText);
			psNode.AppendChild(catalogNode);

			if (QueueTypeEnum.HasValue)
			{
				// A username element is written only for user queues. A group queue knows its own
				// members.
				if (QueueTypeEnum.Value == QCardQueueType.User)
				{
					XmlElement userNameNode = doc.CreateElement("username", rootNode.NamespaceURI);
					XmlText userNameTextNode = doc.CreateTextNode(this.UpToUserByUserId.DomainUserName);
					userNameNode.AppendChild(userNameTextNode);
					psNode.AppendChild(userNameNode);
				}
			}

			destNode.AppendChild(psNode);

			rootNode.AppendChild(destNode);

			XmlElement fieldsNode = doc.CreateElement("fields", rootNode.NamespaceURI);
			if (includeStructuredSelections)
			{
				FieldSelectionXml.WriteNativeFields(
					fieldsNode,
					GetFieldNamesAndValues(),
					GetFieldSelectionValuesByName());
			}
			else
			foreach (var keyValue in GetFieldNamesAndValues())
			{
				XmlElement fieldNode = doc.CreateElement("field", rootNode.NamespaceURI);
				XmlAttribute attribNode = doc.CreateAttribute("name");
				attribNode.Value = keyValue.Key;
				fieldNode.Attributes.Append(attribNode);

				XmlText fieldTextNode = doc.CreateTextNode(keyValue.Value);
				fieldNode.AppendChild(fieldTextNode);

				fieldsNode.AppendChild(fieldNode);
			}
			rootNode.AppendChild(fieldsNode);

			return doc.OuterXml;
		}

		#region IntegrationServiceTaskCollectionByPostScanDocumentId
	
		/// <summary>
		/// Gets/sets an <c>HasOne</c>Collection object if set, otherwise null.
		/// </summary>
		[XmlIgnore]
		public IntegrationServiceTaskCollection IntegrationServiceTaskCollectionByPostScanDocumentId
		{
			get
			{
				if(_IntegrationServiceTaskCollectionByPostScanDocumentId == null)
				{
					_IntegrationServiceTaskCollectionByPostScanDocumentId = new IntegrationServiceTaskCollection();
					_IntegrationServiceTaskCollectionByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("IntegrationServiceTaskCollectionByPostScanDocumentId", _IntegrationServiceTaskCollectionByPostScanDocumentId);
	
					if(Id != null)
					{				
						_IntegrationServiceTaskCollectionByPostScanDocumentId.Query.Where(_IntegrationServiceTaskCollectionByPostScanDocumentId.Query.PostScanDocumentId == this.Id);
						_IntegrationServiceTaskCollectionByPostScanDocumentId.Query.Load();
						_IntegrationServiceTaskCollectionByPostScanDocumentId.fks.Add(IntegrationServiceTaskMetadata.ColumnNames.PostScanDocumentId, this.Id);				
					}
				}
				
				return _IntegrationServiceTaskCollectionByPostScanDocumentId;
			}
			
			set
			{
				// Only null is accepted, and it drops the cached collection so the next read
				// reloads it.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_IntegrationServiceTaskCollectionByPostScanDocumentId != null) 
				{ 
					this.RemovePostSave("IntegrationServiceTaskCollectionByPostScanDocumentId");
					_IntegrationServiceTaskCollectionByPostScanDocumentId = null;
					
					this.OnPropertyChanged("IntegrationServiceTaskCollectionByPostScanDocumentId");
				}
			}
		}
		private IntegrationServiceTaskCollection _IntegrationServiceTaskCollectionByPostScanDocumentId;
		#endregion

		#region PostScanDocumentApprovalProcessCollectionByPostScanDocumentId
	
		/// <summary>
		/// Gets/sets an <c>HasOne</c>Collection object if set, otherwise null.
		/// </summary>
		[XmlIgnore]
		public PostScanDocumentApprovalProcessCollection PostScanDocumentApprovalProcessCollectionByPostScanDocumentId
		{
			get
			{
				if(_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId == null)
				{
					_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId = new PostScanDocumentApprovalProcessCollection();
					_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PostScanDocumentApprovalProcessCollectionByPostScanDocumentId", _PostScanDocumentApprovalProcessCollectionByPostScanDocumentId);
	
					if(Id != null)
					{				
						_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Query.Where(_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Query.PostScanDocumentId == this.Id);
						_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.Query.Load();
						_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId.fks.Add(PostScanDocumentApprovalProcessMetadata.ColumnNames.PostScanDocumentId, this.Id);				
					}
				}
				
				return _PostScanDocumentApprovalProcessCollectionByPostScanDocumentId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId != null) 
				{ 
					this.RemovePostSave("PostScanDocumentApprovalProcessCollectionByPostScanDocumentId");
					_PostScanDocumentApprovalProcessCollectionByPostScanDocumentId = null;
					
					this.OnPropertyChanged("PostScanDocumentApprovalProcessCollectionByPostScanDocumentId");
				}
			}
		}
		private PostScanDocumentApprovalProcessCollection _PostScanDocumentApprovalProcessCollectionByPostScanDocumentId;
		#endregion

		#region PostScanDocumentFieldCollectionByPostScanDocumentId
	
		/// <summary>
		/// Gets/sets an <c>HasOne</c>Collection object if set, otherwise null.
		/// </summary>
		[XmlIgnore]
		public PostScanDocumentFieldCollection PostScanDocumentFieldCollectionByPostScanDocumentId
		{
			get
			{
				if(_PostScanDocumentFieldCollectionByPostScanDocumentId == null)
				{
					_PostScanDocumentFieldCollectionByPostScanDocumentId = new PostScanDocumentFieldCollection();
					_PostScanDocumentFieldCollectionByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PostScanDocumentFieldCollectionByPostScanDocumentId", _PostScanDocumentFieldCollectionByPostScanDocumentId);
	
					if(Id != null)
					{				
						_PostScanDocumentFieldCollectionByPostScanDocumentId.Query.Where(_PostScanDocumentFieldCollectionByPostScanDocumentId.Query.PostScanDocumentId == this.Id);
						_PostScanDocumentFieldCollectionByPostScanDocumentId.Query.Load();
						_PostScanDocumentFieldCollectionByPostScanDocumentId.fks.Add(PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, this.Id);				
					}
				}
				
				return _PostScanDocumentFieldCollectionByPostScanDocumentId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_PostScanDocumentFieldCollectionByPostScanDocumentId != null) 
				{ 
					this.RemovePostSave("PostScanDocumentFieldCollectionByPostScanDocumentId");
					_PostScanDocumentFieldCollectionByPostScanDocumentId = null;
					
					this.OnPropertyChanged("PostScanDocumentFieldCollectionByPostScanDocumentId");
				}
			}
		}
		private PostScanDocumentFieldCollection _PostScanDocumentFieldCollectionByPostScanDocumentId;
		#endregion

		#region PostScanDocumentThumbnail - OneToOne
		/// <summary>
		/// Gets/sets an <c>HasOne</c> object.
		/// 
		/// 1:1 Relationship
		/// </summary>
		[XmlIgnore]
		public PostScanDocumentThumbnail PostScanDocumentThumbnail
		{
			get
			{
				if(_PostScanDocumentThumbnail == null)
				{
					_PostScanDocumentThumbnail =
						new PostScanDocumentThumbnail();
					_PostScanDocumentThumbnail.es.Connection.Name = 
						this.es.Connection.Name;
					
					this.SetPostOneSave("PostScanDocumentThumbnail", _PostScanDocumentThumbnail);

					if(this.Id != null)
					{
						_PostScanDocumentThumbnail.Query.Where(
							_PostScanDocumentThumbnail.Query.PostScanDocumentId == this.Id);
						_PostScanDocumentThumbnail.Query.Load();
					}
				}

				return _PostScanDocumentThumbnail;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");

				if(_PostScanDocumentThumbnail != null) 
				{ 
					this.RemovePostOneSave("PostScanDocumentThumbnail");
					_PostScanDocumentThumbnail = null;
					
					this.OnPropertyChanged("PostScanDocumentThumbnail");
				}
			}
		}
		private PostScanDocumentThumbnail _PostScanDocumentThumbnail;
		#endregion

		#region ServiceCommandCollectionByPostScanDocumentId
	
		/// <summary>
		/// Gets/sets an <c>HasOne</c>Collection object if set, otherwise null.
		/// </summary>
		[XmlIgnore]
		public ServiceCommandCollection ServiceCommandCollectionByPostScanDocumentId
		{
			get
			{
				if(_ServiceCommandCollectionByPostScanDocumentId == null)
				{
					_ServiceCommandCollectionByPostScanDocumentId = new ServiceCommandCollection();
					_ServiceCommandCollectionByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ServiceCommandCollectionByPostScanDocumentId", _ServiceCommandCollectionByPostScanDocumentId);
	
					if(Id != null)
					{				
						_ServiceCommandCollectionByPostScanDocumentId.Query.Where(_ServiceCommandCollectionByPostScanDocumentId.Query.PostScanDocumentId == this.Id);
						_ServiceCommandCollectionByPostScanDocumentId.Query.Load();
						_ServiceCommandCollectionByPostScanDocumentId.fks.Add(ServiceCommandMetadata.ColumnNames.PostScanDocumentId, this.Id);				
					}
				}
				
				return _ServiceCommandCollectionByPostScanDocumentId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_ServiceCommandCollectionByPostScanDocumentId != null) 
				{ 
					this.RemovePostSave("ServiceCommandCollectionByPostScanDocumentId");
					_ServiceCommandCollectionByPostScanDocumentId = null;
					
					this.OnPropertyChanged("ServiceCommandCollectionByPostScanDocumentId");
				}
			}
		}
		private ServiceCommandCollection _ServiceCommandCollectionByPostScanDocumentId;
		#endregion

		#region WorkflowRuleCompletionCollectionByPostScanDocumentId
	
		/// <summary>
		/// Gets/sets an <c>HasOne</c>Collection object if set, otherwise null.
		/// </summary>
		[XmlIgnore]
		public WorkflowRuleCompletionCollection WorkflowRuleCompletionCollectionByPostScanDocumentId
		{
			get
			{
				if(_WorkflowRuleCompletionCollectionByPostScanDocumentId == null)
				{
					_WorkflowRuleCompletionCollectionByPostScanDocumentId = new WorkflowRuleCompletionCollection();
					_WorkflowRuleCompletionCollectionByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowRuleCompletionCollectionByPostScanDocumentId", _WorkflowRuleCompletionCollectionByPostScanDocumentId);
	
					if(Id != null)
					{				
						_WorkflowRuleCompletionCollectionByPostScanDocumentId.Query.Where(_WorkflowRuleCompletionCollectionByPostScanDocumentId.Query.PostScanDocumentId == this.Id);
						_WorkflowRuleCompletionCollectionByPostScanDocumentId.Query.Load();
						_WorkflowRuleCompletionCollectionByPostScanDocumentId.fks.Add(WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, this.Id);				
					}
				}
				
				return _WorkflowRuleCompletionCollectionByPostScanDocumentId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_WorkflowRuleCompletionCollectionByPostScanDocumentId != null) 
				{ 
					this.RemovePostSave("WorkflowRuleCompletionCollectionByPostScanDocumentId");
					_WorkflowRuleCompletionCollectionByPostScanDocumentId = null;
					
					this.OnPropertyChanged("WorkflowRuleCompletionCollectionByPostScanDocumentId");
				}
			}
		}
		private WorkflowRuleCompletionCollection _WorkflowRuleCompletionCollectionByPostScanDocumentId;
		#endregion

		#region UpToDocTypeByDocTypeId - FK_PostScanDocuments_DocumentTypes
		/// <summary>
		/// Gets/sets an <c>HasOne</c> object.
		/// 
		/// 1:1 Relationship - Direction is SourceToMany
		/// 
		/// FK_PostScanDocuments_DocumentTypes
		/// 0..1 to 0..1
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				if(_UpToDocTypeByDocTypeId == null)
				{
					if (this.DocTypeId != null)
					{
						_UpToDocTypeByDocTypeId =
							new DocType();
						_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
						_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}

				return _UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The pre-save hook is removed first, so a null value leaves no save hook pointing
				// at the old parent.
				this.RemovePreSave("UpToDocTypeByDocTypeId");

				

				bool performDelayedPropertySet = false;
				if (_UpToDocTypeByDocTypeId != value)
				{
					performDelayedPropertySet = true;
				}
				

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				// Property has been set, can raise event

				if (performDelayedPropertySet)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
				
			}
		}
		#endregion
		
		#region UpToUserByUserId - FK_PostScanDocuments_Users
		/// <summary>
		/// Gets/sets an <c>HasOne</c> object.
		/// 
		/// 1:1 Relationship - Direction is SourceToMany
		/// 
		/// FK_PostScanDocuments_Users
		/// 0..1 to 0..1
		/// </summary>
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(_UpToUserByUserId == null)
				{
					if (this.UserId != null)
					{
						_UpToUserByUserId =
							new User();
						_UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
						_UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
						_UpToUserByUserId.Query.Load();
					}
				}

				return _UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");

				

				bool performDelayedPropertySet = false;
				if (_UpToUserByUserId != value)
				{
					performDelayedPropertySet = true;
				}
				

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
				}
				
				// Property has been set, can raise event

				if (performDelayedPropertySet)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
				
			}
		}
		#endregion
		
		#region UpToUserByCreatedByUserId - FK_PostScanDocuments_Users_01
		/// <summary>
		/// Gets/sets an <c>HasOne</c> object.
		/// 
		/// 1:1 Relationship - Direction is SourceToMany
		/// 
		/// FK_PostScanDocuments_Users_01
		/// 0..1 to 0..1
		/// </summary>
		[XmlIgnore]
		public User UpToUserByCreatedByUserId
		{
			get
			{
				if(_UpToUserByCreatedByUserId == null)
				{
					if (this.CreatedByUserId != null)
					{
						_UpToUserByCreatedByUserId =
							new User();
						_UpToUserByCreatedByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
						_UpToUserByCreatedByUserId.Query.Where(_UpToUserByCreatedByUserId.Query.Id == this.CreatedByUserId);
						_UpToUserByCreatedByUserId.Query.Load();
					}
				}

				return _UpToUserByCreatedByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByCreatedByUserId");

				

				bool performDelayedPropertySet = false;
				if (_UpToUserByCreatedByUserId != value)
				{
					performDelayedPropertySet = true;
				}
				

				if(value == null)
				{
					this.CreatedByUserId = null;
					this._UpToUserByCreatedByUserId = null;
				}
				else
				{
					this.CreatedByUserId = value.Id;
					this._UpToUserByCreatedByUserId = value;
					this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
				}
				
				// Property has been set, can raise event

				if (performDelayedPropertySet)
				{
					this.OnPropertyChanged("UpToUserByCreatedByUserId");
				}
				
			}
		}
		#endregion

		#region Hierarchical Properties
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "IntegrationServiceTaskCollectionByPostScanDocumentId", typeof(IntegrationServiceTaskCollection), new IntegrationServiceTask()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentApprovalProcessCollectionByPostScanDocumentId", typeof(PostScanDocumentApprovalProcessCollection), new PostScanDocumentApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentFieldCollectionByPostScanDocumentId", typeof(PostScanDocumentFieldCollection), new PostScanDocumentField()));
			props.Add(new esPropertyDescriptor(this, "ServiceCommandCollectionByPostScanDocumentId", typeof(ServiceCommandCollection), new ServiceCommand()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleCompletionCollectionByPostScanDocumentId", typeof(WorkflowRuleCompletionCollection), new WorkflowRuleCompletion()));
		
			return props;
		}
		#endregion
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostInsert.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			// Copies the keys from the parent objects before the insert, so new parents get their
			// generated ids. Deleted rows are skipped.
			if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByCreatedByUserId != null)
			{
				this.CreatedByUserId = this._UpToUserByCreatedByUserId.Id;
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostInsert.
		/// </summary>
		override protected void ApplyPostSaveKeys()
		{
			if(this._IntegrationServiceTaskCollectionByPostScanDocumentId != null)
			{
				foreach(IntegrationServiceTask obj in this._IntegrationServiceTaskCollectionByPostScanDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.PostScanDocumentId = this.Id;
					}
				}
			}
			if(this._PostScanDocumentApprovalProcessCollectionByPostScanDocumentId != null)
			{
				foreach(PostScanDocumentApprovalProcess obj in this._PostScanDocumentApprovalProcessCollectionByPostScanDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.PostScanDocumentId = this.Id;
					}
				}
			}
			if(this._PostScanDocumentFieldCollectionByPostScanDocumentId != null)
			{
				foreach(PostScanDocumentField obj in this._PostScanDocumentFieldCollectionByPostScanDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.PostScanDocumentId = this.Id;
					}
				}
			}
			if(this._ServiceCommandCollectionByPostScanDocumentId != null)
			{
				foreach(ServiceCommand obj in this._ServiceCommandCollectionByPostScanDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.PostScanDocumentId = this.Id;
					}
				}
			}
			if(this._WorkflowRuleCompletionCollectionByPostScanDocumentId != null)
			{
				foreach(WorkflowRuleCompletion obj in this._WorkflowRuleCompletionCollectionByPostScanDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.PostScanDocumentId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		override protected void ApplyPostOneSaveKeys()
		{
			if(this._PostScanDocumentThumbnail != null && this._PostScanDocumentThumbnail.es.IsAdded)
			{
				this._PostScanDocumentThumbnail.PostScanDocumentId = this.Id;
			}
		}

		public PostScanDocument() : base()
		{
		}
		
		// Allows us to fill object with return values from OLEDB Provider
		public PostScanDocument(DataRow row) : base(row)
		{
		}
		
		#region Query Logic
			protected override IMetadata Meta
			{
				get { return PostScanDocumentMetadata.Meta(); }
			}
			
			protected override esPostScanDocumentQuery GetDynamicQuery()
			{
				if (null == _query)
				{
					_query = new PostScanDocumentQuery();
					this.InitQuery(_query);
					
				}
				
				return _query;
			}

			/// <summary>
			///  Creates a PostScanDocumentQuery instance that can be used to retrieve query undefined
            ///  <see cref="PostScanDocument"/> objects that can later be loaded into this PostScanDocument collection
            ///  by calling the Load(esDynamicQuery query) method.
			///  </summary>
			///  <remarks>Provides access to all the table columns within the where, order by, and group by clauses.</remarks>
			/// <seealso cref="PostScanDocumentQuery"/>
			[System.ComponentModel.Browsable(false)]
			public PostScanDocumentQuery Query
			{
				get
				{
					if(_query == null)
					{
						_query = new PostScanDocumentQuery();
						this.InitQuery(_query);
					}

					return _query;
				}
			} 
			
			/// <summary>
			/// Resets query.
			/// </summary>
			public void QueryReset()
			{
				_query = null;
			}
			
			/// <summary>
			///  Loads data for this entity from the database by using the passed PostScanDocumentQuery 
			/// object with the query terms applied to it.
			/// </summary>
			public bool
			Load(PostScanDocumentQuery query)
			{
				_query = query;
				this.InitQuery(_query);
				return this.Query.Load();
			}	
		#endregion
	}
}
