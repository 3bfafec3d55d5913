using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Context-Specific Field Prediction Engine.
    /// Learns field associations from data verification sessions and predicts empty fields
    /// during annotation sessions based on matching field value fingerprints.
    /// </summary>
    public static class FieldPredictionEngine
    {
        // ─── Configuration ──────────────────────────────────────────────

        private const int MaxContextSpecificity = 4;

        /// <summary>
        /// A context tuple must be seen at least this many times before it counts for auto-fill;
        /// the read path shown here never consults this or the other thresholds below.
        /// </summary>
        private const int MinHitsForAutoFill = 3;
        /// <summary>
        /// Silent fill requires twice the auto-fill hit count, so a value must be confirmed on at
        /// least 6 saved documents.
        /// </summary>
        private const int MinHitsForSilentFill = 6;
        private const float MinConfidenceForAutoFill = 0.7f;
        private const float MinConfidenceForSilentFill = 0.8f;
        /// <summary>
        /// Lowest confidence at which a prediction is offered at all; predictions built below
        /// always carry confidence 1.0.
        /// </summary>
        private const float MinConfidenceForPrediction = 0.5f;

        // ─── Private: Build Prediction-Capable Field Set ────────────────

        /// <summary>
        /// Builds a HashSet of field names that are enabled for prediction.
        /// Only fields with FiePredictable = 1 are included.
        /// </summary>
        private static HashSet<string> BuildPredictableFieldNames(
            DocTypeFieldCollection docTypeFields)
        {
            // Case-insensitive so field flags match regardless of the casing of names passed in
            // values.
            HashSet<string> predictable =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.FiePredictable.HasValue
                    && field.FiePredictable.Value)
                {
                    predictable.Add(field.Name);
                }
            }

            return predictable;
        }

        /// <summary>
        /// Builds a HashSet of header field names that are flagged as
        /// context fields (FieContextField = 1).
        /// </summary>
        private static HashSet<string> BuildContextFieldNames(
            DocTypeFieldCollection docTypeFields)
        {
            HashSet<string> contextFields =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.FieContextField.HasValue
                    && field.FieContextField.Value)
                {
                    contextFields.Add(field.Name);
                }
            }

            return contextFields;
        }

        /// <summary>
        /// Builds a HashSet of line item field names that are flagged as
        /// line item context fields (FieLineItemContext = 1).
        /// </summary>
        private static HashSet<string> BuildLineItemContextFieldNames(
            DocTypeFieldCollection docTypeFields)
        {
            HashSet<string> liContextFields =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.FieLineItemContext.HasValue
                    && field.FieLineItemContext.Value)
                {
                    liContextFields.Add(field.Name);
                }
            }

            return liContextFields;
        }

        // ═══════════════════════════════════════════════════════════════
        // WRITE PATH
        // ═══════════════════════════════════════════════════════════════

        /// <summary>
        /// Records field associations for all non-empty header fields on a document,
        /// generating context combinations of size 1 through N, plus line item
        /// associations where line item fields serve as context for header targets.
        /// Called at session save time with user-confirmed field values.
        /// </summary>
        public static void RecordAssociations(
            Guid catalogId,
            Guid docTypeId,
            Dictionary<Guid, string> headerFieldValues,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues,
            DocTypeFieldCollection docTypeFields,
            Guid? userId)
        {
            // Any failure, including database errors, is swallowed so saving a document never
            // fails because of learning.
            try
            {
                RecordAssociationsInternal(
                    catalogId, docTypeId, headerFieldValues,
                    lineItemFieldValues, docTypeFields, userId);
            }
            catch (Exception)
            {
                // Fire-and-forget; never throw on record path.
            }
        }

        /// <summary>
        /// Internal implementation: gathers non-empty header fields,
        /// generates context combinations, writes batch to DB.
        /// Now also processes line item data: for each row of line items,
        /// combines line item values with header context to create
        /// cross-associations (e.g., Description + CompanyName → Part Number).
        /// </summary>
        private static void RecordAssociationsInternal(
            Guid catalogId,
            Guid docTypeId,
            Dictionary<Guid, string> headerFieldValues,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues,
            DocTypeFieldCollection docTypeFields,
            Guid? userId)
        {
            // 1. Build field ID-to-name and name-to-ID maps
            Dictionary<Guid, string> fieldIdToName =
                BuildFieldIdToNameMap(docTypeFields);
            Dictionary<string, Guid> fieldNameToId =
                BuildFieldNameToIdMap(docTypeFields);
            HashSet<Guid> lineItemFieldIds =
                GetLineItemFieldIds(docTypeFields);
            HashSet<string> predictableFields =
                BuildPredictableFieldNames(docTypeFields);
            HashSet<string> contextFields =
                BuildContextFieldNames(docTypeFields);
            HashSet<string> liContextFields =
                BuildLineItemContextFieldNames(docTypeFields);
            HashSet<string> tokenizableFields =
                BuildTokenizableFieldNames(docTypeFields);

            // 2. Build named header field values (excluding *Lookup fields)
            //    INCLUDE empty values for prediction-capable fields (for prediction targets)
            Dictionary<string, string> namedHeaderValues =
                new Dictionary<string, string>();

            foreach (KeyValuePair<Guid, string> kvp in headerFieldValues)
            {
                if (!fieldIdToName.ContainsKey(kvp.Key))
                    continue;

                string fieldName = fieldIdToName[kvp.Key];

                // Skip *Lookup fields
                if (fieldName.StartsWith("*"))
                    continue;

                // INCLUDE empty values for prediction-capable fields
                // (they become prediction targets)
                if (string.IsNullOrWhiteSpace(kvp.Value)
                    && !predictableFields.Contains(fieldName))
                    continue;

                // Skip line item fields (they go through the line item loop)
                if (lineItemFieldIds.Contains(kvp.Key))
                    continue;

                // Only include fields that are prediction-capable
                // (FiePredictable = 1) or context fields
                if (!predictableFields.Contains(fieldName)
                    && !contextFields.Contains(fieldName))
                    continue;

                // Empty values are stored as "" so predictable fields left blank on save are still
                // recorded as targets with an empty value.
                namedHeaderValues[fieldName] =
                    string.IsNullOrWhiteSpace(kvp.Value)
                        ? "" : kvp.Value.Trim();
            }

            // Determine which header fields are eligible as CONTEXT for
            // all-header combinations (original behavior).
            Dictionary<string, string> contextHeaderValues =
                new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> kvp in namedHeaderValues)
            {
                if (contextFields.Contains(kvp.Key))
                    contextHeaderValues[kvp.Key] = kvp.Value;
            }

            // Need at least 1 context field for any associations
            if (contextHeaderValues.Count < 1)
                return;

            // Cap total context fields to avoid excessive combinations
            if (contextHeaderValues.Count > 8)
            {
                // Keeps the first 8 entries in dictionary enumeration order, which follows the
                // order values were added; with 8 fields and size up to 4 this yields 8+28+56+70 =
                // 162 combinations.
                Dictionary<string, string> trimmed =
                    new Dictionary<string, string>();
                int added = 0;
                foreach (KeyValuePair<string, string> kvp in contextHeaderValues)
                {
                    trimmed[kvp.Key] = kvp.Value;
                    // Pre-increment means the loop stops right after the eighth entry is copied.
                    if (++added >= 8) break;
                }
                contextHeaderValues = trimmed;
            }

            DateTime now = DateTime.UtcNow;
            string connectionString = DB.EsDefaultConnectionString;

            // ═══════════════════════════════════════════════════════════
            // Part A: Header-Only Associations (original behavior)
            // ═══════════════════════════════════════════════════════════
            Dictionary<string, AssociationTuple> batch =
                new Dictionary<string, AssociationTuple>();

            // Generate context combinations of size 1 through 4 from header fields.
            List<string> contextFieldNames = contextHeaderValues.Keys.ToList();
            List<List<string>> combos =
                GenerateContextCombinations(
                    contextFieldNames, MaxContextSpecificity);

            foreach (List<string> combo in combos)
            {
                List<string> sortedFields =
                    combo.OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .ToList();
                List<string> contextValues = sortedFields
                    .Select(f => contextHeaderValues[f])
                    .ToList();

                foreach (KeyValuePair<string, string> targetKvp in namedHeaderValues)
                {
                    // A field never predicts itself; a field that is both context and predictable
                    // is skipped only in combos that contain it.
                    if (sortedFields.Contains(targetKvp.Key))
                        continue;
                    if (!predictableFields.Contains(targetKvp.Key))
                        continue;

                    AddToBatch(batch, docTypeId, sortedFields,
                        contextValues, targetKvp.Key, targetKvp.Value);
                }
            }

            // ═══════════════════════════════════════════════════════════
            // Part B: Line Item Cross-Associations
            //
            // For each row of line item data, combine each line item
            // field value with header context to create associations:
            //   e.g., Description[row0] + CompanyName → Part Number "SKU-757"
            //
            // This is the key that unlocks cross-document line item prediction.
            // ═══════════════════════════════════════════════════════════
            if (lineItemFieldValues != null && lineItemFieldValues.Count > 0)
            {
                // Line item context uses the trimmed-to-8 header set, so header fields dropped by
                // the cap are never line item context either.
                CollectLineItemAssociations(
                    batch, catalogId, docTypeId,
                    contextHeaderValues, lineItemFieldValues,
                    fieldIdToName, lineItemFieldIds,
                    predictableFields, contextFields, liContextFields,
                    tokenizableFields);
            }

            // Write batch to DB
            if (batch.Count > 0)
            {
                // One timestamp is used for every row in the batch so all tuples from this save
                // share the same LastConfirmedUtc.
                FlushBatch(connectionString, catalogId, docTypeId,
                    batch, userId, now);
            }
        }

        /// <summary>
        /// Collects association tuples from line item field values combined
        /// with header context. For each row of line items, generates tuples
        /// where line item field values serve as context and predictable
        /// line item fields are the prediction targets.
        ///
        /// Context combinations per row use up to 4 fields and must
        /// include at least one line item field of that row.
        ///
        /// This captures cross-associations like:
        ///   Description + CompanyName → Part Number
        ///   Part Number + OrderNumber → Description
        /// </summary>
        private static void CollectLineItemAssociations(
            Dictionary<string, AssociationTuple> batch,
            Guid catalogId,
            Guid docTypeId,
            Dictionary<string, string> namedHeaderValues,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues,
            Dictionary<Guid, string> fieldIdToName,
            HashSet<Guid> lineItemFieldIds,
            HashSet<string> predictableFields,
            HashSet<string> contextFieldSet,
            HashSet<string> lineItemContextFields,
            HashSet<string> tokenizableFields)
        {
            // Determine the number of rows from the longest line item field
            int maxRows = 0;
            // Row count is the longest line item column; shorter columns throw or return nothing
            // for later rows and are handled by the catch below.
            foreach (KeyValuePair<Guid, LineItemsFieldValues> liField
                in lineItemFieldValues)
            {
                if (!lineItemFieldIds.Contains(liField.Key))
                    continue;

                int rowCount = liField.Value.Count;
                if (rowCount > maxRows)
                    maxRows = rowCount;
            }

            // Process each row of line item data
            for (int rowIndex = 0; rowIndex < maxRows; rowIndex++)
            {
                // Build line item values for THIS row only
                Dictionary<string, string> lineFieldValues =
                    new Dictionary<string, string>();

                foreach (KeyValuePair<Guid, LineItemsFieldValues> liField
                    in lineItemFieldValues)
                {
                    if (!lineItemFieldIds.Contains(liField.Key))
                        continue;
                    if (!fieldIdToName.ContainsKey(liField.Key))
                        continue;

                    string fieldName = fieldIdToName[liField.Key];

                    // GetValueByRowIndex may throw for rows this field lacks; the field is then
                    // simply absent for this row, neither context nor target.
                    try
                    {
                        string value =
                            liField.Value.GetValueByRowIndex(rowIndex);

                        // Include empty values for prediction-capable line item fields
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            lineFieldValues[fieldName] = value.Trim();
                        }
                        else if (predictableFields.Contains(fieldName))
                        {
                            // Store empty marker for prediction targets
                            lineFieldValues[fieldName] = "";
                        }
                    }
                    catch
                    {
                        // Skip if row index out of range for this field
                        continue;
                    }
                }

                // Build combined context: line item context fields from
                // this row + header context fields
                Dictionary<string, string> allContextValues =
                    new Dictionary<string, string>();

                // Add header context values (only those flagged for line item use)
                foreach (KeyValuePair<string, string> kvp in namedHeaderValues)
                {
                    // Only header fields flagged FieLineItemContext join line item context, so the
                    // header set is narrowed from the Part A context.
                    if (lineItemContextFields.Contains(kvp.Key))
                        allContextValues[kvp.Key] = kvp.Value;
                }

                // Add line item field values as additional context
                // (only those flagged as context fields)
                foreach (KeyValuePair<string, string> kvp in lineFieldValues)
                {
                    // Line item values count as context only when flagged FieContextField, not
                    // FieLineItemContext.
                    if (contextFieldSet.Contains(kvp.Key))
                        allContextValues[kvp.Key] = kvp.Value;
                }

                // Collect line item fields that are predictable
                // (these are becoming prediction targets)
                List<string> emptyLineFieldNames = lineFieldValues.Keys
                    .Where(n => predictableFields.Contains(n))
                    .ToList();

                // Despite the name, this list holds every predictable line field of the row,
                // filled or empty; empty ones are recorded with value "".
                if (emptyLineFieldNames.Count == 0)
                    continue;

                // Need at least 1 total context field
                List<string> availableContext = allContextValues.Keys
                    .Where(k => !string.IsNullOrWhiteSpace(allContextValues[k]))
                    .ToList();

                if (availableContext.Count == 0)
                    continue;

                // Generate context combinations from ALL available context
                // fields (header + line item). Max size 4 total.
                List<List<string>> crossCombos =
                    GenerateContextCombinations(
                        availableContext, MaxContextSpecificity);

                // Filter to combinations that include at least one line item
                // context field from THIS row — otherwise it's just a
                // header-only association (already covered in Part A)
                HashSet<string> lineFieldNameSet =
                    new HashSet<string>(lineFieldValues.Keys,
                        StringComparer.OrdinalIgnoreCase);

                foreach (List<string> combo in crossCombos)
                {
                    List<string> sortedCtxFields = combo
                        .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .ToList();

                    // Must include at least one line item context field
                    bool hasLineItemContext = false;
                    foreach (string field in sortedCtxFields)
                    {
                        if (lineFieldNameSet.Contains(field))
                        {
                            hasLineItemContext = true;
                            break;
                        }
                    }

                    // Combos made only of header fields are skipped because Part A already wrote
                    // them.
                    if (!hasLineItemContext)
                        continue;

                    // Look up context values
                    List<string> ctxValues = sortedCtxFields
                        .Select(f => allContextValues[f])
                        .ToList();

                    // Record associations for each line item target field
                    foreach (string targetName in emptyLineFieldNames)
                    {
                        // Don't record where the target is also a context field
                        if (sortedCtxFields.Contains(targetName))
                            continue;

                        string targetValue = lineFieldValues[targetName];
                        AddToBatch(batch, docTypeId, sortedCtxFields,
                            ctxValues, targetName, targetValue);
                    }

                    // ── Token-based associations for hybrid matching ──
                    // When any context field is a tokenizable text field
                    // (e.g., Description), create additional tuples with
                    // tokenized context values so the hybrid query engine
                    // can match near-duplicate values at prediction time.
                    CollectTokenizedAssociations(
                        batch, docTypeId,
                        sortedCtxFields, ctxValues,
                        emptyLineFieldNames.Where(
                            t => !sortedCtxFields.Contains(t)).ToList(),
                        lineFieldValues, allContextValues,
                        tokenizableFields);
                }
            }
        }

        /// <summary>
        /// Adds a single association tuple to the batch dictionary.
        /// </summary>
        private static void AddToBatch(
            Dictionary<string, AssociationTuple> batch,
            Guid docTypeId,
            List<string> sortedFields,
            List<string> contextValues,
            string targetFieldName,
            string targetFieldValue)
        {
            string contextFieldsJson = BuildContextJson(sortedFields, contextValues);
            // The hash key is docTypeId|contextJson|targetName, so the read path must build the
            // identical string (same sorted field order, same trimming, same escaping) or no row
            // will match.
            string hash = ComputeHash(docTypeId.ToString() + "|"
                + contextFieldsJson + "|" + targetFieldName);

            // Keyed by hash, so a later tuple with the same context and target overwrites an
            // earlier one in this batch; on a document with repeated line rows only the last row's
            // target value survives, and MERGE counts the hit once.
            batch[hash] = new AssociationTuple
            {
                ContextHash = hash,
                ContextFields = contextFieldsJson,
                Specificity = sortedFields.Count,
                TargetFieldName = targetFieldName,
                TargetFieldValue = targetFieldValue
            };
        }

        /// <summary>
        /// Creates additional association tuples with tokenized context values
        /// for any context field that is a text/tokenizable field.
        /// This enables the hybrid query engine to tokenize the predicted
        /// document's context values and match against these tokenized hashes,
        /// matching documents where the value differs but shares key terms.
        /// </summary>
        private static void CollectTokenizedAssociations(
            Dictionary<string, AssociationTuple> batch,
            Guid docTypeId,
            List<string> sortedFields,
            List<string> contextValues,
            List<string> targetNames,
            Dictionary<string, string> lineValues,
            Dictionary<string, string> contextHeaderValues,
            HashSet<string> tokenizableFields)
        {
            // Check if any context field is tokenizable
            bool hasAnyTokenizable = false;
            // Tokenized tuples are only worth writing when some context field is text; otherwise
            // they would duplicate the exact tuple.
            for (int i = 0; i < sortedFields.Count; i++)
            {
                if (tokenizableFields.Contains(sortedFields[i]))
                {
                    hasAnyTokenizable = true;
                    break;
                }
            }
            if (!hasAnyTokenizable) return;

            // Build a tokenized context: tokenize tokenizable fields, keep others as-is
            // Only write ONE tokenized tuple per (fields, values) set to avoid combinatorial explosion
            List<string> tokenizedValues = new List<string>();
            for (int i = 0; i < sortedFields.Count; i++)
            {
                if (tokenizableFields.Contains(sortedFields[i]))
                {
                    string tokenized = TokenizeValue(contextValues[i]);
                    // If any tokenizable value reduces to nothing the whole tokenized tuple is
                    // dropped, matching the read path which also skips such combos.
                    if (tokenized == null)  // value is all stop words — skip this combo
                        return;
                    // The "~" prefix keeps a tokenized value from hashing the same as an exact
                    // value that happens to equal the token string.
                    tokenizedValues.Add("~" + tokenized);  // "~" prefix marks tokenized context values
                }
                else
                {
                    tokenizedValues.Add(contextValues[i]);
                }
            }

            // Merge header + line context for target lookup
            Dictionary<string, string> allCtx =
                new Dictionary<string, string>(contextHeaderValues);
            // Line values win over header values of the same name when looking up the target
            // value.
            foreach (KeyValuePair<string, string> kvp in lineValues)
                allCtx[kvp.Key] = kvp.Value;

            foreach (string targetName in targetNames)
            {
                // Targets absent from both dictionaries are skipped rather than recorded with a
                // missing value.
                if (!allCtx.ContainsKey(targetName)) continue;
                string targetValue = allCtx[targetName];
                AddToBatch(batch, docTypeId, sortedFields,
                    tokenizedValues, targetName, targetValue);
            }
        }

        /// <summary>
        /// Writes the batch of association tuples to the database using
        /// SqlBulkCopy for efficiency.
        /// </summary>
        private static void FlushBatch(
            string connectionString,
            Guid catalogId,
            Guid docTypeId,
            Dictionary<string, AssociationTuple> batch,
            Guid? userId,
            DateTime now)
        {
            using (SqlConnection conn =
                new SqlConnection(connectionString))
            {
                // The temp table exists only for this connection session, so create, bulk copy and
                // merge must all use this one open connection.
                conn.Open();

                // Create a temp table with the same structure
                using (SqlCommand createTemp = new SqlCommand(
                    @"
                    CREATE TABLE #FieBatch (
                        [ContextHash] VARCHAR(64) NOT NULL PRIMARY KEY,
                        [ContextFields] NVARCHAR(MAX) NOT NULL,
                        [ContextSpecificity] INT NOT NULL,
                        [TargetFieldName] NVARCHAR(255) NOT NULL,
                        [TargetFieldValue] NVARCHAR(MAX) NOT NULL
                    );", conn))
                {
                    // Short timeout for creating the temp table; bulk copy and merge get 60
                    // seconds each.
                    createTemp.CommandTimeout = 30;
                    createTemp.ExecuteNonQuery();
                }

                // Build an in-memory DataTable for SqlBulkCopy
                DataTable dt = new DataTable();
                dt.Columns.Add("ContextHash", typeof(string));
                dt.Columns.Add("ContextFields", typeof(string));
                dt.Columns.Add("ContextSpecificity", typeof(int));
                dt.Columns.Add("TargetFieldName", typeof(string));
                dt.Columns.Add("TargetFieldValue", typeof(string));

                // Batch keys are unique hashes, so the PRIMARY KEY on #FieBatch cannot be violated
                // here.
                foreach (AssociationTuple tuple in batch.Values)
                {
                    dt.Rows.Add(
                        tuple.ContextHash,
                        tuple.ContextFields,
                        tuple.Specificity,
                        tuple.TargetFieldName,
                        tuple.TargetFieldValue);
                }

                // Bulk copy into temp table
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
                {
                    // SqlBulkCopy maps columns by ordinal by default, so the DataTable column
                    // order must match the CREATE TABLE order.
                    bulkCopy.DestinationTableName = "#FieBatch";
                    bulkCopy.BulkCopyTimeout = 60;
                    bulkCopy.WriteToServer(dt);
                }

                // Merge into FieldAssociation
                const string mergeSql = @"
                    MERGE [dbo].[FieldAssociation] AS target
                    USING #FieBatch AS source
                    ON target.[ContextHash] = source.[ContextHash]
                    WHEN MATCHED THEN
                        UPDATE SET
                            [HitCount] = target.[HitCount] + 1,
                            [TargetFieldValue] = source.[TargetFieldValue],
                            [LastConfirmedUtc] = @Now,
                            [LastConfirmedByUserId] = @UserId
                    WHEN NOT MATCHED THEN
                        INSERT ([Id], [CatalogId], [DocTypeId], [ContextHash], [ContextFields],
                                [ContextSpecificity], [TargetFieldName], [TargetFieldValue],
                                [HitCount], [OverrideCount], [LastConfirmedUtc], [CreatedByUserId], [LastConfirmedByUserId])
                        VALUES (NEWID(), @CatalogId, @DocTypeId, source.[ContextHash], source.[ContextFields],
                                source.[ContextSpecificity], source.[TargetFieldName], source.[TargetFieldValue],
                                1, 0, @Now, @UserId, @UserId);

                    DROP TABLE #FieBatch;";

                // On a match the stored value is replaced by the newest confirmed value and
                // HitCount grows by one; OverrideCount is never changed here.
                using (SqlCommand mergeCmd = new SqlCommand(mergeSql, conn))
                {
                    mergeCmd.Parameters.AddWithValue("@CatalogId", catalogId);
                    mergeCmd.Parameters.AddWithValue("@DocTypeId", docTypeId);
                    mergeCmd.Parameters.AddWithValue("@Now", now);
                    // Null user IDs are sent as DBNull since AddWithValue cannot take a null
                    // Guid?.
                    mergeCmd.Parameters.AddWithValue("@UserId",
                        userId.HasValue ? (object)userId.Value : DBNull.Value);
                    mergeCmd.CommandTimeout = 60;
                    mergeCmd.ExecuteNonQuery();
                }
            }
        }

        // ═══════════════════════════════════════════════════════════════
        // READ PATH
        // ═══════════════════════════════════════════════════════════════

        /// <summary>
        /// Single-row prediction entry point. Delegates to GetPredictionsInternal
        /// and never throws.
        /// </summary>
        public static Dictionary<Guid, FieldPrediction> GetPredictions(
            Guid catalogId,
            Guid docTypeId,
            Dictionary<Guid, string> currentHeaderFieldValues,
            DocTypeFieldCollection docTypeFields,
            int lineItemRowIndex = -1,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues = null)
        {
            Dictionary<Guid, FieldPrediction> predictions =
                new Dictionary<Guid, FieldPrediction>();

            // Any failure returns an empty dictionary so the UI simply shows no predictions.
            try
            {
                predictions = GetPredictionsInternal(
                    catalogId, docTypeId, currentHeaderFieldValues,
                    docTypeFields, lineItemRowIndex, lineItemFieldValues);
            }
            catch (Exception)
            {
                // Prediction is best-effort; never break the UI
            }

            return predictions;
        }

        /// <summary>
        /// Internal prediction implementation. For line item predictions,
        /// includes header context values PLUS the current row's line item
        /// field values (if provided) as context — enabling cross-prediction
        /// where a line item field value (e.g., Description) drives
        /// prediction of another line item field (e.g., Part Number).
        /// </summary>
        private static Dictionary<Guid, FieldPrediction> GetPredictionsInternal(
            Guid catalogId,
            Guid docTypeId,
            Dictionary<Guid, string> currentHeaderFieldValues,
            DocTypeFieldCollection docTypeFields,
            int lineItemRowIndex,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues)
        {
            Dictionary<Guid, FieldPrediction> predictions =
                new Dictionary<Guid, FieldPrediction>();

            // 1. Build field maps
            Dictionary<Guid, string> fieldIdToName =
                BuildFieldIdToNameMap(docTypeFields);
            Dictionary<string, Guid> fieldNameToId =
                BuildFieldNameToIdMap(docTypeFields);
            HashSet<Guid> lineItemFieldIds =
                GetLineItemFieldIds(docTypeFields);
            HashSet<string> predictableFields =
                BuildPredictableFieldNames(docTypeFields);
            HashSet<string> contextFields =
                BuildContextFieldNames(docTypeFields);
            HashSet<string> liContextFields =
                BuildLineItemContextFieldNames(docTypeFields);
            HashSet<string> tokenizableFields =
                BuildTokenizableFieldNames(docTypeFields);

            // A negative row index means header prediction; any zero or higher value switches to
            // line item rules.
            bool isLineItemPrediction = lineItemRowIndex >= 0;

            // 2. Build non-empty context values
            Dictionary<string, string> contextValues =
                new Dictionary<string, string>();

            // 2a. Header context values
            foreach (KeyValuePair<Guid, string> kvp
                in currentHeaderFieldValues)
            {
                if (!fieldIdToName.ContainsKey(kvp.Key))
                    continue;

                string fieldName = fieldIdToName[kvp.Key];

                if (fieldName.StartsWith("*"))
                    continue;
                if (string.IsNullOrWhiteSpace(kvp.Value))
                    continue;
                if (lineItemFieldIds.Contains(kvp.Key))
                    continue;

                // Use dedicated context field eligibility (FieContextField = 1)
                if (!contextFields.Contains(fieldName))
                    continue;

                // For line item predictions, header context must be
                // eligible for line item prediction context
                // (FieLineItemContext = 1)
                if (isLineItemPrediction
                    && !liContextFields.Contains(fieldName))
                    continue;

                contextValues[fieldName] = kvp.Value.Trim();
            }

            // 2b. Line item context values for the current row.
            //     When predicting line item fields, include the current
            //     row's OTHER line item field values as context.
            //     e.g., when Description has value + user clicks Predict
            //     on Part Number, Description becomes context.
            Dictionary<string, string> lineContextValues =
                new Dictionary<string, string>();

            // Without line item values, a non-negative row index still narrows header context but
            // adds no line context.
            if (lineItemRowIndex >= 0
                && lineItemFieldValues != null)
            {
                foreach (KeyValuePair<Guid, LineItemsFieldValues> liField
                    in lineItemFieldValues)
                {
                    if (!lineItemFieldIds.Contains(liField.Key))
                        continue;
                    if (!fieldIdToName.ContainsKey(liField.Key))
                        continue;

                    string fieldName = fieldIdToName[liField.Key];

                    try
                    {
                        string value =
                            liField.Value.GetValueByRowIndex(lineItemRowIndex);

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            lineContextValues[fieldName] = value.Trim();
                        }
                    }
                    catch
                    {
                        // Skip if row index out of range
                        continue;
                    }
                }
            }

            // Unlike the write path, empty values are never context here, so a saved tuple that
            // used "" for an empty context field cannot be matched.
            if (contextValues.Count == 0 && lineContextValues.Count == 0)
                return predictions;

            // Merge contextValues and lineContextValues into a single dictionary
            // for generating context combinations
            List<string> allContextFieldNames =
                new List<string>(contextValues.Keys);
            // A name present in both header and line context would appear twice in this list,
            // yielding combos that repeat a field.
            allContextFieldNames.AddRange(lineContextValues.Keys);

            Dictionary<string, string> mergedContextValues =
                new Dictionary<string, string>(contextValues);
            foreach (KeyValuePair<string, string> kvp in lineContextValues)
                mergedContextValues[kvp.Key] = kvp.Value;

            // 3. Identify empty fields to predict
            HashSet<string> emptyHeaderFields = new HashSet<string>();
            foreach (KeyValuePair<Guid, string> kvp
                in currentHeaderFieldValues)
            {
                if (!fieldIdToName.ContainsKey(kvp.Key))
                    continue;

                string fieldName = fieldIdToName[kvp.Key];

                if (fieldName.StartsWith("*"))
                    continue;
                if (lineItemFieldIds.Contains(kvp.Key))
                    continue;

                // Use dedicated prediction eligibility (FiePredictable = 1)
                if (!predictableFields.Contains(fieldName))
                    continue;

                if (string.IsNullOrWhiteSpace(kvp.Value))
                {
                    emptyHeaderFields.Add(fieldName);
                }
            }

            HashSet<string> emptyLineFields = new HashSet<string>();
            if (lineItemRowIndex >= 0 && lineItemFieldValues != null)
            {
                foreach (KeyValuePair<Guid, LineItemsFieldValues> liField
                    in lineItemFieldValues)
                {
                    if (!lineItemFieldIds.Contains(liField.Key))
                        continue;
                    if (!fieldIdToName.ContainsKey(liField.Key))
                        continue;

                    string fieldName = fieldIdToName[liField.Key];

                    try
                    {
                        string value =
                            liField.Value.GetValueByRowIndex(lineItemRowIndex);
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            // Empty line fields become targets for this one row only.
                            emptyLineFields.Add(fieldName);
                        }
                    }
                    catch
                    {
                        // Row index beyond stored data, treat as empty
                        emptyLineFields.Add(fieldIdToName[liField.Key]);
                    }
                }
            }

            if (emptyHeaderFields.Count == 0 && emptyLineFields.Count == 0)
                return predictions;

            // All fields to mark as empty for hash generation
            HashSet<string> emptyFields = new HashSet<string>(emptyHeaderFields);
            // Header and line targets are merged, so every combo is hashed against both kinds of
            // target.
            foreach (string f in emptyLineFields)
                emptyFields.Add(f);

            // 4. Generate context combinations (size 1 through 4).
            //    When predicting line item fields, combinations include
            //    fields from BOTH contextValues (header) and lineContextValues
            //    (current row's line item values).
            //
            //    When predicting header fields, only header context values
            //    are used (original behavior).
            List<string> contextFieldNames =
                new List<string>(allContextFieldNames);

            // Exclude empty-target fields so they aren't used for their own targets
            contextFieldNames = contextFieldNames
                .Where(f => !emptyFields.Contains(f))
                .ToList();

            List<List<string>> combos =
                GenerateContextCombinations(
                    contextFieldNames, MaxContextSpecificity);

            // 5. Generate hashes for each (combo, emptyField) pair
            HashSet<string> hashesToQuery = new HashSet<string>();
            GenerateContextHashes(docTypeId, combos, mergedContextValues,
                emptyFields, hashesToQuery, tokenizableFields);

            if (hashesToQuery.Count == 0)
                return predictions;

            // 6. Query database for matching associations
            List<FieldAssociation> associations =
                QueryAssociations(docTypeId, hashesToQuery);

            // 7. Rank results per field: prefer highest context specificity.
            //    Only consider associations that meet minimum thresholds.
            Dictionary<string, FieldPrediction> bestByField =
                new Dictionary<string, FieldPrediction>();

            foreach (FieldAssociation assoc in associations)
            {
                // A null HitCount is allowed through; only explicit counts below 1 are dropped.
                if (assoc.HitCount.HasValue
                    && assoc.HitCount.Value < 1)
                    continue;
                // Empty stored values are recorded on the write path but are never offered as
                // predictions.
                if (string.IsNullOrEmpty(assoc.TargetFieldValue))
                    continue;

                string targetName = assoc.TargetFieldName;
                // Associations for fields no longer on the document type are ignored.
                if (!fieldNameToId.ContainsKey(targetName))
                    continue;

                if (bestByField.ContainsKey(targetName))
                {
                    // Prefer higher specificity (more context fields)
                    if (!(assoc.ContextSpecificity
                        > bestByField[targetName].Specificity))
                        continue;
                }

                bestByField[targetName] = new FieldPrediction
                {
                    TargetFieldId = fieldNameToId[targetName],
                    TargetFieldName = targetName,
                    Value = assoc.TargetFieldValue,
                    HitCount = assoc.HitCount.HasValue
                        ? assoc.HitCount.Value : 0,
                    OverrideCount = 0,
                    Confidence = 1.0f,
                    Specificity = assoc.ContextSpecificity.HasValue
                        ? assoc.ContextSpecificity.Value : 0
                };
            }

            // Convert by-name predictions to by-ID predictions
            foreach (KeyValuePair<string, FieldPrediction> kvp in bestByField)
            {
                predictions[kvp.Value.TargetFieldId] = kvp.Value;
            }

            return predictions;
        }

        /// <summary>
        /// Generates context hashes for all valid (combo, emptyField) pairs.
        /// Populates the provided hashesToQuery set.
        /// If a context combination contains tokenizable fields, also creates
        /// hashes using the token-sorted values so the query engine can find
        /// near-duplicate matches.
        /// </summary>
        private static void GenerateContextHashes(
            Guid docTypeId,
            List<List<string>> contextCombinations,
            Dictionary<string, string> allValues,
            HashSet<string> emptyFields,
            HashSet<string> hashesToQuery,
            HashSet<string> tokenizableFields)
        {
            foreach (List<string> combo in contextCombinations)
            {
                List<string> sortedFields =
                    combo.OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .ToList();
                List<string> contextValues = sortedFields
                    .Select(f => allValues[f])
                    .ToList();

                // Field order in the JSON must follow the case-insensitive sort, as on the write
                // path, or the hash differs.
                string exactJson = BuildContextJson(sortedFields, contextValues);

                // Exact-match hashes (original behavior)
                foreach (string emptyField in emptyFields)
                {
                    // One hash per (combo, target) pair; 162 combos and 5 empty fields would give
                    // 810 exact hashes plus tokenized ones.
                    string hash = ComputeHash(
                        docTypeId.ToString() + "|" + exactJson + "|"
                        + emptyField);
                    hashesToQuery.Add(hash);
                }

                // Tokenized hashes: create alternative context where tokenizable
                // fields are replaced with their tokenized form.
                // This allows matching when a document has the same product but
                // with a different (possibly truncated/garbled) description.
                bool hasTokenizable = sortedFields.Any(
                    f => tokenizableFields.Contains(f));

                if (hasTokenizable)
                {
                    List<string> tokenizedValues = new List<string>();
                    bool allTokenized = true;

                    for (int i = 0; i < sortedFields.Count; i++)
                    {
                        if (tokenizableFields.Contains(sortedFields[i]))
                        {
                            string tokenized = TokenizeValue(contextValues[i]);
                            // One tokenizable value with no meaningful tokens cancels the
                            // tokenized hash for the whole combo, mirroring the write path.
                            if (tokenized == null)
                            {
                                allTokenized = false;
                                break;
                            }
                            // Same "~" prefix as the write path; both sides must change together.
                            tokenizedValues.Add("~" + tokenized);
                        }
                        else
                        {
                            tokenizedValues.Add(contextValues[i]);
                        }
                    }

                    if (allTokenized)
                    {
                        string tokenJson = BuildContextJson(
                            sortedFields, tokenizedValues);

                        foreach (string emptyField in emptyFields)
                        {
                            string tokenHash = ComputeHash(
                                docTypeId.ToString() + "|" + tokenJson + "|"
                                + emptyField);
                            hashesToQuery.Add(tokenHash);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Batch prediction for ALL rows at once. Generates all hashes
        /// upfront, does one DB query, then distributes results per row.
        /// Eliminates per-row DB round trips.
        /// </summary>
        public static Dictionary<int,
            Dictionary<Guid, FieldPrediction>> GetPredictionsBatch(
            Guid catalogId,
            Guid docTypeId,
            Dictionary<Guid, string> currentHeaderFieldValues,
            DocTypeFieldCollection docTypeFields,
            Dictionary<Guid, LineItemsFieldValues> lineItemFieldValues,
            int rowCount)
        {
            Dictionary<int,
                Dictionary<Guid, FieldPrediction>> results =
                new Dictionary<int,
                    Dictionary<Guid, FieldPrediction>>();

            try
            {
                // 1. Build field maps (computed once for all rows)
                Dictionary<Guid, string> fieldIdToName =
                    BuildFieldIdToNameMap(docTypeFields);
                Dictionary<string, Guid> fieldNameToId =
                    BuildFieldNameToIdMap(docTypeFields);
                HashSet<Guid> lineItemFieldIds =
                    GetLineItemFieldIds(docTypeFields);
                HashSet<string> contextFields =
                    BuildContextFieldNames(docTypeFields);
                HashSet<string> liContextFields =
                    BuildLineItemContextFieldNames(docTypeFields);
                HashSet<string> tokenizableFields =
                    BuildTokenizableFieldNames(docTypeFields);

                // 2. Build header context values
                Dictionary<string, string> headerContext =
                    new Dictionary<string, string>();

                foreach (KeyValuePair<Guid, string> kvp
                    in currentHeaderFieldValues)
                {
                    if (!fieldIdToName.ContainsKey(kvp.Key))
                        continue;

                    string fieldName = fieldIdToName[kvp.Key];

                    if (fieldName.StartsWith("*"))
                        continue;
                    if (string.IsNullOrWhiteSpace(kvp.Value))
                        continue;
                    if (lineItemFieldIds.Contains(kvp.Key))
                        continue;
                    if (!contextFields.Contains(fieldName))
                        continue;
                    // Batch mode only predicts line items, so header context always requires both
                    // context flags.
                    if (!liContextFields.Contains(fieldName))
                        continue;

                    headerContext[fieldName] = kvp.Value.Trim();
                }

                // 3. Generate hashes for ALL rows
                HashSet<string> allHashes = new HashSet<string>();

                // Track which hashes and empty fields belong to which row
                Dictionary<int, HashSet<string>> rowEmptyFields =
                    new Dictionary<int, HashSet<string>>();
                Dictionary<int, HashSet<string>> rowHashes =
                    new Dictionary<int, HashSet<string>>();

                // Rows run from 0 to rowCount-1 regardless of how many rows the line item data
                // actually holds; extra rows read as empty.
                for (int row = 0; row < rowCount; row++)
                {
                    // Build line context for this row
                    Dictionary<string, string> lineContext =
                        new Dictionary<string, string>();

                    if (lineItemFieldValues != null)
                    {
                        foreach (KeyValuePair<Guid, LineItemsFieldValues>
                            liField in lineItemFieldValues)
                        {
                            if (!lineItemFieldIds.Contains(liField.Key))
                                continue;
                            if (!fieldIdToName.ContainsKey(liField.Key))
                                continue;

                            string fieldName = fieldIdToName[liField.Key];

                            try
                            {
                                string value = liField.Value
                                    .GetValueByRowIndex(row);

                                if (!string.IsNullOrWhiteSpace(value))
                                {
                                    lineContext[fieldName] = value.Trim();
                                }
                            }
                            catch
                            {
                                // Row beyond data
                            }
                        }
                    }

                    // Identify empty line item fields for this row
                    HashSet<string> emptyLineFields =
                        new HashSet<string>();

                    if (lineItemFieldValues != null)
                    {
                        foreach (KeyValuePair<Guid, LineItemsFieldValues>
                            liField in lineItemFieldValues)
                        {
                            if (!lineItemFieldIds.Contains(liField.Key))
                                continue;
                            if (!fieldIdToName.ContainsKey(liField.Key))
                                continue;

                            string fieldName = fieldIdToName[liField.Key];

                            try
                            {
                                string value = liField.Value
                                    .GetValueByRowIndex(row);

                                if (string.IsNullOrWhiteSpace(value))
                                {
                                    emptyLineFields.Add(fieldName);
                                }
                            }
                            catch
                            {
                                emptyLineFields.Add(
                                    fieldIdToName[liField.Key]);
                            }
                        }
                    }

                    // Rows with no empty line fields get neither hashes nor an entry in the
                    // results.
                    if (emptyLineFields.Count == 0)
                        continue;

                    rowEmptyFields[row] = emptyLineFields;

                    // Merge header + line contexts
                    List<string> allContextFieldNames =
                        new List<string>(headerContext.Keys);
                    allContextFieldNames.AddRange(lineContext.Keys);

                    Dictionary<string, string> mergedContext =
                        new Dictionary<string, string>(headerContext);
                    foreach (KeyValuePair<string, string> kvp
                        in lineContext)
                        mergedContext[kvp.Key] = kvp.Value;

                    // Generate context combinations
                    List<string> contextFieldNames = allContextFieldNames
                        .Where(f => !emptyLineFields.Contains(f))
                        .ToList();

                    List<List<string>> combos =
                        GenerateContextCombinations(
                            contextFieldNames,
                            MaxContextSpecificity);

                    // Generate hashes
                    HashSet<string> rowHashSet =
                        new HashSet<string>();
                    GenerateContextHashes(docTypeId, combos,
                        mergedContext, emptyLineFields, rowHashSet,
                        tokenizableFields);

                    rowHashes[row] = rowHashSet;

                    foreach (string h in rowHashSet)
                        allHashes.Add(h);
                }

                // Rows that produced hashes but no matches are simply absent from the result.
                if (allHashes.Count == 0)
                    return results;

                // 4. ONE database query for ALL rows
                List<FieldAssociation> associations =
                    QueryAssociations(docTypeId, allHashes);

                // Index by hash for quick lookup
                Dictionary<string, List<FieldAssociation>>
                    assocByHash =
                        new Dictionary<string,
                            List<FieldAssociation>>();

                foreach (FieldAssociation assoc in associations)
                {
                    // Several rows can share a hash, and one hash can match rows for different
                    // targets, so results are grouped before distribution.
                    if (!assocByHash.ContainsKey(assoc.ContextHash))
                        assocByHash[assoc.ContextHash] =
                            new List<FieldAssociation>();
                    assocByHash[assoc.ContextHash].Add(assoc);
                }

                // 5. Distribute results per row
                foreach (KeyValuePair<int, HashSet<string>>
                    rowEntry in rowHashes)
                {
                    int row = rowEntry.Key;
                    HashSet<string> rowHashSet = rowEntry.Value;
                    HashSet<string> emptyLineFields =
                        rowEmptyFields[row];

                    Dictionary<string, FieldPrediction> bestByField =
                        new Dictionary<string, FieldPrediction>();

                    foreach (string hash in rowHashSet)
                    {
                        if (!assocByHash.ContainsKey(hash))
                            continue;

                        foreach (FieldAssociation assoc
                            in assocByHash[hash])
                        {
                            if (assoc.HitCount.HasValue
                                && assoc.HitCount.Value < 1)
                                continue;
                            if (string.IsNullOrEmpty(
                                assoc.TargetFieldValue))
                                continue;

                            string targetName = assoc.TargetFieldName;
                            if (!fieldNameToId.ContainsKey(targetName))
                                continue;
                            // Targets must be empty in this row, since a shared hash set could
                            // otherwise carry targets from another row.
                            if (!emptyLineFields.Contains(targetName))
                                continue;

                            // Same tie rule as single-row prediction: a strictly higher
                            // specificity is needed to replace the current best.
                            if (bestByField.ContainsKey(targetName))
                            {
                                if (!(assoc.ContextSpecificity
                                    > bestByField[targetName]
                                        .Specificity))
                                    continue;
                            }

                            bestByField[targetName] =
                                new FieldPrediction
                                {
                                    TargetFieldId =
                                        fieldNameToId[targetName],
                                    TargetFieldName = targetName,
                                    Value =
                                        assoc.TargetFieldValue,
                                    HitCount = assoc.HitCount.HasValue
                                        ? assoc.HitCount.Value : 0,
                                    OverrideCount = 0,
                                    Confidence = 1.0f,
                                    Specificity =
                                        assoc.ContextSpecificity.HasValue
                                            ? assoc.ContextSpecificity.Value
                                            : 0
                                };
                        }
                    }

                    if (bestByField.Count > 0)
                    {
                        Dictionary<Guid, FieldPrediction>
                            rowPredictions =
                                new Dictionary<Guid, FieldPrediction>();
                        foreach (KeyValuePair<string, FieldPrediction>
                            pair in bestByField)
                        {
                            rowPredictions[pair.Value.TargetFieldId] =
                                pair.Value;
                        }
                        results[row] = rowPredictions;
                    }
                }
            }
            catch (Exception)
            {
                // Prediction is best-effort; never break the UI
            }

            return results;
        }

        // ─── Private Helpers ────────────────────────────────────────────

        /// <summary>
        /// Queries the FieldAssociation table for associations matching any
        /// of the supplied context hashes. Returns all matching rows for
        /// downstream ranking and filtering.
        /// </summary>
        private static List<FieldAssociation> QueryAssociations(
            Guid docTypeId,
            ICollection<string> contextHashes)
        {
            List<FieldAssociation> results =
                new List<FieldAssociation>();

            string connectionString = DB.EsDefaultConnectionString;

            using (SqlConnection conn =
                new SqlConnection(connectionString))
            {
                conn.Open();

                // Create a temp table for the hash list to avoid
                // parameter limits on IN clauses with many hashes
                using (SqlCommand createTemp = new SqlCommand(
                    @"CREATE TABLE #FIE_Hashes ([Hash] VARCHAR(64) NOT NULL PRIMARY KEY)",
                    conn))
                {
                    createTemp.ExecuteNonQuery();
                }

                // Insert hashes in a batch
                List<string> hashList =
                    contextHashes.ToList();
                // 1000 rows per INSERT keeps each statement at the SQL Server limit of 1000 rows
                // in a VALUES list and well under the 2100 parameter limit.
                const int batchSize = 1000;

                // Example: 2500 hashes give three INSERTs of 1000, 1000 and 500 rows.
                for (int i = 0; i < hashList.Count; i += batchSize)
                {
                    List<string> batch = hashList
                        .Skip(i).Take(batchSize)
                        .ToList();

                    StringBuilder insertSb =
                        new StringBuilder(
                            "INSERT INTO #FIE_Hashes ([Hash]) VALUES ");
                    // Parameter names restart at @h0 for each batch since every batch uses a new
                    // command.
                    SqlCommand insertCmd = new SqlCommand();
                    insertCmd.Connection = conn;

                    for (int j = 0; j < batch.Count; j++)
                    {
                        if (j > 0) insertSb.Append(",");
                        string paramName = "@h" + j.ToString();
                        insertSb.AppendFormat("({0})", paramName);
                        insertCmd.Parameters.AddWithValue(
                            paramName, batch[j]);
                    }

                    insertCmd.CommandText = insertSb.ToString();
                    insertCmd.ExecuteNonQuery();
                }

                // Query with join
                const string querySql = @"
                    SELECT fa.[ContextHash], fa.[ContextSpecificity],
                           fa.[TargetFieldName], fa.[TargetFieldValue],
                           fa.[HitCount], fa.[OverrideCount]
                    FROM [dbo].[FieldAssociation] fa
                    INNER JOIN #FIE_Hashes h
                        ON fa.[ContextHash] = h.[Hash]
                    WHERE fa.[DocTypeId] = @DocTypeId";

                using (SqlCommand queryCmd = new SqlCommand(
                    querySql, conn))
                {
                    queryCmd.Parameters.AddWithValue(
                        "@DocTypeId", docTypeId);
                    queryCmd.CommandTimeout = 30;

                    using (SqlDataReader reader =
                        queryCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FieldAssociation assoc =
                                new FieldAssociation();
                            assoc.ContextHash =
                                reader.GetString(0);
                            // These reads assume non-null columns; the merge always writes
                            // HitCount and OverrideCount, and all of these are NOT NULL in the
                            // batch table.
                            assoc.ContextSpecificity =
                                reader.GetInt32(1);
                            assoc.TargetFieldName =
                                reader.GetString(2);
                            assoc.TargetFieldValue =
                                reader.GetString(3);
                            assoc.HitCount =
                                reader.GetInt32(4);
                            assoc.OverrideCount =
                                reader.GetInt32(5);

                            results.Add(assoc);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Generates all C(n, k) subsets of fieldNames for k = 1 to maxSize.
        /// Returns lists of field names (unsorted at generation time;
        /// the caller sorts before building the JSON context).
        /// </summary>
        private static List<List<string>> GenerateContextCombinations(
            List<string> fieldNames,
            int maxSize)
        {
            List<List<string>> result = new List<List<string>>();
            int n = fieldNames.Count;
            // With fewer fields than maxSize, combinations stop at the field count; an empty list
            // returns no combinations.
            int k = Math.Min(maxSize, n);

            for (int size = 1; size <= k; size++)
            {
                GenerateCombinationsOfSize(
                    fieldNames, size, 0,
                    new List<string>(), result);
            }

            return result;
        }

        /// <summary>
        /// Recursive helper to generate combinations of a specific size.
        /// </summary>
        private static void GenerateCombinationsOfSize(
            List<string> items,
            int size,
            int start,
            List<string> current,
            List<List<string>> results)
        {
            // Each subset is copied because current is reused and mutated while backtracking.
            if (current.Count == size)
            {
                results.Add(new List<string>(current));
                return;
            }

            // Starting at i + 1 yields each subset once in input order, so n fields give C(n,
            // size) lists per size.
            for (int i = start; i < items.Count; i++)
            {
                current.Add(items[i]);
                GenerateCombinationsOfSize(
                    items, size, i + 1, current, results);
                current.RemoveAt(current.Count - 1);
            }
        }

        /// <summary>
        /// Builds a JSON string from parallel field name and value lists.
        /// Expects fieldNames to be pre-sorted (case-insensitive).
        /// </summary>
        private static string BuildContextJson(
            List<string> fieldNames,
            List<string> values)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");

            for (int i = 0; i < fieldNames.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.AppendFormat("\"{0}\":\"{1}\"",
                    EscapeJsonString(fieldNames[i]),
                    EscapeJsonString(values[i]));
            }

            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Minimal JSON string escaping for producing deterministic hashes.
        /// Only escapes characters that would break JSON string syntax.
        /// </summary>
        private static string EscapeJsonString(string s)
        {
            // Only backslash and quote are escaped; this keeps hashes stable, and changing it
            // would orphan every stored ContextHash.
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Computes a SHA-256 hash and returns it as a lowercase hex string.
        /// </summary>
        private static string ComputeHash(string input)
        {
            // Output is always 64 lowercase hex characters, which matches the VARCHAR(64) hash
            // columns of both temp tables.
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes =
                    sha256.ComputeHash(
                        Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder(64);
                foreach (byte b in bytes)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Builds a dictionary mapping field ID to field name for all
        /// fields in the document type that have an ID and a name.
        /// </summary>
        private static Dictionary<Guid, string> BuildFieldIdToNameMap(
            DocTypeFieldCollection docTypeFields)
        {
            Dictionary<Guid, string> map =
                new Dictionary<Guid, string>();

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.Id.HasValue
                    && !String.IsNullOrEmpty(field.Name))
                {
                    map[field.Id.Value] = field.Name;
                }
            }

            return map;
        }

        /// <summary>
        /// Builds a dictionary mapping field name to field ID.
        /// </summary>
        private static Dictionary<string, Guid> BuildFieldNameToIdMap(
            DocTypeFieldCollection docTypeFields)
        {
            Dictionary<string, Guid> map =
                new Dictionary<string, Guid>();

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.Id.HasValue
                    && !String.IsNullOrEmpty(field.Name))
                {
                    // Later fields overwrite earlier ones with the same name; this map is
                    // case-sensitive, unlike the flag sets.
                    map[field.Name] = field.Id.Value;
                }
            }

            return map;
        }

        /// <summary>
        /// Returns a HashSet of all line item field IDs in the document type.
        /// </summary>
        private static HashSet<Guid> GetLineItemFieldIds(
            DocTypeFieldCollection docTypeFields)
        {
            HashSet<Guid> ids = new HashSet<Guid>();

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.Id.HasValue
                    && field.IsLineItem.HasValue
                    && field.IsLineItem.Value)
                {
                    ids.Add(field.Id.Value);
                }
            }

            return ids;
        }

        // ═══════════════════════════════════════════════════════════════
        //  Text Stemming (Porter Stemmer) & Token Decomposition
        //
        //  Tokenizes a field value into sorted, stemmed key terms,
        //  removing noise words. Produces a "fingerprint" that matches
        //  near-duplicate product descriptions even when they differ
        //  in word order, letter case or pluralization.
        // ═══════════════════════════════════════════════════════════════

        private static readonly HashSet<string> _tokenStopWords =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "a", "an", "the", "of", "for", "and", "or", "in", "to",
                "with", "per", "each", "from"
            };

        private static readonly HashSet<string> _tokenUnitWords =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "qty", "quantity", "ea", "each", "pk", "pack", "pcs",
                "pieces", "pc", "lb", "lbs", "kg", "kgs", "g", "gm",
                "oz", "ml", "l", "lt", "ltr", "cs", "case", "cases",
                "box", "boxes", "bag", "bags", "btl", "bottle", "bottles",
                "ct", "count", "doz", "dozen", "unit", "units",
                "roll", "rolls", "gal", "gallon", "gallons",
                "pt", "pint", "qt", "quart"
            };

        /// <summary>
        /// Tokenizes a field value into sorted, stemmed key terms.
        /// Removes noise words and returns null if no meaningful tokens remain.
        /// </summary>
        /// <param name="value">The raw field value to tokenize.</param>
        /// <returns>
        /// A space-separated string of alphabetically sorted, stemmed tokens,
        /// or null if the value contains no meaningful tokens.
        /// </returns>
        internal static string TokenizeValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            // 1. Lowercase
            char[] chars = value.ToLowerInvariant().ToCharArray();

            // 2. Replace non-alphanumeric with space
            for (int i = 0; i < chars.Length; i++)
            {
                if (!char.IsLetterOrDigit(chars[i]))
                    chars[i] = ' ';
            }

            // 3. Split on whitespace
            string[] rawTokens = new string(chars).Split(
                new char[] { ' ' },
                StringSplitOptions.RemoveEmptyEntries);

            // 4. Decompose alphanumeric tokens and filter
            List<string> keepers = new List<string>();

            foreach (string raw in rawTokens)
            {
                string token = raw;

                // Strip trailing digits from tokens that start with a letter,
                // e.g. "abc123" → "abc"
                if (token.Length > 1
                    && char.IsLetter(token[0])
                    && char.IsDigit(token[token.Length - 1]))
                {
                    int cut = token.Length;
                    // Stops at 1 so a letter always remains, which also makes the cut > 0 check
                    // always true.
                    while (cut > 1 && char.IsDigit(token[cut - 1]))
                        cut--;
                    if (cut > 0)
                        token = token.Substring(0, cut);
                }

                // Skip stop words, unit words, numeric-only/code-dominant,
                // and single-character tokens (too noisy)
                if (IsNumericOrCodeToken(token))
                    continue;
                if (_tokenStopWords.Contains(token))
                    continue;
                // "each" appears in both lists; either check drops it.
                if (_tokenUnitWords.Contains(token))
                    continue;
                if (token.Length <= 1)
                    continue;

                // Apply stemmer
                token = PorterStemmer.Stem(token);
                if (token.Length > 1)
                    keepers.Add(token);
            }

            // 5. Return null if no meaningful tokens remain
            if (keepers.Count == 0)
                return null;

            // 6. Sort case-insensitively
            keepers.Sort(StringComparer.OrdinalIgnoreCase);

            // 7. Join with spaces
            return string.Join(" ", keepers);
        }

        /// <summary>
        /// Returns true if a token is primarily numeric or code-generated.
        /// These should be filtered out of the fingerprint since they don't
        /// carry semantic meaning and create noise on new documents.
        /// </summary>
        private static bool IsNumericOrCodeToken(string token)
        {
            // Count digits
            int digitCount = 0;
            for (int i = 0; i < token.Length; i++)
            {
                if (char.IsDigit(token[i]))
                    digitCount++;
            }

            // Pure numeric token → filter
            if (digitCount == token.Length)
                return true;

            // Mostly numeric (at least half digits) → filter
            if (digitCount > 0 && digitCount >= (token.Length + 1) / 2)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a HashSet of line item field names whose data type is text.
        /// These fields are tokenized for near-duplicate matching.
        /// </summary>
        private static HashSet<string> BuildTokenizableFieldNames(
            DocTypeFieldCollection docTypeFields)
        {
            HashSet<string> tokenizable =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DocTypeField field in docTypeFields)
            {
                if (field.Name == null) continue;

                // Only line item text fields can be tokenizable
                if (field.IsLineItem.HasValue && field.IsLineItem.Value
                    && field.DataType != null
                    && field.DataTypeEnum == DocTypeFieldDataType.Text)
                {
                    tokenizable.Add(field.Name);
                }
            }

            return tokenizable;
        }
    }
}
