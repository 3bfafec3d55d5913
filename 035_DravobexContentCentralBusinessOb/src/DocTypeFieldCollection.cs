/*
 * Reads, validates and updates document-type field rows through EntitySpaces. Instance loaders add
 * conditions to the collection's one lazily built query and then call Load; the static helpers
 * build a fresh collection or query for each count, name lookup or batched load. Submitted values
 * and selections are matched to rows by local or global id, copied across both ids, and used to
 * work out the trigger values that dependent choice lists need. New literal choices are then
 * appended inside a transaction, after a row lock on the global id when there is one, otherwise
 * the local id. Several update paths narrow the collection with Filter and must set it back to an
 * empty string before saving or before the next lookup.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The explicit generic enumerator at the end of the class lets LINQ operators such as
	/// FirstOrDefault run directly on this collection and yield DocTypeField items.
	/// </summary>
	[Serializable]
	[XmlType("DocTypeFieldCollection")]
	public class DocTypeFieldCollection : esDocTypeFieldCollection,
		IEnumerable<DocTypeField>
	{
		/// <summary>
		/// Created on first use by Query or GetDynamicQuery and replaced by
		/// Load(DocTypeFieldQuery). Every instance loader appends its conditions to this one query,
		/// so conditions from earlier loads stay until QueryReset sets it back to null.
		/// </summary>
		private DocTypeFieldQuery query;

        /// <summary>
        /// Locks the configuration rows of the requested fields and returns a freshly loaded
        /// collection of capture fields for their document type. The caller must already be in a
        /// Required or RequiresNew transaction scope. Every requested id may be a local Id or a
        /// GlobalDocTypeFieldId, and must resolve to a row of this collection that belongs to its
        /// single document type. This collection is left unchanged, so callers should continue with
        /// the returned collection, which is read after the locks are taken.
        /// </summary>
        public DocTypeFieldCollection LockAndReloadForFieldSelectionUpdate(
            IEnumerable<Guid> fieldIds)
        {
            if (fieldIds == null)
                throw new ArgumentNullException("fieldIds");

            // Any ambient option other than Required or RequiresNew is rejected before any row is
            // read or locked, so the loads below always run inside a transaction that the caller
            // opened.
            esTransactionScopeOption transactionScopeOption =
                esTransactionScope.GetCurrentTransactionScopeOption();

            if (transactionScopeOption !=
                    esTransactionScopeOption.Required &&
                transactionScopeOption !=
                    esTransactionScopeOption.RequiresNew)
                throw new InvalidOperationException(
                    "Selection configuration locks require an existing " +
                    "write transaction.");

            // Copies the loaded rows into a list, so that every lookup below works from one fixed
            // snapshot.
            var previousSnapshot =
                Enumerable.Cast<DocTypeField>(this).ToList();
            // Rows with a null DocTypeId are left out of this set. The snapshot must therefore
            // hold local rows from exactly one document type. Rows from two types give a length of
            // 2, and a collection holding only global rows gives 0; both cases throw.
            var documentTypeIds = previousSnapshot
                .Where(field => field.DocTypeId.HasValue)
                .Select(field => field.DocTypeId.Value).Distinct()
                .ToArray();
            if (documentTypeIds.Length != 1)
                throw new InvalidOperationException(
                    "Selection updates require fields from one document " +
                    "type.");

            // The sorted key set gives every concurrent update the same
            // lock order.
            var selectedIds = new HashSet<Guid>();
            // Duplicate requested ids are dropped first. Each remaining id is matched against both
            // the local Id and the GlobalDocTypeFieldId of the snapshot rows.
            foreach (Guid fieldId in
                     fieldIds.Distinct())
            {
                DocTypeField selectedField =
                    previousSnapshot.FirstOrDefault(item =>
                    item.Id == fieldId ||
                    item.GlobalDocTypeFieldId == fieldId);
                // Rejects ids that match no row, a row without an Id, or a row from another
                // document type. A global row matched through its Id fails here because its
                // DocTypeId is null.
                if (selectedField == null ||
                        !selectedField.Id.HasValue ||
                        selectedField.DocTypeId != documentTypeIds[0])
                    throw new ArgumentException(
                        "A selection field does not belong to the selected " +
                        "document type.",
                        "fieldIds");

                // A local field linked to a global definition adds two ids. For example, asking
                // for local A whose global id is G yields {A, G}. Asking for G instead resolves to
                // the same row A and adds the same pair, because the HashSet ignores repeats.
                selectedIds.Add(selectedField.Id.Value);
                if (selectedField.GlobalDocTypeFieldId.HasValue)
                    selectedIds.Add(
                        selectedField.GlobalDocTypeFieldId.Value);
            }

            // The ordering uses Guid comparison, so two requests that touch the same fields ask
            // for their locks in the same sequence.
            foreach (Guid selectedId in selectedIds.OrderBy(
                value => value))
            {
                var configurationLock = new DocTypeField();
                // A failed lock load on any id ends the method with an exception before the
                // collection is reloaded.
                if (!configurationLock.LoadForChoiceUpdate(selectedId))
                    throw new InvalidOperationException(
                        "A selection field configuration changed. Reload " +
                        "the fields and try again.");
            }

            // A new collection is used because LoadCaptureFieldsInOrder adds its conditions to the
            // instance query. The returned rows are ordered by TemplateFieldOrder.
            var collection = new DocTypeFieldCollection();
            collection.LoadCaptureFieldsInOrder(documentTypeIds[0]);
            return collection;
        }

        /// <summary>
        /// Checks imported structured selections before they are accepted. The target field must be
        /// a single-line, non-line-item, multiple-selection entry-list field. The value must use
        /// the SelectionsV1 representation, carry no retained legacy selections and stay within the
        /// size budget. When membership checking is on and the field does not accept new entries,
        /// every entry must also be a configured choice. Each failure throws
        /// InvalidOperationException; a null dictionary returns without checking anything.
        /// </summary>
        public void ValidateImportedFieldSelectionSnapshots(
            IDictionary<Guid, FieldSelectionValue> values,
            IDictionary<Guid, string> effectiveFieldValues,
            bool validateChoiceMembership = true)
        {
            if (values == null)
                return;

            // Without caller-supplied effective values, each selection's Projection string is used
            // as its field's value. Null selections are dropped here and are rejected by the loop
            // below.
            var effective = effectiveFieldValues ?? values
                .Where(pair => pair.Value != null)
                .ToDictionary(pair => pair.Key, pair => pair.Value.Projection);
            // No submitted set is passed, so this call only copies each value between the local
            // and global keys of linked fields.
            var effectiveLegacy = NormalizeEntryListSourceFieldValues(
                effective, null);
            foreach (KeyValuePair<Guid, FieldSelectionValue> submitted in
                     values)
            {
                DocTypeField field = FindFieldByLocalOrGlobalId(submitted.Key);
                // The `== true` and `!= true` tests treat a null flag as false. A null IsLineItem
                // therefore passes, while a null AllowMultiSelect or UseEntryList rejects the
                // field.
                if (field == null ||
                        field.IsLineItem == true ||
                        field.MultiLineText == true ||
                        field.AllowMultiSelect != true ||
                        field.UseEntryList != true)
                    throw new InvalidOperationException(
                        "The imported collection does not belong to a " +
                        "multiple-selection list field.");
                FieldSelectionValue selectionValue = submitted.Value;
                if (selectionValue == null ||
                    selectionValue.Representation !=
                        FieldSelectionRepresentation.SelectionsV1)
                    throw new InvalidOperationException(
                        "The imported field collection is invalid.");
                if (selectionValue.HasRetainedLegacy)
                    throw new InvalidOperationException(
                        "This capture import cannot authorize retained " +
                        "historical selections. Restore them from an " +
                        "authorized Content Central source or explicitly " +
                        "replace them with confirmed selections.");
                // Both limits are inclusive: 10000 entries and a Projection of 100000 characters
                // are accepted, while 10001 entries or 100001 characters throw.
                if (selectionValue.EntryCount > 10000 ||
                    selectionValue.Projection.Length > 100000)
                    throw new InvalidOperationException(
                        "The imported field collection exceeds the " +
                        "supported request budget.");

                // Fields that accept new entries may hold values outside the list, so membership
                // is only checked when AllowNewEntry is not true.
                if (validateChoiceMembership &&
                        field.AllowNewEntry != true)
                {
                    string parentTrigger, trigger;
                    // Trigger values come from the normalized effective values, so a dependent
                    // list is resolved with the same parent values that the import carries.
                    GetEntryListTriggerValues(
                        field, effectiveLegacy, out parentTrigger,
                        out trigger);
                    string choices = field.GetLocalOrSharedFieldChoices(
                        parentTrigger, trigger,
                        sourceFieldValues: effectiveLegacy);
                    // Matching ignores case under the current culture. An entry "red" is accepted
                    // when the configured choices contain "Red".
                    var allowed = field.GetFieldChoicesAsList(choices);
                    foreach (FieldSelectionEntry entry in
                             selectionValue.Entries)
                        if (!allowed.Any(choice => string.Equals(
                                choice, entry.Value,
                                StringComparison.CurrentCultureIgnoreCase)))
                            throw new InvalidOperationException(
                                "An imported selection is not present in " +
                                "its configured choice list.");
                }
            }
        }

        /// <summary>
        /// Appends the literal entries of confirmed selections to the choice lists of
        /// multiple-selection entry-list fields that both allow and add new entries. Each field
        /// gets its own DatabaseTransactionScope and its own lock. Fields that are not eligible are
        /// skipped silently, but an eligible field without a SelectionsV1 value throws. New choices
        /// must pass the XSS check and may not contain line breaks. The field flags are read again
        /// from the locked row before anything is written.
        /// </summary>
        public void UpdateFieldChoicesForSubmittedSelections(
            IDictionary<Guid, FieldSelectionValue> values,
            IDictionary<Guid, string> effectiveFieldValues = null)
        {
            if (values == null || values.Count == 0)
                return;

            var effective = effectiveFieldValues ?? values
                .Where(pair => pair.Value != null)
                .ToDictionary(pair => pair.Key, pair => pair.Value.Projection);
            var effectiveLegacy = NormalizeEntryListSourceFieldValues(
                effective, null);
            // Sorts by the id that will be locked: the global id when the field is linked,
            // otherwise the local id, with Guid.Empty for unknown keys. Submitted keys then break
            // ties. This gives concurrent callers the same lock order, and fields sharing one
            // global definition contend for the same row.
            foreach (KeyValuePair<Guid, FieldSelectionValue> submitted in
                     values.OrderBy(item =>
                     {
                         DocTypeField candidate =
                             FindFieldByLocalOrGlobalId(item.Key);
                         return candidate == null
                             ? Guid.Empty
                             : (candidate.GlobalDocTypeFieldId ??
                                 candidate.Id ?? Guid.Empty);
                     }).ThenBy(item => item.Key))
            {
                DocTypeField field = FindFieldByLocalOrGlobalId(submitted.Key);
                // Unlike UpdateFieldChoicesForSubmittedValues, this path also requires
                // AllowMultiSelect, and a null field Id skips the entry instead of failing.
                if (field == null || field.Id == null ||
                        field.IsLineItem == true ||
                        field.UseEntryList != true ||
                        field.AllowMultiSelect != true ||
                        field.AllowNewEntry != true ||
                        field.AddNewEntry != true)
                    continue;

                if (submitted.Value == null ||
                    submitted.Value.Representation !=
                        FieldSelectionRepresentation.SelectionsV1)
                    throw new ArgumentException(
                        "Confirmed selections are required for a " +
                        "structured choice update.");
                // Only entries of kind Literal become new choices; entries of any other kind are
                // left out of the stored list.
                var newChoices = submitted.Value.Entries
                    .Where(entry => entry.Kind == FieldSelectionEntryKind.Literal)
                    .Select(entry => entry.Value)
                    .ToList();
                // Every literal is checked before the transaction opens. One unsafe value
                // therefore rejects the whole field before its lock is taken.
                foreach (string choice in newChoices)
                    if (!Security.StringIsXssSafe(choice))
                        throw new ArgumentException(
                            "A new choice contains unsupported active " +
                            "content.");
                // A selection with no literal entries needs no write, so no transaction or lock is
                // opened for it.
                if (newChoices.Count == 0)
                    continue;

                string parentTrigger, trigger;
                GetEntryListTriggerValues(
                    field, effectiveLegacy, out parentTrigger, out trigger);
                // Linked fields lock their global row, so edits that reach the same global
                // definition through different local fields are serialized on one key.
                Guid lockId = field.GlobalDocTypeFieldId ?? field.Id.Value;
                using (var scope = new DatabaseTransactionScope())
                {
                    var lockField = new DocTypeField();
                    // The lock row and the row being edited can differ. The locked row is only
                    // loaded to take the lock; the choices are edited on the local row, which is
                    // loaded fresh by primary key after the lock so the append starts from the
                    // stored list.
                    if (!lockField.LoadForChoiceUpdate(lockId))
                        throw new InvalidOperationException(
                            "The choice-list field no longer exists.");
                    var owner = new DocTypeField();
                    if (!owner.LoadByPrimaryKey(field.Id.Value))
                        throw new InvalidOperationException(
                            "The choice-list field no longer exists.");
                    // The flags are checked again on the freshly read row. If new entries were
                    // turned off in the meantime, nothing is appended, but the scope still
                    // completes.
                    if (owner.AllowNewEntry == true &&
                            owner.AddNewEntry == true)
                    {
                        // Passing true rejects line breaks in new choices. Choices already
                        // present, compared without regard to case, are skipped.
                        AppendLiteralFieldChoices(
                            owner, newChoices, parentTrigger, trigger,
                            effectiveLegacy, true);
                        owner.Save();
                    }
                    scope.Complete();
                }
            }
        }

       /// <summary>
       /// Returns a map from id to name for the ids that exist. Unknown ids are absent from the
       /// map, and a null or empty input returns an empty map without any query. Distinct ids are
       /// queried in groups of 1000, so 2500 ids run three queries holding 1000, 1000 and 500 ids.
       /// </summary>
       public static Dictionary<Guid, string> GetNamesByIds(
           IEnumerable<Guid> docTypeFieldIds)
       {
           var result = new Dictionary<Guid, string>();
           if (docTypeFieldIds == null)
               return result;

           var distinctIds = docTypeFieldIds
               .Distinct()
               .ToList();

           if (distinctIds.Count == 0)
               return result;

           const int chunkSize = 1000;

           for (var i = 0; i < distinctIds.Count; i += chunkSize)
           {
               var chunk = distinctIds
                   .Skip(i)
                   .Take(chunkSize)
                   .ToList();

               // A new collection is needed for each group because conditions added to an instance
               // query build up across loads.
               var collection = new DocTypeFieldCollection();

               // Only Id and Name are selected, so the loaded entities carry no other column
               // values.
               collection.Query.Select(
                   collection.Query.Id,
                   collection.Query.Name
               );

               // The ids are passed to In as strings.
               collection.Query.Where(
                   collection.Query.Id.In(chunk.Select(x => x.ToString()).ToArray())
               );

               collection.Query.Load();

               foreach (var doctypeField in collection)
               {
                   // Rows without an Id cannot be keyed and are skipped.
                   if (!doctypeField.Id.HasValue)
                       continue;

                   result[doctypeField.Id.Value] = doctypeField.Name;
               }
           }

           return result;
       }


        /// <summary>
        /// Adds an IsLineItem condition for LineItem or NonLineItem; Both adds nothing.
        /// DefaultConjunction is set to And only while the condition is added, so it combines with
        /// And with any earlier conditions. The finally block puts back the caller's conjunction
        /// even when an unknown enum value throws NotImplementedException.
        /// </summary>
        private static void AddFieldTypesToWhereClause(
            DocTypeFieldQuery query, DocTypeFieldLineItemType
            lineItemFieldTypes)
        {
            if (lineItemFieldTypes == 
                DocTypeFieldLineItemType.Both)
                return;

            // The current conjunction is saved so this helper leaves the query as it found it,
            // apart from the added condition.
            esConjunction defaultConjunction = query.es.DefaultConjunction;

            try
            {
                query.es.DefaultConjunction = esConjunction.And;

                switch (lineItemFieldTypes)
                {
                    case DocTypeFieldLineItemType.NonLineItem:
                        query.Where(query.IsLineItem.Equal(false));
                        break;

                    case DocTypeFieldLineItemType.LineItem:
                        query.Where(query.IsLineItem.Equal(true));
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            finally
            {
                query.es.DefaultConjunction = defaultConjunction;
            }
        }

        /// <summary>
        /// Loads fields of every document type plus global fields, filtered by field type and
        /// line-item kind and sorted by name. It returns what Query.Load returns.
        /// </summary>
        public bool LoadByFieldType(
            DocTypeFieldType fieldType, DocTypeFieldLineItemType
            lineItemFieldTypes)
        {
            // Add fieldType to WHERE clause
            AddFieldTypeToWhereClause(Query, fieldType);

            // Add lineItemFieldTypes to WHERE clause
            AddFieldTypesToWhereClause(Query, lineItemFieldTypes);

            // Add sorting
            Query.OrderBy(Query.Name.Ascending);

            // Execute query
            return Query.Load();
        }

        /// <summary>
        /// Same filters and order as LoadByFieldType, limited to one document type.
        /// </summary>
        public bool LoadByDocTypeIdAndFieldType
            (Guid docTypeId, DocTypeFieldType fieldType,
             DocTypeFieldLineItemType lineItemFieldTypes)
        {
            Query.Where(Query.DocTypeId.Equal(docTypeId));

            // Add fieldType to WHERE clause
            AddFieldTypeToWhereClause(Query, fieldType);

            // Add lineItemFieldTypes to WHERE clause
            AddFieldTypesToWhereClause(Query, lineItemFieldTypes);

            // Add sorting
            Query.OrderBy(Query.Name.Ascending);

            // Execute query
            return Query.Load();
        }

        /// <summary>
        /// Narrows the loaded rows with a DataView filter to those whose Name and IsLineItem match
        /// the given field. The names and values pass through the escape helpers before being
        /// placed in the filter text. field.IsLineItem must not be null, or Nullable.Value throws.
        /// The filter stays in effect until Filter is set to an empty string.
        /// </summary>
        public void FilterToLikeNamed(DocTypeField field)
        {
            Filter = string.Format(
                @"{0} = '{1}' AND {2} = {3}",
                SQLHelper.DataViewExpression.EscapeColumnName("Name"),
                SQLHelper.DataViewExpression.EscapeStringValue(field.Name),
                SQLHelper.DataViewExpression.EscapeColumnName("IsLineItem"),
                SQLHelper.DataViewExpression.EscapeBoolValue(
                    field.IsLineItem.Value));
        }

        /// <summary>
        /// Passes no timeout, so the overload below uses the entity query path instead of
        /// BoundedSqlQuery.
        /// </summary>
        public bool LoadByDocTypeIdsAndFieldType
            (IEnumerable<Guid> docTypeIds, DocTypeFieldType fieldType,
                    DocTypeFieldLineItemType lineItemFieldTypes)
        {
            return LoadByDocTypeIdsAndFieldType(
                docTypeIds, fieldType, lineItemFieldTypes, null,
                cancellationToken: CancellationToken.None);
        }

        /// <summary>
        /// Loads the fields of several document types into this collection, 1000 type ids per
        /// statement, and merges each group's rows with Combine. With a timeout, each group runs as
        /// parameterized SQL through BoundedSqlQuery; without one, it runs through the entity query
        /// with the same filters. Rows are ordered by DocTypeId and Name within each group, not
        /// across groups. It returns true when any group returned rows. Cancellation is checked
        /// once at the start and is also handed to each bounded query.
        /// </summary>
        public bool LoadByDocTypeIdsAndFieldType(
            IEnumerable<Guid> docTypeIds,
            DocTypeFieldType fieldType,
            DocTypeFieldLineItemType lineItemFieldTypes,
            int? timeoutSeconds,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A null sequence counts as empty, and Guid.Empty ids are dropped before the distinct
            // list is made.
            List<Guid> ids = (docTypeIds ?? Enumerable.Empty<Guid>())
                .Where(id => id != Guid.Empty)
                .Distinct()
                .ToList();
            // An id list that ends up empty returns true with nothing loaded, while non-empty ids
            // that match no rows return false.
            if (ids.Count == 0)
                return true;

            bool loaded = false;
            for (int offset = 0; offset < ids.Count; offset += 1000)
            {
                // For example, 2500 ids give groups at offsets 0, 1000 and 2000 holding 1000, 1000
                // and 500 ids.
                Guid[] chunk = ids.Skip(offset).Take(1000).ToArray();
                var collection = new DocTypeFieldCollection();

                if (timeoutSeconds.HasValue)
                {
                    // The table name comes from the entity's es.Source. Every id, special name and
                    // flag goes into esParameters rather than into the SQL text.
                    var statement = new System.Text.StringBuilder(
                        "SELECT * FROM [" + collection.es.Source +
                        "] WHERE [DocTypeId] IN (");
                    var parameters = new EntitySpaces.Interfaces.esParameters();
                    for (int index = 0; index < chunk.Length; index++)
                    {
                        if (index > 0)
                            statement.Append(",");
                        // Each id gets its own numbered parameter. A group of three ids produces
                        // "IN (@type0,@type1,@type2)".
                        statement.Append("@type" + index.ToString());
                        parameters.Add(
                            "type" + index.ToString(), chunk[index]);
                    }
                    statement.Append(")");
                    // Mirrors AddFieldTypeToWhereClause: each special results name adds one "<>"
                    // test with its own parameter. Two names, for example, would add @special0 and
                    // @special1.
                    if (fieldType == DocTypeFieldType.Search)
                    {
                        int exclusion = 0;
                        foreach (string specialName in
                                DocTypeField.SpecialResultsFields)
                        {
                            statement.Append(
                                " AND [Name] <> @special" +
                                exclusion.ToString());
                            parameters.Add(
                                "special" + exclusion.ToString(),
                                specialName);
                            exclusion++;
                        }
                    }
                    else if (fieldType != DocTypeFieldType.All)
                    {
                        throw new ArgumentException(
                            "DocTypeFieldType is unknown.", "fieldType");
                    }
                    if (lineItemFieldTypes !=
                            DocTypeFieldLineItemType.Both)
                    {
                        // Mirrors AddFieldTypesToWhereClause, including NotImplementedException
                        // for values other than the three known kinds.
                        if (lineItemFieldTypes !=
                                DocTypeFieldLineItemType.LineItem &&
                            lineItemFieldTypes !=
                                DocTypeFieldLineItemType.NonLineItem)
                            throw new NotImplementedException();
                        statement.Append(" AND [IsLineItem] = @lineItem");
                        // The bit parameter is true for LineItem and false for NonLineItem.
                        parameters.Add(
                            "lineItem",
                            lineItemFieldTypes ==
                                DocTypeFieldLineItemType.LineItem);
                    }
                    statement.Append(" ORDER BY [DocTypeId], [Name]");
                    var rows = BoundedSqlQuery.Load(
                        statement.ToString(), parameters,
                        timeoutSeconds.Value,
                        cancellationToken);
                    // OnQueryLoaded fills the temporary collection from the returned table, so
                    // Combine can merge it like an entity-query result.
                    collection.OnQueryLoaded(rows);
                    if (rows.Rows.Count > 0)
                    {
                        Combine(collection);
                        loaded = true;
                    }
                    // Skips the entity-query path below, which serves only the case without a
                    // timeout.
                    continue;
                }

                // Add docTypeId to WHERE clause
                collection.Query.Where(
                    collection.Query.DocTypeId.In(
                        chunk.Select(id => id.ToString()).ToArray()));

                // Add fieldType to WHERE clause
                AddFieldTypeToWhereClause(collection.Query, fieldType);

                // Add lineItemFieldTypes to WHERE clause
                AddFieldTypesToWhereClause(collection.Query, lineItemFieldTypes);

                // Add sorting
                collection.Query.OrderBy(collection.Query.DocTypeId.Ascending,
                    collection.Query.Name.Ascending);

                // Execute query and append
                if (collection.Query.Load())
                {
                    // Combine adds this group's rows to the current collection; the temporary
                    // collection is not used again.
                    Combine(collection);
                    loaded = true;
                }
            }

            return loaded;
        }

        /// <summary>
        /// Search excludes every name in DocTypeField.SpecialResultsFields with one NotEqual
        /// condition each; All adds nothing; any other value throws ArgumentException. Unlike the
        /// line-item helper, it leaves DefaultConjunction as it is.
        /// </summary>
        private static void AddFieldTypeToWhereClause(
            DocTypeFieldQuery query, DocTypeFieldType fieldType)
        {
            switch (fieldType)
            {
                case DocTypeFieldType.Search:
                    foreach (string specialResultsField in
                        DocTypeField.SpecialResultsFields)
                        query.Where(
                            query.Name.NotEqual(specialResultsField));

                    break;

                case DocTypeFieldType.All:
                    break;

                default:
                    throw new ArgumentException(
                        "DocTypeFieldType is unknown.", "fieldType");
            }
        }

        /// <summary>
        /// Loads the multi-line text fields of one document type, leaving out special results
        /// fields, sorted by name.
        /// </summary>
        public bool LoadMemoByDocTypeId(Guid docTypeId)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
            dtfq.Where(dtfq.MultiLineText.Equal(true));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Rows whose MultiLineText is NULL match neither this method nor LoadMemoByDocTypeId,
        /// because SQL equality with false does not match NULL.
        /// </summary>
        public bool LoadNonMemoByDocTypeId(Guid docTypeId)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
            dtfq.Where(dtfq.MultiLineText.Equal(false));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Loads the entry-list fields of one document type, leaving out special results fields,
        /// sorted by name.
        /// </summary>
        public bool LoadChoiceListFieldsByDocTypeId(Guid docTypeId)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
            dtfq.Where(dtfq.UseEntryList.Equal(true));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Same as the overload above, narrowed further by line-item kind.
        /// </summary>
        public bool LoadChoiceListFieldsByDocTypeId(
                Guid docTypeId, DocTypeFieldLineItemType
                lineItemFieldTypes)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
            dtfq.Where(dtfq.UseEntryList.Equal(true));

            foreach (string specialResultsField in
                    DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            AddFieldTypesToWhereClause(dtfq, lineItemFieldTypes);

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Inner-joins each field's IntegrationDataSource to the Id of the joined integration list
        /// table and keeps the fields whose list row belongs to the given integration application.
        /// Fields without a matching list row are left out.
        /// </summary>
        public bool LoadQuickBooksOnlineFieldsByIntegrationApplication(
                Guid integrationApplicationId)
        {
            DocTypeFieldQuery dtfq = Query;
            DocTypeFieldListQuickBooksOnlineQuery dtflq =
                new DocTypeFieldListQuickBooksOnlineQuery("qboq");

            dtfq.InnerJoin(dtflq).On(
                dtfq.IntegrationDataSource == dtflq.Id);

            dtfq.Where(dtflq.IntegrationApplicationId.Equal(
                integrationApplicationId));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Global fields are rows with a null DocTypeId. This loads the single-line ones, leaving
        /// out special results names.
        /// </summary>
        public bool LoadGlobalNonMemo()
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.MultiLineText.Equal(false));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Multi-line counterpart of LoadGlobalNonMemo.
        /// </summary>
        public bool LoadGlobalMemo()
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.MultiLineText.Equal(true));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// DataType is stored as text, so it is compared with the enum member's name from ToString.
        /// </summary>
        public bool LoadGlobalText()
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.DataType.Equal(
                DocTypeFieldDataType.Text.ToString()));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Numeric counterpart of LoadGlobalText.
        /// </summary>
        public bool LoadGlobalNumeric()
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.DataType.Equal(
                DocTypeFieldDataType.Numeric.ToString()));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Only Name is selected, so the loaded entities carry no Id or other columns.
        /// </summary>
        public bool LoadNameOnlyNonSpecialByDocTypeId(Guid docTypeId)
        {
            Query.Select(Query.Name);

            Query.Where(Query.DocTypeId.Equal(docTypeId));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                Query.Where(Query.Name.NotEqual(specialResultsField));

            Query.OrderBy(Query.Name.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// With Distinct, a name used by several document types or global fields is returned once.
        /// </summary>
        public bool LoadAllDistinctNameOnlyNonSpecial()
        {
            Query.Select(Query.Name);
            Query.es.Distinct = true;

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                Query.Where(Query.Name.NotEqual(specialResultsField));

            Query.OrderBy(Query.Name.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Capture fields are those with TemplateField true, returned in TemplateFieldOrder.
        /// LockAndReloadForFieldSelectionUpdate uses this loader for its reloaded result.
        /// </summary>
        public bool LoadCaptureFieldsInOrder(Guid docTypeId)
        {
            Query.Where(Query.DocTypeId.Equal(docTypeId),
                Query.TemplateField.Equal(true));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                Query.Where(Query.Name.NotEqual(specialResultsField));

            Query.OrderBy(Query.TemplateFieldOrder.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Loads the fields with TemplateField false for one document type. No sort order is set,
        /// so rows come back in whatever order the database returns them.
        /// </summary>
        public bool LoadNonCaptureFields(Guid docTypeId)
        {
            Query.Where(Query.DocTypeId.Equal(docTypeId),
                Query.TemplateField.Equal(false));

            foreach (string specialResultsField in
                DocTypeField.SpecialResultsFields)
                Query.Where(Query.Name.NotEqual(specialResultsField));

            return Query.Load();
        }

        /// <summary>
        /// Loads global fields, optionally limited by line-item kind, sorted by name. Special
        /// results fields are not excluded here.
        /// </summary>
        public bool LoadGlobalFields(
                DocTypeFieldLineItemType lineItemFieldTypes = 
                DocTypeFieldLineItemType.Both)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());

            // Add lineItemFieldTypes to WHERE clause
            AddFieldTypesToWhereClause(dtfq, lineItemFieldTypes);

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Loads global entry-list fields sorted by name, with special results fields included.
        /// </summary>
        public bool LoadGlobalChoiceListFields()
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.UseEntryList.Equal(true));

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        public bool LoadGlobalChoiceListFields(
            DocTypeFieldLineItemType lineItemFieldTypes)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.IsNull());
            dtfq.Where(dtfq.UseEntryList.Equal(true));

            // Add lineItemFieldTypes to WHERE clause
            AddFieldTypesToWhereClause(dtfq, lineItemFieldTypes);

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Loads the local rows of one document type that are linked to a global definition.
        /// </summary>
        public bool LoadGlobalDocTypeFieldsByDocType(Guid docTypeId)
        {
            DocTypeFieldQuery dtfq = Query;

            dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
            dtfq.Where(dtfq.GlobalDocTypeFieldId.IsNotNull());

            dtfq.OrderBy(dtfq.Name.Ascending);

            return dtfq.Load();
        }

        /// <summary>
        /// Loads every local copy of one global field, across all document types.
        /// </summary>
        public bool LoadDocTypeFieldsByGlobalField(Guid globalDocTypeFieldId)
        {
            Query.Where(Query.GlobalDocTypeFieldId.Equal(globalDocTypeFieldId));

            return Query.Load();
        }

        /// <summary>
        /// Loads the fields whose duplicate-value check depends on the given field.
        /// </summary>
        public bool LoadDocTypeFieldsByDuplicateValueDependency(
            Guid docTypeFieldId)
        {
            Query.Where(
                Query.DuplicateValueDependsOnDocTypeFieldId
                    .Equal(docTypeFieldId));

            return Query.Load();
        }

        /// <summary>
        /// Finds local fields whose required-entry dependency is a local field linked to the given
        /// global field. For example, if local L requires D and D's GlobalDocTypeFieldId is G,
        /// loading with G returns L. The instance query is given a join alias so the two extra
        /// DocTypeField queries can be told apart from it.
        /// </summary>
        public bool LoadLocalDocTypeFieldsByRequiredEntryDependencyGlobalField(
            Guid globalDocTypeFieldId)
        {
            DocTypeFieldQuery localFieldQuery = Query;
            localFieldQuery.es.JoinAlias = "dtfRequiresDependency";

            DocTypeFieldQuery dependencyLocalFieldQuery =
                new DocTypeFieldQuery("dtfDependency");
            DocTypeFieldQuery globalFieldQuery =
                new DocTypeFieldQuery("dtfGlobal");

            localFieldQuery
                .InnerJoin(dependencyLocalFieldQuery)
                .On(localFieldQuery.RequiredEntryDependsOnDocTypeFieldId
                        .Equal(dependencyLocalFieldQuery.Id));

            localFieldQuery
                .InnerJoin(globalFieldQuery)
                .On(dependencyLocalFieldQuery.GlobalDocTypeFieldId
                        .Equal(globalFieldQuery.Id));

            // The filter is on the joined global row's Id, so that global row must also exist for
            // a match.
            localFieldQuery.Where(globalFieldQuery.Id.Equal(
                globalDocTypeFieldId));

            return localFieldQuery.Load();
        }

        /// <summary>
        /// Inner-joins IntegrationDataSource to the Id of the joined integration list table and
        /// keeps rows whose list entry matches both the integration application id and the service
        /// name.
        /// </summary>
        public bool LoadByWorkdayIntegrationApplicationIdAndService(
            Guid integrationDataSourceId, string service)
        {
            // Create query
            DocTypeFieldQuery query = Query;
            DocTypeFieldListWorkdayQuery workdayList =
                new DocTypeFieldListWorkdayQuery("[dtflwd]");

            query.InnerJoin(workdayList).On(
                    query.IntegrationDataSource == workdayList.Id);

            query.Where(
                    workdayList.IntegrationApplicationId ==
                        integrationDataSourceId,
                    workdayList.Service == service);

            return query.Load();
        }

		/// <summary>
		/// For each data source id, loads every field pointing at it, clears both its
		/// IntegrationDataSource and IntegrationDataSourceType, and saves. Each id runs its own
		/// query and save. A null list throws NullReferenceException at the foreach.
		/// </summary>
		public static void ClearAllIntegrationDataSourceAssociationsById(
								List<Guid> integrationDataSourceIds)
		{
			foreach (Guid integrationDataSourceId in integrationDataSourceIds)
			{
                var collection =
                    new DocTypeFieldCollection();
                DocTypeFieldQuery query = collection.Query;

                query.Where(
                    query.IntegrationDataSource.Equal(
						integrationDataSourceId));

				if (query.Load())
				{
					foreach (DocTypeField dtf in collection)
					{
						dtf.IntegrationDataSource = null;
						dtf.IntegrationDataSourceType = null;
					}
					
					collection.Save();
				}
			}
		}

		/// <summary>
		/// Adds each name in DocTypeField.SpecialResultsFields as a free-entry text field of the
		/// document type when that name is missing, and saves all additions at once. All settings
		/// come from the new entity's own property values. Every nullable property read with .Value
		/// must therefore already hold a default on a new row, or Nullable.Value throws.
		/// </summary>
		public static void AddSpecialSearchResultsFields(Guid docTypeId)
		{
			DocTypeFieldCollection dtfc = new DocTypeFieldCollection();

			for (int i = 0; 
					i < DocTypeField.SpecialResultsFields.Length; 
					i++)
			{
				// Find field
				DocTypeField dtf = new DocTypeField();

				string fieldName = 
						DocTypeField.SpecialResultsFields[i];

				// A name that already exists for the document type is skipped. The probe entity is
				// then replaced by the collection's new row.
				if (dtf.LoadByDocTypeAndName(docTypeId, fieldName))
					continue;
				
				// Add new field
				dtf = dtfc.AddNew();
				dtf.SetTextAtomic(
					docTypeId, null, null, null, fieldName,
					dtf.DisplayName, 
					DocTypeField.TextEnum2Format(
						CatalogTextFieldFormat.FreeEntry), 
						dtf.UseCustomMask.Value, 
						dtf.LeftPad.Value, dtf.LeftPadChar, 
						dtf.RightPad.Value, dtf.RightPadChar, 
						dtf.Length.Value, dtf.MultiLineText.Value, 
						dtf.MultiLineTextHeight.Value, 
						dtf.MultiLineTextWrap.Value, 
						dtf.CheckForDuplicateValue.Value, 
						dtf.DuplicateValueDependsOnDocTypeFieldId, 
						dtf.RequireUniqueValue.Value, 
						dtf.UseFreeTextSearchInput.Value, 
						dtf.UseEntryList.Value, 
						dtf.AllowMultiSelect.Value, 
						dtf.FieldChoicesDependOnDocTypeFieldId, 
						dtf.AllowNewEntry.Value, dtf.AddNewEntry.Value, 
						dtf.RequiredEntry.Value, dtf.HideFieldInUI.Value, 
						dtf.PrintEntry.Value, dtf.TemplateField.Value, 
						dtf.TemplateFieldOrder.Value, 
						dtf.DefaultEntryValue, 
						dtf.KeepFieldChoicesSorted.Value, 
						dtf.GetFieldChoicesAsList(
							dtf.LocalOrSharedFieldChoices),
						null,
						false,
						null,
						dtf.IsLineItem.Value, 
						false, false, false);
			}

			// Save runs only when at least one special field was added.
			if (dtfc.Count > 0)
				dtfc.Save();
		}

		/// <summary>
		/// Fills the caller's dictionary in place with the default values of the document type's
		/// non-line-item, non-special fields, keyed by local Id. Fields with an empty
		/// DefaultEntryValue are skipped even when overwrite is true. An existing key keeps its
		/// value unless overwrite is set.
		/// </summary>
		public static void AddDefaultNonLineItemFieldValuesIfNotExists(
				Guid docTypeId,
				Dictionary<Guid, string> fieldsAndValues, 
				bool overwrite)
		{
			DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
			dtfc.LoadByDocTypeIdAndFieldType(
				docTypeId, DocTypeFieldType.Search, 
				DocTypeFieldLineItemType.NonLineItem);

			foreach (DocTypeField dtf in dtfc)
			{
				if (dtf.DefaultEntryValue.Length == 0)
					continue;

				// Add default value if not present
				if (!fieldsAndValues.ContainsKey(dtf.Id.Value))
				{
					fieldsAndValues.Add(dtf.Id.Value, 
						dtf.DefaultEntryValue);
				}
				else if (overwrite)
				{
					fieldsAndValues[dtf.Id.Value] = 
						dtf.DefaultEntryValue;
				}
			}
		}

		/// <summary>
		/// Selects the single highest TemplateFieldOrder of the document type's rows, special
		/// fields included. Orders 1, 3 and 7 return 7. A type with no rows returns 0.
		/// </summary>
		public static int GetLargestTemplateFieldOrder(
			Guid docTypeId)
		{
			var collection = new DocTypeFieldCollection();

			collection.Query.Select(
				collection.Query.TemplateFieldOrder);

			collection.Query.Where(
				collection.Query.DocTypeId == docTypeId);

			collection.Query.OrderBy(
				collection.Query.TemplateFieldOrder.Descending);

			collection.Query.es.Top = 1;

			if (collection.Query.Load())
				return collection[0].TemplateFieldOrder.Value;

			return 0;
		}
		
		/// <summary>
		/// With CountAll, the query is executed as a count, and ExecuteScalar's result is cast to
		/// int. Special results fields are not counted.
		/// </summary>
		public static int GetCountByDocType(Guid docTypeId)
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(
				dtfq.DocTypeId.Equal(docTypeId));
	
			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

	/// <summary>
	/// Counts the external lookup items attached to the field whose lookup is enabled and not
	/// workflow-only, joining field to item to lookup.
	/// </summary>
	public static int GetEnabledNonWorkflowFieldLookupItemCountByDocTypeFieldId(Guid docTypeFieldId)
	{
		DocTypeFieldQuery dtfq = new DocTypeFieldQuery("dtfq");
		DocTypeFieldExternalLookupItemQuery dtfeliq =
			new DocTypeFieldExternalLookupItemQuery("dtfeliq");
		DocTypeFieldExternalLookupQuery dtfelq =
			new DocTypeFieldExternalLookupQuery("dtfelq");

		dtfq.InnerJoin(dtfeliq).On(dtfq.Id == dtfeliq.DocTypeFieldId);
		dtfq.InnerJoin(dtfelq).On(dtfeliq.DocTypeFieldExternalLookupId == dtfelq.Id);
		dtfq.Where(dtfq.Id.Equal(docTypeFieldId));
		dtfq.Where(dtfelq.Enabled.Equal(true));
		dtfq.Where(dtfelq.WorkflowOnly.Equal(false));
		dtfq.es.CountAll = true;

		return (int)dtfq.ExecuteScalar();
	}

	/// <summary>
	/// Same count for lookup select items, joined on the item's destination field instead of its
	/// source field.
	/// </summary>
	public static int GetEnabledNonWorkflowFieldSelectItemCountByDocTypeFieldId(Guid docTypeFieldId)
	{
		DocTypeFieldQuery dtfq = new DocTypeFieldQuery("dtfq");
		DocTypeFieldExternalLookupSelectItemQuery dtfelsiq =
			new DocTypeFieldExternalLookupSelectItemQuery("dtfelsiq");
		DocTypeFieldExternalLookupQuery dtfelq =
			new DocTypeFieldExternalLookupQuery("dtfelq");

		dtfq.InnerJoin(dtfelsiq).On(dtfq.Id == dtfelsiq.DestinationDocTypeFieldId);
		dtfq.InnerJoin(dtfelq).On(dtfelsiq.DocTypeFieldExternalLookupId == dtfelq.Id);
		dtfq.Where(dtfq.Id.Equal(docTypeFieldId));
		dtfq.Where(dtfelq.Enabled.Equal(true));
		dtfq.Where(dtfelq.WorkflowOnly.Equal(false));
		dtfq.es.CountAll = true;

		return (int)dtfq.ExecuteScalar();
	}
		
		/// <summary>
		/// Counts the document type's multi-line fields, leaving out special results names.
		/// </summary>
		public static int GetMemoCountByDocType(Guid docTypeId)
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(
				dtfq.DocTypeId.Equal(docTypeId));

			dtfq.Where(
				dtfq.MultiLineText.Equal(true));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts the document type's single-line fields; rows with a NULL MultiLineText are not
		/// counted.
		/// </summary>
		public static int GetNonMemoCountByDocType(Guid docTypeId)
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(
				dtfq.DocTypeId.Equal(docTypeId));

			dtfq.Where(
				dtfq.MultiLineText.Equal(false));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts single-line global fields, leaving out special results names.
		/// </summary>
		public static int GetGlobalNonMemoCount()
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(dtfq.DocTypeId.IsNull());
			dtfq.Where(dtfq.MultiLineText.Equal(false));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts multi-line global fields, leaving out special results names.
		/// </summary>
		public static int GetGlobalMemoCount()
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(dtfq.DocTypeId.IsNull());
			dtfq.Where(dtfq.MultiLineText.Equal(true));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts global fields whose DataType text equals the Text enum name.
		/// </summary>
		public static int GetGlobalTextCount()
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(dtfq.DocTypeId.IsNull());
			dtfq.Where(dtfq.DataType.Equal(
				DocTypeFieldDataType.Text.ToString()));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts global fields whose DataType text equals the Numeric enum name.
		/// </summary>
		public static int GetGlobalNumericCount()
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(dtfq.DocTypeId.IsNull());
			dtfq.Where(dtfq.DataType.Equal(
				DocTypeFieldDataType.Numeric.ToString()));

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts the local rows of a document type that are linked to a global field.
		/// </summary>
		public static int GetGlobalCountByDocType(Guid docTypeId)
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(dtfq.DocTypeId.Equal(docTypeId));
			dtfq.Where(dtfq.GlobalDocTypeFieldId.IsNotNull());

			foreach (string specialResultsField in
				DocTypeField.SpecialResultsFields)
				dtfq.Where(dtfq.Name.NotEqual(specialResultsField));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Counts the fields whose duplicate-value check depends on the given field; special names
		/// are not excluded.
		/// </summary>
		public static int GetCountByDuplicateValueDependency(
				Guid docTypeFieldId)
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;

			dtfq.Where(
				dtfq.DuplicateValueDependsOnDocTypeFieldId.Equal(
					docTypeFieldId));

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

		/// <summary>
		/// Returns the id and name of every report template that uses the field as a column, a
		/// segment or a filter. The three usage tables are left-joined, and the template is
		/// inner-joined when any of them points at it, so a field used in two ways still gives one
		/// template.
		/// </summary>
		public static Dictionary<Guid, string> 
						GetReportTemplatesByDocTypeField(
							Guid docTypeFieldId)
		{
			// Create queries
			DocTypeFieldQuery dtfq = new DocTypeFieldQuery("dtfq");
			ReportColumnQuery rcq = new ReportColumnQuery("rcq");
			ReportSegmentQuery rsq = new ReportSegmentQuery("rsq");
			ReportFilterDocTypeFieldQuery rfdtfq =
				new ReportFilterDocTypeFieldQuery("rfdtfq");
			ReportTemplateQuery rtq = new ReportTemplateQuery("rtq");

			// Query FROM and  JOINs
			dtfq.es.Distinct = true;
			// The aliased template columns are not DocTypeField properties, so they are read back
			// with GetColumn("id") and GetColumn("name").
			dtfq.Select(rtq.Id.As("id"));
			dtfq.Select(rtq.Name.As("name"));
			dtfq.LeftJoin(rcq).On(
				dtfq.Id == rcq.DocTypeFieldId);
			dtfq.LeftJoin(rsq).On(
				dtfq.Id == rsq.DocTypeFieldId);
			dtfq.LeftJoin(rfdtfq).On(
				dtfq.Id == rfdtfq.DocTypeFieldId);
			dtfq.InnerJoin(rtq).On(
				rcq.ReportTemplateId == rtq.Id |
					rsq.ReportTemplateId == rtq.Id |
					rfdtfq.ReportTemplateId == rtq.Id);

			// Filter
			dtfq.Where(dtfq.Id.Equal(docTypeFieldId));

			// Load
			DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
			dtfc.Load(dtfq);

			// Convert to dictionary
			var toReturn = new Dictionary<Guid, string>();

			// The ContainsKey guard keeps the first name for an id if the distinct result repeats
			// one.
			foreach (DocTypeField dtf in dtfc)
				if (!toReturn.ContainsKey((Guid)dtf.GetColumn("id")))
					toReturn.Add((Guid)dtf.GetColumn("id"),
						(string)dtf.GetColumn("name"));

			return toReturn;
		}

		/// <summary>
		/// Counts every global field, special names included.
		/// </summary>
		public static int GetGlobalFieldCount()
		{
			DocTypeField dtf = new DocTypeField();
			DocTypeFieldQuery dtfq = dtf.Query;
			
			dtfq.Where(
				dtfq.DocTypeId.IsNull());

			dtfq.es.CountAll = true;

			return (int) dtfq.ExecuteScalar();
		}

	/// <summary>
	/// Runs the single-field UpdateFieldChoices for every loaded row, using the text of its web
	/// control and deferring the save. Then it clears the filter and saves the whole collection
	/// once. No trigger values are passed, so choices are read and written without a dependency
	/// context.
	/// </summary>
	public void UpdateFieldChoices()
	{
		foreach (DocTypeField dtf in this)
			this.UpdateFieldChoices(
				dtf.WebControl.Text, dtf.Id.Value, false);
				
		Filter = "";   
	
		if (Count > 0)
			Save();
	}
	
	/// <summary>
	/// Like UpdateFieldChoices(), but reads each value from Control.Value, asks the handler for
	/// each row's trigger values, and skips line items. IsLineItem must not be null, or
	/// Nullable.Value throws.
	/// </summary>
	public void UpdateFieldChoices_New(
		GetParentTriggerValueAndTriggerValue
			getParentTriggerValueAndTriggerValueHandler)
	{
		foreach (DocTypeField dtf in this)
			if (!dtf.IsLineItem.Value)
			{
				string parentTriggerValue;
				string triggerValue; 
				getParentTriggerValueAndTriggerValueHandler.Invoke(
					dtf, out parentTriggerValue, out triggerValue);
	
				this.UpdateFieldChoices(
					dtf.Control.Value, dtf.Id.Value, false,
					parentTriggerValue, triggerValue);
			}
				
		Filter = "";
	
		if (Count > 0)
			Save();
	}

	/// <summary>
	/// Supplies the parent trigger value and trigger value used to pick a field's dependent choice
	/// list.
	/// </summary>
	public delegate void GetParentTriggerValueAndTriggerValue(
			DocTypeField dtf, 
			out string parentTriggerValue, out string triggerValue);
	
		/// <summary>
		/// Appends a submitted value to the choice list of the loaded row with the given Id, when
		/// that row allows and adds new entries. Empty values and values failing the XSS check are
		/// ignored without error. The method uses Filter to find the row and always leaves it empty
		/// on return. It saves only when asked to and rows remain.
		/// </summary>
		public void UpdateFieldChoices(
			string fieldValueRaw, Guid docTypeFieldId, 
			bool saveCollectionChangesNow,
			string parentTriggerValue = null,
			string triggerValue = null)
		{
			if (string.IsNullOrEmpty(fieldValueRaw))
				return;

			if (!Security.StringIsXssSafe(fieldValueRaw))
				return;

			// The Id is compared as an escaped string in the DataView filter, so this[0] below is
			// the matching row.
			Filter = string.Format(
				@"{0} = '{1}'",
				SQLHelper.DataViewExpression.EscapeColumnName(
						"Id"),
				SQLHelper.DataViewExpression.EscapeStringValue(
						docTypeFieldId.ToString()));
                
			// An Id that is not loaded leaves the collection untouched, apart from the Filter
			// reset.
			if (Count == 0)
			{
				Filter = "";
				return;
			}

			// Ids are primary keys, so the filtered view holds at most this one row.
			DocTypeField dtf = this[0];

			// Check if free entry is allowed
			if (dtf.AllowNewEntry.Value)
			{
				// Check if should add new entry
				if (dtf.AddNewEntry.Value)
				{
					// Get value(s) as a string list
					StringCollection newItems =
						new StringCollection();

					// Check for multi select
					if (dtf.AllowMultiSelect.Value)
					{
						// Split
						string[] values = fieldValueRaw.Split(
							new char[] { ',' });

						// Loop through values
						foreach (string value in values)
							newItems.Add(value);
					}
					else
					{
						// Single-select fields store the whole value as one choice. Multi-select
						// values are split on commas without trimming, so "a, b" adds "a" and "
						// b".
						newItems.Add(fieldValueRaw);
					}

					AppendLiteralFieldChoices(
						dtf, newItems.Cast<string>(), parentTriggerValue,
						triggerValue);
				}
			}
			
			Filter = "";
			
			if (saveCollectionChangesNow && Count > 0)
				Save();
		}

		/// <summary>
		/// Adds values missing from the field's current choice list for the given triggers and
		/// writes the list back only if something was added. The comparison ignores case under the
		/// current culture: with "Red" stored, the values "red", "Green" and "Green" add "Green"
		/// once. A sorted field rebuilds the raw list from the sorted list; otherwise each new item
		/// is appended to the end of the raw text.
		/// </summary>
		private static void AppendLiteralFieldChoices(
			DocTypeField field, IEnumerable<string> values,
			string parentTriggerValue, string triggerValue,
			IDictionary<Guid, string> effectiveFieldValues = null,
			bool rejectNewLineBreaks = false)
		{
			string raw = field.GetLocalOrSharedFieldChoices(
				parentTriggerValue, triggerValue,
				sourceFieldValues: effectiveFieldValues);
			var list = field.GetFieldChoicesAsSortedList(
				raw, StringComparer.CurrentCultureIgnoreCase);
			bool changed = false;

			foreach (string item in values)
			{
				if (list.ContainsKey(item))
					continue;

				// Only values that would be added are checked for line breaks; values already
				// present are skipped before this test.
				if (rejectNewLineBreaks &&
					item.IndexOfAny(new[] { '\r', '\n' }) >= 0)
				{
					throw new ArgumentException(
						"A new stored choice cannot contain a line break.");
				}

				// Adding to the sorted list as well makes later repeats within the same values
				// count as present.
				list.Add(item, item);
				raw = field.KeepFieldChoicesSorted == true
					? field.GetFieldChoicesAsRaw(list)
					: field.AddFieldChoiceToEndOfRawList(raw, item);
				changed = true;
			}

			if (changed)
				field.SetLocalOrSharedFieldChoices(
					raw, parentTriggerValue, triggerValue);
		}

		/// <summary>
		/// Reports submitted values that are not in the allowed list of their entry-list field.
		/// Only non-line-item fields that refuse new entries are checked. Empty values, unknown
		/// field ids and other fields add no error. FieldId in each error is the submitted key as
		/// given, local or global.
		/// </summary>
		public List<EntryListFieldValidationError>
			ValidateEntryListValues(
				IDictionary<Guid, string> submittedFieldValues,
				IDictionary<Guid, string>
					effectiveFieldValues = null)
		{
			var errors = new List<EntryListFieldValidationError>();

			if (submittedFieldValues == null ||
				submittedFieldValues.Count == 0)
				return errors;

			// Submitted values override the effective ones and are written under both the local
			// and the global key, so trigger lookups see the values from this request.
			var effectiveFieldValuesByFieldId =
				NormalizeEntryListSourceFieldValues(
					effectiveFieldValues ?? submittedFieldValues,
					submittedFieldValues);

			foreach (var kvp in submittedFieldValues)
			{
				if (string.IsNullOrEmpty(kvp.Value))
					continue;

				var field = FindFieldByLocalOrGlobalId(kvp.Key);

				if (field == null ||
					field.IsLineItem.GetValueOrDefault() ||
					!field.UseEntryList.GetValueOrDefault() ||
					field.AllowNewEntry.GetValueOrDefault())
					continue;

				string parentTriggerValue;
				string triggerValue;
				GetEntryListTriggerValues(
					field, effectiveFieldValuesByFieldId,
					out parentTriggerValue, out triggerValue);

				// A null choice string becomes empty, so a field with no configured choices
				// rejects every non-empty value.
				string configuredChoices = field.GetLocalOrSharedFieldChoices(
					parentTriggerValue,
					triggerValue,
					sourceFieldValues: effectiveFieldValuesByFieldId) ?? string.Empty;

				var availableChoices = field.GetFieldChoicesAsList(
					configuredChoices);

				// Multi-select values are split on commas unless the whole value is itself a
				// configured choice.
				if (!SubmittedValuesAreInEntryList(
						field, kvp.Value, availableChoices))
				{
					errors.Add(new EntryListFieldValidationError
					{
						FieldId = kvp.Key.ToString(),
						FieldName = field.Name,
						Error = "INVALID_ENTRY_LIST_VALUE",
						Message =
						"Value is not in the allowed entry list"
					});
				}
			}

			return errors;
		}

		/// <summary>
		/// Maps every loaded field's local Id, and its global id when linked, to the local Id. If
		/// two loaded local fields share one global id, the later row wins that key.
		/// </summary>
		public Dictionary<Guid, Guid>
			BuildSubmittedFieldIdMap()
		{
			return BuildSubmittedFieldIdMap(false);
		}

		public Dictionary<Guid, Guid>
			BuildSubmittedNonLineItemFieldIdMap()
		{
			return BuildSubmittedFieldIdMap(true);
		}

		/// <summary>
		/// Same mapping, limited to line-item fields.
		/// </summary>
		public Dictionary<Guid, Guid>
			BuildSubmittedLineItemFieldIdMap()
		{
			var map = new Dictionary<Guid, Guid>();

			foreach (var field in this)
			{
				if (field.Id == null ||
					!field.IsLineItem.GetValueOrDefault())
					continue;

				map[field.Id.Value] = field.Id.Value;

				if (field.GlobalDocTypeFieldId != null)
					map[field.GlobalDocTypeFieldId.Value] = field.Id.Value;
			}

			return map;
		}

		/// <summary>
		/// Rows without an Id cannot be a mapping target and are left out. Mapping a local Id to
		/// itself lets callers submit either form of id.
		/// </summary>
		private Dictionary<Guid, Guid>
			BuildSubmittedFieldIdMap(bool nonLineItemsOnly)
		{
			var map = new Dictionary<Guid, Guid>();

			foreach (var field in this)
			{
				if (field.Id == null)
					continue;

				if (nonLineItemsOnly &&
					field.IsLineItem.GetValueOrDefault())
					continue;

				map[field.Id.Value] = field.Id.Value;

				if (field.GlobalDocTypeFieldId != null)
					map[field.GlobalDocTypeFieldId.Value] = field.Id.Value;
			}

			return map;
		}

		/// <summary>
		/// Rewrites submitted keys to local field ids. A null input succeeds with an empty result.
		/// The first key that matches no loaded field clears the output, is returned in
		/// invalidFieldId and makes the method return false. If a field is submitted under both its
		/// local and global id, the value met later in enumeration wins.
		/// </summary>
		public bool TryNormalizeSubmittedFieldValues(
			IDictionary<Guid, string> submittedFieldValues,
			out Dictionary<Guid, string> normalizedFieldValues,
			out Guid invalidFieldId)
		{
			normalizedFieldValues = new Dictionary<Guid, string>();
			invalidFieldId = Guid.Empty;

			if (submittedFieldValues == null)
				return true;

			var fieldIdMap = BuildSubmittedFieldIdMap();

			foreach (var kvp in submittedFieldValues)
			{
				Guid mappedFieldId;

				if (!fieldIdMap.TryGetValue(kvp.Key, out mappedFieldId))
				{
					invalidFieldId = kvp.Key;
					normalizedFieldValues.Clear();
					return false;
				}

				normalizedFieldValues[mappedFieldId] = kvp.Value;
			}

			return true;
		}

		/// <summary>
		/// Same as TryNormalizeSubmittedFieldValues, except that line-item field ids count as
		/// invalid keys.
		/// </summary>
		public bool TryNormalizeSubmittedNonLineItemFieldValues(
			IDictionary<Guid, string> submittedFieldValues,
			out Dictionary<Guid, string> normalizedFieldValues,
			out Guid invalidFieldId)
		{
			normalizedFieldValues = new Dictionary<Guid, string>();
			invalidFieldId = Guid.Empty;

			if (submittedFieldValues == null)
				return true;

			var fieldIdMap = BuildSubmittedNonLineItemFieldIdMap();

			foreach (var kvp in submittedFieldValues)
			{
				Guid mappedFieldId;

				if (!fieldIdMap.TryGetValue(kvp.Key, out mappedFieldId))
				{
					invalidFieldId = kvp.Key;
					normalizedFieldValues.Clear();
					return false;
				}

				normalizedFieldValues[mappedFieldId] = kvp.Value;
			}

			return true;
		}

		/// <summary>
		/// Returns true for a null field, an empty value or a field that accepts new entries.
		/// Otherwise every part of the value must be empty or match a choice, ignoring case. With
		/// choices A and B on a multi-select field, "a,B" and "A,,B" pass, while "A,C" fails.
		/// </summary>
		internal static bool SubmittedValuesAreInEntryList(
			DocTypeField field, string rawValue,
			ICollection<string> choices)
		{
			if (field == null ||
				string.IsNullOrEmpty(rawValue) ||
				field.AllowNewEntry.GetValueOrDefault())
				return true;

			var availableChoices = choices ?? new List<string>();

			return GetSubmittedEntryListValues(
					field, rawValue, availableChoices)
				.All(value =>
					string.IsNullOrEmpty(value) ||
					availableChoices.Any(choice => string.Equals(
						choice, value,
						StringComparison.CurrentCultureIgnoreCase)));
		}

		/// <summary>
		/// For each submitted value of a non-line-item entry-list field that allows and adds new
		/// entries, appends it to the choices under an owner lock. Fields are handled in the same
		/// lock-id order as the selection path. Unlike that path, single-select fields qualify, and
		/// values are raw strings, not structured selections.
		/// </summary>
		public void UpdateFieldChoicesForSubmittedValues(
			IDictionary<Guid, string> submittedFieldValues,
			IDictionary<Guid, string>
				effectiveFieldValues = null)
		{
			if (submittedFieldValues == null ||
				submittedFieldValues.Count == 0)
				return;

			var effectiveFieldValuesByFieldId =
				NormalizeEntryListSourceFieldValues(
					effectiveFieldValues ?? submittedFieldValues,
					submittedFieldValues);

			foreach (var kvp
				in submittedFieldValues.OrderBy(item =>
				{
					var field = FindFieldByLocalOrGlobalId(item.Key);
					return field == null
						? Guid.Empty
						: field.GlobalDocTypeFieldId ?? field.Id ?? Guid.Empty;
				}).ThenBy(item => item.Key))
			{
				var field = FindFieldByLocalOrGlobalId(kvp.Key);

				if (string.IsNullOrEmpty(kvp.Value) || field == null)
					continue;

				if (field.Id == null ||
					field.IsLineItem.GetValueOrDefault() ||
					!field.UseEntryList.GetValueOrDefault() ||
					!field.AllowNewEntry.GetValueOrDefault() ||
					!field.AddNewEntry.GetValueOrDefault())
					continue;

				string parentTriggerValue;
				string triggerValue;
				GetEntryListTriggerValues(
					field, effectiveFieldValuesByFieldId,
					out parentTriggerValue, out triggerValue);

				// Each field runs in its own transaction on a freshly loaded row, so the choices
				// of this collection's own rows are not changed by this call.
				UpdateFieldChoicesWithOwnerLock(
					kvp.Value, field, parentTriggerValue, triggerValue);
			}

			// Filter is reset to empty here as well, so this collection is left unfiltered on
			// return.
			Filter = "";
		}

		/// <summary>
		/// Opens a DatabaseTransactionScope, locks the global row when the field is linked or else
		/// the local row, reloads the local row into a new collection, and runs UpdateFieldChoices
		/// with an immediate save. A failed lock or a missing row returns early without reaching
		/// Complete.
		/// </summary>
		private static void UpdateFieldChoicesWithOwnerLock(
			string fieldValue,
			DocTypeField submittedField,
			string parentTriggerValue,
			string triggerValue)
		{
			Guid? lockId = submittedField.GlobalDocTypeFieldId ??
				submittedField.Id;

			if (lockId == null || submittedField.Id == null)
				return;

			using (var scope = new DatabaseTransactionScope())
			{
				var lockedOwner = new DocTypeField();

				if (!lockedOwner.LoadForChoiceUpdate(lockId.Value))
					return;

				var file = new DocTypeFieldCollection();
				
			// A new query is used so the reload is not affected by conditions on any other
			// collection's query.
			DocTypeFieldQuery query = new DocTypeFieldQuery("lockedChoiceField");

				query.Where(
					query.Id ==
					submittedField.Id.Value);

				if (!file.Load(query) || file.Count == 0)
					return;

				file.UpdateFieldChoices(
					fieldValue, submittedField.Id.Value, true,
					parentTriggerValue, triggerValue);

				scope.Complete();
			}
		}

		/// <summary>
		/// Single-select values, and multi-select values that exactly match a whole choice ignoring
		/// case, come back as one value. A stored choice "Smith, J" is therefore not split. Any
		/// other multi-select value is split on every comma.
		/// </summary>
		private static IEnumerable<string>
			GetSubmittedEntryListValues(
				DocTypeField field, string rawValue,
				ICollection<string> choices)
		{
			if (!field.AllowMultiSelect.GetValueOrDefault() ||
				choices.Any(choice => string.Equals(
					choice,
					rawValue,
					StringComparison.CurrentCultureIgnoreCase)))
				return new[] { rawValue };

			return rawValue.Split(',');
		}



		/// <summary>
		/// Returns the first loaded row whose local Id or GlobalDocTypeFieldId equals the id, or
		/// null. When several local rows share a global id, the order of the collection decides
		/// which one is returned.
		/// </summary>
		private DocTypeField FindFieldByLocalOrGlobalId(Guid fieldId)
		{
			return Enumerable.Cast<DocTypeField>(this)
				.FirstOrDefault(field =>
					field.Id == fieldId ||
					field.GlobalDocTypeFieldId == fieldId);
		}

		/// <summary>
		/// Returns a copy of the source values in which every linked field's value is stored under
		/// both its local and its global id. A submitted value, read from the local key first,
		/// replaces the source value. For example, source {G: "x"} with local field L linked to G
		/// gives {G: "x", L: "x"}. Keys of unlinked fields are copied unchanged.
		/// </summary>
		internal Dictionary<Guid, string>
			NormalizeEntryListSourceFieldValues(
				IDictionary<Guid, string> sourceFieldValues,
				IDictionary<Guid, string>
					submittedFieldValues = null)
		{
			var normalized = sourceFieldValues == null
				? new Dictionary<Guid, string>()
				: new Dictionary<Guid, string>(sourceFieldValues);

			foreach (DocTypeField field in this)
			{
				if (field.Id == null || field.GlobalDocTypeFieldId == null)
					continue;

				Guid localFieldId = field.Id.Value;
				Guid globalFieldId = field.GlobalDocTypeFieldId.Value;
				string value;

				if (submittedFieldValues != null &&
					(submittedFieldValues.TryGetValue(localFieldId, out value) ||
					submittedFieldValues.TryGetValue(globalFieldId, out value)))
				{
					normalized[localFieldId] = value;
					normalized[globalFieldId] = value;
					continue;
				}

				if (normalized.TryGetValue(localFieldId, out value) ||
					normalized.TryGetValue(globalFieldId, out value))
				{
					normalized[localFieldId] = value;
					normalized[globalFieldId] = value;
				}
			}

			return normalized;
		}

		/// <summary>
		/// Resolves up to two levels of choice dependency. The trigger is the value of the field
		/// this field's choices depend on, and the parent trigger is the value of the field that
		/// trigger depends on. If City depends on State, which depends on Country, then City gets
		/// State's value as trigger and Country's value as parent. Both stay null when a link or
		/// value is missing.
		/// </summary>
		private void GetEntryListTriggerValues(
			DocTypeField field,
			IDictionary<Guid, string> sourceFieldValues,
			out string parentTriggerValue,
			out string triggerValue)
		{
			parentTriggerValue = null;
			triggerValue = null;

			if (field.FieldChoicesDependOnDocTypeFieldId == null ||
				sourceFieldValues == null)
				return;

			var triggerField = FindFieldByLocalOrGlobalId(
				field.FieldChoicesDependOnDocTypeFieldId.Value);

			if (triggerField == null || triggerField.Id == null)
				return;

			TryGetFieldValue(sourceFieldValues, triggerField, out triggerValue);

			// Without a trigger value, the parent trigger is never looked up and stays null.
			if (string.IsNullOrEmpty(triggerValue) ||
				triggerField.FieldChoicesDependOnDocTypeFieldId == null)
				return;

			var parentTriggerField = FindFieldByLocalOrGlobalId(
				triggerField.FieldChoicesDependOnDocTypeFieldId.Value);

			if (parentTriggerField == null || parentTriggerField.Id == null)
				return;

			TryGetFieldValue(
				sourceFieldValues, parentTriggerField, out parentTriggerValue);
		}

		/// <summary>
		/// Looks up the field's value under its local Id first, then its global id, and returns
		/// false with a null value when neither key is present.
		/// </summary>
		private static bool TryGetFieldValue(
			IDictionary<Guid, string> sourceFieldValues,
			DocTypeField field,
			out string value)
		{
			value = null;

			if (field == null || sourceFieldValues == null)
				return false;

			if (field.Id != null &&
				sourceFieldValues.TryGetValue(field.Id.Value, out value))
				return true;

			return field.GlobalDocTypeFieldId != null &&
				sourceFieldValues.TryGetValue(
					field.GlobalDocTypeFieldId.Value, out value);
		}






		/// <summary>
		/// Adds an empty string for each non-capture field of the document type that has no key
		/// yet, changing the passed dictionary in place. Existing values are not changed.
		/// </summary>
		public static void AddPlaceholdersForNonCaptureFields(
			ref Dictionary<Guid, string> fieldsAndValues, 
			Guid docTypeId)
		{
			DocTypeFieldCollection dtfc = new DocTypeFieldCollection();

			if (dtfc.LoadNonCaptureFields(docTypeId))
			{
				foreach (DocTypeField dtf in dtfc)
				{
					if (!fieldsAndValues.ContainsKey(dtf.Id.Value))
						fieldsAndValues.Add(dtf.Id.Value, "");
				}
			}
		}

		/// <summary>
		/// Runs one raw SQL statement that finds field definitions whose names clash within a
		/// catalog. The names are compared without case through the collation and exclude names
		/// starting with an asterisk. The result has three parts: unlinked local fields whose name
		/// occurs more than once among unlinked local fields of the same catalog; unlinked local
		/// fields sharing a name with a linked local field of the same catalog; and global fields
		/// whose name matches that second group.
		/// </summary>
		public bool LoadConflictingLocalAndGlobalFieldDefinitionsForN1Migration()
		{
			var catalogQuery = new Catalog();
			var docTypeQuery = new DocType();
			var docTypeFieldQuery = new DocTypeField();

			// The final select keeps rows whose Id is in the combined list, so an id produced by
			// more than one branch, including through UNION ALL, still returns its row once. The
			// COUNT subquery includes the row itself, so "> 1" means at least two unlinked local
			// fields with that name in the catalog.
			var sql = @"
;WITH DocTypeFieldIgnoreCaseCTE AS (
    SELECT Id, DocTypeId, GlobalDocTypeFieldId
	      ,[Name] COLLATE SQL_Latin1_General_CP1_CI_AS [Name]
      FROM DocTypeField
     WHERE [Name] NOT LIKE '*%' -- Ignore ""special"" fields
),
CatalogsAndDocTypesCTE AS (
    SELECT C.Id CteCatalogId, C.[Name] CatalogName,
           DT.Id CteDocTypeId, DT.[Name] DocTypeName
      FROM DocType DT
           INNER JOIN [Catalog] C ON DT.CatalogId = C.Id
),
LocalDTFsNotDefinedGloballyCTE AS (
    SELECT *
      FROM DocTypeFieldIgnoreCaseCTE
     WHERE DocTypeId IS NOT NULL
       AND GlobalDocTypeFieldId IS NULL
),
LocallyDefinedGlobalDTFsCTE AS (
    SELECT *
      FROM DocTypeFieldIgnoreCaseCTE
     WHERE DocTypeId IS NOT NULL
       AND GlobalDocTypeFieldId IS NOT NULL
),
GlobalDTFsCTE AS (
    SELECT *
      FROM DocTypeFieldIgnoreCaseCTE
     WHERE DocTypeId IS NULL
       AND GlobalDocTypeFieldId IS NULL
),
LocalDTFsSeparatelyDefinedAsGlobalAndLocalCTE AS (
    SELECT LfndgCTE.*
      FROM LocalDTFsNotDefinedGloballyCTE LfndgCTE
           INNER JOIN CatalogsAndDocTypesCTE CadtCTE_Main ON
		              CadtCTE_Main.CteDocTypeId = LfndgCTE.DocTypeId
           -- Check if there are any locally-defined global fields of the same name under the
		   -- same catalog, as these will end up under the same project in Nucleus One
     WHERE [Name] IN (
               SELECT [Name]
                 FROM LocallyDefinedGlobalDTFsCTE LdgdtfCTE
           	        INNER JOIN CatalogsAndDocTypesCTE CadtCTE_Sub ON
					           CadtCTE_Sub.CteDocTypeId = LdgdtfCTE.DocTypeId
                WHERE CadtCTE_Main.CteCatalogId = CadtCTE_Sub.CteCatalogId
           )
),
LocalDTFsDefinedMultipleTimesInTheSameCatalogCTE AS (
    SELECT LfndgCTE_Main.*
      FROM LocalDTFsNotDefinedGloballyCTE LfndgCTE_Main
           INNER JOIN CatalogsAndDocTypesCTE CadtCTE_Main ON
		              CadtCTE_Main.CteDocTypeId = LfndgCTE_Main.DocTypeId
     WHERE (
                  SELECT COUNT(LfndgCTE_Sub.[Name])
    		        FROM LocalDTFsNotDefinedGloballyCTE LfndgCTE_Sub
                         INNER JOIN CatalogsAndDocTypesCTE CadtCTE_Sub ON
						            CadtCTE_Sub.CteDocTypeId =
								    LfndgCTE_Sub.DocTypeId
                   WHERE CadtCTE_Sub.CteCatalogId = CadtCTE_Main.CteCatalogId
                     AND LfndgCTE_Sub.[Name] = LfndgCTE_Main.[Name]
                GROUP BY LfndgCTE_Sub.[Name]
           ) > 1
)
SELECT *
  FROM DocTypeField
 WHERE Id IN (
           -- Get local DTFs defined multiple times in the same Catalog
           SELECT Id
             FROM LocalDTFsDefinedMultipleTimesInTheSameCatalogCTE
           
           -- Combine that, distinctly, with local DTFs which are separately defined in the same
           -- catalog as a global field with the same name.  We combine distinctly because it's
           -- possible for a local field to meet both of these problematic-field queries.
           UNION
           SELECT Id
             FROM LocalDTFsSeparatelyDefinedAsGlobalAndLocalCTE
           
           -- Now include all global DTFs that exist in the previous query (i.e. all global DTFs
           -- which have a locally-defined DTFs under the same catalog
           UNION ALL
           SELECT Id
             FROM GlobalDTFsCTE
            WHERE [Name] IN (SELECT [Name] FROM LocalDTFsSeparatelyDefinedAsGlobalAndLocalCTE)
       )";

			return this.Load(
				esQueryType.SQL, sql
			);
		}

        /// <summary>
        /// Replaces the instance query with a new one that requires both the document type and the
        /// global field id, and loads the matching local rows.
        /// </summary>
        public bool LoadByDocTypeAndGlobalField
                (Guid docTypeId, Guid globalDocTypeFieldId)
        {
            DocTypeFieldQuery query = new DocTypeFieldQuery();

            query.Where(
                query.DocTypeId == docTypeId &
                query.GlobalDocTypeFieldId == globalDocTypeFieldId);

            return this.Load(query);
        }

		/// <summary>
		/// Returns a map from id to name, using raw parameterized SQL with up to batchSize ids per
		/// statement. Null or empty input returns an empty map without a query. Unknown ids are
		/// absent, and the first name seen for an id is kept.
		/// </summary>
		public static Dictionary<Guid, string> LoadNamesByIds(
			IEnumerable<Guid> docTypeFieldIds,
			int batchSize = 1000)
		{
			var result = new Dictionary<Guid, string>();
			if (docTypeFieldIds == null)
				return result;

			var distinctIds = docTypeFieldIds.Distinct().ToList();
			if (distinctIds.Count == 0)
				return result;

			var dtf = new DocTypeField();
			string tableName = dtf.es.Source;

			for (int i = 0; i < distinctIds.Count; i += batchSize)
			{
				var chunk = distinctIds.Skip(i).Take(batchSize).ToList();
				esParameters sqlParams = new esParameters();
				// The placeholders and their values are built from the same group with the same
				// "dtfId" prefix, so the IN list and the parameter set line up.
				string inParams = Common.GetInClauseParams<Guid>(chunk, "dtfId");
				Common.AddInClauseParamValues<Guid>(sqlParams, chunk, "dtfId");

				var errorSql = new System.Text.StringBuilder();
				errorSql.AppendFormat(
					"SELECT [{0}],[{1}] FROM [{2}] WHERE [{0}] IN ({3})",
					DocTypeField.ColumnNames.Id,
					DocTypeField.ColumnNames.Name,
					tableName,
					inParams);

				var collection = new DocTypeFieldCollection();
				if (collection.Load(esQueryType.SQL, errorSql.ToString(), sqlParams))
				{
					foreach (var item in collection)
					{
						if (!item.Id.HasValue) continue;
						if (!result.ContainsKey(item.Id.Value))
							result[item.Id.Value] = item.Name;
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Loads DocTypeField rows by Id in parameterized batches.
		/// </summary>
		public static Dictionary<Guid, DocTypeField> LoadByIdsBatch(
			IEnumerable<Guid> docTypeFieldIds,
			int batchSize = 1000)
		{
			// Passes no timeout, so each batch is loaded through the entity Load path.
			return LoadByIdsBatch(
				docTypeFieldIds,
				batchSize,
				timeoutSeconds: null,
				cancellationToken: CancellationToken.None);
		}

		/// <summary>
		/// Loads full rows by id in batches and returns them keyed by Id, keeping the first row
		/// seen for each id. A batchSize below 1 throws before anything else. With a timeout, each
		/// batch runs through BoundedSqlQuery with the cancellation token; otherwise it runs
		/// through the entity SQL Load.
		/// </summary>
		public static Dictionary<Guid, DocTypeField> LoadByIdsBatch(
			IEnumerable<Guid> docTypeFieldIds,
			int batchSize,
			int? timeoutSeconds,
			CancellationToken cancellationToken)
		{
			if (batchSize < 1)
				throw new ArgumentOutOfRangeException(nameof(batchSize));
			cancellationToken.ThrowIfCancellationRequested();

			var result = new Dictionary<Guid, DocTypeField>();
			if (docTypeFieldIds == null)
				return result;

			// Distinct ids are loaded in groups; 2500 ids with batchSize 1000 run statements of
			// 1000, 1000 and 500 ids.
			var distinctIds = docTypeFieldIds.Distinct().ToList();
			if (distinctIds.Count == 0)
				return result;

			var sampleField = new DocTypeField();
			string tableName = sampleField.es.Source;

			for (int i = 0; i < distinctIds.Count; i += batchSize)
			{
				var chunk = distinctIds.Skip(i).Take(batchSize).ToList();
				esParameters sqlParams = new esParameters();
				string inParams = Common.GetInClauseParams<Guid>(chunk, "dtfId");
				Common.AddInClauseParamValues<Guid>(sqlParams, chunk, "dtfId");

				var sql = new System.Text.StringBuilder();
				sql.AppendFormat(
					"SELECT * FROM [{0}] WHERE [{1}] IN ({2})",
					tableName,
					DocTypeField.ColumnNames.Id,
					inParams);

				var collection = new DocTypeFieldCollection();
				bool loaded;
				if (timeoutSeconds.HasValue)
				{
					var rows = BoundedSqlQuery.Load(
						sql.ToString(), sqlParams, timeoutSeconds.Value,
						cancellationToken);
					collection.OnQueryLoaded(rows);
					// On the bounded path, success means at least one row came back, which matches
					// the boolean result of the entity Load path.
					loaded = rows.Rows.Count > 0;
				}
				else
				{
					loaded = collection.Load(
						esQueryType.SQL, sql.ToString(), sqlParams);
				}
				if (loaded)
				{
					foreach (var item in collection)
					{
						if (!item.Id.HasValue)
							continue;
						if (!result.ContainsKey(item.Id.Value))
							result[item.Id.Value] = item;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads one search field row by document type and name.
		/// </summary>
		public static DocTypeField LoadSearchFieldByName(
			Guid? docTypeId,
			string fieldName,
			int timeoutSeconds,
			CancellationToken cancellationToken)
		{
			// A null docTypeId looks in global fields, that is rows with DocTypeId IS NULL;
			// otherwise it looks in that document type. The name and type id are bound as
			// parameters. The result is the first returned row, or null when none match.
			var parameters = new esParameters();
			parameters.Add("Name", fieldName);
			string scopeClause = "DocTypeId IS NULL";
			if (docTypeId.HasValue)
			{
				scopeClause = "DocTypeId=@DocTypeId";
				parameters.Add("DocTypeId", docTypeId.Value);
			}

			var rows = BoundedSqlQuery.Load(
				"SELECT * FROM dbo.DocTypeField WHERE " + scopeClause +
				" AND Name=@Name",
				parameters,
				timeoutSeconds,
				cancellationToken);
			var col = new DocTypeFieldCollection();
			col.OnQueryLoaded(rows);
			return col.FirstOrDefault();
		}

		public DocTypeFieldCollection()
		{
		}

		/// <summary>
		/// Builds a new List holding the same entity instances. Adding to or removing from the list
		/// does not change the collection.
		/// </summary>
		public static implicit operator List<DocTypeField>(
			DocTypeFieldCollection coll)
		{
			var list = new List<DocTypeField>();

			foreach (DocTypeField dtf in coll)
				list.Add(dtf);

			return list;
		}

		protected override IMetadata Meta
		{
			get
			{
				return DocTypeFieldMetadata.Meta();
			}
		}

		/// <summary>
		/// Shares the lazily created query field with the Query property, so EntitySpaces and the
		/// loaders in this class build on the same query object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new DocTypeFieldQuery();
				InitQuery(query);
			}

			return query;
		}

		/// <summary>
		/// Wraps a loaded DataRow in a DocTypeField when the collection is filled from a query
		/// result.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeField(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeField();
		}

		[Browsable(false)]
		public DocTypeFieldQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new DocTypeFieldQuery();
					InitQuery(query);
				}

				return query;
			}
		}

		/// <summary>
		/// The next Query access creates a fresh query, dropping any conditions added by earlier
		/// loaders.
		/// </summary>
		public void QueryReset()
		{
			query = null;
		}

		/// <summary>
		/// Replaces the instance query with the given one, initializes it for this collection and
		/// loads it. Loaders called afterwards on the same instance add their conditions to this
		/// query.
		/// </summary>
		public bool Load(DocTypeFieldQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return Query.Load();
		}

		public DocTypeField AddNew()
		{
			DocTypeField entity = base.AddNewEntity() as DocTypeField;
			return entity;
		}

		public DocTypeField FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeField;
		}

		/// <summary>
		/// Wraps the non-generic enumerator; the `as` cast yields null for any item that is not a
		/// DocTypeField.
		/// </summary>
		IEnumerator<DocTypeField> IEnumerable<DocTypeField>.GetEnumerator()
		{
			IEnumerable enumerable = this;
			IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
				yield return iterator.Current as DocTypeField;
		}
	}
}
