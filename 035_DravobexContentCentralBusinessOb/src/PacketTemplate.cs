/*
 * Defines the packet template entity on top of the EntitySpaces base it derives from, adding
 * business rules to the generated data access. GetCommonCaptureFields loads the template's linked
 * document types and their capture fields, intersects the global field ids they share, and returns
 * the matching global field records in the primary document type's order, with the key field
 * first. Save wraps a delete in a transaction that first checks approval processes for signature
 * references and hands the template's workflow triggers and actions to
 * WorkflowRule.RemoveAssociatedRecords. Static helpers run parameterised SQL to count required
 * document types, test membership and decide whether a packet has all its required documents. The
 * remaining members lazily load related collections and referenced entities, and the deep-save
 * hooks copy their keys back and forth around a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using System.Linq;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PacketTemplate : esPacketTemplate
	{
		/// <summary>
		/// These caches back the lazily loaded child collection properties below. Null means the
		/// collection has not been built yet. Assigning null through a property clears its cache so
		/// the next read queries the database again.
		/// </summary>
		private ApprovalProcessStepCollection _ApprovalProcessStepCollectionByPacketTemplateId;
		private PacketCompletionCollection _PacketCompletionCollectionByPacketTemplateId;
		private PacketTemplateDocTypeCollection _PacketTemplateDocTypeCollectionByPacketTemplateId;
		private ReportFilterPacketTemplateCollection _ReportFilterPacketTemplateCollectionByPacketTemplateId;
		private SystemFieldCollection _SystemFieldCollectionByPacketTemplateId;
		private WorkflowActionCollection _WorkflowActionCollectionByPacketTemplateId;
		private WorkflowRulePacketCompletionCollection _WorkflowRulePacketCompletionCollectionByPacketTemplateId;
		private WorkflowTriggerCollection _WorkflowTriggerCollectionByPacketTemplateId;
		private WorkQueueDocumentCollection _WorkQueueDocumentCollectionByPacketTemplateId;

        /// <summary>
        /// Returns the common capture fields based on all related document types.
        /// Throws if the packet template has no valid primary document type or refers to an invalid global field.
        /// </summary>
        public IList<DocTypeField> GetCommonCaptureFields()
        {
            // Reading this property lazily loads the template's document type links on first use.
            // Links without a document type are dropped, and a document type linked twice is kept
            // once, so each one is scanned once below.
            var allDocTypeIds = PacketTemplateDocTypeCollectionByPacketTemplateId
                .Where(member => member.DocTypeId.HasValue)
                .Select(member => member.DocTypeId.Value)
                .Distinct()
                .ToArray();

            // Three preconditions: a primary document type must be set, the template must link at
            // least one document type, and the primary must be one of them. Because of the third,
            // the loop below is certain to reach the primary and fill primaryOrderedIds.
            if (PrimaryDocTypeId == null || allDocTypeIds.Length == 0 || !allDocTypeIds.Contains(PrimaryDocTypeId.Value))
            {
                throw new InvalidOperationException("Packet template has no valid primary document type.");
            }

            // Output order is taken from the primary document type alone. This list starts empty
            // and is replaced when the loop reaches the primary.
            var primaryOrderedIds = new List<Guid>();
            // Null marks "no document type processed yet", so the first document type seeds the
            // set and every later one narrows it by intersection.
            HashSet<Guid> common = null;
            // kindsById keeps the line-item flag first seen for each global field id.
            // inconsistentKinds collects the ids whose flag disagrees anywhere, including between
            // two fields of the same document type.
            var kindsById = new Dictionary<Guid, bool>();
            var inconsistentKinds = new HashSet<Guid>();

            foreach (Guid docTypeId in allDocTypeIds)
            {
                var fields = new DocTypeFieldCollection();
                // Each document type gets its own query, so the number of database round trips
                // grows with the number of linked document types.
                fields.LoadCaptureFieldsInOrder(docTypeId);
                // Only capture fields tied to a global field take part. Their global ids are
                // de-duplicated so intersecting and ordering work on ids rather than on field
                // rows.
                var orderedIds = fields.Where(member => member.GlobalDocTypeFieldId.HasValue)
                    .Select(member => member.GlobalDocTypeFieldId.Value)
                    .Distinct()
                    .ToList();
                foreach (var field in fields.Where(member => member.GlobalDocTypeFieldId.HasValue))
                {
                    var fieldId = field.GlobalDocTypeFieldId.Value;
                    var isLineItem = field.IsLineItem.GetValueOrDefault();
                    // When a disagreement is found, the stored flag is left unchanged and the id
                    // is marked inconsistent. Matching or first sightings go through the else
                    // branch and store the flag.
                    if (kindsById.TryGetValue(fieldId, out var previous) && previous != isLineItem)
                    {
                        inconsistentKinds.Add(fieldId);
                    }
                    else
                    {
                        kindsById[fieldId] = isLineItem;
                    }
                }
                // PrimaryDocTypeId.Value cannot throw here, since the guard above already rejected
                // a null primary.
                if (docTypeId == PrimaryDocTypeId.Value)
                {
                    primaryOrderedIds = orderedIds;
                }

                // Example: A has global fields g1, g2, g3 and B has g2, g3, g4. After A, common is
                // {g1, g2, g3}. After B it becomes {g2, g3}. Fields present on only some document
                // types drop out.
                if (common == null)
                {
                    common = new HashSet<Guid>(orderedIds);
                }
                else
                {
                    common.IntersectWith(orderedIds);
                }
            }

            var ordered = new List<Guid>();
            // The key field is placed first even when it is not common to every document type and
            // even when its line-item flag is inconsistent.
            if (KeyDocTypeFieldId.HasValue)
            {
                ordered.Add(KeyDocTypeFieldId.Value);
            }

            // The remaining ids follow the primary's order, keeping only ids that are common,
            // consistent and not already added as the key. Example: primary order g3, g1, g2,
            // common {g2, g3}, key g9, giving g9, g3, g2.
            ordered.AddRange(primaryOrderedIds.Where(id =>
                common.Contains(id) && !inconsistentKinds.Contains(id) && !ordered.Contains(id)));

            var commonFields = new List<DocTypeField>();
            // Each id in the ordered list is loaded as its own DocTypeField record, one query per
            // id.
            foreach (Guid fieldId in ordered)
            {
                var field = new DocTypeField();
                // The id must resolve to a DocTypeField with no DocTypeId, meaning it is a global
                // field rather than one owned by a document type. A missing record or a
                // document-type-owned field aborts the whole call.
                if (!field.LoadByPrimaryKey(fieldId) || field.DocTypeId != null)
                {
                    throw new InvalidOperationException("Packet template contains an invalid global field.");
                }

                // The key field is accepted without comparing kinds. This also avoids looking it
                // up in kindsById, where it may be absent if no document type uses it. Every other
                // id comes from the primary's list, so it is present there. Such a field is kept
                // only if the global record's line-item flag matches the flag seen on the document
                // types.
                if (fieldId == KeyDocTypeFieldId ||
                    kindsById[fieldId] == field.IsLineItem.GetValueOrDefault())
                {
                    commonFields.Add(field);
                }
            }

            // The result can hold only the key field, or be empty when no key is set and nothing
            // is common.
            return commonFields;
        }
        /// <summary>
        /// Save  
        /// </summary>
        public override void Save()
        {
            // Only a pending delete takes the guarded path. Inserts and updates go straight to the
            // base save.
            if (this.es.RowState == DataRowState.Deleted)
            {
                // All steps share one scope. If the signature check or workflow cleanup throws,
                // Complete is never reached, so none of the work is committed.
                using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
                {                    
                    // The pending deletion is undone first so the entity's Id and its lazily
                    // loaded workflow collections can still be read. MarkAsDeleted puts the
                    // deletion back afterwards.
                    this.RejectChanges();
                    // Passing false checks the packet-template signature column. A referencing
                    // approval process throws ApprovalSignatureDependencyException and stops the
                    // delete.
                    EnsureNoApprovalSignatureReference(this.Id.Value, false);
                    // The triggers and actions passed in are loaded through the lazy properties
                    // for this template's Id. The four user and group collections are new and
                    // empty. All of this runs before the template row is deleted.
                    WorkflowRule.RemoveAssociatedRecords(
                        WorkflowTriggerCollectionByPacketTemplateId,
                        WorkflowActionCollectionByPacketTemplateId,
                        new WorkflowTriggerUserCollection(),
                        new WorkflowTriggerGroupCollection(),
                        new WorkflowActionUserCollection(),
                        new WorkflowActionGroupCollection());
                    // This re-marks the row that RejectChanges restored, so base.Save issues the
                    // delete inside the same scope.
                    this.MarkAsDeleted();
                    base.Save();

                    transaction.Complete();
                }
            }
            else
            {
                base.Save();
            }
        }

        /// <summary>
        /// Shared between template deletion (flag false) and document type deletion (flag true). It
        /// throws when any approval process still points at the given id in the matching signature
        /// column.
        /// </summary>
        internal static void EnsureNoApprovalSignatureReference(
            Guid id,
            bool isReceivingDocumentType)
        {
            // The column name is concatenated into the SQL, but it is always one of these two
            // fixed literals. The id itself is sent as a parameter.
            string column =
                isReceivingDocumentType ? "ApprovalSignatureDocTypeId" : "ApprovalSignaturePacketTemplateId";
            // This entity is created only to execute the raw query.
            var database = new PacketTemplate();
            var parameters = new esParameters();
            parameters.Add("id", id);
            // UPDLOCK with HOLDLOCK keeps a range lock until the caller's transaction ends. A
            // concurrent insert of a referencing approval process waits until the delete commits
            // or rolls back.
            object result = database.ExecuteScalar(
                esQueryType.SQL,
                "SELECT TOP (1) 1 FROM [ApprovalProcess] WITH (UPDLOCK,HOLDLOCK) WHERE [" + column + "]=@id",
                parameters);
            // TOP (1) 1 returns either the value 1 or no row. With no row, ExecuteScalar yields
            // null, so any non-null, non-DBNull result means at least one reference exists.
            if ((result != null) && !object.ReferenceEquals(result, DBNull.Value))
            {
                throw new ApprovalSignatureDependencyException(isReceivingDocumentType
                    ? "This document type receives signatures from an approval process. Change that process's signature destination before deleting the document type."
                    : "This packet template is used by an approval process to place signatures. Change that process's signature destination before deleting the template.");
            }
        }
            
        /// <summary>
        /// CreateWorkflowServiceEventToUpdatePacketCompletionTable  
        /// </summary>
        public void CreateWorkflowServiceEventToUpdatePacketCompletionTable()
        {
            // Queues work rather than doing it inline: a new ServiceCommand row is added, tagged
            // as a packet completion update, and given XML built from this template's Id. Id must
            // be set, or reading Id.Value throws.
            ServiceCommand serviceCommand = new ServiceCommand();
            serviceCommand.AddNew();
            serviceCommand.ServiceEnum = ServiceEnum.PacketCompletionUpdate;
            serviceCommand.SetPacketCompletionUpdateCommandXml(this.Id.Value);
            serviceCommand.Save(); // Work-flow service will execute this command soon.
        }

        /// <summary>
        /// GetRequiredDocTypesCount  
        /// </summary>
        public static int GetRequiredDocTypesCount(Guid packetTemplateId)
        {
            // The entity instances supply table names through es.Source. The metadata classes
            // supply column names, so only the template id is a parameter.
            var packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", packetTemplate.es.Source);
            // Joining through the template table means an unknown template id counts zero rows,
            // the same as a template with no required links.
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                packetTemplateDocType.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source,
                PacketTemplateMetadata.ColumnNames.Id);
            // Only links flagged as required for completion are counted. Optional document types
            // are ignored.
            sql.AppendFormat(" AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion);

            esParameters parameters = new esParameters();
            parameters.Add("packetTemplateId", packetTemplateId);

            // COUNT(*) always returns one integer row, so the unboxing cast to int has a value to
            // read even when the count is zero.
            return (int)packetTemplate.ExecuteScalar(esQueryType.SQL,
                sql.ToString(), parameters);
        }

        /// <summary>
        /// PacketIsComplete  
        /// </summary>
        public static bool PacketIsComplete(Packet packet)
        {
            //Since the key field might be located on another doc-type's doc, these joins need to be made...
            //PacketTemplate->PacketTemplateDocType | on->Id=PacketTemplateId
            //PacketTemplateDocType->Document | on->DocTypeId=DocTypeId
            //PacketTemplate->DocTypeField as GlobalKeyDocTypeField | on->KeyDocTypeFieldId=Id
            //GlobalKeyDocTypeField->DocTypeField as KeyDocTypeField | on->Id=GlobalDocTypeFieldId
            //KeyDocTypeField->DocumentField as KeyDocumentField | on->Id=DocTypeFieldId (AND ON->DocumentId=Id)

            var document = new Document();
            // Like the other helpers, these instances are used only for their table names and to
            // execute the query.
            var packetTemplate = new PacketTemplate();
            var packetTemplateCollection = new PacketTemplateCollection();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocType docType = new DocType();
            DocTypeField globalTemplateDocTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();

            StringBuilder sql = new StringBuilder();
            // The query has the form SELECT 1 WHERE (left) = (right). Equal counts return a row.
            // Unequal counts return no row, which ExecuteScalar reports as null.
            sql.Append("SELECT 1 WHERE (");
            // The left side counts distinct required link ids that have at least one document
            // carrying the packet's key value. DISTINCT stops several matching documents of one
            // document type from counting more than once.
            sql.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}]) FROM [{2}]",
                packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.Id,
                packetTemplate.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                packetTemplateDocType.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            // Documents are matched only by document type here, not by packet. The association to
            // this packet comes from the key field value filter added below.
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                document.es.Source, packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                document.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
            sql.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]",
                globalTemplateDocTypeField.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId,
                DocTypeFieldMetadata.ColumnNames.Id);
            sql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
                globalTemplateDocTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Id,
                DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId);
            // The document field must belong to the same document row, so the key value is read
            // from the matched document itself and not from another document of the same type.
            sql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]",
                documentField.es.Source, DocTypeFieldMetadata.ColumnNames.Id,
                DocumentFieldMetadata.ColumnNames.DocTypeFieldId,
                document.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source,
                PacketTemplateMetadata.ColumnNames.Id);

            // This reads through the packet's template to its key field and then
            // MultiLineText.Value. The template must therefore have a key field whose
            // MultiLineText is set. The flag decides whether the memo or the index storage columns
            // are compared.
            if (packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
            {
                // The stored checksum is compared against the parameter's checksum, computed under
                // the memo collation constant. The exact text comparison on the next line then
                // discards different texts that happen to share a checksum.
                sql.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " +
                                 FieldStorageSql.MemoCollation + ")",
                    DocumentFieldMetadata.ColumnNames.MemoFieldTextEqualityChecksum);
                sql.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue",
                    DocumentFieldMetadata.ColumnNames.MemoFieldText);
            }
            else
            {
                // The single-line path works the same way as the memo path, using the index text
                // column, its checksum column and the index collation constant.
                sql.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " +
                                 FieldStorageSql.IndexCollation + ")",
                    DocumentFieldMetadata.ColumnNames.IndexFieldTextEqualityChecksum);
                sql.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue",
                    DocumentFieldMetadata.ColumnNames.IndexFieldText);
            }

            // This limits the left count to required links, so it is comparable with the right
            // count.
            sql.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion);
            sql.Append(") = (");
            // The right side counts all required links of the template. Example: three required
            // document types with matching documents for two gives 2 = 3, so no row and false.
            // With no required document types, both sides are 0 and the result is true.
            sql.AppendFormat("SELECT COUNT([{0}].[{1}]) FROM [{2}]",
                packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.Id,
                packetTemplate.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                packetTemplateDocType.es.Source, packetTemplate.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                packetTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source,
                PacketTemplateMetadata.ColumnNames.Id);
            sql.AppendFormat(" AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion);
            sql.Append(")");
            
            esParameters parameters = new esParameters();
            // Both values come from the packet. The key value is the text the key document fields
            // must equal.
            parameters.Add("packetTemplateId", packet.PacketTemplateId);
            parameters.Add("keyFieldValue", packet.PacketTemplateKeyFieldValue);
            object scalar = packetTemplate.ExecuteScalar(esQueryType.SQL, sql.ToString(), parameters);
            // Any returned row means the counts matched. The value itself is not inspected.
            return (scalar != null);
        }

		/// <summary>
		/// HasDocType
		/// Returns true if the packet template contains an instance of the specified DocType.
		/// </summary>
        public static bool HasDocType(Guid packetTemplateId, Guid docTypeId)
		{
            // The template instance only executes the query. The count runs over the link table
            // alone, without joining templates.
            var packetTemplate = new PacketTemplate();
            var packetTemplateDocType = new PacketTemplateDocType();

			StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", packetTemplateDocType.es.Source);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sql.AppendFormat("  AND [{0}].[{1}] = @docTypeId", packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId);

			esParameters parameters = new esParameters();
            parameters.Add("packetTemplateId", packetTemplateId);
			parameters.Add("docTypeId", docTypeId);

			bool hasDocType = false;
			// COUNT(*) returns one integer row, so the cast is valid. Any count above zero,
			// including a duplicate link, yields true.
			if ((int)packetTemplate.ExecuteScalar(esQueryType.SQL, sql.ToString(), parameters) > 0)
				hasDocType = true;
			return hasDocType;
		}

		/// <summary>
		/// Loads the entity by name
		/// </summary>
		public virtual bool LoadByName(string name)
		{
            // The filter is added to the shared Query object. A second LoadByName on the same
            // instance would add another condition, so call QueryReset between loads.
            Query.Where(Query.Name.Equal(name));
            Query.OrderBy(Query.Name.Ascending);
			// The return value is Load's result, which indicates whether a matching row was
			// loaded.
			return Query.Load();
		}

		
		
		#region Related Entities

		/// <summary>
		/// Represents the collection of ApprovalProcessStep objects related to this PacketTemplate
		/// through the foreign key reference within ApprovalProcessStep
		/// </summary>
		[XmlIgnore]
        public ApprovalProcessStepCollection ApprovalProcessStepCollectionByPacketTemplateId
		{
			get
			{
				// Built on the first read only. Later reads return the cached collection, even if
				// the database has changed since.
				if(_ApprovalProcessStepCollectionByPacketTemplateId == null)
				{
					_ApprovalProcessStepCollectionByPacketTemplateId = new ApprovalProcessStepCollection();
					// The child collection uses this entity's named connection, so lazy loads and
					// saves go to the same database.
					_ApprovalProcessStepCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					// Registering the collection for post-save lets a deep save of this template
					// save the children after the template, once the template's Id is known.
					this.SetPostSave("ApprovalProcessStepCollectionByPacketTemplateId", _ApprovalProcessStepCollectionByPacketTemplateId);

					// A template without an Id has nothing stored to load. The empty collection is
					// still cached and registered, so children can be added before the first save.
					if(this.Id != null)
					{
                        _ApprovalProcessStepCollectionByPacketTemplateId.Query.Where(_ApprovalProcessStepCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						// Loads every ApprovalProcessStep row whose PacketTemplateId equals this
						// template's Id. The following fks entry presets that key on children
						// added to the collection.
						_ApprovalProcessStepCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStepCollectionByPacketTemplateId.fks.Add(ApprovalProcessStepMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _ApprovalProcessStepCollectionByPacketTemplateId;
			}

			set
			{
				// Only null may be assigned. It unregisters the post-save, drops the cache and
				// raises a change notification. Any other value throws.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_ApprovalProcessStepCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessStepCollectionByPacketTemplateId"); 
					_ApprovalProcessStepCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of PacketCompletion objects related to this PacketTemplate
		/// through the foreign key reference within PacketCompletion
		/// </summary>
		[XmlIgnore]
        public PacketCompletionCollection PacketCompletionCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern as above, for PacketCompletion rows keyed by this template's
				// Id.
				if(_PacketCompletionCollectionByPacketTemplateId == null)
				{
					_PacketCompletionCollectionByPacketTemplateId = new PacketCompletionCollection();
					_PacketCompletionCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PacketCompletionCollectionByPacketTemplateId", _PacketCompletionCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _PacketCompletionCollectionByPacketTemplateId.Query.Where(_PacketCompletionCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_PacketCompletionCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_PacketCompletionCollectionByPacketTemplateId.fks.Add(PacketCompletionMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _PacketCompletionCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cached completions so the next read reloads them.
				// Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_PacketCompletionCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("PacketCompletionCollectionByPacketTemplateId"); 
					_PacketCompletionCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("PacketCompletionCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of PacketTemplateDocType objects related to this PacketTemplate
		/// through the foreign key reference within PacketTemplateDocType
		/// </summary>
		[XmlIgnore]
        public PacketTemplateDocTypeCollection PacketTemplateDocTypeCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern. GetCommonCaptureFields and Save's delete path depend on this
				// collection reflecting the stored links at first read.
				if(_PacketTemplateDocTypeCollectionByPacketTemplateId == null)
				{
					_PacketTemplateDocTypeCollectionByPacketTemplateId = new PacketTemplateDocTypeCollection();
					_PacketTemplateDocTypeCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PacketTemplateDocTypeCollectionByPacketTemplateId", _PacketTemplateDocTypeCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _PacketTemplateDocTypeCollectionByPacketTemplateId.Query.Where(_PacketTemplateDocTypeCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_PacketTemplateDocTypeCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_PacketTemplateDocTypeCollectionByPacketTemplateId.fks.Add(PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _PacketTemplateDocTypeCollectionByPacketTemplateId;
			}

			set
			{
				// Clearing this cache is the way to make GetCommonCaptureFields see links changed
				// elsewhere after the first read.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_PacketTemplateDocTypeCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("PacketTemplateDocTypeCollectionByPacketTemplateId"); 
					_PacketTemplateDocTypeCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("PacketTemplateDocTypeCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of ReportFilterPacketTemplate objects related to this PacketTemplate
		/// through the foreign key reference within ReportFilterPacketTemplate
		/// </summary>
		[XmlIgnore]
        public ReportFilterPacketTemplateCollection ReportFilterPacketTemplateCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern, for ReportFilterPacketTemplate rows keyed by this template's
				// Id.
				if(_ReportFilterPacketTemplateCollectionByPacketTemplateId == null)
				{
					_ReportFilterPacketTemplateCollectionByPacketTemplateId = new ReportFilterPacketTemplateCollection();
					_ReportFilterPacketTemplateCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterPacketTemplateCollectionByPacketTemplateId", _ReportFilterPacketTemplateCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _ReportFilterPacketTemplateCollectionByPacketTemplateId.Query.Where(_ReportFilterPacketTemplateCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_ReportFilterPacketTemplateCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_ReportFilterPacketTemplateCollectionByPacketTemplateId.fks.Add(ReportFilterPacketTemplateMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _ReportFilterPacketTemplateCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_ReportFilterPacketTemplateCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterPacketTemplateCollectionByPacketTemplateId"); 
					_ReportFilterPacketTemplateCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterPacketTemplateCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of SystemField objects related to this PacketTemplate
		/// through the foreign key reference within SystemField
		/// </summary>
		[XmlIgnore]
        public SystemFieldCollection SystemFieldCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern, for SystemField rows keyed by this template's Id.
				if(_SystemFieldCollectionByPacketTemplateId == null)
				{
					_SystemFieldCollectionByPacketTemplateId = new SystemFieldCollection();
					_SystemFieldCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SystemFieldCollectionByPacketTemplateId", _SystemFieldCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _SystemFieldCollectionByPacketTemplateId.Query.Where(_SystemFieldCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_SystemFieldCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_SystemFieldCollectionByPacketTemplateId.fks.Add(SystemFieldMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _SystemFieldCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_SystemFieldCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("SystemFieldCollectionByPacketTemplateId"); 
					_SystemFieldCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("SystemFieldCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of WorkflowAction objects related to this PacketTemplate
		/// through the foreign key reference within WorkflowAction
		/// </summary>
		[XmlIgnore]
        public WorkflowActionCollection WorkflowActionCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern. Save's delete path reads this collection to pass the
				// template's workflow actions along.
				if(_WorkflowActionCollectionByPacketTemplateId == null)
				{
					_WorkflowActionCollectionByPacketTemplateId = new WorkflowActionCollection();
					_WorkflowActionCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByPacketTemplateId", _WorkflowActionCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _WorkflowActionCollectionByPacketTemplateId.Query.Where(_WorkflowActionCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_WorkflowActionCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowActionCollectionByPacketTemplateId.fks.Add(WorkflowActionMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _WorkflowActionCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_WorkflowActionCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByPacketTemplateId"); 
					_WorkflowActionCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of WorkflowRulePacketCompletion objects related to this PacketTemplate
		/// through the foreign key reference within WorkflowRulePacketCompletion
		/// </summary>
		[XmlIgnore]
        public WorkflowRulePacketCompletionCollection WorkflowRulePacketCompletionCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern, for WorkflowRulePacketCompletion rows keyed by this
				// template's Id.
				if(_WorkflowRulePacketCompletionCollectionByPacketTemplateId == null)
				{
					_WorkflowRulePacketCompletionCollectionByPacketTemplateId = new WorkflowRulePacketCompletionCollection();
					_WorkflowRulePacketCompletionCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowRulePacketCompletionCollectionByPacketTemplateId", _WorkflowRulePacketCompletionCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _WorkflowRulePacketCompletionCollectionByPacketTemplateId.Query.Where(_WorkflowRulePacketCompletionCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_WorkflowRulePacketCompletionCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowRulePacketCompletionCollectionByPacketTemplateId.fks.Add(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _WorkflowRulePacketCompletionCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_WorkflowRulePacketCompletionCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("WorkflowRulePacketCompletionCollectionByPacketTemplateId"); 
					_WorkflowRulePacketCompletionCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("WorkflowRulePacketCompletionCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of WorkflowTrigger objects related to this PacketTemplate
		/// through the foreign key reference within WorkflowTrigger
		/// </summary>
		[XmlIgnore]
        public WorkflowTriggerCollection WorkflowTriggerCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern. Save's delete path reads this collection to pass the
				// template's workflow triggers along.
				if(_WorkflowTriggerCollectionByPacketTemplateId == null)
				{
					_WorkflowTriggerCollectionByPacketTemplateId = new WorkflowTriggerCollection();
					_WorkflowTriggerCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowTriggerCollectionByPacketTemplateId", _WorkflowTriggerCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _WorkflowTriggerCollectionByPacketTemplateId.Query.Where(_WorkflowTriggerCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_WorkflowTriggerCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowTriggerCollectionByPacketTemplateId.fks.Add(WorkflowTriggerMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _WorkflowTriggerCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_WorkflowTriggerCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("WorkflowTriggerCollectionByPacketTemplateId"); 
					_WorkflowTriggerCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("WorkflowTriggerCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the collection of WorkQueueDocument objects related to this PacketTemplate
		/// through the foreign key reference within WorkQueueDocument
		/// </summary>
		[XmlIgnore]
        public WorkQueueDocumentCollection WorkQueueDocumentCollectionByPacketTemplateId
		{
			get
			{
				// Same lazy pattern, for WorkQueueDocument rows keyed by this template's Id.
				if(_WorkQueueDocumentCollectionByPacketTemplateId == null)
				{
					_WorkQueueDocumentCollectionByPacketTemplateId = new WorkQueueDocumentCollection();
					_WorkQueueDocumentCollectionByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkQueueDocumentCollectionByPacketTemplateId", _WorkQueueDocumentCollectionByPacketTemplateId);

					if(this.Id != null)
					{
                        _WorkQueueDocumentCollectionByPacketTemplateId.Query.Where(_WorkQueueDocumentCollectionByPacketTemplateId.Query.PacketTemplateId == this.Id);
						_WorkQueueDocumentCollectionByPacketTemplateId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkQueueDocumentCollectionByPacketTemplateId.fks.Add(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateId, this.Id);
					}
				}

				return _WorkQueueDocumentCollectionByPacketTemplateId;
			}

			set
			{
				// Assigning null clears the cache. Other values throw.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_WorkQueueDocumentCollectionByPacketTemplateId != null) 
				{ 
					this.RemovePostSave("WorkQueueDocumentCollectionByPacketTemplateId"); 
					_WorkQueueDocumentCollectionByPacketTemplateId = null;
					
					this.OnPropertyChanged("WorkQueueDocumentCollectionByPacketTemplateId");
				}
			} 
		}

		/// <summary>
		/// Represents the "UpToDocTypeByPrimaryDocTypeId" association.
		/// Reference: PacketTemplate.PrimaryDocTypeId => DocType.Id
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByPrimaryDocTypeId
		{
			get
			{
				// The referenced document type is loaded only when nothing is cached and
				// PrimaryDocTypeId is set. Otherwise this returns the cached entity or null.
				if(this._UpToDocTypeByPrimaryDocTypeId == null && PrimaryDocTypeId != null)
				{
					this._UpToDocTypeByPrimaryDocTypeId = new DocType();
				this._UpToDocTypeByPrimaryDocTypeId.es.Connection.Name = this.es.Connection.Name;
					// Pre-save registration makes a deep save save the document type before this
					// template, so its Id exists to copy into PrimaryDocTypeId.
					this.SetPreSave("UpToDocTypeByPrimaryDocTypeId", this._UpToDocTypeByPrimaryDocTypeId);
					
					// Update
                    this._UpToDocTypeByPrimaryDocTypeId.Query.Where(this._UpToDocTypeByPrimaryDocTypeId.Query.Id == this.PrimaryDocTypeId);
					this._UpToDocTypeByPrimaryDocTypeId.Query.Load();
				}
				
				return this._UpToDocTypeByPrimaryDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByPrimaryDocTypeId");
				
				// A change notification is raised only when a different instance is assigned.
				// Reassigning the cached instance stays silent.
				bool performDeepLoad = (this._UpToDocTypeByPrimaryDocTypeId != value);
				
                if (value == null)
				{
					// Assigning null clears both the cached entity and the foreign key column.
					this.PrimaryDocTypeId = null;
					this._UpToDocTypeByPrimaryDocTypeId = null;
				}
                else
				{
					// The foreign key is copied immediately. ApplyPreSaveKeys copies it again at
					// save time in case the referenced entity gets its Id only when it is saved.
					this.PrimaryDocTypeId = value.Id;
					this._UpToDocTypeByPrimaryDocTypeId = value;
					this.SetPreSave("UpToDocTypeByPrimaryDocTypeId", this._UpToDocTypeByPrimaryDocTypeId);
				}
				
				if(performDeepLoad)
				{
					this.OnPropertyChanged("UpToDocTypeByPrimaryDocTypeId");
				}
			}
		}

		/// <summary>
		/// Represents the "UpToDocTypeFieldByKeyDocTypeFieldId" association.
		/// Reference: PacketTemplate.KeyDocTypeFieldId => DocTypeField.Id
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByKeyDocTypeFieldId
		{
			get
			{
				// Same lazy reference pattern, for the key field. PacketIsComplete reads the key
				// field through this property.
				if(this._UpToDocTypeFieldByKeyDocTypeFieldId == null && KeyDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByKeyDocTypeFieldId = new DocTypeField();
				this._UpToDocTypeFieldByKeyDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByKeyDocTypeFieldId", this._UpToDocTypeFieldByKeyDocTypeFieldId);
					
					// Update
                    this._UpToDocTypeFieldByKeyDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByKeyDocTypeFieldId.Query.Id == this.KeyDocTypeFieldId);
					this._UpToDocTypeFieldByKeyDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByKeyDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByKeyDocTypeFieldId");
				
				// A notification is raised only when the reference actually changes.
				bool performDeepLoad = (this._UpToDocTypeFieldByKeyDocTypeFieldId != value);
				
                if (value == null)
				{
					this.KeyDocTypeFieldId = null;
					this._UpToDocTypeFieldByKeyDocTypeFieldId = null;
				}
                else
				{
					// KeyDocTypeFieldId follows the assigned field. GetCommonCaptureFields puts
					// this id first in its result.
					this.KeyDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByKeyDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByKeyDocTypeFieldId", this._UpToDocTypeFieldByKeyDocTypeFieldId);
				}
				
				if(performDeepLoad)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByKeyDocTypeFieldId");
				}
			}
		}

		/// <summary>
		/// Represents the "UpToDocTypeFieldByPrimarySortGlobalFieldId" association.
		/// Reference: PacketTemplate.PrimarySortGlobalFieldId => DocTypeField.Id
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByPrimarySortGlobalFieldId
		{
			get
			{
				// Same lazy reference pattern, for the primary sort global field.
				if(this._UpToDocTypeFieldByPrimarySortGlobalFieldId == null && PrimarySortGlobalFieldId != null)
				{
					this._UpToDocTypeFieldByPrimarySortGlobalFieldId = new DocTypeField();
				this._UpToDocTypeFieldByPrimarySortGlobalFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByPrimarySortGlobalFieldId", this._UpToDocTypeFieldByPrimarySortGlobalFieldId);
					
					// Update
                    this._UpToDocTypeFieldByPrimarySortGlobalFieldId.Query.Where(this._UpToDocTypeFieldByPrimarySortGlobalFieldId.Query.Id == this.PrimarySortGlobalFieldId);
					this._UpToDocTypeFieldByPrimarySortGlobalFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByPrimarySortGlobalFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByPrimarySortGlobalFieldId");
				
				// A notification is raised only when the reference actually changes.
				bool performDeepLoad = (this._UpToDocTypeFieldByPrimarySortGlobalFieldId != value);
				
                if (value == null)
				{
					this.PrimarySortGlobalFieldId = null;
					this._UpToDocTypeFieldByPrimarySortGlobalFieldId = null;
				}
                else
				{
					// The foreign key column follows the assigned entity. Assigning null clears
					// both the key and the cache.
					this.PrimarySortGlobalFieldId = value.Id;
					this._UpToDocTypeFieldByPrimarySortGlobalFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByPrimarySortGlobalFieldId", this._UpToDocTypeFieldByPrimarySortGlobalFieldId);
				}
				
				if(performDeepLoad)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByPrimarySortGlobalFieldId");
				}
			}
		}

		/// <summary>
		/// Represents the "UpToDocTypeFieldBySecondarySortGlobalFieldId" association.
		/// Reference: PacketTemplate.SecondarySortGlobalFieldId => DocTypeField.Id
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldBySecondarySortGlobalFieldId
		{
			get
			{
				// Same lazy reference pattern, for the secondary sort global field.
				if(this._UpToDocTypeFieldBySecondarySortGlobalFieldId == null && SecondarySortGlobalFieldId != null)
				{
					this._UpToDocTypeFieldBySecondarySortGlobalFieldId = new DocTypeField();
				this._UpToDocTypeFieldBySecondarySortGlobalFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldBySecondarySortGlobalFieldId", this._UpToDocTypeFieldBySecondarySortGlobalFieldId);
					
					// Update
                    this._UpToDocTypeFieldBySecondarySortGlobalFieldId.Query.Where(this._UpToDocTypeFieldBySecondarySortGlobalFieldId.Query.Id == this.SecondarySortGlobalFieldId);
					this._UpToDocTypeFieldBySecondarySortGlobalFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldBySecondarySortGlobalFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldBySecondarySortGlobalFieldId");
				
				// A notification is raised only when the reference actually changes.
				bool performDeepLoad = (this._UpToDocTypeFieldBySecondarySortGlobalFieldId != value);
				
                if (value == null)
				{
					this.SecondarySortGlobalFieldId = null;
					this._UpToDocTypeFieldBySecondarySortGlobalFieldId = null;
				}
                else
				{
					// The foreign key column follows the assigned entity. Assigning null clears
					// both the key and the cache.
					this.SecondarySortGlobalFieldId = value.Id;
					this._UpToDocTypeFieldBySecondarySortGlobalFieldId = value;
					this.SetPreSave("UpToDocTypeFieldBySecondarySortGlobalFieldId", this._UpToDocTypeFieldBySecondarySortGlobalFieldId);
				}
				
				if(performDeepLoad)
				{
					this.OnPropertyChanged("UpToDocTypeFieldBySecondarySortGlobalFieldId");
				}
			}
		}
		
		/// <summary>
		/// Describes the nine child collection properties, each with its collection type and a new
		/// instance of its element entity, for hierarchical access to the template's children.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepCollectionByPacketTemplateId", typeof(ApprovalProcessStepCollection), new ApprovalProcessStep()));
			props.Add(new esPropertyDescriptor(this, "PacketCompletionCollectionByPacketTemplateId", typeof(PacketCompletionCollection), new PacketCompletion()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateDocTypeCollectionByPacketTemplateId", typeof(PacketTemplateDocTypeCollection), new PacketTemplateDocType()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterPacketTemplateCollectionByPacketTemplateId", typeof(ReportFilterPacketTemplateCollection), new ReportFilterPacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "SystemFieldCollectionByPacketTemplateId", typeof(SystemFieldCollection), new SystemField()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByPacketTemplateId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRulePacketCompletionCollectionByPacketTemplateId", typeof(WorkflowRulePacketCompletionCollection), new WorkflowRulePacketCompletion()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByPacketTemplateId", typeof(WorkflowTriggerCollection), new WorkflowTrigger()));
			props.Add(new esPropertyDescriptor(this, "WorkQueueDocumentCollectionByPacketTemplateId", typeof(WorkQueueDocumentCollection), new WorkQueueDocument()));
			return props;
		}
		#endregion

		#region esDeepSave Methods

		/// <summary>
		/// Runs before this row is saved. Each cached referenced entity pushes its current Id into
		/// the matching foreign key, which picks up Ids generated when those entities were saved
		/// first. Deleted rows are left untouched.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocTypeByPrimaryDocTypeId != null)
			{
				this.PrimaryDocTypeId = this._UpToDocTypeByPrimaryDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByKeyDocTypeFieldId != null)
			{
				this.KeyDocTypeFieldId = this._UpToDocTypeFieldByKeyDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByPrimarySortGlobalFieldId != null)
			{
				this.PrimarySortGlobalFieldId = this._UpToDocTypeFieldByPrimarySortGlobalFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldBySecondarySortGlobalFieldId != null)
			{
				this.SecondarySortGlobalFieldId = this._UpToDocTypeFieldBySecondarySortGlobalFieldId.Id;
			}
		}
		
		/// <summary>
		/// Runs after this row is saved. Each child collection that was actually loaded gets this
		/// template's Id written into its newly added rows. Collections never read are skipped, and
		/// existing children are not touched.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._ApprovalProcessStepCollectionByPacketTemplateId != null)
			{
				foreach(ApprovalProcessStep obj in this._ApprovalProcessStepCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._PacketCompletionCollectionByPacketTemplateId != null)
			{
				foreach(PacketCompletion obj in this._PacketCompletionCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._PacketTemplateDocTypeCollectionByPacketTemplateId != null)
			{
				foreach(PacketTemplateDocType obj in this._PacketTemplateDocTypeCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterPacketTemplateCollectionByPacketTemplateId != null)
			{
				foreach(ReportFilterPacketTemplate obj in this._ReportFilterPacketTemplateCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._SystemFieldCollectionByPacketTemplateId != null)
			{
				foreach(SystemField obj in this._SystemFieldCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._WorkflowActionCollectionByPacketTemplateId != null)
			{
				foreach(WorkflowAction obj in this._WorkflowActionCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._WorkflowRulePacketCompletionCollectionByPacketTemplateId != null)
			{
				foreach(WorkflowRulePacketCompletion obj in this._WorkflowRulePacketCompletionCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerCollectionByPacketTemplateId != null)
			{
				foreach(WorkflowTrigger obj in this._WorkflowTriggerCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
			if(this._WorkQueueDocumentCollectionByPacketTemplateId != null)
			{
				foreach(WorkQueueDocument obj in this._WorkQueueDocumentCollectionByPacketTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.PacketTemplateId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// No keys are applied at this step for this entity.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		
		#endregion
		
				
		
		
		

		#region Query Logic
		/// <summary>
		/// Creates an empty entity. Members such as Id and the lazy properties read nothing until a
		/// load or assignment.
		/// </summary>
		public PacketTemplate() : base() { }
		
		/// <summary>
		/// Builds the entity over an existing DataRow.
		/// </summary>
		public PacketTemplate(DataRow row) : base(row) { }

		/// <summary>
		/// Supplies the metadata used for table and column names.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return Dravobex.ContentCentral.BusinessObjects.PacketTemplateMetadata.Meta(); }
		}
		
		
		
		/// <summary>
		/// Shares the query field with the Query property, so the base class and callers build on
		/// the same query object.
		/// </summary>
		protected override esPacketTemplateQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PacketTemplateQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Direct access to the query object used to query this object
		/// </summary>
		[Browsable(false)]
		public PacketTemplateQuery Query
		{
			// Created on first access. Conditions added to it stay in place until QueryReset or
			// Load(PacketTemplateQuery) replaces it.
			get
			{
				if (this.query == null)
				{
					this.query = new PacketTemplateQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the Query Object
		/// </summary>
		public void QueryReset()
		{
			// Dropping the query makes the next access start from a query with no conditions.
			this.query = null;
		}
		
		/// <summary>
		/// Loads the entity using the specified query.
		/// </summary>
		public bool Load(PacketTemplateQuery query)
		{
			// The caller's query replaces the current one and is initialised for this entity
			// before loading. Its result tells whether a row was loaded.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Backing field for both GetDynamicQuery and Query. Null means no query has been built
		/// yet.
		/// </summary>
		private PacketTemplateQuery query;

		#endregion
	}
}
