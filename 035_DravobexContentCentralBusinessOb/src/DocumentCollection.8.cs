/*
 * Builds, runs and writes two CSV reports over documents from a ReportTemplate: one counts
 * captured documents and one sums the pages captured on each document's first version. Each method
 * turns the template's doc type, catalog, doc type field and system field filters into a nested,
 * parenthesised WHERE clause on a DocumentQuery. It then adds a SELECT, GROUP BY and ORDER BY for
 * each column and loads the grouped rows into a new DocumentCollection. Finally it streams the
 * rows through ReportGenerator.ReportWriter: a header row, segment headers when a grouping value
 * changes, one record per group, a summary row with the grand total, then CloseAndFinish. Joins to
 * DocumentField are numbered by joinNum and kept in a dictionary keyed by DocTypeFieldId, so
 * filter joins are reused by segment columns and by the writing loop. The remaining members are
 * the EntitySpaces collection hooks (metadata, a lazily created query, row-to-entity mapping) and
 * a conversion to List<Document>.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocumentCollection : esDocumentCollection, IEnumerable<Document>
	{
		/// <summary>
		/// Generates and writes a "Documents Captured" type report.
		/// </summary>
        public void GenerateDocumentsCapturedReport(ReportTemplate reportTemplate)
        {
            //Create initial query
            DocumentQuery qry = new DocumentQuery("DocumentsCaptured");

            //Keep list of uniquely referenced Catalog IDs
            List<Guid> catalogIds = new List<Guid>();
            List<Guid> docTypeIds = new List<Guid>();

            //Build query based on template rules
            qry.es.DefaultConjunction = esConjunction.Or;

            //Filter doc types
            bool firstDocTypeFilter = true;
            // firstDocTypeFilter says whether the outer group shared by the doc type and catalog
            // filters is still unopened, and firstDocTypeOpen whether the inner doc type group has
            // been opened. Parentheses are written only when a filter exists, so a template with
            // no such filters adds nothing here.
            bool firstDocTypeOpen = false;
            // Doc type filters are ORed together inside one inner group, because
            // DefaultConjunction is Or while they are added. The catalog of each filtered doc type
            // is also recorded, so the catalog pass below can leave it out.
            foreach (ReportFilterDocType reportFilter in reportTemplate.ReportFilterDocTypeCollectionByReportTemplateId)
            {
                if (!docTypeIds.Contains(reportFilter.DocTypeId.Value))
                {
                    if (firstDocTypeFilter)
                    {
                        firstDocTypeFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        // The outer group is opened once, by the first filter of either the doc
                        // type pass or the catalog pass. Both passes therefore sit inside one set
                        // of parentheses, which later filter blocks are ANDed to.
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstDocTypeOpen)
                    {
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        firstDocTypeOpen = true;
                    }
                    // With Or as the conjunction, filters for doc types A and B give (DocType.Id =
                    // A OR DocType.Id = B).
                    qry.Where(qry.QueryDocType.Id == reportFilter.DocTypeId.Value);
                }
                // The catalog is recorded for every doc type filter, so every catalog reached
                // through a doc type filter is known before the catalog filters run.
                if (!catalogIds.Contains((Guid)reportFilter.UpToDocTypeByDocTypeId.CatalogId.Value))
                {
                    catalogIds.Add((Guid)reportFilter.UpToDocTypeByDocTypeId.CatalogId.Value);
                }
            }

            // Closes the doc type group only if it was opened, which keeps the parentheses
            // balanced when the template has no doc type filters.
            if (firstDocTypeOpen)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter catalogs
            bool firstCatalogOpen = false;
            // Catalog filters form a second inner group, ORed with the doc type group. A catalog
            // already reached by a doc type filter is left out: doc type A in catalog X plus
            // catalog X returns only A's documents, not all of X. Adding a further catalog Y gives
            // ((DocType.Id = A) OR (Catalog.Id = Y)).
            foreach (ReportFilterCatalog reportFilter in reportTemplate.ReportFilterCatalogCollectionByReportTemplateId)
            {
                //Check if this catalog was not already added due to having doc type filters on that catalog
                if (!catalogIds.Contains(reportFilter.CatalogId.Value))
                {
                    // Opens the shared outer group here when no doc type filter did, so a template
                    // with only catalog filters gets the same nesting.
                    if (firstDocTypeFilter)
                    {
                        firstDocTypeFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstCatalogOpen)
                    {
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        firstCatalogOpen = true;
                    }
                    qry.Where(qry.QueryCatalog.Id == reportFilter.CatalogId.Value);
                }
            }

            // Closes the catalog group only if a catalog condition was actually added; catalogs
            // that were all skipped leave no parentheses.
            if (firstCatalogOpen)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            // Closes the outer doc type and catalog group. It must come after both inner closes so
            // the nesting stays balanced.
            if (!firstDocTypeFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter doc type fields
            Dictionary<Guid, DocumentFieldQuery> docTypeFieldQueries = new Dictionary<Guid, DocumentFieldQuery>();
            // firstDocTypeFieldFilter guards the outer group that holds all doc type field
            // filters. firstDocTypeFieldOpen guards the inner group of a single field and is reset
            // after every filter, so each field gets its own parentheses.
            bool firstDocTypeFieldFilter = true;
            bool firstDocTypeFieldOpen = false;
            // joinNum gives every DocumentField join its own number, both for filter joins here
            // and for segment-column joins later. It is never reset between the two passes.
            int joinNum = 0;
            // Each DocTypeFieldId may appear in at most one filter, because the Dictionary.Add at
            // the end of each loaded filter throws ArgumentException on a repeated key.
            foreach (ReportFilterDocTypeField reportFilter in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
            {
                DocTypeField docTypeField = new DocTypeField();
                // A filter whose DocTypeField row cannot be loaded is skipped entirely: no
                // parenthesis, join or dictionary entry is added. Its inner-group flag stays
                // false, so nothing is closed for it.
                if (docTypeField.LoadByPrimaryKey(reportFilter.DocTypeFieldId.Value))
                {
                    if (firstDocTypeFieldFilter)
                    {
                        firstDocTypeFieldFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        // Switching to And before opening makes the whole doc type field block
                        // ANDed to the conditions already present, such as the doc type and
                        // catalog group.
                        qry.es.DefaultConjunction = esConjunction.And;
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstDocTypeFieldOpen)
                    {
                        // The inner group is opened under And, so each field's group is ANDed to
                        // the previous field's group. The conjunction then goes back to Or, so
                        // match conditions inside one field are ORed. Fields F and G give ((F
                        // matches) AND (G matches)).
                        qry.es.DefaultConjunction = esConjunction.And;
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        qry.es.DefaultConjunction = esConjunction.Or;
                        firstDocTypeFieldOpen = true;
                    }

                    //Increment join number each filtered DocTypeField
                    joinNum++;

                    DocumentFieldQuery joinedDocFieldQry = new DocumentFieldQuery();
                    // AddDocTypeFieldToQuery receives the document id and doc type id columns to
                    // join on and fills joinedDocFieldQry through ref; the match helpers below use
                    // that joined query's columns. The returned query replaces qry, so every later
                    // step works on the query it hands back.
                    qry = ReportGenerator.AddDocTypeFieldToQuery(joinNum, reportFilter.DocTypeFieldId.Value, docTypeField.DocTypeId, qry, qry.Id, qry.QueryDocType.Id, ref joinedDocFieldQry, true) as DocumentQuery;

                    // Each match row is applied to the joined field with the helper for the
                    // field's data type. Text matches get both the index and memo text columns,
                    // numeric matches the index text column, and date matches the index date
                    // column. A data type outside these three adds no condition.
                    foreach (ReportFilterDocTypeFieldMatch docTypeFieldMatch in reportFilter.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        switch (docTypeField.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Text:
                                qry = ReportGenerator.AddTextMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldText, joinedDocFieldQry.MemoFieldText) as DocumentQuery;
                                break;
                            case DocTypeFieldDataType.Numeric:
                                qry = ReportGenerator.AddNumericMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldText) as DocumentQuery;
                                break;
                            case DocTypeFieldDataType.Date:
                                qry = ReportGenerator.AddDateMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldDate) as DocumentQuery;
                                break;
                        }
                    }

                    //Add join reference to dictionary for later filtering and column selections
                    docTypeFieldQueries.Add(reportFilter.DocTypeFieldId.Value, joinedDocFieldQry);
                }

                // Closes this field's inner group when it was opened. The flag is then cleared, so
                // the next loaded field opens a fresh group.
                if (firstDocTypeFieldOpen)
                {
                    //Doc type field built; close parenthesis
                    qry.Where(new esWhereItem(esParenthesis.Close));
                }
                firstDocTypeFieldOpen = false;
            }

            // Closes the outer doc type field block once, only if at least one field filter
            // loaded.
            if (!firstDocTypeFieldFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter system fields
            bool firstSysFieldFilter = true;
            // Unlike doc type fields, the inner system field group is opened by the first filter
            // and never reset inside the loop. All system field matches therefore share one group
            // and are ORed together, and the group as a whole is ANDed to the earlier blocks.
            bool firstSysFieldOpen = false;
            foreach (ReportFilterSystemField reportFilter in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
            {
                if (firstSysFieldFilter)
                {
                    firstSysFieldFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                    qry.es.DefaultConjunction = esConjunction.And;
                    qry.Where(new esWhereItem(esParenthesis.Open));
                }

                //Filters for multiple values MUST be in parenthesis. If so, each subsequent filter value after the first gets appended with an extra OR clause.
                if (!firstSysFieldOpen)
                {
                    qry.es.DefaultConjunction = esConjunction.And;
                    qry.Where(new esWhereItem(esParenthesis.Open));
                    qry.es.DefaultConjunction = esConjunction.Or;
                    firstSysFieldOpen = true;
                }

                // Only DateCreated is handled: each of its match rows becomes a date condition on
                // the document's CreatedUtc column through AddDateMatchToQuery. Other keys add no
                // condition.
                switch (reportFilter.SystemFieldKeyEnum)
                {
                    case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
                    {
                        foreach (ReportFilterSystemFieldMatch docSysFieldMatch in reportFilter.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                        {
                            qry = ReportGenerator.AddDateMatchToQuery(
                                docSysFieldMatch.MatchType, docSysFieldMatch.MatchValue, docSysFieldMatch.MatchValue2,
                                qry, qry.CreatedUtc) as DocumentQuery;
                        }
                    }
                    break;
                }
            }

            // Closes the shared system field group. The outer close below must follow it.
            if (firstSysFieldOpen)
            {
                //System field built; close parenthesis
                qry.Where(new esWhereItem(esParenthesis.Close));
            }
            
            firstSysFieldOpen = false;

            if (!firstSysFieldFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Group by proper fields
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            // Columns are sorted by ItemOrder and reloaded, so SELECT, GROUP BY and ORDER BY items
            // are added in column order. The first segment column becomes the primary sort key,
            // which keeps rows with the same segment values next to each other for the
            // segment-header check while writing.
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();
            foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
            {
                // Segment columns become grouping keys: each selects a name under a fixed alias,
                // groups by it and sorts ascending. One result row then stands for one combination
                // of segment values.
                switch (reportColumn.TypeEnum)
                {
                    case ReportTemplate.ReportColumnType.Segment:
                    {
                        switch (reportColumn.SegmentTypeKeyEnum.Value)
                        {
                            case ReportTemplate.ReportSegmentType.Catalog:
                            {
                                // The alias colSegment_CatalogName is the name GetColumn reads
                                // back in the writing loop; the same pairing holds for the doc
                                // type alias below.
                                qry.Select(qry.QueryCatalog.Name.As(ReportGenerator.colSegment_CatalogName));
                                qry.GroupBy(qry.QueryCatalog.Name);
                                qry.OrderBy(qry.QueryCatalog.Name.Ascending);
                            }
                            break;
                            case ReportTemplate.ReportSegmentType.DocType:
                            {
                                qry.Select(qry.QueryDocType.Name.As(ReportGenerator.colSegment_DocTypeName));
                                qry.GroupBy(qry.QueryDocType.Name);
                                qry.OrderBy(qry.QueryDocType.Name.Ascending);
                            }
                            break;
                            case ReportTemplate.ReportSegmentType.DocTypeField:
                            {
                                //Check if the join already exists; if it does not, add it.
                                if (docTypeFieldQueries.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                {
                                    // A field already joined by a filter is reused. The segment
                                    // then reads the same join the filter restricted, rather than
                                    // a second, unfiltered join of that field.
                                    DocumentFieldQuery docFieldQry = docTypeFieldQueries[reportColumn.DocTypeFieldId.Value];
                                    // The column alias appends the join's alias to
                                    // colSegment_DocTypeFieldText, giving each joined field its
                                    // own result column. The writing loop rebuilds the same name
                                    // from the dictionary entry.
                                    qry.Select(docFieldQry.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + docFieldQry.es.JoinAlias));
                                    qry.GroupBy(docFieldQry.IndexFieldText);
                                    qry.OrderBy(docFieldQry.IndexFieldText.Ascending);
                                }
                                else
                                {
                                    // A field that no filter used is joined now and stored in the
                                    // dictionary so the writing loop can find its alias. Filters
                                    // pass true as the last argument to AddDocTypeFieldToQuery;
                                    // this join passes false. A field id that does not load adds
                                    // no column, and the writer then records an empty value for
                                    // it.
                                    DocTypeField docTypeField = new DocTypeField();
                                    if (docTypeField.LoadByPrimaryKey(reportColumn.DocTypeFieldId.Value))
                                    {
                                        DocumentFieldQuery joinedColumnDocFieldQry = new DocumentFieldQuery();

                                        //Increment join number each filtered DocTypeField
                                        joinNum++;

                                        qry = ReportGenerator.AddDocTypeFieldToQuery(joinNum, reportColumn.DocTypeFieldId.Value, docTypeField.DocTypeId, qry, qry.Id, qry.QueryDocType.Id, ref joinedColumnDocFieldQry, false) as DocumentQuery;
                                        
                                        //Group-by and Order-by for this joined table
                                        qry.Select(joinedColumnDocFieldQry.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + joinedColumnDocFieldQry.es.JoinAlias));
                                        qry.GroupBy(joinedColumnDocFieldQry.IndexFieldText);
                                        qry.OrderBy(joinedColumnDocFieldQry.IndexFieldText.Ascending);

                                        //Keep track in case we need to read data from this DocumentField
                                        docTypeFieldQueries.Add(reportColumn.DocTypeFieldId.Value, joinedColumnDocFieldQry);
                                    }
                                }
                            }
                            break;
                        }
                    }
                    break;
                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                    {
                        // ReportTypeKey must name a member of
                        // ReportColumnReportTypeDocumentsCapturedTypeRequired. Otherwise
                        // Enum.Parse throws ArgumentException, which stops the report before the
                        // query runs.
                        ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired docsCapturedType = (ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired), reportColumn.ReportTypeKey);
                        switch (docsCapturedType)
                        {
                            case ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired.Total:
                                {
                                    // Total counts document ids per group under the alias
                                    // colReportType_Total. With Catalog and DocType segments, a
                                    // row holds the catalog name, the doc type name and the number
                                    // of matching documents.
                                    qry.Select(qry.Id.Count().As(DocumentQuery.colReportType_Total));
                                }
                                break;
                        }
                    }
                    break;
                }
            }

            //Load data
            DocumentCollection coll = new DocumentCollection();
            // A failure while running the query is logged under the Workflow category. It is then
            // rethrown as a plain Exception whose message, built from a localized format, carries
            // the template name and the original message.
            try
            {
                coll.Load(qry);
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport, reportTemplate.Name, ex.Message);
                LogHelper.Log(errorMessage, System.Diagnostics.TraceEventType.Error, "Workflow");
                throw new Exception(errorMessage);
            }

            // Returning here means no ReportWriter is created and nothing is written when the
            // filters match no documents.
            if (coll.Count == 0) return; //Do not generate an empty report if there is no data.

            //Write data
            ReportGenerator.ReportWriter rw = new ReportGenerator.ReportWriter(reportTemplate);

            //Write "headers" CSV row
            StringCollection headers = ReportGenerator.GenerateHeaderRecordInfo(reportTemplate, rw, true);

            // segmentValues is passed every segment value of every row through IsValueUpdated and
            // is later handed to WriteSegmentHeader.
            ReportGenerator.SegmentValues segmentValues = new ReportGenerator.SegmentValues();

            //We should sort the report segments here, so the loop below can easily check for new segment headers.
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            // The segment definitions are sorted by ItemOrder and loaded before WriteSegmentHeader
            // receives the collection.
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();

            // Running total of the per-row Total values: rows of 3 and 5 documents make the
            // summary show 8. It is a plain int, so the sum must fit in Int32.
            int totalCaptured = 0;

            // Rows arrive in the query's ORDER BY order, so a changed segment value marks the
            // start of a new segment block.
            foreach (Document doc in coll)
            {
                //Keep track of column row values and determine if any segments have been changed
                StringCollection recordValues = new StringCollection();
                bool anySegmentValuesUpdated = false;
                // Columns are walked in the same ItemOrder used to build the query, so
                // recordValues follows the order of the header row.
                foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
                {
                    //For each column, add the entry from the record
                    switch (reportColumn.TypeEnum)
                    {
                        case ReportTemplate.ReportColumnType.Segment:
                            {
                                string columnValue = "";
                                switch (reportColumn.SegmentTypeKeyEnum.Value)
                                {
                                    case ReportTemplate.ReportSegmentType.Catalog:
                                        columnValue = doc.GetColumn(ReportGenerator.colSegment_CatalogName).ToString();
                                        break;
                                    case ReportTemplate.ReportSegmentType.DocType:
                                        columnValue = doc.GetColumn(ReportGenerator.colSegment_DocTypeName).ToString();
                                        break;
                                    // A DocTypeField column with no field id, or whose field never
                                    // got a join, is written as an empty string.
                                    case ReportTemplate.ReportSegmentType.DocTypeField:
                                        //Make sure this DocTypeField exists in the join dictionary
                                        if (reportColumn.DocTypeFieldId.HasValue)
                                        {
                                            if (docTypeFieldQueries.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                            {
                                                columnValue = doc.GetColumn(ReportGenerator.colSegment_DocTypeFieldText + docTypeFieldQueries[reportColumn.DocTypeFieldId.Value].es.JoinAlias).ToString();
                                            }
                                        }
                                        break;
                                }

                                //See if column value is different 
                                bool valueUpdated = segmentValues.IsValueUpdated(reportColumn.SegmentTypeKeyEnum.Value, reportColumn.DocTypeFieldId, columnValue);
                                // IsValueUpdated is called before the OR, so every segment column
                                // of the row reaches the tracker, even after an earlier column has
                                // reported a change.
                                anySegmentValuesUpdated |= valueUpdated;

                                recordValues.Add(columnValue);
                            }
                            break;
                        case ReportTemplate.ReportColumnType.ReportTypeRequired:
                            {
                                ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired docsCapturedType = (ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired), reportColumn.ReportTypeKey);
                                switch (docsCapturedType)
                                {
                                    case ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired.Total:
                                        {
                                            // The unboxing cast needs the loaded value to be an
                                            // Int32. A value of any other type, or DBNull, throws
                                            // InvalidCastException.
                                            int docsTotal = (int)doc.GetColumn(DocumentQuery.colReportType_Total);
                                            recordValues.Add(docsTotal.ToString());
                                            totalCaptured += docsTotal;
                                        }
                                        break;
                                }
                            }
                            break;
                        default:
                            // Column types other than Segment and ReportTypeRequired still add an
                            // empty cell, keeping their position in the record.
                            recordValues.Add("");
                            break;
                    }
                }

                // A segment header and a repeated CSV header row go before this record only when
                // the template asks for segment headers and at least one segment value changed on
                // this row.
                if (reportTemplate.CreateSegmentHeaders.Value && anySegmentValuesUpdated)
                {
                    rw.WriteSegmentHeader(reportTemplate.ReportSegmentCollectionByReportTemplateId, segmentValues);
                    rw.WriteCSVHeader(headers, false);
                }
                rw.WriteCSVRecord(recordValues);
            }

            //Since there's not much useful information in the data record itself,
            //we'll include summary rows at the end:
            StringCollection summaryRowValues = new StringCollection();
            // The summary row pairs a localized label with the grand total. A template without a
            // Total column shows 0.
            summaryRowValues.Add(LocalizedResources.SR_ReportGenerator_SummaryTotalCapturedOnReport);
            summaryRowValues.Add(totalCaptured.ToString());
            rw.WriteSummaryRows(summaryRowValues);

            // CloseAndFinish runs after the summary. It is never reached when the load throws or
            // returns no rows.
            rw.CloseAndFinish();
        }

        /// <summary>
        /// Generates and writes a "Pages Captured" type report.
        /// </summary>
        public void GeneratePagesCapturedReport(ReportTemplate reportTemplate)
        {
            //Create initial query
            DocumentQuery qry = new DocumentQuery("PagesCaptured");

            //Keep list of uniquely referenced Catalog IDs
            List<Guid> catalogIds = new List<Guid>();
            List<Guid> docTypeIds = new List<Guid>();

            //Build query based on template rules
            qry.es.DefaultConjunction = esConjunction.Or;

            //Filter doc types
            bool firstDocTypeFilter = true;
            // Same flags as in GenerateDocumentsCapturedReport: the outer doc type and catalog
            // group opens once, and the inner doc type group holds ORed doc type conditions.
            bool firstDocTypeOpen = false;
            foreach (ReportFilterDocType reportFilter in reportTemplate.ReportFilterDocTypeCollectionByReportTemplateId)
            {
                if (!docTypeIds.Contains(reportFilter.DocTypeId.Value))
                {
                    if (firstDocTypeFilter)
                    {
                        firstDocTypeFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstDocTypeOpen)
                    {
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        firstDocTypeOpen = true;
                    }
                    qry.Where(qry.QueryDocType.Id == reportFilter.DocTypeId.Value);
                }
                // The catalog of every filtered doc type is recorded, so the catalog pass below
                // skips catalogs already narrowed by a doc type filter.
                if (!catalogIds.Contains((Guid)reportFilter.UpToDocTypeByDocTypeId.CatalogId.Value))
                {
                    catalogIds.Add((Guid)reportFilter.UpToDocTypeByDocTypeId.CatalogId.Value);
                }
            }

            if (firstDocTypeOpen)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter catalogs
            bool firstCatalogOpen = false;
            // Catalog filters form a second inner group ORed with the doc type group, inside the
            // same outer parentheses.
            foreach (ReportFilterCatalog reportFilter in reportTemplate.ReportFilterCatalogCollectionByReportTemplateId)
            {
                //Check if this catalog was not already added due to having doc type filters on that catalog
                if (!catalogIds.Contains(reportFilter.CatalogId.Value))
                {
                    if (firstDocTypeFilter)
                    {
                        firstDocTypeFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstCatalogOpen)
                    {
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        firstCatalogOpen = true;
                    }
                    qry.Where(qry.QueryCatalog.Id == reportFilter.CatalogId.Value);
                }
            }

            if (firstCatalogOpen)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            // Closes the outer doc type and catalog group, after both inner groups are closed.
            if (!firstDocTypeFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter doc type fields
            Dictionary<Guid, DocumentFieldQuery> docTypeFieldQueries = new Dictionary<Guid, DocumentFieldQuery>();
            bool firstDocTypeFieldFilter = true;
            bool firstDocTypeFieldOpen = false;
            // joinNum is shared with the segment-column pass below, so every DocumentField join in
            // the query gets its own number.
            int joinNum = 0;
            foreach (ReportFilterDocTypeField reportFilter in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
            {
                DocTypeField docTypeField = new DocTypeField();
                // A field that cannot be loaded adds no group, join or dictionary entry; a
                // repeated DocTypeFieldId among loaded filters makes Dictionary.Add throw.
                if (docTypeField.LoadByPrimaryKey(reportFilter.DocTypeFieldId.Value))
                {
                    if (firstDocTypeFieldFilter)
                    {
                        firstDocTypeFieldFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                        qry.es.DefaultConjunction = esConjunction.And;
                        qry.Where(new esWhereItem(esParenthesis.Open));
                    }

                    if (!firstDocTypeFieldOpen)
                    {
                        // The inner group is opened under And so separate fields are ANDed, then
                        // switched back to Or so the matches of one field are ORed.
                        qry.es.DefaultConjunction = esConjunction.And;
                        qry.Where(new esWhereItem(esParenthesis.Open));
                        qry.es.DefaultConjunction = esConjunction.Or;
                        firstDocTypeFieldOpen = true;
                    }

                    //Increment join number each filtered DocTypeField
                    joinNum++;

                    DocumentFieldQuery joinedDocFieldQry = new DocumentFieldQuery();
                    // The join is returned through ref as joinedDocFieldQry, whose text, memo and
                    // date columns the match helpers below filter on.
                    qry = ReportGenerator.AddDocTypeFieldToQuery(joinNum, reportFilter.DocTypeFieldId.Value, docTypeField.DocTypeId, qry, qry.Id, qry.QueryDocType.Id, ref joinedDocFieldQry, true) as DocumentQuery;

                    foreach (ReportFilterDocTypeFieldMatch docTypeFieldMatch in reportFilter.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        switch (docTypeField.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Text:
                                qry = ReportGenerator.AddTextMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldText, joinedDocFieldQry.MemoFieldText) as DocumentQuery;
                                break;
                            case DocTypeFieldDataType.Numeric:
                                qry = ReportGenerator.AddNumericMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldText) as DocumentQuery;
                                break;
                            case DocTypeFieldDataType.Date:
                                qry = ReportGenerator.AddDateMatchToQuery(
                                    docTypeFieldMatch.MatchType, docTypeFieldMatch.MatchValue, docTypeFieldMatch.MatchValue2,
                                    qry, joinedDocFieldQry.IndexFieldDate) as DocumentQuery;
                                break;
                        }
                    }

                    //Add join reference to dictionary for later filtering and column selections
                    docTypeFieldQueries.Add(reportFilter.DocTypeFieldId.Value, joinedDocFieldQry);
                }

                // Each field's inner group is closed at the end of its own iteration, and the flag
                // reset below lets the next field open its own.
                if (firstDocTypeFieldOpen)
                {
                    //Doc type field built; close parenthesis
                    qry.Where(new esWhereItem(esParenthesis.Close));
                }
                firstDocTypeFieldOpen = false;
            }

            if (!firstDocTypeFieldFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Filter system fields
            bool firstSysFieldFilter = true;
            // The inner system field group is opened once and kept for all system field filters,
            // so their matches are ORed in one group ANDed to the earlier blocks.
            bool firstSysFieldOpen = false;
            foreach (ReportFilterSystemField reportFilter in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
            {
                if (firstSysFieldFilter)
                {
                    firstSysFieldFilter = false; //We've applied a filter; there's no need to apply AND (1=1)
                    qry.es.DefaultConjunction = esConjunction.And;
                    qry.Where(new esWhereItem(esParenthesis.Open));
                }

                if (!firstSysFieldOpen)
                {
                    qry.es.DefaultConjunction = esConjunction.And;
                    qry.Where(new esWhereItem(esParenthesis.Open));
                    qry.es.DefaultConjunction = esConjunction.Or;
                    firstSysFieldOpen = true;
                }

                // Only DateCreated adds conditions, each one a date match on CreatedUtc.
                switch (reportFilter.SystemFieldKeyEnum)
                {
                    case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
                        {
                            foreach (ReportFilterSystemFieldMatch docSysFieldMatch in reportFilter.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                            {
                                qry = ReportGenerator.AddDateMatchToQuery(
                                    docSysFieldMatch.MatchType, docSysFieldMatch.MatchValue, docSysFieldMatch.MatchValue2,
                                    qry, qry.CreatedUtc) as DocumentQuery;
                            }
                        }
                        break;
                }
            }

            if (firstSysFieldOpen)
            {
                //System field built; close parenthesis
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            firstSysFieldOpen = false;

            // The outer system field group closes after its inner group, and only if a system
            // field filter existed.
            if (!firstSysFieldFilter)
            {
                qry.Where(new esWhereItem(esParenthesis.Close));
            }

            //Group by proper fields
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            // Sorting columns by ItemOrder before building the SELECT makes the first segment
            // column the primary sort key, which the segment-header check while writing depends
            // on.
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();
            foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
            {
                switch (reportColumn.TypeEnum)
                {
                    case ReportTemplate.ReportColumnType.Segment:
                        {
                            switch (reportColumn.SegmentTypeKeyEnum.Value)
                            {
                                case ReportTemplate.ReportSegmentType.Catalog:
                                    {
                                        qry.Select(qry.QueryCatalog.Name.As(ReportGenerator.colSegment_CatalogName));
                                        qry.GroupBy(qry.QueryCatalog.Name);
                                        qry.OrderBy(qry.QueryCatalog.Name.Ascending);
                                    }
                                    break;
                                case ReportTemplate.ReportSegmentType.DocType:
                                    {
                                        qry.Select(qry.QueryDocType.Name.As(ReportGenerator.colSegment_DocTypeName));
                                        qry.GroupBy(qry.QueryDocType.Name);
                                        qry.OrderBy(qry.QueryDocType.Name.Ascending);
                                    }
                                    break;
                                case ReportTemplate.ReportSegmentType.DocTypeField:
                                    {
                                        //Check if the join already exists; if it does not, add it.
                                        if (docTypeFieldQueries.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                        {
                                            // Reuses the filter's join for this field, so the
                                            // grouped text comes from the same joined rows the
                                            // filter restricted.
                                            DocumentFieldQuery docFieldQry = docTypeFieldQueries[reportColumn.DocTypeFieldId.Value];
                                            qry.Select(docFieldQry.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + docFieldQry.es.JoinAlias));
                                            qry.GroupBy(docFieldQry.IndexFieldText);
                                            qry.OrderBy(docFieldQry.IndexFieldText.Ascending);
                                        }
                                        else
                                        {
                                            // A field not yet joined is joined here, with false as
                                            // the last argument, and recorded so the writing loop
                                            // can rebuild its alias; an unloadable id adds no
                                            // column.
                                            DocTypeField docTypeField = new DocTypeField();
                                            if (docTypeField.LoadByPrimaryKey(reportColumn.DocTypeFieldId.Value))
                                            {
                                                DocumentFieldQuery joinedColumnDocFieldQry = new DocumentFieldQuery();

                                                //Increment join number each filtered DocTypeField
                                                joinNum++;

                                                qry = ReportGenerator.AddDocTypeFieldToQuery(joinNum, reportColumn.DocTypeFieldId.Value, docTypeField.DocTypeId, qry, qry.Id, qry.QueryDocType.Id, ref joinedColumnDocFieldQry, false) as DocumentQuery;

                                                //Group-by and Order-by for this joined table
                                                qry.Select(joinedColumnDocFieldQry.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + joinedColumnDocFieldQry.es.JoinAlias));
                                                qry.GroupBy(joinedColumnDocFieldQry.IndexFieldText);
                                                qry.OrderBy(joinedColumnDocFieldQry.IndexFieldText.Ascending);

                                                //Keep track in case we need to read data from this DocumentField
                                                docTypeFieldQueries.Add(reportColumn.DocTypeFieldId.Value, joinedColumnDocFieldQry);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                        {
                            // Enum.Parse throws ArgumentException when ReportTypeKey does not name
                            // a ReportColumnReportTypePagesCapturedTypeRequired member.
                            ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired pagesCapturedType = (ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired), reportColumn.ReportTypeKey);
                            switch (pagesCapturedType)
                            {
                                case ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired.Total:
                                    {
                                        // Total sums PagesCaptured over each document's first
                                        // version, reached through
                                        // QueryDocumentVersionForFirstVersion, for each group.
                                        // Documents with 4 and 6 pages in one group give a row
                                        // total of 10.
                                        qry.Select(qry.QueryDocumentVersionForFirstVersion.PagesCaptured.Sum().As(DocumentQuery.colReportType_Total));
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            //Load data
            DocumentCollection coll = new DocumentCollection();
            // Query failures are logged under Workflow and rethrown as an Exception carrying the
            // template name and the original message.
            try
            {
                coll.Load(qry);
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport, reportTemplate.Name, ex.Message);
                LogHelper.Log(errorMessage, System.Diagnostics.TraceEventType.Error, "Workflow");
                throw new Exception(errorMessage);
            }

            // When no group matches, the method returns before creating a ReportWriter, so nothing
            // is written.
            if (coll.Count == 0) return; //Do not generate an empty report if there is no data.

            //Write data
            ReportGenerator.ReportWriter rw = new ReportGenerator.ReportWriter(reportTemplate);

            //Write "headers" CSV row
            StringCollection headers = ReportGenerator.GenerateHeaderRecordInfo(reportTemplate, rw, true);

            // Every segment value of every row is passed to segmentValues, which is later given to
            // WriteSegmentHeader.
            ReportGenerator.SegmentValues segmentValues = new ReportGenerator.SegmentValues();

            //We should sort the report segments here, so the loop below can easily check for new segment headers.
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();

            // Grand total of pages across all rows, kept as an int, so the sum must fit in Int32.
            int totalCaptured = 0;

            // Rows come back sorted by the segment columns, so rows with the same segment values
            // are adjacent.
            foreach (Document doc in coll)
            {
                //Keep track of column row values and determine if any segments have been changed
                StringCollection recordValues = new StringCollection();
                bool anySegmentValuesUpdated = false;
                foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
                {
                    //For each column, add the entry from the record
                    switch (reportColumn.TypeEnum)
                    {
                        case ReportTemplate.ReportColumnType.Segment:
                            {
                                string columnValue = "";
                                switch (reportColumn.SegmentTypeKeyEnum.Value)
                                {
                                    case ReportTemplate.ReportSegmentType.Catalog:
                                        columnValue = doc.GetColumn(ReportGenerator.colSegment_CatalogName).ToString();
                                        break;
                                    case ReportTemplate.ReportSegmentType.DocType:
                                        columnValue = doc.GetColumn(ReportGenerator.colSegment_DocTypeName).ToString();
                                        break;
                                    case ReportTemplate.ReportSegmentType.DocTypeField:
                                        //Make sure this DocTypeField exists in the join dictionary
                                        if (reportColumn.DocTypeFieldId.HasValue)
                                        {
                                            if (docTypeFieldQueries.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                            {
                                                columnValue = doc.GetColumn(ReportGenerator.colSegment_DocTypeFieldText + docTypeFieldQueries[reportColumn.DocTypeFieldId.Value].es.JoinAlias).ToString();
                                            }
                                        }
                                        break;
                                }

                                //See if column value is different 
                                bool valueUpdated = segmentValues.IsValueUpdated(reportColumn.SegmentTypeKeyEnum.Value, reportColumn.DocTypeFieldId, columnValue);
                                // The tracker has already seen this column's value before the OR,
                                // whatever earlier columns returned.
                                anySegmentValuesUpdated |= valueUpdated;

                                recordValues.Add(columnValue);
                            }
                            break;
                        case ReportTemplate.ReportColumnType.ReportTypeRequired:
                            {
                                ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired pagesCapturedType = (ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired), reportColumn.ReportTypeKey);
                                switch (pagesCapturedType)
                                {
                                    case ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired.Total:
                                        {
                                            // The unboxed sum must be an Int32. A group whose
                                            // first-version page counts are all null gives SQL
                                            // NULL, which arrives as DBNull and fails this cast.
                                            int pagesTotal = (int)doc.GetColumn(DocumentQuery.colReportType_Total);
                                            recordValues.Add(pagesTotal.ToString());
                                            totalCaptured += pagesTotal;
                                        }
                                        break;
                                }
                            }
                            break;
                        default:
                            // Unknown column types still add an empty cell in their position.
                            recordValues.Add("");
                            break;
                    }
                }

                // Segment headers and a repeated CSV header row are written only when the template
                // enables them and a segment value changed on this row.
                if (reportTemplate.CreateSegmentHeaders.Value && anySegmentValuesUpdated)
                {
                    rw.WriteSegmentHeader(reportTemplate.ReportSegmentCollectionByReportTemplateId, segmentValues);
                    rw.WriteCSVHeader(headers, false);
                }
                rw.WriteCSVRecord(recordValues);
            }

            //Since there's not much useful information in the data record itself,
            //we'll include summary rows at the end:
            StringCollection summaryRowValues = new StringCollection();
            // The summary row shows a localized label and the total pages across all written rows.
            summaryRowValues.Add(LocalizedResources.SR_ReportGenerator_SummaryTotalCapturedOnReport);
            summaryRowValues.Add(totalCaptured.ToString());
            rw.WriteSummaryRows(summaryRowValues);

            // Runs last, after the summary row; it is never reached when the load fails or returns
            // no rows.
            rw.CloseAndFinish();
        }

        /// <summary>
        /// Parameterless constructor; both report methods use it to create the collection the
        /// grouped rows are loaded into.
        /// </summary>
        public DocumentCollection()
        {
        }

        /// <summary>
        /// Copies the collection's Document references into a new List&lt;Document&gt; in
        /// enumeration order, so adding to or removing from the list does not change the
        /// collection. A null collection makes the foreach throw NullReferenceException.
        /// </summary>
        public static implicit operator List<Document>(DocumentCollection coll)
        {
            List<Document> list = new List<Document>();
            foreach (Document doc in coll)
            {
                list.Add(doc);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                // Hands the base collection the Document metadata, tying this collection to
                // Document's columns.
                return DocumentMetadata.Meta();
            }
        }

        /// <summary>
        /// Creates the DocumentQuery and runs InitQuery on it only on the first call. Later calls
        /// return the same instance, so settings made through it accumulate on one object.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocumentQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            // Each loaded DataRow becomes a Document built over that row.
            return new Document(row);
        }
	}
}
