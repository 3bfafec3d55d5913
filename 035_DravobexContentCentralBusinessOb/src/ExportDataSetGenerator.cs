/*
 * Builds a one-table DataSet of string columns that exports documents, or post-scan documents, as
 * rows for a given grid type. Each public entry point first collects the field definitions of
 * every document type involved. It then adds columns in a fixed order: name, catalog and type,
 * then queue-specific grid keys, then system fields (active documents only), then fields in
 * template order, then line-item fields. Documents are loaded in batches of 250 and written row by
 * row, while a parallel list records the source ID index of each row so that queue populators can
 * later find the matching content item and fill the grid columns. Only after every row is filled
 * are raw column keys renamed to prefixed display headers, and lookups during filling also try the
 * renamed header as a fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Generates a DataSet from document IDs for export/download functionality.
    /// This enables exporting grid data from any grid, doc set, or content set type.
    /// The DataSet structure matches what BuildDocSetExportFile and ExportExcelController expect.
    /// </summary>
    public static class ExportDataSetGenerator
    {
        #region Private Inner Classes

        /// <summary>
        /// Cached field configuration data.
        /// </summary>
        private class FieldInfo
        {
            /// <summary>
            /// The field's Name, which is also the column key; doc types whose fields share a Name
            /// share one FieldInfo, and the first doc type processed supplies every value stored
            /// here.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Falls back to Name when the configured display name is empty; the rename passes and
            /// the fallback column lookups both build their header strings from this value, so they
            /// must stay in step.
            /// </summary>
            public string DisplayName { get; set; }
            /// <summary>
            /// Set to int.MaxValue when the template order is missing, so OrderBy puts unordered
            /// fields after every ordered one; OrderBy is stable, so ties keep the dictionary's
            /// enumeration order.
            /// </summary>
            public int TemplateFieldOrder { get; set; }
            /// <summary>
            /// Always set equal to Name by the builders in this class.
            /// </summary>
            public string ColumnKey { get; set; }
            /// <summary>
            /// Picks which typed value the display formatters read when a field has no text: Date
            /// and Numeric are handled, and any other type yields only text or an empty string.
            /// </summary>
            public DocTypeFieldDataType DataType { get; set; }
            /// <summary>
            /// Custom DateTime format string applied only to Date values; when it is empty the
            /// formatters fall back to "M/d/yyyy".
            /// </summary>
            public string Format { get; set; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates a DataSet from a list of document IDs, including all fields from the document types.
        /// </summary>
        /// <param name="documentIds">List of document IDs to include in the export</param>
        /// <param name="gridType">The type of grid this query is for</param>
        /// <param name="user">The <see cref="User"/> to use to filter columns</param>
        /// <param name="includeLineItems">Whether to include line item fields (default true)</param>
        /// <param name="contentItemIds">Optional parallel list of content item IDs used to fill the queue-specific grid columns.</param>
        /// <returns>A DataSet with the columns and values for the results</returns>
        public static DataSet GenerateFromDocumentIds(
            List<Guid> documentIds,
            GridColumn.TypeOfGrid gridType,
            User user,
            bool includeLineItems = true,
            List<Guid> contentItemIds = null)
        {
            // Standard column headers
            DataTable dtResults = new DataTable();
            // These three columns sit at indexes 0, 1 and 2, and the batch loaders write them by
            // position, so they must be added first and in this order.
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Name));
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Catalog));
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_DocumentType));

            // Get all document types used by the documents
            HashSet<Guid> docTypeIds = DocumentSCollection.GetDistinctDocTypeIds(documentIds, 1000);

            // Collect all unique field names across all document types
            Dictionary<string, FieldInfo> docTypeFieldsToInclude = new Dictionary<string, FieldInfo>();
            // Line-item fields are kept apart because their columns carry a "lineitem_" key prefix
            // and their values come from parsed line item XML instead of the field's own values.
            Dictionary<string, FieldInfo> lineItemFieldsToInclude = new Dictionary<string, FieldInfo>();
            
            // Mapping from DocTypeField.Id to column key for efficient lookup
            Dictionary<Guid, string> docTypeFieldIdToColumnKey = new Dictionary<Guid, string>();
            // These maps turn a stored field's DocTypeFieldId into its column key. Every field Id
            // is mapped even when its name already has an entry, so same-named fields from
            // different doc types write into one column.
            Dictionary<Guid, string> lineItemFieldIdToColumnKey = new Dictionary<Guid, string>();

            foreach (Guid docTypeId in docTypeIds)
            {
                DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();
                // When includeLineItems is false only non-line-item definitions are requested, so
                // the line-item branch below normally gets nothing to add.
                docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    includeLineItems
                        ? DocTypeFieldLineItemType.Both
                        : DocTypeFieldLineItemType.NonLineItem);

                foreach (DocTypeField docTypeField in docTypeFieldCollection)
                {
                    // A null HideFieldInUI counts as visible; only an explicit true drops the
                    // field from the export.
                    if (docTypeField.HideFieldInUI != null)
                        if ((bool)docTypeField.HideFieldInUI)
                            continue;

                    // Names listed in SpecialResultsFields are left out, compared with the
                    // invariant culture and case-sensitively; a null list excludes nothing.
                    if (((DocTypeField.SpecialResultsFields == null) ||
                         (!DocTypeField.SpecialResultsFields.Contains(docTypeField.Name, StringComparer.InvariantCulture))))
                    {
                        // A null IsLineItem is treated as a normal, non-line-item field.
                        bool isLineItem = (docTypeField.IsLineItem != null && (bool)docTypeField.IsLineItem);
                        string columnKey = docTypeField.Name;
                        
                        if (isLineItem)
                        {
                            if (includeLineItems)
                            {
                                // Store mapping from Id to column key for lookup when processing
                                lineItemFieldIdToColumnKey[(Guid)docTypeField.Id] = columnKey;
                                
                                // The first doc type seen for a name keeps its FieldInfo. For
                                // example, two doc types that each define "Invoice Number" give
                                // one column whose display name, order, data type and format all
                                // come from the first.
                                if (!lineItemFieldsToInclude.ContainsKey(columnKey))
                                {
                                    lineItemFieldsToInclude[columnKey] = new FieldInfo
                                    {
                                        Name = docTypeField.Name,
                                        DisplayName = !string.IsNullOrEmpty(docTypeField.DisplayName) ? docTypeField.DisplayName : docTypeField.Name,
                                        TemplateFieldOrder = docTypeField.TemplateFieldOrder ?? int.MaxValue,
                                        ColumnKey = columnKey,
                                        DataType = docTypeField.DataTypeEnum,
                                        Format = docTypeField.Format
                                    };
                                }
                            }
                        }
                        else
                        {
                            // Store mapping from Id to column key for lookup when processing
                            docTypeFieldIdToColumnKey[(Guid)docTypeField.Id] = columnKey;
                            
                            // Same first-wins rule as for line items: later doc types with this
                            // name only add their Id mapping.
                            if (!docTypeFieldsToInclude.ContainsKey(columnKey))
                            {
                                docTypeFieldsToInclude[columnKey] = new FieldInfo
                                {
                                    Name = docTypeField.Name,
                                    DisplayName = !string.IsNullOrEmpty(docTypeField.DisplayName) ? docTypeField.DisplayName : docTypeField.Name,
                                    TemplateFieldOrder = docTypeField.TemplateFieldOrder ?? int.MaxValue,
                                    ColumnKey = columnKey,
                                    DataType = docTypeField.DataTypeEnum,
                                    Format = docTypeField.Format
                                };
                            }
                        }
                    }
                }
            }

            // Queue grids that share the same content columns as their HTML grids
            bool isQueueWithContentColumns = IsQueueWithGridColumns(gridType);

            // Get queue-specific grid column keys
            string[] gridColumnKeys = null;
            // Grid keys are added only for queue grid types and only when content item IDs were
            // passed; otherwise the export has no queue columns and no populator runs further
            // down.
            if (isQueueWithContentColumns && contentItemIds != null && contentItemIds.Count > 0)
            {
                // The keys become raw column names placed right after the three standard columns,
                // in the order the grid lists them, and they are never renamed later.
                gridColumnKeys = GetGridColumnKeysForExport(gridType);
                foreach (string columnKey in gridColumnKeys)
                {
                    if (!dtResults.Columns.Contains(columnKey))
                    {
                        dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                    }
                }
            }

            // Add SystemField columns (only non-approval types)
            GridColumn.ColumnInfoCollection systemFieldCollection = SystemField.MasterColumnInfoForFieldOnlySearch;
            // Holds only the system fields whose column was actually added here, so the per-row
            // writer and the rename pass both work on exactly the same set.
            List<GridColumn.ColumnInfo> systemFieldsToInclude = new List<GridColumn.ColumnInfo>();
            foreach (GridColumn.ColumnInfo systemField in systemFieldCollection.Items)
            {
                // Approval process status and packet completion status are never exported through
                // this path.
                if ((systemField.SystemFieldType != SystemField.TypeOfField.ApprovalProcessStatus) &&
                    (systemField.SystemFieldType != SystemField.TypeOfField.PacketCompletionStatus))
                {
                    // Only system fields marked AllowUserAccess get a column.
                    if (systemField.AllowUserAccess)
                    {
                        string columnKey = systemField.Key;
                        // A system key that matches an existing column, such as a standard header
                        // or a grid key, is neither added nor recorded, so that system field is
                        // not written at all.
                        if (!dtResults.Columns.Contains(columnKey))
                        {
                            dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                            systemFieldsToInclude.Add(systemField);
                        }
                    }
                }
            }

            // Add field columns in template order
            foreach (KeyValuePair<string, FieldInfo> field in docTypeFieldsToInclude.OrderBy(
                         x => x.Value.TemplateFieldOrder))
            {
                // Field columns follow TemplateFieldOrder in ascending order; a field name equal
                // to a column already in the table adds no second column.
                string columnKey = field.Key;
                if (!dtResults.Columns.Contains(columnKey))
                {
                    dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                }
            }

            // Add line item field columns
            if (includeLineItems && lineItemFieldsToInclude.Count > 0)
            {
                foreach (KeyValuePair<string, FieldInfo> lineItemField in lineItemFieldsToInclude.OrderBy(
                             x => x.Value.TemplateFieldOrder))
                {
                    // The prefix keeps a line-item field apart from a normal field of the same
                    // name: a line-item field "Amount" gets the key "lineitem_Amount".
                    string columnKey = "lineitem_" + lineItemField.Key;
                    if (!dtResults.Columns.Contains(columnKey))
                    {
                        dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                    }
                }
            }

            // Track which document index each output row came from (for parallel array access)
            List<int> rowSourcePositions = new List<int>();

            // Process documents in batches (250 at a time)
            const int batchSize = 250;
            // Batches of 250: 600 IDs run at i = 0, 250 and 500 with sizes 250, 250 and 100. The
            // value i is passed as the batch start so the row positions recorded inside index the
            // full documentIds list.
            for (int i = 0; i < documentIds.Count; i += batchSize)
            {
                // Skip and Take keep the caller's order within each batch, and the batch loader
                // keeps that order when adding rows.
                List<Guid> batchDocumentIds = documentIds.Skip(i).Take(batchSize).ToList();
                // After this loop each table row has exactly one entry in rowSourcePositions: the
                // index in documentIds of the document it came from. The same index is used to
                // read contentItemIds, so that list must line up with documentIds item for item.
                LoadAndProcessDocumentBatch(
                    batchDocumentIds,
                    i,
                    rowSourcePositions,
                    dtResults,
                    docTypeFieldsToInclude,
                    lineItemFieldsToInclude,
                    docTypeFieldIdToColumnKey,
                    lineItemFieldIdToColumnKey,
                    systemFieldsToInclude,
                    includeLineItems);
            }

            // Bulk-fetch queue-specific grid values after all rows and headers are initialized
            if (isQueueWithContentColumns && contentItemIds != null && contentItemIds.Count > 0 && gridColumnKeys != null)
            {
                // Populators run only after every row exists because they walk rowSourcePositions
                // and address rows by number. Every grid type accepted by IsQueueWithGridColumns
                // has a case here.
                switch (gridType)
                {
                    // For history rows the content item IDs are ApprovalProcessCompletion IDs.
                    case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                        PopulateHistoryQueueGridColumns(
                            dtResults, rowSourcePositions, documentIds, contentItemIds, gridColumnKeys);
                        break;

                    // For the active approval grids the content item IDs are ApprovalProcessStep
                    // IDs.
                    case GridColumn.TypeOfGrid.ApprovalQueue:
                    case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                        PopulateActiveQueueGridColumns(
                            dtResults, rowSourcePositions, documentIds, contentItemIds, gridType, gridColumnKeys);
                        break;

                    // For work queue grids the content item IDs are WorkQueueDocument IDs.
                    case GridColumn.TypeOfGrid.WorkQueue:
                    case GridColumn.TypeOfGrid.AdminWorkQueue:
                        PopulateWorkQueueGridColumns(
                            dtResults, rowSourcePositions, documentIds, contentItemIds, gridType, gridColumnKeys);
                        break;

                    // Checked-out values are found by document ID, so contentItemIds is not
                    // passed.
                    case GridColumn.TypeOfGrid.CheckedOut:
                        PopulateCheckedOutGridColumns(
                            dtResults, rowSourcePositions, documentIds, gridColumnKeys);
                        break;

                    // For signature grids the content item IDs are SignatureSession IDs.
                    case GridColumn.TypeOfGrid.SignatureQueue:
                    case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                        PopulateSignatureQueueGridColumns(
                            dtResults, rowSourcePositions, documentIds, contentItemIds, gridColumnKeys);
                        break;
                }
            }

            // Rename columns with proper prefixes where the new name is not already taken.
            // At this point column names are the raw keys (i.e., the Key property of the
            // system field column info or the "lineitem_" + name for line item fields).
            // The remaining raw columns (Name, Catalog, DocumentType, and gridColumnKeys)
            // need no prefix.

            // Rename system field columns that were added
            foreach (GridColumn.ColumnInfo systemField in systemFieldsToInclude)
            {
                // A system column with key K is renamed to the SystemFieldColon resource, a space
                // and its localized header. The rename is skipped when that name already exists or
                // the raw column is absent, which leaves the raw key as the header.
                string columnKey = systemField.Key;
                string newColumnName = LocalizedResources.SR_SystemFieldColon + " " + systemField.LocalizedHeader;
                // Because of the check on the new name, the first rename wins: when two columns
                // would get the same header, the second keeps its raw key.
                if (!dtResults.Columns.Contains(newColumnName) && dtResults.Columns.Contains(columnKey))
                {
                    dtResults.Columns[columnKey].ColumnName = newColumnName;
                }
            }

            // Rename user field columns
            foreach (KeyValuePair<string, FieldInfo> field in docTypeFieldsToInclude)
            {
                // Non-line-item field columns become the FieldColon resource, a space and the
                // display name; the fallback lookups in both batch loaders build the same string.
                string columnKey = field.Key;
                string newColumnName = LocalizedResources.SR_FieldColon + " " + field.Value.DisplayName;
                if (!dtResults.Columns.Contains(newColumnName) && dtResults.Columns.Contains(columnKey))
                {
                    // Assigning ColumnName renames the column in place; its index and every cell
                    // already written stay as they are.
                    dtResults.Columns[columnKey].ColumnName = newColumnName;
                }
            }

            // Rename line item columns
            if (includeLineItems && lineItemFieldsToInclude.Count > 0)
            {
                foreach (KeyValuePair<string, FieldInfo> lineItemField in lineItemFieldsToInclude)
                {
                    // The "Line-Item: " prefix is a fixed string rather than a localized resource,
                    // and the fallback lookup in LoadAndProcessDocumentBatch uses the same
                    // literal.
                    string columnKey = "lineitem_" + lineItemField.Key;
                    string newColumnName = "Line-Item: " + lineItemField.Value.DisplayName;
                    if (!dtResults.Columns.Contains(newColumnName) && dtResults.Columns.Contains(columnKey))
                    {
                        dtResults.Columns[columnKey].ColumnName = newColumnName;
                    }
                }
            }
            // Set the table name so that BuildDocSetExportFile can create a separate worksheet
            // for this data.  gridType is passed in from the caller.
            dtResults.TableName = gridType.ToString() + "Item";

            // Create DataSet and add the DataTable
            DataSet dsResults = new DataSet("ContentCentral");
            // The DataSet is named "ContentCentral" and holds only this table, whose name is the
            // grid type plus "Item": a WorkQueue export gives "WorkQueueItem".
            dsResults.Tables.Add(dtResults);

            return dsResults;
        }

        /// <summary>
        /// Loads and processes a batch of documents (up to 250 at a time) for export.
        /// </summary>
        private static void LoadAndProcessDocumentBatch(
            List<Guid> batchDocumentIds,
            int batchStartIndex,
            List<int> rowSourcePositions,
            DataTable dtResultsMaster,
            Dictionary<string, FieldInfo> docTypeFieldsToInclude,
            Dictionary<string, FieldInfo> lineItemFieldsToInclude,
            Dictionary<Guid, string> docTypeFieldIdToColumnKey,
            Dictionary<Guid, string> lineItemFieldIdToColumnKey,
            List<GridColumn.ColumnInfo> systemFieldsToInclude,
            bool includeLineItems)            
        {
            // Preload all documents for this batch in one query
            Dictionary<Guid, DocumentS> documentsById = new Dictionary<Guid, DocumentS>();
            // Fields are grouped per document ID so each document's values can be read later
            // without another query per document.
            Dictionary<Guid, List<DocumentField>> docFieldsByDocId = new Dictionary<Guid, List<DocumentField>>();

            // Load all documents for this batch
            DocumentSCollection documents = DocumentSCollection.LoadByDocumentIdsBatch(
                batchDocumentIds,
                (string)null);

            // Documents with a null DocumentId are dropped; if the same ID appears twice, the last
            // loaded record is kept.
            foreach (DocumentS doc in documents)
            {
                if (doc.DocumentId != null)
                    documentsById[(Guid)doc.DocumentId] = doc;
            }

            // Load all document fields for this batch
            DocumentFieldCollection allFields = DocumentFieldCollection.LoadByDocumentIdsBatch(batchDocumentIds);
            // Fields with a null DocumentId are dropped, since they can't be tied to any row.
            foreach (DocumentField docField in allFields)
            {
                if (docField.DocumentId != null)
                {
                    Guid docId = (Guid)docField.DocumentId;
                    // The list for a document is created on first sight and then appended to, so
                    // each document's fields stay in load order.
                    if (!docFieldsByDocId.TryGetValue(docId, out List<DocumentField> fieldList))
                    {
                        fieldList = new List<DocumentField>();
                        docFieldsByDocId[docId] = fieldList;
                    }

                    fieldList.Add(docField);
                }
            }

            // Process documents in original order using preloaded data
            for (int i = 0; i < batchDocumentIds.Count; i++)
            {
                // Walking batchDocumentIds rather than the loaded collection keeps rows in the
                // caller's order, and i is the offset used for rowSourcePositions.
                Guid documentId = batchDocumentIds[i];
                // An ID with no loaded document, or a document whose DocTypeId is null or empty,
                // produces no row and no rowSourcePositions entry. The table can thus have fewer
                // rows than IDs, and the positions recorded can skip numbers.
                if (documentsById.ContainsKey(documentId))
                {
                    DocumentS doc = documentsById[documentId];

                    if (doc.DocTypeId != null && doc.DocTypeId != Guid.Empty)
                    {
                        // Calculate number of rows needed for line items
                        int maxRows = 1;
                        // Holds the parsed line items per column key for this document. maxRows
                        // becomes the largest item count among them: Qty with 3 items and Price
                        // with 2 gives 3 rows.
                        Dictionary<string, DocumentField.DocumentFieldLineItems> lineItemData =
                            new Dictionary<string, DocumentField.DocumentFieldLineItems>();

                        if (includeLineItems && lineItemFieldsToInclude.Count > 0 && docFieldsByDocId.ContainsKey(documentId))
                        {
                            foreach (DocumentField docField in docFieldsByDocId[documentId])
                            {
                                // Only stored fields whose definition maps to a line-item column
                                // are parsed in this loop.
                                if (docField.DocTypeFieldId != null && lineItemFieldIdToColumnKey.ContainsKey((Guid)docField.DocTypeFieldId)
                                    )
                                {
                                    string columnKey = lineItemFieldIdToColumnKey[(Guid)docField.DocTypeFieldId];
                                    if (!string.IsNullOrEmpty(docField.LineItems))
                                    {
                                        // If the line item XML fails to parse, the exception is
                                        // caught and that field is left out: it adds no data and
                                        // does not raise maxRows.
                                        try
                                        {
                                            DocumentField.DocumentFieldLineItems lineItems =
                                                DocumentField.DocumentFieldLineItems.FromXml(docField.LineItems);
                                            if ((lineItems != null) && (lineItems.Count > 0))
                                            {
                                                // The first parsed set per column is kept; a later
                                                // set for the same column is not stored but still
                                                // raises maxRows through the Math.Max below.
                                                if (!lineItemData.ContainsKey(columnKey))
                                                {
                                                    lineItemData[columnKey] = lineItems;
                                                }

                                                maxRows = Math.Max(maxRows, lineItems.Count);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }

                        // Create rows for this document (one per line item)
                        for (int rowIndex = 0; rowIndex < maxRows; rowIndex++)
                        {
                            // Rows.Add with no values starts every cell at the column default "".
                            // Each line-item row of one document records the same source index: a
                            // document at position 252 with 3 line-item rows adds 252 three times.
                            DataRow row = dtResultsMaster.Rows.Add();
                            rowSourcePositions.Add(batchStartIndex + i);

                            // Set standard column values
                            row[0] = doc.CurrentBaseName ?? "";
                            // Null names become empty strings. The standard values and all
                            // non-line-item values are repeated on every line-item row of the
                            // document.
                            row[1] = doc.CatalogName ?? "";
                            row[2] = doc.DocTypeName ?? "";

                            // Set SystemField values
                            foreach (GridColumn.ColumnInfo systemField in systemFieldsToInclude)
                            {
                                // System fields without a SystemFieldType are skipped.
                                if (systemField.SystemFieldType != null)
                                {
                                    // The column is looked up by raw key first; if that fails, the
                                    // first column whose name ends with the localized header is
                                    // used, which matches a column already renamed to the prefix
                                    // plus header.
                                    int colIndex = dtResultsMaster.Columns.IndexOf(systemField.Key);
                                    if (colIndex < 0)
                                    {
                                        for (int ci = 0; ci < dtResultsMaster.Columns.Count; ci++)
                                        {
                                            if (dtResultsMaster.Columns[ci].ColumnName.EndsWith(systemField.LocalizedHeader))
                                            {
                                                colIndex = ci;
                                                break;
                                            }
                                        }
                                    }

                                    if (colIndex >= 0)
                                    {
                                        // Values come from properties already loaded on the
                                        // DocumentS record, so no query runs per row.
                                        row[colIndex] = GetSystemFieldValueFromDocS(doc, systemField.SystemFieldType.Value);
                                    }
                                }
                            }

                            // Set field values
                            if (docFieldsByDocId.ContainsKey(documentId))
                            {
                                // Every stored field whose definition maps to a non-line-item
                                // column is formatted with that column's FieldInfo.
                                foreach (DocumentField docField in docFieldsByDocId[documentId])
                                {
                                    if (docField.DocTypeFieldId != null)
                                    {
                                        if (docTypeFieldIdToColumnKey.ContainsKey((Guid)docField.DocTypeFieldId))
                                        {
                                            string columnKey = docTypeFieldIdToColumnKey[(Guid)docField.DocTypeFieldId];
                                            int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                                            // If the raw key is missing, the renamed header built
                                            // from the FieldColon resource and the same display
                                            // name is tried instead.
                                            if (colIndex < 0)
                                            {
                                                FieldInfo fieldInfo = docTypeFieldsToInclude.ContainsKey(columnKey) ? docTypeFieldsToInclude[columnKey] : null;
                                                if (fieldInfo != null)
                                                {
                                                    string renamedColumnKey = LocalizedResources.SR_FieldColon + " " + fieldInfo.DisplayName;
                                                    colIndex = dtResultsMaster.Columns.IndexOf(renamedColumnKey);
                                                }
                                            }
                                            if (colIndex >= 0)
                                            {
                                                FieldInfo fieldInfo = docTypeFieldsToInclude.ContainsKey(columnKey) ? docTypeFieldsToInclude[columnKey] : null;
                                                string fieldValue = GetFieldDisplayValue(docField, fieldInfo);
                                                // A cell is written only while it is empty. When
                                                // several fields of one document map to the same
                                                // column, the first non-empty value is kept, and an
                                                // empty result leaves room for a later one.
                                                if (string.IsNullOrEmpty(row[colIndex] as string))
                                                {
                                                    row[colIndex] = fieldValue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Set line item values
                            if (includeLineItems && lineItemFieldsToInclude.Count > 0)
                            {
                                // Every line-item column is written on every row: the item at
                                // rowIndex when the field has one, otherwise "". With Qty at 3
                                // items and Price at 2, row 2 gets Qty's third item and an empty
                                // Price.
                                foreach (KeyValuePair<string, FieldInfo> lineItemField in lineItemFieldsToInclude)
                                {
                                    string columnKeyBase = lineItemField.Key;
                                    string exportColumnKey = "lineitem_" + columnKeyBase;
                                    int colIndex = dtResultsMaster.Columns.IndexOf(exportColumnKey);
                                    // If the raw "lineitem_" key is missing, the renamed
                                    // "Line-Item: " header built from the display name is tried.
                                    if (colIndex < 0)
                                    {
                                        string renamedColumnKey = "Line-Item: " + lineItemField.Value.DisplayName;
                                        colIndex = dtResultsMaster.Columns.IndexOf(renamedColumnKey);
                                    }
                                    if (colIndex >= 0)
                                    {
                                        if (lineItemData.ContainsKey(columnKeyBase))
                                        {
                                            DocumentField.DocumentFieldLineItems lineItems = lineItemData[columnKeyBase];
                                            if (rowIndex < lineItems.Count)
                                            {
                                                row[colIndex] = GetLineItemDisplayValue(lineItems[rowIndex]);
                                            }
                                            else
                                            {
                                                row[colIndex] = "";
                                            }
                                        }
                                        else
                                        {
                                            row[colIndex] = "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates a DataSet from a list of post-scan document IDs for export/download.
        /// Mirrors <see cref="GenerateFromDocumentIds"/> but reads from
        /// <c>PostScanDocument</c> and <c>PostScanDocumentField</c> tables instead of
        /// <c>DocumentS</c> and <c>DocumentField</c>.
        /// </summary>
        /// <param name="postScanDocumentIds">List of post-scan document IDs to include in the export.</param>
        /// <param name="gridType">The type of grid this query is for.</param>
        /// <param name="user">The <see cref="User"/> performing the export.</param>
        /// <returns>A DataSet with the columns and values for the results.</returns>
        public static DataSet GenerateFromPostScanDocumentIds(
            List<Guid> postScanDocumentIds,
            GridColumn.TypeOfGrid gridType,
            User user)
        {
            // Standard column headers - same as active document export
            DataTable dtResults = new DataTable();
            // Same three standard columns as the active export, at indexes 0 to 2;
            // LoadAndProcessPostScanDocumentBatch writes them by position.
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Name));
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Catalog));
            dtResults.Columns.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_DocumentType));

            // Collect distinct DocType IDs from the post-scan documents
            HashSet<Guid> docTypeIds = PostScanDocumentCollection.GetDistinctDocTypeIds(postScanDocumentIds);

            // Collect all unique non-line-item field names across all document types
            Dictionary<string, FieldInfo> docTypeFieldsToInclude = new Dictionary<string, FieldInfo>();
            // Only non-line-item fields are collected, and this export adds no system field or
            // line-item columns.
            Dictionary<Guid, string> docTypeFieldIdToColumnKey = new Dictionary<Guid, string>();

            foreach (Guid docTypeId in docTypeIds)
            {
                DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();
                // Only non-line-item definitions are requested; IsLineItem is still checked again
                // below.
                docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);

                foreach (DocTypeField docTypeField in docTypeFieldCollection)
                {
                    // A null HideFieldInUI counts as visible; only an explicit true drops the
                    // field.
                    if (docTypeField.HideFieldInUI != null && (bool)docTypeField.HideFieldInUI)
                        continue;

                    if (DocTypeField.SpecialResultsFields == null ||
                        !DocTypeField.SpecialResultsFields.Contains(docTypeField.Name, StringComparer.InvariantCulture))
                    {
                        // A field flagged as a line item is skipped even if the load returned it.
                        if (docTypeField.IsLineItem != null && (bool)docTypeField.IsLineItem)
                            continue;

                        string columnKey = docTypeField.Name;

                        // Store mapping from Id to column key for lookup when processing
                        docTypeFieldIdToColumnKey[(Guid)docTypeField.Id] = columnKey;

                        // First-wins per name, as in the active export: later doc types with the
                        // same field name only add their Id mapping.
                        if (!docTypeFieldsToInclude.ContainsKey(columnKey))
                        {
                            docTypeFieldsToInclude[columnKey] = new FieldInfo
                            {
                                Name = docTypeField.Name,
                                DisplayName = !string.IsNullOrEmpty(docTypeField.DisplayName) ? docTypeField.DisplayName : docTypeField.Name,
                                TemplateFieldOrder = docTypeField.TemplateFieldOrder ?? int.MaxValue,
                                ColumnKey = columnKey,
                                DataType = docTypeField.DataTypeEnum,
                                Format = docTypeField.Format
                            };
                        }
                    }
                }
            }

            // Add grid-specific queue columns (same keys as the HTML grid columns)
            string[] gridColumnKeys = GetGridColumnKeysForExport(gridType);
            // Unlike the active export, grid keys here depend neither on IsQueueWithGridColumns
            // nor on a content item list: any grid type with keys in GetGridColumnKeysForExport
            // adds them.
            bool hasGridColumns = gridColumnKeys != null && gridColumnKeys.Length > 0;
            if (hasGridColumns)
            {
                foreach (string columnKey in gridColumnKeys)
                {
                    if (!dtResults.Columns.Contains(columnKey))
                    {
                        dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                    }
                }
            }

            // Add field columns in template order
            foreach (KeyValuePair<string, FieldInfo> field in docTypeFieldsToInclude.OrderBy(
                         x => x.Value.TemplateFieldOrder))
            {
                string columnKey = field.Key;
                if (!dtResults.Columns.Contains(columnKey))
                {
                    dtResults.Columns.Add(CreateNewTextDataColumn(columnKey));
                }
            }

            // Track which document index each output row came from (for parallel array access)
            List<int> rowSourcePositions = new List<int>();

            // Process documents in batches (250 at a time)
            const int batchSize = 250;
            // Batches of 250 IDs, with i passed as the batch start so recorded row positions index
            // the full postScanDocumentIds list.
            for (int i = 0; i < postScanDocumentIds.Count; i += batchSize)
            {
                List<Guid> batchIds = postScanDocumentIds.Skip(i).Take(batchSize).ToList();
                // Each loaded post-scan document adds one row and one position entry; an ID that
                // doesn't load adds neither.
                LoadAndProcessPostScanDocumentBatch(
                    batchIds,
                    i,
                    rowSourcePositions,
                    dtResults,
                    docTypeFieldsToInclude,
                    docTypeFieldIdToColumnKey);
            }

            // Bulk-fetch grid-specific post-scan values
            if (hasGridColumns)
            {
                // The coding queue populator runs for whichever grid type was passed. Keys other
                // than DateCaptured, PagesCaptured and User are overwritten with an empty string
                // there.
                PopulateCodingQueueGridColumns(
                    dtResults, rowSourcePositions, postScanDocumentIds, gridType, gridColumnKeys);
            }

            // Rename field columns with "Field:" prefix and handle duplicates
            foreach (KeyValuePair<string, FieldInfo> field in docTypeFieldsToInclude)
            {
                // The rename is skipped when the new header already exists or the raw column is
                // gone, so the first field to claim a header keeps it and later ones keep their
                // raw keys.
                string columnKey = field.Key;
                string newColumnName = LocalizedResources.SR_FieldColon + " " + field.Value.DisplayName;
                if (!dtResults.Columns.Contains(newColumnName) && dtResults.Columns.Contains(columnKey))
                {
                    dtResults.Columns[columnKey].ColumnName = newColumnName;
                }
            }

            // Set the table name so that BuildDocSetExportFile can create a separate worksheet
            dtResults.TableName = gridType.ToString() + "Item";

            // Create DataSet and add the DataTable
            DataSet dsResults = new DataSet("ContentCentral");
            // Like the active export: a "ContentCentral" DataSet holding a single table named
            // after the grid type plus "Item".
            dsResults.Tables.Add(dtResults);

            return dsResults;
        }

        /// <summary>
        /// Loads and processes a batch of post-scan documents (up to 250 at a time) for export.
        /// Takes the name (from the document path) and DocType of each PostScanDocument,
        /// then populates the field columns from PostScanDocumentField records.
        /// </summary>
        private static void LoadAndProcessPostScanDocumentBatch(
            List<Guid> batchIds,
            int batchStartIndex,
            List<int> rowSourcePositions,
            DataTable dtResultsMaster,
            Dictionary<string, FieldInfo> docTypeFieldsToInclude,
            Dictionary<Guid, string> docTypeFieldIdToColumnKey)
        {
            // Preload PostScanDocument records for this batch
            Dictionary<Guid, PostScanDocInfo> docInfoById = new Dictionary<Guid, PostScanDocInfo>();
            // Records with a null Id are dropped, and a repeated Id keeps the last record loaded.
            PostScanDocumentCollection postScanDocs = PostScanDocumentCollection.LoadByIdsBatch(batchIds);
            foreach (PostScanDocument doc in postScanDocs)
            {
                if (doc.Id != null)
                {
                    // The name is the part after the last backslash: "C:\Scans\doc01.tif" gives
                    // "doc01.tif". A path with no backslash, or one that ends in a backslash, is
                    // kept whole, and a null path gives "".
                    string docPath = doc.DocumentPath ?? "";
                    string name = docPath;
                    int lastSlash = docPath.LastIndexOf('\\');
                    if (lastSlash >= 0 && lastSlash < docPath.Length - 1)
                        name = docPath.Substring(lastSlash + 1);

                    docInfoById[doc.Id.Value] = new PostScanDocInfo
                    {
                        Name = name,
                        DocTypeId = doc.DocTypeId
                    };
                }
            }

            // Batch-load Catalog and DocType names for all unique DocType IDs
            Dictionary<Guid, string[]> docTypeDisplayById = new Dictionary<Guid, string[]>();
            // Distinct doc type IDs of this batch; each is loaded once along with its catalog,
            // instead of once per document.
            List<Guid> uniqueDocTypeIds = docInfoById.Values
                .Where(x => x.DocTypeId != null)
                .Select(x => (Guid)x.DocTypeId)
                .Distinct()
                .ToList();

            foreach (Guid docTypeId in uniqueDocTypeIds)
            {
                if (!docTypeDisplayById.ContainsKey(docTypeId))
                {
                    DocType docType = new DocType();
                    // A doc type that fails to load gets no entry, so its rows keep "" in Catalog
                    // and DocumentType. A missing catalog ID or a failed catalog load gives an
                    // empty catalog name.
                    if (docType.LoadByPrimaryKey(docTypeId))
                    {
                        string catalogName = "";
                        if (docType.CatalogId != null)
                        {
                            Catalog catalog = new Catalog();
                            if (catalog.LoadByPrimaryKey((Guid)docType.CatalogId))
                                catalogName = catalog.Name ?? "";
                        }

                        // The array holds the catalog name at index 0 and the doc type name at
                        // index 1, matching the order of the standard columns.
                        docTypeDisplayById[docTypeId] = new string[] { catalogName, docType.Name ?? "" };
                    }
                }
            }

            // Preload all post-scan document fields for this batch
            Dictionary<Guid, List<PostScanDocumentField>> fieldsByDocId = new Dictionary<Guid, List<PostScanDocumentField>>();
            // Fields are grouped per post-scan document ID; fields with a null document ID are
            // dropped.
            PostScanDocumentFieldCollection allFields = PostScanDocumentFieldCollection.LoadByPostScanDocumentIdsBatch(batchIds);
            foreach (PostScanDocumentField f in allFields)
            {
                if (f.PostScanDocumentId != null)
                {
                    Guid docId = (Guid)f.PostScanDocumentId;
                    if (!fieldsByDocId.TryGetValue(docId, out List<PostScanDocumentField> fieldList))
                    {
                        fieldList = new List<PostScanDocumentField>();
                        fieldsByDocId[docId] = fieldList;
                    }

                    fieldList.Add(f);
                }
            }

            // Create one output row per post-scan document
            for (int i = 0; i < batchIds.Count; i++)
            {
                Guid docId = batchIds[i];
                // An ID whose record didn't load gets no row and no position entry, so later
                // positions can skip numbers.
                if (!docInfoById.TryGetValue(docId, out PostScanDocInfo info))
                    continue;

                DataRow row = dtResultsMaster.Rows.Add();
                // Positions are offsets into the full postScanDocumentIds list, which
                // PopulateCodingQueueGridColumns reads back.
                rowSourcePositions.Add(batchStartIndex + i);

                // Fixed columns: Name, Catalog, DocumentType
                row[0] = info.Name;
                // If the document has no doc type, or its doc type didn't load, Catalog and
                // DocumentType stay at the default "".
                if (info.DocTypeId != null && docTypeDisplayById.ContainsKey((Guid)info.DocTypeId))
                {
                    string[] displayNames = docTypeDisplayById[(Guid)info.DocTypeId];
                    row[1] = displayNames[0];
                    row[2] = displayNames[1];
                }

                // Populate custom field columns
                if (fieldsByDocId.TryGetValue(docId, out List<PostScanDocumentField> fields))
                {
                    foreach (PostScanDocumentField f in fields)
                    {
                        // Stored fields whose DocTypeFieldId has no column mapping, such as
                        // hidden, special or line-item fields, are ignored.
                        if (f.DocTypeFieldId != null && docTypeFieldIdToColumnKey.TryGetValue((Guid)f.DocTypeFieldId, out string columnKey))
                        {
                            int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                            // If the raw key is missing, the header renamed with the FieldColon
                            // resource and the display name is tried.
                            if (colIndex < 0)
                            {
                                // Try localized column name
                                if (docTypeFieldsToInclude.TryGetValue(columnKey, out FieldInfo fi))
                                {
                                    string renamedColumnKey = LocalizedResources.SR_FieldColon + " " + fi.DisplayName;
                                    colIndex = dtResultsMaster.Columns.IndexOf(renamedColumnKey);
                                }
                            }

                            if (colIndex >= 0)
                            {
                                // A null FieldInfo leaves the formatter able to return only the
                                // field's text.
                                docTypeFieldsToInclude.TryGetValue(columnKey, out FieldInfo fieldInfo);
                                string fieldValue = GetPostScanFieldDisplayValue(f, fieldInfo);
                                // Only an empty cell is written, so when several fields map to the
                                // same column the first non-empty value stays.
                                if (string.IsNullOrEmpty(row[colIndex] as string))
                                {
                                    row[colIndex] = fieldValue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the display string for a post-scan <see cref="PostScanDocumentField"/>,
        /// picking the correct typed column based on the field's configured data type.
        /// </summary>
        private static string GetPostScanFieldDisplayValue(PostScanDocumentField f, FieldInfo fieldInfo)
        {
            // A null field gives an empty string.
            if (f == null)
                return "";

            // A text value takes precedence
            if (!string.IsNullOrEmpty(f.FieldText))
                return f.FieldText;

            // Text takes precedence whatever the data type; typed values are read only when the
            // text is empty and the FieldInfo is known.
            if (fieldInfo != null)
            {
                if (fieldInfo.DataType == DocTypeFieldDataType.Date)
                {
                    // DateTime.MinValue is treated like a missing date.
                    if (f.FieldDate != null && f.FieldDate != DateTime.MinValue)
                    {
                        // Only years after 2000 are shown: any date in 2000 or earlier gives an
                        // empty string.
                        if (f.FieldDate.Value.Year > 2000)
                        {
                            // With Format "yyyy-MM-dd", 5 March 2024 gives "2024-03-05"; the
                            // default "M/d/yyyy" gives "3/5/2024". In a custom format "/" is
                            // replaced by the current culture's date separator.
                            return !string.IsNullOrEmpty(fieldInfo.Format)
                                ? f.FieldDate.Value.ToString(fieldInfo.Format)
                                : f.FieldDate.Value.ToString("M/d/yyyy");
                        }
                    }
                }

                if (fieldInfo.DataType == DocTypeFieldDataType.Numeric)
                {
                    // Zero counts as empty: 0 gives "", while 12.50 gives "12.50" written with the
                    // current culture's decimal separator.
                    if (f.FieldNumeric != null && f.FieldNumeric.Value != 0m)
                        return f.FieldNumeric.Value.ToString();
                }
            }

            // Other data types, and empty or zero typed values, give an empty string.
            return "";
        }

        /// <summary>
        /// Creates a new DataColumn of type string.
        /// </summary>
        private static DataColumn CreateNewTextDataColumn(string columnName)
        {
            // AllowDBNull false with DefaultValue "" means every cell of a new row starts as ""
            // and the column rejects DBNull. The row writers depend on that starting value when
            // they test cells with string.IsNullOrEmpty.
            return new DataColumn(columnName, typeof(string))
            {
                AllowDBNull = false,
                DefaultValue = ""
            };
        }

        /// <summary>
        /// Gets the display value for a DocumentField.
        /// </summary>
        private static string GetFieldDisplayValue(DocumentField df, FieldInfo fieldInfo)
        {
            // A null field gives an empty string.
            if (df == null)
                return "";

            // Precedence is memo text, then index text, then the typed date or number chosen by
            // the FieldInfo's data type.
            if (!string.IsNullOrEmpty(df.MemoFieldText))
                return df.MemoFieldText;

            if (!string.IsNullOrEmpty(df.IndexFieldText))
                return df.IndexFieldText;

            if (fieldInfo != null)
            {
                if (fieldInfo.DataType == DocTypeFieldDataType.Date)
                {
                    if (df.IndexFieldDate != null && df.IndexFieldDate != DateTime.MinValue)
                    {
                        return !string.IsNullOrEmpty(fieldInfo.Format)
                            ? df.IndexFieldDate.Value.ToString(fieldInfo.Format)
                            : df.IndexFieldDate.Value.ToString("M/d/yyyy");
                    }
                }

                if (fieldInfo.DataType == DocTypeFieldDataType.Numeric)
                {
                    // Zero counts as empty, so a numeric field holding 0 exports as "".
                    if (df.IndexFieldNumeric != null && df.IndexFieldNumeric.Value != 0m)
                        return df.IndexFieldNumeric.Value.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Gets the display value for a DocumentFieldLineItem.
        /// </summary>
        private static string GetLineItemDisplayValue(DocumentField.DocumentFieldLineItem lineItem)
        {
            // A null line item gives an empty string.
            if (lineItem == null)
                return "";

            // Precedence is memo text, index text, number, then date. With no FieldInfo there is
            // no data type or format: a non-zero number wins over a date, and dates always use
            // "M/d/yyyy".
            if (!string.IsNullOrEmpty(lineItem.MemoFieldText))
                return lineItem.MemoFieldText;

            if (!string.IsNullOrEmpty(lineItem.IndexFieldText))
                return lineItem.IndexFieldText;

            if (lineItem.IndexFieldNumeric != null && lineItem.IndexFieldNumeric.Value != 0m)
                return lineItem.IndexFieldNumeric.Value.ToString();

            if ((lineItem.IndexFieldDate != null) && (lineItem.IndexFieldDate != DateTime.MinValue))
                return lineItem.IndexFieldDate.Value.ToString("M/d/yyyy");

            return "";
        }

        /// <summary>
        /// Gets the display value for a SystemField that has been batch-loaded on a DocumentS object.
        /// </summary>
        private static string GetSystemFieldValueFromDocS(DocumentS doc, SystemField.TypeOfField fieldType)
        {
            // A null document gives an empty string for every system field.
            if (doc == null)
                return "";

            // Only the types listed below produce a value; any other system field type exports as
            // "".
            switch (fieldType)
            {
                // DateModified comes from the creation time of the current version, shown as local
                // short date and long time, e.g. "3/5/2024 2:07:09 PM" under en-US.
                case SystemField.TypeOfField.DateModified:
                    if (doc.CurrentDocVersionCreatedUtc == null)
                        return "";
                    return doc.CurrentDocVersionCreatedUtc.Value.ToLocalTime().ToShortDateString()
                           + " "
                           + doc.CurrentDocVersionCreatedUtc.Value.ToLocalTime().ToLongTimeString();

                // LastModifiedByUser is the domain user name of the current version, or "" when it
                // is null.
                case SystemField.TypeOfField.LastModifiedByUser:
                    return doc.CurrentDomainUserName ?? "";

                case SystemField.TypeOfField.FilePath:
                    // FilePath joins DocFolder and CurrentDocName directly with no separator
                    // added; a null part counts as empty in the concatenation.
                    return doc.DocFolder + doc.CurrentDocName;

                case SystemField.TypeOfField.PagesCaptured:
                    if (doc.CurrentPagesCaptured == null)
                        return "";
                    // "N0" groups thousands and drops decimals: 1234567 gives "1,234,567" under
                    // en-US.
                    return doc.CurrentPagesCaptured.Value.ToString("N0");

                case SystemField.TypeOfField.FileSize:
                    if (doc.CurrentFileSize == null)
                        return "";
                    return doc.CurrentFileSize.Value.ToString("N0");

                case SystemField.TypeOfField.VersionMajor:
                    if (doc.CurrentVersionMajor == null)
                        return "";
                    return doc.CurrentVersionMajor.Value.ToString("N0");

                // DateCreated comes from the document's own creation time rather than the current
                // version's, in the same local format as DateModified.
                case SystemField.TypeOfField.DateCreated:
                    if (doc.DocCreatedUtc == null)
                        return "";
                    return doc.DocCreatedUtc.Value.ToLocalTime().ToShortDateString()
                           + " "
                           + doc.DocCreatedUtc.Value.ToLocalTime().ToLongTimeString();

                default:
                    return "";
            }
        }

        #endregion

        #region Queue-Specific Grid Column Populators

        /// <summary>
        /// Populates grid-specific columns for the coding queue (post-scan documents) export.
        /// </summary>
        private static void PopulateCodingQueueGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> postScanDocumentIds,
            GridColumn.TypeOfGrid gridType,
            string[] gridColumnKeys)
        {
            // Batch-load all PostScanDocument records by their IDs
            Dictionary<Guid, PostScanDocument> postScanDocsById = new Dictionary<Guid, PostScanDocument>();
            // The post-scan records are loaded again here, 250 per call, keyed by Id; a repeated
            // Id keeps the last record.
            for (int i = 0; i < postScanDocumentIds.Count; i += 250)
            {
                List<Guid> batch = postScanDocumentIds.Skip(i).Take(250).ToList();
                PostScanDocumentCollection loaded = PostScanDocumentCollection.LoadByIdsBatch(batch);
                foreach (PostScanDocument doc in loaded)
                {
                    if (doc.Id != null)
                        postScanDocsById[(Guid)doc.Id] = doc;
                }
            }

            // For AdminCodingQueue, load all referenced users
            Dictionary<Guid, User> usersById = null;
            // Only AdminCodingQueue lists the "User" key, so user records are loaded for that grid
            // alone.
            if (gridColumnKeys.Contains("User"))
            {
                IEnumerable<Guid> userIds = postScanDocsById.Values
                    .Where(p => p.UserId != null)
                    .Select(p => (Guid)p.UserId);
                // LoadUsersByIds runs one load per distinct user ID.
                usersById = LoadUsersByIds(userIds);
            }

            // Populate rows
            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            // Rows and position entries are added in pairs, so both counts match; each row reads
            // its source document through its position.
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                // Positions out of range, or documents not loaded, skip the row and leave its grid
                // cells at "".
                if (sourcePos < 0 || sourcePos >= postScanDocumentIds.Count) continue;

                if (!postScanDocsById.TryGetValue(postScanDocumentIds[sourcePos], out PostScanDocument postScanDoc))
                    continue;

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    string cellValue = "";
                    // DateCaptured is the record's creation time shown in local time.
                    if (columnKey == "DateCaptured")
                    {
                        if (postScanDoc.CreatedUtc != null)
                            cellValue = FormatDateTimeLocal((DateTime)postScanDoc.CreatedUtc);
                    }
                    else if (columnKey == "PagesCaptured")
                    {
                        if (postScanDoc.PagesCaptured != null)
                            cellValue = postScanDoc.PagesCaptured.Value.ToString("N0");
                    }
                    else if (columnKey == "User")
                    {
                        // Any exception while resolving the user is caught, and the cell stays
                        // empty.
                        try
                        {
                            if (postScanDoc.UserId != null && usersById != null &&
                                usersById.TryGetValue((Guid)postScanDoc.UserId, out User cUser))
                            {
                                cellValue = cUser.UserName ?? "";
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The cell is always written, so unhandled keys end up as "".
                    dataRow[colIndex] = cellValue;
                }
            }
        }

        /// <summary>
        /// Batch-loads <see cref="User"/> objects for the given IDs.
        /// Returns a dictionary keyed by User.Id.
        /// </summary>
        private static Dictionary<Guid, User> LoadUsersByIds(IEnumerable<Guid> userIds)
        {
            // Keyed by the requested ID; each distinct ID is loaded once with LoadByPrimaryKey.
            Dictionary<Guid, User> result = new Dictionary<Guid, User>();
            foreach (Guid uid in userIds)
            {
                // A failed load isn't stored, so a repeated failed ID is tried again and is absent
                // from the result; callers then leave the name empty.
                if (!result.ContainsKey(uid))
                {
                    User u = new User();
                    if (u.LoadByPrimaryKey(uid))
                        result[uid] = u;
                }
            }

            return result;
        }

        /// <summary>
        /// Populates grid-specific columns for work queue export.
        /// Fields: DateReceived (CreatedUtc), Expiration, Type, UserGroup (User or Group name).
        /// </summary>
        private static void PopulateWorkQueueGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> documentIds,
            List<Guid> contentItemIds,
            GridColumn.TypeOfGrid gridType,
            string[] gridColumnKeys)
        {
            // Batch-load WorkQueueDocument records by their IDs
            Dictionary<Guid, WorkQueueDocument> wqdsById = new Dictionary<Guid, WorkQueueDocument>();
            // Content item IDs are WorkQueueDocument IDs here, loaded 250 per call; a repeated Id
            // keeps the last record.
            for (int i = 0; i < contentItemIds.Count; i += 250)
            {
                List<Guid> batch = contentItemIds.Skip(i).Take(250).ToList();
                WorkQueueDocumentCollection loaded = WorkQueueDocumentCollection.LoadByIdsBatch(batch);
                foreach (WorkQueueDocument wqd in loaded)
                {
                    if (wqd.Id != null)
                        wqdsById[(Guid)wqd.Id] = wqd;
                }
            }

            // Collect unique user IDs and group IDs
            List<Guid> userIds = new List<Guid>();
            List<Guid> groupIds = new List<Guid>();
            // User and group IDs are gathered by member type and may repeat; the loaders skip
            // repeats.
            foreach (WorkQueueDocument wqd in wqdsById.Values)
            {
                if (wqd.TypeEnum == WorkQueueDocument.MemberType.User && wqd.UserId != null)
                    userIds.Add((Guid)wqd.UserId);
                else if (wqd.TypeEnum == WorkQueueDocument.MemberType.Group && wqd.GroupId != null)
                    groupIds.Add((Guid)wqd.GroupId);
            }

            // Load User/Group names in batch
            Dictionary<Guid, User> userCache = LoadUsersByIds(userIds);
            Dictionary<Guid, Group> groupCache = LoadGroupsByIds(groupIds);

            // Use BusinessHoursCalculation for expiration calculations
            BusinessHoursCalculation bhc = new BusinessHoursCalculation((string)null);

            // Populate rows
            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            // Each row looks up its work queue record through its position in contentItemIds.
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                if (sourcePos < 0 || sourcePos >= contentItemIds.Count) continue;

                // Rows with a bad position or no loaded record are skipped, and their grid cells
                // stay "".
                if (!wqdsById.TryGetValue(contentItemIds[sourcePos], out WorkQueueDocument wqd))
                    continue;

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    string cellValue = "";
                    // DateReceived is the record's creation time shown in local time.
                    if (columnKey == "DateReceived")
                    {
                        if (wqd.CreatedUtc != null)
                            cellValue = FormatDateTimeLocal((DateTime)wqd.CreatedUtc);
                    }
                    else if (columnKey == "Expiration")
                    {
                        // Expiration counts multiplier intervals forward from creation through
                        // GetResultingDateFromIntervalInFuture. It shows "Expired" once now is at
                        // or past that date, otherwise the date in local time; a missing
                        // multiplier, interval or creation time leaves the cell empty.
                        System.Nullable<WorkQueueIntervalType> intervalType = wqd.ExpirationIntervalAsEnum;
                        System.Nullable<int> multiplier = wqd.ExpirationMultiplier;
                        if (multiplier != null && intervalType != null && wqd.CreatedUtc != null)
                        {
                            try
                            {
                                // Forcing the Kind to Utc makes the DateTimeOffset conversion use
                                // a zero offset; with an Unspecified or Local Kind the conversion
                                // would apply the server's local offset.
                                DateTimeOffset itemAsOf = (DateTimeOffset)DateTime.SpecifyKind(
                                    (DateTime)wqd.CreatedUtc, DateTimeKind.Utc);
                                DateTimeOffset expirationDate = bhc.GetResultingDateFromIntervalInFuture(
                                    itemAsOf, (int)multiplier, (WorkQueueIntervalType)intervalType);
                                cellValue = (DateTimeOffset.UtcNow >= expirationDate)
                                    ? "Expired"
                                    : FormatDateTimeLocal(expirationDate.UtcDateTime);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (columnKey == "Type")
                    {
                        // Type is the record's raw type string.
                        cellValue = wqd.Type ?? "";
                    }
                    else if (columnKey == "UserGroup")
                    {
                        // User members show the domain user name and group members the group name;
                        // IDs that didn't load leave the cell empty.
                        if (wqd.TypeEnum == WorkQueueDocument.MemberType.User && wqd.UserId != null)
                        {
                            if (userCache.TryGetValue((Guid)wqd.UserId, out User u))
                                cellValue = u.DomainUserName ?? "";
                        }
                        else if (wqd.TypeEnum == WorkQueueDocument.MemberType.Group && wqd.GroupId != null)
                        {
                            if (groupCache.TryGetValue((Guid)wqd.GroupId, out Group g))
                                cellValue = g.Name ?? "";
                        }
                    }

                    dataRow[colIndex] = cellValue;
                }
            }
        }

        /// <summary>
        /// Batch-loads <see cref="Group"/> objects for the given IDs.
        /// Returns a dictionary keyed by Group.Id.
        /// </summary>
        private static Dictionary<Guid, Group> LoadGroupsByIds(IEnumerable<Guid> groupIds)
        {
            // Keyed by the requested ID; each distinct ID is loaded once.
            Dictionary<Guid, Group> result = new Dictionary<Guid, Group>();
            foreach (Guid gid in groupIds)
            {
                // A failed load isn't stored, so that ID is missing from the result and is tried
                // again if repeated.
                if (!result.ContainsKey(gid))
                {
                    Group g = new Group();
                    if (g.LoadByPrimaryKey(gid))
                        result[gid] = g;
                }
            }

            return result;
        }

        /// <summary>
        /// Populates grid-specific columns for checked-out export.
        /// Fields: DateCheckedOut.
        /// </summary>
        private static void PopulateCheckedOutGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> documentIds,
            string[] gridColumnKeys)
        {
            // Batch-load all DocumentCheckedOut records by DocumentId
            Dictionary<Guid, DocumentCheckedOut> checkedOutByDocId = new Dictionary<Guid, DocumentCheckedOut>();
            // Checked-out records are keyed by document ID, 250 IDs per call; if several records
            // share a document, the last one loaded is kept.
            for (int i = 0; i < documentIds.Count; i += 250)
            {
                List<Guid> batch = documentIds.Skip(i).Take(250).ToList();
                DocumentCheckedOutCollection loaded = DocumentCheckedOutCollection.LoadByDocumentIdsBatch(batch);
                foreach (DocumentCheckedOut co in loaded)
                {
                    if (co.DocumentId != null)
                        checkedOutByDocId[(Guid)co.DocumentId] = co;
                }
            }

            // Populate rows
            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                if (sourcePos < 0 || sourcePos >= documentIds.Count) continue;

                // Documents with no checked-out record are skipped, and their cells stay "".
                if (!checkedOutByDocId.TryGetValue(documentIds[sourcePos], out DocumentCheckedOut checkedOut))
                    continue;

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    // Only DateCheckedOut is handled; a null checkout time leaves the cell at "".
                    if (columnKey == "DateCheckedOut")
                    {
                        if (checkedOut.CheckedOutUtc != null)
                            dataRow[colIndex] = FormatDateTimeLocal((DateTime)checkedOut.CheckedOutUtc);
                    }
                }
            }
        }

        /// <summary>
        /// Populates grid-specific columns for the signature queue export.
        /// The queue grid's "DateReceived" column is backed by
        /// <see cref="SignatureSession.CreatedUtc"/>.
        /// </summary>
        private static void PopulateSignatureQueueGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> documentIds,
            List<Guid> contentItemIds,
            string[] gridColumnKeys)
        {
            // contentItemIds are SignatureSession record IDs
            Dictionary<Guid, DateTime> receivedBySession = new Dictionary<Guid, DateTime>();
            // Sessions are loaded 250 IDs per call and only their creation times are kept.
            for (int i = 0; i < contentItemIds.Count; i += 250)
            {
                List<Guid> batch = contentItemIds.Skip(i).Take(250).ToList();
                SignatureSessionCollection loaded = SignatureSessionCollection.LoadByIdsBatch(batch);
                foreach (SignatureSession session in loaded)
                {
                    // Sessions with a null Id or creation time aren't stored, so their rows keep
                    // "" in DateReceived.
                    if (session.Id != null && session.CreatedUtc != null)
                        receivedBySession[(Guid)session.Id] = (DateTime)session.CreatedUtc;
                }
            }

            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                // There is no early skip for a missing session; the lookup below simply leaves the
                // cell untouched.
                if (sourcePos < 0 || sourcePos >= contentItemIds.Count) continue;

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    if (columnKey == "DateReceived")
                    {
                        if (receivedBySession.TryGetValue(contentItemIds[sourcePos], out DateTime createdUtc))
                            dataRow[colIndex] = FormatDateTimeLocal(createdUtc);
                    }
                }
            }
        }

        #endregion

        #region Approval Queue Populators

        /// <summary>
        /// Populates grid-specific columns for active approval queue export
        /// (ApprovalQueue, AdminApprovalQueue, ReviewApprovalQueue).
        /// Batch-loads ApprovalProcessStep, ApprovalProcess, ApprovalProcessMember,
        /// ApprovalProcessStepCompletion data and fields that require dynamically
        /// calculated values (such as deadline expressions).
        /// </summary>
        private static void PopulateActiveQueueGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> documentIds,
            List<Guid> contentItemIds,
            GridColumn.TypeOfGrid gridType,
            string[] gridColumnKeys)
        {
            // Batch-load all ApprovalProcessStep records by their IDs (contentItemIds)
            Dictionary<Guid, ApprovalProcessStep> stepsById = new Dictionary<Guid, ApprovalProcessStep>();
            // Content item IDs are ApprovalProcessStep IDs, loaded 250 per call; a repeated Id
            // keeps the last step.
            for (int i = 0; i < contentItemIds.Count; i += 250)
            {
                List<Guid> batch = contentItemIds.Skip(i).Take(250).ToList();
                ApprovalProcessStepCollection loaded = ApprovalProcessStepCollection.LoadByIdsBatch(batch);
                foreach (ApprovalProcessStep aps in loaded)
                {
                    if (aps.Id != null)
                        stepsById[(Guid)aps.Id] = aps;
                }
            }

            // Collect unique approval process IDs from the loaded steps
            Dictionary<Guid, List<ApprovalProcessMember>> processMembers =
                new Dictionary<Guid, List<ApprovalProcessMember>>();
            Dictionary<Guid, ApprovalProcess> processesById = new Dictionary<Guid, ApprovalProcess>();
            Dictionary<Guid, ApprovalProcessMember> memberLookup = new Dictionary<Guid, ApprovalProcessMember>();

            // Collect needed IDs first
            List<Guid> processIds = new List<Guid>();
            // Each process ID is seeded with an empty member list on first sight, which also makes
            // processIds hold each ID only once.
            foreach (ApprovalProcessStep aps in stepsById.Values)
            {
                if (aps.ApprovalProcessId != null)
                {
                    Guid pid = (Guid)aps.ApprovalProcessId;
                    if (!processMembers.ContainsKey(pid))
                    {
                        processMembers[pid] = new List<ApprovalProcessMember>();
                        processIds.Add(pid);
                    }
                }
            }

            // Batch-load ApprovalProcess + ApprovalProcessMember for all process IDs
            for (int i = 0; i < processIds.Count; i += 1000)
            {
                // Processes and their members are loaded 1000 process IDs per call.
                List<Guid> batch = processIds.Skip(i).Take(1000).ToList();

                foreach (ApprovalProcess ap in ApprovalProcessCollection.LoadByIdsBatch(batch))
                {
                    if (ap.Id != null)
                        processesById[(Guid)ap.Id] = ap;
                }

                // Members are grouped per process for prev/next lookups and also indexed by their
                // own Id in memberLookup.
                foreach (ApprovalProcessMember apm in ApprovalProcessMemberCollection.LoadByApprovalProcessIdsBatch(batch))
                {
                    if (apm.ApprovalProcessId != null)
                    {
                        if (!processMembers.TryGetValue((Guid)apm.ApprovalProcessId, out List<ApprovalProcessMember> list))
                        {
                            list = new List<ApprovalProcessMember>();
                            processMembers[(Guid)apm.ApprovalProcessId] = list;
                        }

                        list.Add(apm);
                        if (apm.Id != null)
                            memberLookup[(Guid)apm.Id] = apm;
                    }
                }
            }

            // Sort member lists by Position for correct prev/next navigation
            foreach (List<ApprovalProcessMember> members in processMembers.Values)
            {
                // Members are sorted by Position, with a null Position sorting as 0.
                members.Sort((a, b) => (a.Position ?? 0).CompareTo(b.Position ?? 0));
            }

            // Load any ApprovalProcessMember records referenced by steps that aren't in memberLookup
            foreach (ApprovalProcessStep aps in stepsById.Values)
            {
                // A step whose member wasn't returned with its process's members is loaded one at
                // a time; if that load fails, the step has no member and member-based columns come
                // out empty.
                if (aps.ApprovalProcessMemberId != null)
                {
                    if (!memberLookup.ContainsKey((Guid)aps.ApprovalProcessMemberId))
                    {
                        ApprovalProcessMember apm = new ApprovalProcessMember();
                        if (apm.LoadByPrimaryKey((Guid)aps.ApprovalProcessMemberId))
                        {
                            memberLookup[(Guid)aps.ApprovalProcessMemberId] = apm;
                        }
                    }
                }
            }

            // Create helper objects
            BusinessHoursCalculation bhc = new BusinessHoursCalculation((string)null);

            // Pre-scan gridColumnKeys to decide which batch queries to skip
            HashSet<string> requestedKeys = new HashSet<string>(gridColumnKeys);
            // The costly loads run only for keys the grid requests: ApprovalQueue lists none of
            // Votes, RejectionVotes or ProcessDeadline, so it skips both of them.
            bool needsVotes = requestedKeys.Contains("Votes") || requestedKeys.Contains("RejectionVotes");
            bool needsProcessDeadline = requestedKeys.Contains("ProcessDeadline");

            // Batch-load vote data
            Dictionary<Guid, int> completionCounts = new Dictionary<Guid, int>();
            Dictionary<Guid, string> firstCompletionDirection = new Dictionary<Guid, string>();
            Dictionary<Guid, int> groupMemberCounts = new Dictionary<Guid, int>();
            if (needsVotes)
            {
                List<Guid> allStepIds = new List<Guid>();
                foreach (KeyValuePair<Guid, ApprovalProcessStep> kvp in stepsById)
                {
                    if (kvp.Value.Id != null)
                        allStepIds.Add((Guid)kvp.Value.Id);
                }

                // The out parameters replace the empty dictionaries with completion counts and the
                // first completion direction per step ID.
                ApprovalProcessStepCompletionCollection.LoadVoteSummariesByStepsBatch(
                    allStepIds, out completionCounts, out firstCompletionDirection);

                // Load group member counts for majority voting progress display
                List<Guid> uniqueGroupIds = new List<Guid>();
                foreach (ApprovalProcessMember apm in memberLookup.Values)
                {
                    // Group IDs of every group member in memberLookup are gathered, repeats
                    // included, for the counts below.
                    if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group && apm.GroupId != null)
                    {
                        uniqueGroupIds.Add((Guid)apm.GroupId);
                    }
                }

                // Member counts per group give the denominator and the percentage of majority
                // votes in GetVoteString.
                groupMemberCounts = GroupMembershipCollection.GetCountsByGroupsBatch(uniqueGroupIds);
            }

            // Batch-load first-step creation dates for process deadline calculations
            Dictionary<Tuple<Guid, Guid>, DateTime> firstStepCreatedUtc =
                new Dictionary<Tuple<Guid, Guid>, DateTime>();
            // ProcessDeadline is counted from the first step created for each process and document
            // pair, so those times are loaded only when that key is requested.
            if (needsProcessDeadline)
            {
                List<Guid> uniqueDocIds = new List<Guid>();
                foreach (KeyValuePair<Guid, ApprovalProcessStep> kvp in stepsById)
                {
                    if (kvp.Value.DocumentId != null)
                        uniqueDocIds.Add((Guid)kvp.Value.DocumentId);
                }

                firstStepCreatedUtc =
                    ApprovalProcessStepCollection.GetFirstStepCreatedUtcByDocumentsBatch(uniqueDocIds);
            }

            // Batch-load Document.CreatedByUserId and User data for member name overrides
            Dictionary<Guid, Guid> docCreatorUserId = new Dictionary<Guid, Guid>();
            Dictionary<Guid, User> userLookup = new Dictionary<Guid, User>();
            bool needsCurrentMember = requestedKeys.Contains("CurrentMember");
            bool needsPrevMember = requestedKeys.Contains("PrevMember");
            bool needsNextMember = requestedKeys.Contains("NextMember");
            // Creator and assignee names are loaded only when a member name column is requested;
            // ReviewApprovalQueue lists PrevMember and NextMember but not CurrentMember.
            if (needsCurrentMember || needsPrevMember || needsNextMember)
            {
                HashSet<Guid> docIdsForCreator = new HashSet<Guid>();
                HashSet<Guid> userIdsForLookup = new HashSet<Guid>();
                foreach (KeyValuePair<Guid, ApprovalProcessStep> kvp in stepsById)
                {
                    if (kvp.Value.ApprovalProcessId != null)
                    {
                        Guid pid = (Guid)kvp.Value.ApprovalProcessId;
                        ApprovalProcessMember member = null;
                        if (kvp.Value.ApprovalProcessMemberId != null)
                            memberLookup.TryGetValue((Guid)kvp.Value.ApprovalProcessMemberId, out member);

                        List<ApprovalProcessMember> membersToConsider = new List<ApprovalProcessMember>();
                        // Collects the members whose names this step will show: current, previous
                        // and next, as requested.
                        if (needsCurrentMember && member != null)
                            membersToConsider.Add(member);

                        if (needsPrevMember || needsNextMember)
                        {
                            if (member != null && member.Position != null)
                            {
                                // Previous and next are found by the current member's Position
                                // minus or plus one.
                                int currentPos = (int)member.Position;
                                if (needsPrevMember)
                                {
                                    ApprovalProcessMember prevMember = FindMemberByRelativePosition(
                                        processMembers, pid, currentPos, -1);
                                    if (prevMember != null)
                                        membersToConsider.Add(prevMember);
                                }

                                if (needsNextMember)
                                {
                                    ApprovalProcessMember nextMember = FindMemberByRelativePosition(
                                        processMembers, pid, currentPos, 1);
                                    if (nextMember != null)
                                        membersToConsider.Add(nextMember);
                                }
                            }
                        }

                        foreach (ApprovalProcessMember m in membersToConsider)
                        {
                            // A Creator member needs the document's creator, so the step's
                            // document ID is queued.
                            if (m.TypeEnum == ApprovalProcessMember.MemberType.Creator)
                            {
                                if (kvp.Value.DocumentId != null)
                                    docIdsForCreator.Add((Guid)kvp.Value.DocumentId);
                            }

                            // A Group member with Single routing is shown with the step's assigned
                            // user, so that user's ID is queued.
                            if (m.TypeEnum == ApprovalProcessMember.MemberType.Group
                                && m.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                            {
                                if (kvp.Value.UserId != null)
                                    userIdsForLookup.Add((Guid)kvp.Value.UserId);
                            }
                        }
                    }
                }

                // Document creators are loaded 250 per call; a document with no creator gets no
                // entry, and its Creator member keeps its configured name.
                if (docIdsForCreator.Count > 0)
                {
                    List<Guid> docIdList = new List<Guid>(docIdsForCreator);
                    for (int di = 0; di < docIdList.Count; di += 250)
                    {
                        List<Guid> batch = docIdList.Skip(di).Take(250).ToList();
                        foreach (Document doc in DocumentCollection.LoadByIdsBatch(batch))
                        {
                            if (doc.Id != null)
                            {
                                if (doc.CreatedByUserId != null)
                                {
                                    docCreatorUserId[(Guid)doc.Id] = (Guid)doc.CreatedByUserId;
                                    userIdsForLookup.Add((Guid)doc.CreatedByUserId);
                                }
                            }
                        }
                    }
                }

                // All queued users, assignees and creators alike, are loaded 250 per call into
                // userLookup.
                if (userIdsForLookup.Count > 0)
                {
                    List<Guid> userIdList = new List<Guid>(userIdsForLookup);
                    for (int ui = 0; ui < userIdList.Count; ui += 250)
                    {
                        List<Guid> batch = userIdList.Skip(ui).Take(250).ToList();
                        foreach (User u in UserCollection.LoadByIdsBatch(batch))
                        {
                            if (u.Id != null)
                                userLookup[(Guid)u.Id] = u;
                        }
                    }
                }
            }

            // Populate rows
            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                // Rows with a bad position or no loaded step are skipped, and their grid cells
                // stay "".
                if (sourcePos < 0 || sourcePos >= contentItemIds.Count) continue;

                if (!stepsById.TryGetValue(contentItemIds[sourcePos], out ApprovalProcessStep aps))
                    continue;

                // The step's process and member are looked up once per row and shared by every
                // column of that row.
                ApprovalProcess aps2 = null;
                ApprovalProcessMember apm2 = null;

                if (aps.ApprovalProcessId != null)
                {
                    processesById.TryGetValue((Guid)aps.ApprovalProcessId, out aps2);
                }

                if (aps.ApprovalProcessMemberId != null)
                {
                    memberLookup.TryGetValue((Guid)aps.ApprovalProcessMemberId, out apm2);
                }

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    // Each requested key is resolved by GetActiveQueueGridValue, and the result
                    // overwrites the cell, empty or not.
                    dataRow[colIndex] = GetActiveQueueGridValue(
                        columnKey, aps, aps2, apm2, memberLookup, processMembers, bhc, gridType,
                        completionCounts, firstCompletionDirection, groupMemberCounts, firstStepCreatedUtc,
                        docCreatorUserId, userLookup);
                }
            }
        }

        /// <summary>
        /// Populates grid-specific columns for approval history queue export.
        /// Fields: ApprovalProcess, Action, CompletedBy, Duration, StartDate, EndDate.
        /// </summary>
        private static void PopulateHistoryQueueGridColumns(
            DataTable dtResultsMaster,
            List<int> rowSourcePositions,
            List<Guid> documentIds,
            List<Guid> contentItemIds,
            string[] gridColumnKeys)
        {
            // Batch-load all ApprovalProcessCompletion records by their IDs (contentItemIds)
            Dictionary<Guid, ApprovalProcessCompletion> completionsById =
                new Dictionary<Guid, ApprovalProcessCompletion>();
            // Content item IDs are ApprovalProcessCompletion IDs, loaded 250 per call.
            for (int i = 0; i < contentItemIds.Count; i += 250)
            {
                List<Guid> batch = contentItemIds.Skip(i).Take(250).ToList();
                ApprovalProcessCompletionCollection loaded =
                    ApprovalProcessCompletionCollection.LoadByIdsBatch(batch);
                foreach (ApprovalProcessCompletion apc in loaded)
                {
                    if (apc.Id != null)
                        completionsById[(Guid)apc.Id] = apc;
                }
            }

            // Populate rows
            int rowCount = Math.Min(rowSourcePositions.Count, dtResultsMaster.Rows.Count);
            for (int rowNum = 0; rowNum < rowCount; rowNum++)
            {
                int sourcePos = rowSourcePositions[rowNum];
                if (sourcePos < 0 || sourcePos >= contentItemIds.Count) continue;

                // Rows whose completion record didn't load are skipped, and their cells stay "".
                if (!completionsById.TryGetValue(contentItemIds[sourcePos], out ApprovalProcessCompletion apc))
                    continue;

                DataRow dataRow = dtResultsMaster.Rows[rowNum];

                foreach (string columnKey in gridColumnKeys)
                {
                    int colIndex = dtResultsMaster.Columns.IndexOf(columnKey);
                    if (colIndex < 0) continue;

                    string cellValue = "";
                    // The process name, action and completing user are copied straight from the
                    // completion record.
                    if (columnKey == "ApprovalProcess")
                    {
                        cellValue = apc.ApprovalProcessName ?? "";
                    }
                    else if (columnKey == "Action")
                    {
                        cellValue = apc.CompletionType ?? "";
                    }
                    else if (columnKey == "CompletedBy")
                    {
                        cellValue = apc.CompletionDomainUserName ?? "";
                    }
                    else if (columnKey == "Duration")
                    {
                        // Duration is shown only when both dates exist: a start at 10:00 and an
                        // end the next day at 12:30 give "1d 2h 30m".
                        if ((apc.EndDateUtc != null) && (apc.StartDateUtc != null))
                        {
                            TimeSpan duration = (DateTime)apc.EndDateUtc - (DateTime)apc.StartDateUtc;
                            cellValue = FormatDuration(duration);
                        }
                    }
                    else if (columnKey == "StartDate")
                    {
                        // Start and end dates are shown in local time.
                        if (apc.StartDateUtc != null)
                            cellValue = FormatDateTimeLocal((DateTime)apc.StartDateUtc);
                    }
                    else if (columnKey == "EndDate")
                    {
                        if (apc.EndDateUtc != null)
                            cellValue = FormatDateTimeLocal((DateTime)apc.EndDateUtc);
                    }

                    // The cell is always written, so keys with no branch here end up as "".
                    dataRow[colIndex] = cellValue;
                }
            }
        }


        #region Queue Grid Value Helpers

        /// <summary>
        /// Returns the grid column keys that should be included in the export for the
        /// given queue type. These match the columns displayed in the HTML grids.
        /// </summary>
        private static string[] GetGridColumnKeysForExport(GridColumn.TypeOfGrid gridType)
        {
            // Each key is a raw column name and also the string a populator tests. Keys that no
            // populator branch handles, such as Priority for the work queue populator, stay empty.
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.ApprovalQueue:
                    // ApprovalQueue shows a single Deadline, which GetActiveQueueGridValue
                    // computes in the same way as MemberDeadline.
                    return new[] { "ApprovalProcess", "Priority", "Deadline", "DateReceived",
                                   "ReceivedFrom", "CurrentMember", "NextMember",
                                   "PrevMember", "NoteFromSender", "ApprovalProcessDirection" };

                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    return new[] { "ApprovalProcess", "Priority", "MemberDeadline", "ProcessDeadline",
                                   "DateReceived", "ReceivedFrom", "Assigner", "CurrentMember",
                                   "ApprovalProcessStagePosition", "PrevMember", "NextMember", "Votes",
                                   "RejectionVotes", "Required", "RejectionsRequired",
                                   "NoteFromSender", "ApprovalProcessDirection" };

                case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                    return new[] { "ApprovalProcess", "Priority", "MemberDeadline", "ProcessDeadline",
                                   "DateReceived", "ReceivedFrom", "Assigner",
                                   "PrevMember", "NextMember", "Votes",
                                   "RejectionVotes", "Required", "RejectionsRequired",
                                   "NoteFromSender", "ApprovalProcessDirection" };

                case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                    return new[] { "ApprovalProcess", "Action", "CompletedBy", "Duration",
                                   "StartDate", "EndDate" };

                case GridColumn.TypeOfGrid.CodingQueue:
                    return new[] { "DateCaptured", "PagesCaptured" };

                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    return new[] { "User", "DateCaptured", "PagesCaptured" };

                case GridColumn.TypeOfGrid.WorkQueue:
                    return new[] { "DateReceived", "Expiration" };

                case GridColumn.TypeOfGrid.AdminWorkQueue:
                    return new[] { "Type", "UserGroup", "DateReceived", "Expiration" };

                case GridColumn.TypeOfGrid.CheckedOut:
                    return new[] { "DateCheckedOut" };

                case GridColumn.TypeOfGrid.SignatureQueue:
                case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return new[] { "DateReceived" };

                default:
                    // Other grid types return an empty array, which makes hasGridColumns false in
                    // the post-scan export.
                    return new string[0];
            }
        }

        /// <summary>
        /// Returns the display value for a single grid column given the ApprovalProcessStep,
        /// ApprovalProcess, and ApprovalProcessMember, using batch-loaded voting data.
        /// </summary>
        private static string GetActiveQueueGridValue(
            string key,
            ApprovalProcessStep aps,
            ApprovalProcess ap,
            ApprovalProcessMember apm,
            Dictionary<Guid, ApprovalProcessMember> memberLookup,
            Dictionary<Guid, List<ApprovalProcessMember>> processMembers,
            BusinessHoursCalculation bhc,
            GridColumn.TypeOfGrid gridType,
            Dictionary<Guid, int> completionCounts,
            Dictionary<Guid, string> firstCompletionDirection,
            Dictionary<Guid, int> groupMemberCounts,
            Dictionary<Tuple<Guid, Guid>, DateTime> firstStepCreatedUtc,
            Dictionary<Guid, Guid> docCreatorUserId,
            Dictionary<Guid, User> userLookup)
        {
            // A missing step gives "" for every key.
            if (aps == null)
                return "";

            if (key == "ApprovalProcess")
            {
                if (ap == null)
                    return "";
                return ap.Name ?? "";
            }

            if (key == "Priority")
            {
                if (aps.Priority == null)
                    return "";
                // Priority is the raw number, or "" when unset.
                return aps.Priority.Value.ToString();
            }

            if (key == "DateReceived")
            {
                if (aps.CreatedUtc == null)
                    return "";
                return FormatDateTimeLocal((DateTime)aps.CreatedUtc);
            }

            // ReceivedFrom is the acting user on the step, and Assigner below is the assigning
            // user.
            if (key == "ReceivedFrom")
            {
                return aps.ActingUserName ?? "";
            }

            if (key == "Assigner")
            {
                return aps.AssigningUserName ?? "";
            }

            if (key == "NoteFromSender")
            {
                return aps.Note ?? "";
            }

            if (key == "ApprovalProcessDirection")
            {
                return aps.Direction ?? "";
            }

            if (key == "ApprovalProcessStagePosition")
            {
                // The stage position is the current member's Position number.
                if (apm == null || apm.Position == null)
                    return "";
                return apm.Position.Value.ToString();
            }

            if (key == "CurrentMember")
            {
                return GetMemberDisplayName(apm, aps, ap, docCreatorUserId, userLookup);
            }

            if (key == "PrevMember")
            {
                // Previous and next members need the current member's Position, the process and
                // its ID; without any of them the cell is "".
                if (apm == null || apm.Position == null || ap == null || aps.ApprovalProcessId == null)
                    return "";
                ApprovalProcessMember prevMember = FindMemberByRelativePosition(
                    processMembers, (Guid)aps.ApprovalProcessId, (int)apm.Position, -1);
                if (prevMember == null)
                    return "";
                return GetMemberDisplayName(prevMember, aps, ap, docCreatorUserId, userLookup);
            }

            if (key == "NextMember")
            {
                if (apm == null || apm.Position == null || ap == null || aps.ApprovalProcessId == null)
                    return "";
                ApprovalProcessMember nextMember = FindMemberByRelativePosition(
                    processMembers, (Guid)aps.ApprovalProcessId, (int)apm.Position, 1);
                if (nextMember == null)
                    return "";
                return GetMemberDisplayName(nextMember, aps, ap, docCreatorUserId, userLookup);
            }

            if (key == "Deadline" || key == "MemberDeadline")
            {
                // Member deadlines apply only when the process enables them and are counted from
                // the step's creation time.
                if (ap == null || apm == null || !ap.MemberDeadlinesEnabled)
                    return "";

                System.Nullable<WorkflowRule.AgeIntervalType> memberDeadlineType = apm.DeadlineIntervalAsEnum;
                int? memberDeadlineInterval = apm.DeadlineMultiplier;
                if (memberDeadlineInterval == null || memberDeadlineType == null || aps.CreatedUtc == null)
                    return "";

                try
                {
                    // The Kind is forced to Utc so the DateTimeOffset conversion uses a zero
                    // offset instead of the server's local one.
                    DateTimeOffset itemAsOf = (DateTimeOffset)DateTime.SpecifyKind(
                        (DateTime)aps.CreatedUtc, DateTimeKind.Utc);
                    DateTimeOffset memberDeadlineResultingDate =
                        bhc.GetResultingDateFromIntervalInFuture(
                            itemAsOf, (int)memberDeadlineInterval, (WorkflowRule.AgeIntervalType)memberDeadlineType);

                    // At or after the deadline the cell shows "Expired"; before it, the deadline
                    // in local time. Any exception from the calculation gives "".
                    return (DateTimeOffset.UtcNow >= memberDeadlineResultingDate)
                        ? "Expired"
                        : FormatDateTimeLocal(memberDeadlineResultingDate.UtcDateTime);
                }
                catch
                {
                    return "";
                }
            }

            if (key == "ProcessDeadline")
            {
                // The process deadline applies only when the process enables it, and it is counted
                // from the first step created for this process and document.
                if (ap == null || !ap.ProcessDeadlineEnabled)
                    return "";

                System.Nullable<WorkflowRule.AgeIntervalType> processDeadlineType = ap.DeadlineIntervalAsEnum;
                int? processDeadlineInterval = ap.DeadlineMultiplier;
                if (processDeadlineInterval == null || processDeadlineType == null
                    || aps.ApprovalProcessId == null || aps.DocumentId == null)
                    return "";

                try
                {
                    // Tuple keys compare by value, so a freshly created pair finds the entry
                    // loaded in PopulateActiveQueueGridValue's caller; a missing pair gives "".
                    Tuple<Guid, Guid> processKey = Tuple.Create(
                        (Guid)aps.ApprovalProcessId, (Guid)aps.DocumentId);
                    if (!firstStepCreatedUtc.TryGetValue(processKey, out DateTime firstCreatedUtc))
                        return "";

                    DateTimeOffset itemAsOf = (DateTimeOffset)DateTime.SpecifyKind(
                        firstCreatedUtc, DateTimeKind.Utc);
                    DateTimeOffset processDeadlineResultingDate =
                        bhc.GetResultingDateFromIntervalInFuture(
                            itemAsOf, (int)processDeadlineInterval, (WorkflowRule.AgeIntervalType)processDeadlineType);

                    return (DateTimeOffset.UtcNow >= processDeadlineResultingDate)
                        ? "Expired"
                        : FormatDateTimeLocal(processDeadlineResultingDate.UtcDateTime);
                }
                catch
                {
                    return "";
                }
            }

            if (key == "Votes")
            {
                return GetVoteString(aps, ap, apm, false, completionCounts, firstCompletionDirection, groupMemberCounts);
            }

            if (key == "RejectionVotes")
            {
                return GetVoteString(aps, ap, apm, true, completionCounts, firstCompletionDirection, groupMemberCounts);
            }

            if (key == "Required")
            {
                return GetVotesRequiredString(ap, apm, false);
            }

            if (key == "RejectionsRequired")
            {
                return GetVotesRequiredString(ap, apm, true);
            }

            // Any key not matched above gives "".
            return "";
        }

        /// <summary>
        /// Computes the vote display string for the current step (e.g. "2/3", "2/5 (40%)").
        /// </summary>
        private static string GetVoteString(ApprovalProcessStep aps, ApprovalProcess ap,
            ApprovalProcessMember apm, bool isRejection,
            Dictionary<Guid, int> completionCounts,
            Dictionary<Guid, string> firstCompletionDirection,
            Dictionary<Guid, int> groupMemberCounts)
        {
            // Any missing step, process, member or step ID gives "".
            if (aps == null || ap == null || apm == null || aps.Id == null)
                return "";
            
            // Vote counts are shown only for group members.
            if (apm.TypeEnum != ApprovalProcessMember.MemberType.Group)
                return "";

            string requirementType = isRejection ? ap.RejectionRequirement : ap.ApprovalRequirement;
            string singleReq = isRejection
                ? ApprovalProcess.RejectionRequirementType.Single.ToString()
                : ApprovalProcess.ApprovalRequirementType.Single.ToString();
            // A Single requirement has no count to show.
            if (requirementType == singleReq)
                return "";

            Guid stepId = (Guid)aps.Id;
            ApprovalProcessStepCompletion.DirectionType expectedDirection = isRejection
                ? ApprovalProcessStepCompletion.DirectionType.Rejection
                : ApprovalProcessStepCompletion.DirectionType.Approval;

            // The count is shown only when the step's first completion went in the direction asked
            // for: a step whose first vote was a rejection shows "" under Votes and its count
            // under RejectionVotes.
            if (!firstCompletionDirection.TryGetValue(stepId, out string firstDir)
                || string.IsNullOrEmpty(firstDir))
                return "";
            if (firstDir != expectedDirection.ToString())
                return "";

            if (!completionCounts.TryGetValue(stepId, out int doneCount))
                doneCount = 0;

            // Decimal makes the percentage division below exact rather than integer: 2 of 5 gives
            // 0.4, then 40.
            decimal done = doneCount;

            // Review routing uses a fixed denominator of 2: one vote shows "1/2".
            if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
                return done.ToString() + "/2";

            int? requiredNum = isRejection ? apm.RejectionRequirementNumber : apm.ApprovalRequirementNumber;
            string numberType = isRejection
                ? ApprovalProcess.RejectionRequirementType.Number.ToString()
                : ApprovalProcess.ApprovalRequirementType.Number.ToString();

            // A Number requirement shows done over the member's required number: 2 done with 3
            // required gives "2/3".
            if (requirementType == numberType && requiredNum != null
                && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                return done.ToString() + "/" + requiredNum;

            if (requirementType == singleReq
                || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                return "";

            if (apm.GroupId == null)
                return "";

            // A group with no loaded count has a total of 0, which gives "2/0" with no percentage.
            if (!groupMemberCounts.TryGetValue((Guid)apm.GroupId, out int totalMembers))
                totalMembers = 0;

            decimal totalCount = totalMembers;
            string majorityType = isRejection
                ? ApprovalProcess.RejectionRequirementType.Majority.ToString()
                : ApprovalProcess.ApprovalRequirementType.Majority.ToString();

            // Majority adds a rounded percentage: 2 of 5 gives "2/5 (40%)". Math.Round on a
            // decimal rounds halves to even, so 1 of 8 (12.5) shows "12%". Other requirement types
            // show only "2/5".
            string result = done.ToString() + "/" + totalCount.ToString();
            if (requirementType == majorityType && totalCount > 0)
                result += " (" + Math.Round(done / totalCount * 100).ToString() + "%)";

            return result;
        }

        /// <summary>
        /// Computes the "Required" display string (e.g. "All", "2", "Majority", "Single").
        /// </summary>
        private static string GetVotesRequiredString(ApprovalProcess ap, ApprovalProcessMember apm, bool isRejection)
        {
            // A missing process or member gives "".
            if (ap == null || apm == null)
                return "";

            // A non-group member always needs one vote, shown as the enum name "Single".
            if (apm.TypeEnum != ApprovalProcessMember.MemberType.Group)
                return isRejection
                    ? ApprovalProcess.RejectionRequirementType.Single.ToString()
                    : ApprovalProcess.ApprovalRequirementType.Single.ToString();

            // Review routing always shows "All".
            if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
                return isRejection
                    ? ApprovalProcess.RejectionRequirementType.All.ToString()
                    : ApprovalProcess.ApprovalRequirementType.All.ToString();

            string requirementType = isRejection ? ap.RejectionRequirement : ap.ApprovalRequirement;
            string numberType = isRejection
                ? ApprovalProcess.RejectionRequirementType.Number.ToString()
                : ApprovalProcess.ApprovalRequirementType.Number.ToString();
            string singleType = isRejection
                ? ApprovalProcess.RejectionRequirementType.Single.ToString()
                : ApprovalProcess.ApprovalRequirementType.Single.ToString();
            int? requiredNum = isRejection ? apm.RejectionRequirementNumber : apm.ApprovalRequirementNumber;

            // A Number requirement with a count shows that count, e.g. "3".
            if (requirementType == numberType && requiredNum != null
                && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                return requiredNum.ToString();

            // A Single requirement, or Single group routing, shows "Single".
            if (requirementType == singleType
                || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                return singleType;

            // Otherwise the process's requirement string is shown as stored, or "" when it is
            // null.
            return requirementType ?? "";
        }

        /// <summary>
        /// Returns the member display name with overrides applied, matching MemberName() logic.
        /// </summary>
        private static string GetMemberDisplayName(
            ApprovalProcessMember apm,
            ApprovalProcessStep aps,
            ApprovalProcess ap,
            Dictionary<Guid, Guid> docCreatorUserId,
            Dictionary<Guid, User> userLookup)
        {
            // A missing member gives "".
            if (apm == null)
                return "";

            // The name is built in steps, each later step replacing the earlier result: configured
            // name, override, creator, then assigned user.
            string displayName = apm.MemberName ?? "";

            if (ap != null)
            {
                // The override is used only when the process allows overrides and the member has a
                // non-empty override.
                if (ap.AllowMemberNameOverride != null && (bool)ap.AllowMemberNameOverride)
                {
                    if (!string.IsNullOrEmpty(apm.MemberNameOverride))
                        displayName = apm.MemberNameOverride;
                }
            }

            // A Creator member is replaced by the document creator's domain user name, even over
            // an override. This needs docCreatorUserId and userLookup as filled in
            // PopulateActiveQueueGridColumns; without them the configured name stays.
            if (apm.TypeEnum == ApprovalProcessMember.MemberType.Creator && aps != null)
            {
                if (aps.DocumentId != null && docCreatorUserId != null && userLookup != null)
                {
                    Guid docId = (Guid)aps.DocumentId;
                    if (docCreatorUserId.TryGetValue(docId, out Guid creatorId))
                    {
                        if (userLookup.TryGetValue(creatorId, out User cUser) && cUser != null)
                        {
                            displayName = cUser.DomainUserName;
                        }
                    }
                }
            }

            // A Group member with Single routing is shown with its assignee first, as in "user1
            // (Reviewers)".
            if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group
                && apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single
                && aps != null)
            {
                if (aps.UserId != null && userLookup != null)
                {
                    if (userLookup.TryGetValue((Guid)aps.UserId, out User assignee) && assignee != null)
                    {
                        displayName = assignee.UserName + " (" + displayName + ")";
                    }
                }
            }

            return displayName;
        }

        /// <summary>
        /// Given a list of members sorted by position, finds the member at the target relative position.
        /// </summary>
        private static ApprovalProcessMember FindMemberByRelativePosition(
            Dictionary<Guid, List<ApprovalProcessMember>> processMembers,
            Guid approvalProcessId,
            int currentPosition,
            int offset)
        {
            // A process with no member list gives null.
            if (!processMembers.TryGetValue(approvalProcessId, out List<ApprovalProcessMember> members))
                return null;

            // Matching is by exact Position value, not by list index: with positions 1 and 3, the
            // member before 3 is sought at 2 and none is found.
            int targetPosition = currentPosition + offset;
            return members.FirstOrDefault(m => m.Position != null && (int)m.Position == targetPosition);
        }

        /// <summary>
        /// Returns true if the given GridColumn.TypeOfGrid is one of the queue grid types
        /// whose export includes queue-specific columns.
        /// </summary>
        private static bool IsQueueWithGridColumns(GridColumn.TypeOfGrid gridType)
        {
            // CodingQueue and AdminCodingQueue aren't listed; their keys are used only by the
            // post-scan export.
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.CheckedOut:
                case GridColumn.TypeOfGrid.ApprovalQueue:
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                case GridColumn.TypeOfGrid.WorkQueue:
                case GridColumn.TypeOfGrid.AdminWorkQueue:
                case GridColumn.TypeOfGrid.SignatureQueue:
                case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Formats a UTC <see cref="DateTime"/> as a local short date and long time string.
        /// </summary>
        private static string FormatDateTimeLocal(DateTime utcDateTime)
        {
            // ToLocalTime treats an Unspecified Kind as UTC and leaves a Local Kind unchanged; the
            // result uses the server's time zone and the current culture, e.g. "3/5/2024 2:07:09
            // PM" under en-US.
            DateTime localDateTime = utcDateTime.ToLocalTime();
            return localDateTime.ToShortDateString() + " " + localDateTime.ToLongTimeString();
        }

        /// <summary>
        /// Formats a <see cref="TimeSpan"/> as a human-readable duration string.
        /// </summary>
        private static string FormatDuration(TimeSpan duration)
        {
            // One day or more gives "1d 2h 5m", one hour or more gives "1h 30m", and less gives
            // "45m". Each part is truncated, so 45.9 minutes shows "45m", and a negative span
            // falls through to minutes, e.g. "-5m".
            if (duration.TotalDays >= 1)
                return string.Format("{0}d {1}h {2}m", (int)duration.TotalDays, duration.Hours, duration.Minutes);
            else if (duration.TotalHours >= 1)
                return string.Format("{0}h {1}m", (int)duration.TotalHours, duration.Minutes);
            else
                return string.Format("{0}m", (int)duration.TotalMinutes);
        }

        #endregion

        /// <summary>
        /// Cached post-scan document metadata.
        /// </summary>
        private class PostScanDocInfo
        {
            /// <summary>
            /// The file name taken after the last backslash of the document path, or the whole path
            /// when there is no usable backslash.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Null when the post-scan document has no doc type; Catalog and DocumentType then stay
            /// empty.
            /// </summary>
            public Guid? DocTypeId { get; set; }
        }

        #endregion
    }
}
