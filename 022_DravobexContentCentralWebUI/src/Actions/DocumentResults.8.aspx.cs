/*
 * Runs a dtSearch query built from values stored in session and turns the hits into a DataTable
 * page for the results grid. On a first load it runs the search and removes duplicate file paths.
 * It loads the matching version-file records in chunks and drops hits the user may not see or that
 * fail the filters. It builds one row per kept hit, can add columns for document-type fields
 * shared by every row, and then fills each row's cells in a second pass. Every call then sorts the
 * table, stores the sorted copy in session for later postbacks, and replaces dtResults with the
 * current grid page. Shared page state, such as dtResults, fieldTally, ColumnInfoItems,
 * recordTotal and admSE, is read and written along the way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.GridControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Leaves one grid page of results in dtResults; addHiddenData decides whether each row
        /// also gets its document, version and type ids and the encoded search-result link. The
        /// page size itself is taken from gridSettings.GridPageSize.
        /// </summary>
        public void GetDataSet_Search(int pageSize, bool addHiddenData)
        {
            // On a postback with a cached table, the search is not run again; the stored table
            // still goes through the sorting, caching and paging steps at the end.
            if (IsPostBack && Session["parmDocumentResults_SearchResults_DataTable"] != null)
            {
                dtResults = Session["parmDocumentResults_SearchResults_DataTable"] as DataTable;
            }
            else
            {
                StringCollection indexPaths = GetIndexPathsToSearch();
                // With no index to search, or no request string in session, the grid columns are
                // cleared and the method returns before the sort, session and paging steps, so
                // dtResults is left as it was.
                if (indexPaths.Count < 1)
                {
                    if (wgResults1 != null)
                        wgResults1.Columns.Clear();
                    return;
                }
                    
                object sessRequest = Session["parmSearchResults_SearchRequest_string"];
                if (sessRequest == null)
                {
                    if (wgResults1 != null)
                        wgResults1.Columns.Clear();
                    return;
                }
                string request = (string)sessRequest;
                sessRequest = Session["parmSearchResults_BooleanConditions_string"];
                // Boolean conditions are optional and default to an empty string.
                string conditions = "";
                if (sessRequest != null)
                    conditions = (string)sessRequest;
                Dictionary<string, string> sysFieldValues = new Dictionary<string, string>();
                ColumnInfoCollection columnInfoItems = null;
                sessRequest = Session["parmSearchResults_SystemFieldValues_dict"];
                // columnInfoItems is only set when the system-field dictionary is in session; it
                // is only read when that dictionary has entries, so it is never read while still
                // null.
                if (sessRequest != null)
                {
                    sysFieldValues = (Dictionary<string, string>)sessRequest;
                    columnInfoItems = SystemField.MasterColumnInfo;
                }

                var searchSettings = new SearchSettings();
                // The engine is kept in the admSE field and set up with the configured synonym
                // character.
                admSE = new Engine(searchSettings.SynonymCharacter);
                SearchJob dtSearchResults = admSE.GetSearchJob();
                dtSearchResults.IndexesToSearch = indexPaths;
                dtSearchResults.Request = request;
                dtSearchResults.BooleanConditions = conditions;
                dtSearchResults.MaxFilesToRetrieve = gridSettings.MaxFilesToRetrieve;

                // Set default search flags.
                dtSearchResults.SearchFlags |= SearchFlags.dtsSearchDelayDocInfo; // Improve performance.
                dtSearchResults.SearchFlags |= SearchFlags.dtsSearchNoSort; // Speed up search by not having dtSearch sort the results.
                // These flags are OR-ed onto the job's existing flags; stemming is added only when
                // the search settings allow it.
                dtSearchResults.SearchFlags |= SearchFlags.dtsSearchNoFuzzySearchLimit;
                dtSearchResults.SearchFlags |= SearchFlags.dtsSearchSynonymsReplaceProhibitExpansion;
                if (searchSettings.AllowStemming)
                    dtSearchResults.SearchFlags |= SearchFlags.dtsSearchStemming;
                dtSearchResults.Execute();

                // Get a list of the unique paths
                List<string> uniquePaths = new List<string>();
                int numberRemoved = 0;
                // Hits are reduced to distinct file paths, and each repeat is counted in
                // numberRemoved so it can be taken off the total. For example, 5 hits where two
                // share a path give 4 unique paths and numberRemoved = 1.
                for (int a = 0; a < dtSearchResults.Results.Count; a++)
                {
                    dtSearchResults.Results.GetNthDoc(a);
                    string filename = GetFileNameFromDtSearchResult(dtSearchResults.Results.CurrentItem);
                    if (uniquePaths.Contains(filename))
                        numberRemoved++;
                    else
                        uniquePaths.Add(filename);
                }

                // Load doc version file records. Chunk fetch queries by dtSearch to resolve overflow issues
                DocumentVersionFileCBCollection dvfCollection = new DocumentVersionFileCBCollection();
                // Paths are looked up 100 at a time, so each LoadByDocumentPaths call gets at most
                // 100 paths.
                int chunkSize = 100;
                for (int a = 0; a < uniquePaths.Count; a+= chunkSize)
                {
                    // The first chunk loads straight into dvfCollection. Later chunks load into
                    // their own collection and are attached record by record, so records from
                    // earlier chunks stay in dvfCollection.
                    if (a == 0)
                    {
                        dvfCollection.LoadByDocumentPaths(uniquePaths.Skip(a).Take(chunkSize).ToList());
                    } else
                    {
                        DocumentVersionFileCBCollection tempDVfCollection = new DocumentVersionFileCBCollection();
                        // The last partial chunk takes the leftover count. With 250 paths and a =
                        // 200, 200 + 100 > 250, so remainder = 250 % 100 = 50.
                        int remainder = a + chunkSize <= uniquePaths.Count ? chunkSize : uniquePaths.Count % chunkSize;
                        tempDVfCollection.LoadByDocumentPaths(uniquePaths.Skip(a).Take(remainder).ToList());
                        foreach (DocumentVersionFileCB record in tempDVfCollection)
                            dvfCollection.AttachEntity(record);
                    }
                }

                // When these settings are on, documents that sit in a work queue or an approval
                // process are left out of the results below.
                bool hideWQDocs = wqSettings.HideFromSystem;
                bool hideApDocs = apSettings.HideFromSystem;

                // The hit's position in the dtSearch results is stored in each row, so the second
                // pass can call GetNthDoc on it to return to the same hit.
                dtResults.Columns.Add(fldDtSearchIndex, typeof(int));
                // fieldTally counts, per field name, how many kept rows have a document type that
                // contains that field; it is only filled when all catalogs are searched.
                fieldTally = new Dictionary<string, int>();
                Dictionary<Guid, DocTypeFieldCollection> cachedDocTypeFieldCollections = new Dictionary<Guid, DocTypeFieldCollection>(); ;
                // These two dictionaries are handed to every HasUnifiedDocPermission call, so the
                // same instances are used for all hits.
                Dictionary<Guid, DocTypePermission> dictUnifiedDocPermissions = new Dictionary<Guid, DocTypePermission>();
                Dictionary<Guid, DocTypePermission> dictUnifiedFolderPermissions = new Dictionary<Guid, DocTypePermission>();
                bool searchAllCatalogs = false;
                if (Session["parmSearchResults_SearchAllCatalogs_bool"] != null)
                    searchAllCatalogs = (bool)Session["parmSearchResults_SearchAllCatalogs_bool"];
                // These counters are taken off the hit count to give the total shown in the label.
                int missingVerIssueCount = 0;
                int noPermIssueCount = 0;
                bool isAdmin = currentUser.IsAdministrator();
                HashSet<string> trimmedFieldValueHashSet = null;
                // Each step moves to hit a, finds that hit's path and looks for the version-file
                // record whose folder plus name equals it. If no record matches, no row is added
                // and no counter changes.
                for (int a = 0; a < dvfCollection.Count; a++)
                {
                    dtSearchResults.Results.GetNthDoc(a);
                    string filename = GetFileNameFromDtSearchResult(dtSearchResults.Results.CurrentItem);
                    DocumentVersionFileCB dvf = dvfCollection.Where(docVersionFileCb => (docVersionFileCb.DocFolder + docVersionFileCb.DocName) == filename).FirstOrDefault();
                    if (dvf != null)
                    {
                        // Documents without AllowDocSearch permission are skipped and counted.
                        if (!HasUnifiedDocPermission(dvf.DocTypeId.Value, currentUserId, dvf.DocumentId.Value, p => p.AllowDocSearch,
                                         dictUnifiedDocPermissions, dictUnifiedFolderPermissions))
                        {
                            noPermIssueCount++;
                            continue;
                        }
                        

                        // User has limiting fields set for permissions and is not an administrator where we need to check the field value
                        if (!isAdmin && docPropsSettings.EnableFieldForLimitingPermissions &&
                            currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Count() > 0)
                        {
                            // Is the limit hidden field set for this document type?
                            DocTypeField dtf = new DocTypeField();
                            if (!dtf.LoadByGlobalField(dvf.DocTypeId.Value, docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value))
                            {
                                noPermIssueCount++;
                                continue; // Skip this document it has a field that should be limiting permissions but doesn't.
                            }

                            // It's set now get the real doc value
                            Dictionary<Guid, string> fields = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.GetFieldsAndValues(
                                DocTypeFieldLineItemType.NonLineItem);
                            // A document with no value for the limiting field is skipped.
                            if (!fields.ContainsKey(dtf.Id.Value))
                            {
                                noPermIssueCount++;
                                continue; // Skip this document it has a field that should be limiting permissions but doesn't.
                            }
                                
                            // The set of the user's allowed values is built once per call, on the
                            // first document that needs it. It ignores case and stores null values
                            // as empty strings, so a document whose value is null matches a user
                            // entry whose value is null.
                            if (trimmedFieldValueHashSet == null)
                            {
                                trimmedFieldValueHashSet = new HashSet<string>(currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                                                            fv => fv.FieldValue ?? string.Empty), StringComparer.OrdinalIgnoreCase);
                            }

                            if (!trimmedFieldValueHashSet.Contains(fields[dtf.Id.Value] ?? string.Empty))
                            {
                                noPermIssueCount++;
                                continue; // Skip this document it has a field that should be limiting permissions but doesn't.
                            }
                        }

                        // When not all versions are searched, only a record for the document's
                        // current major version is kept; other versions are skipped and counted.
                        if (!searchAllVersions)
                        {
                            // current doc version isn't being returned by dtSearch, so we skip
                            if (dvf.DocumentVersionId !=
                                Document.GetDocCurrentVersionMajorId(dvf.DocumentId.Value))
                            {
                                noPermIssueCount++;
                                continue;
                            }
                        }

                        bool stillAllow = true;
                        // Each system-field filter with a non-empty value loads the document and
                        // compares its value to the filter as an exact string match. The first
                        // mismatch excludes the hit and stops the filter loop.
                        if (sysFieldValues.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> kvPair in sysFieldValues)
                            {
                                ColumnInfo info = columnInfoItems.FromKey(kvPair.Key);
                                if (info != null && !String.IsNullOrEmpty(kvPair.Value))
                                {
                                    Document doc = new Document();
                                    doc.LoadByPrimaryKey(dvf.DocumentId.Value);
                                    if ((string)info.GetValueByDocument(doc, true, false, false, false, false) != kvPair.Value)
                                    {
                                        noPermIssueCount++;
                                        stillAllow = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (stillAllow)
                        {
                            // Both checks run only after every earlier filter has passed, and each
                            // one that fails skips and counts the hit.
                            if(hideWQDocs && WorkQueueDocumentCollection.GetCountByDocument(dvf.DocumentId.Value) > 0)
                            {
                                noPermIssueCount++;
                                continue;
                            }

                            if(hideApDocs && ApprovalProcessStepCollection.GetCountByDocument(dvf.DocumentId.Value) > 0)
                            {
                                noPermIssueCount++;
                                continue;
                            }

                            DataRow row = dtResults.NewRow();
                            // Guids are written in "N" format: 32 hex digits with no hyphens.
                            if (addHiddenData)
                            {
                                row[fldDocId] = dvf.DocumentId.Value.ToString("N");
                                row[fldDocVersionId] = dvf.DocumentVersionId.Value.ToString("N");
                                row[fldCustomId] = "";
                                // The encoded link is the dtSearch item encoding plus the
                                // URL-encoded boolean conditions as searchTerms; any apostrophe is
                                // then replaced with %27, so the stored value contains none.
                                row[fldSearchResultEncoded] = (dtSearchResults.Results.UrlEncodeItem() + "&searchTerms=" +
                                                               HttpUtility.UrlEncode(dtSearchResults.BooleanConditions));
                                row[fldSearchResultEncoded] = row[fldSearchResultEncoded].ToString().Replace("'", "%27");
                                row[fldQueueType] = "";
                                row[fldDocTypeId] = dvf.DocTypeId.Value.ToString("N");
                            }

                            // For each kept row, the fields of its document type are tallied. A
                            // doc type's field collection is loaded once and cached, but only
                            // after a successful load; a cached entry counts as loaded.
                            if (searchAllCatalogs)
                            {
                                DocTypeFieldCollection dtFieldCol = new DocTypeFieldCollection();
                                bool load = false;
                                if (cachedDocTypeFieldCollections.ContainsKey(dvf.DocTypeId.Value))
                                {
                                    load = true;
                                    dtFieldCol = cachedDocTypeFieldCollections[dvf.DocTypeId.Value];
                                }
                                else
                                {
                                    load = dtFieldCol.LoadNameOnlyNonSpecialByDocTypeId(dvf.DocTypeId.Value);
                                }

                                if (load == true)
                                {
                                    if (!cachedDocTypeFieldCollections.ContainsKey(dvf.DocTypeId.Value))
                                    {
                                        cachedDocTypeFieldCollections.Add(dvf.DocTypeId.Value, dtFieldCol);
                                    }
                                    foreach (DocTypeField field in dtFieldCol)
                                    {
                                        // Only fields that are not already grid columns are
                                        // tallied.
                                        if (ColumnInfoItems.FromOriginalKey(field.Name) == null)
                                        {
                                            if (!fieldTally.ContainsKey(field.Name))
                                                fieldTally.Add(field.Name, 1);
                                            else
                                                fieldTally[field.Name]++;
                                        }
                                    }
                                }
                            }

                            // The index is set last, just before the row is added, so a row is
                            // only added once every filter has passed.
                            row[fldDtSearchIndex] = a;
                            this.dtResults.Rows.Add(row);
                        }
                    }
                }

                // A field gets a new text column only when its tally equals the number of rows,
                // meaning every kept row's doc type has it. With 3 rows, a field counted 3 times
                // is added; one counted 2 times is not.
                if (searchAllCatalogs)
                {
                    foreach (KeyValuePair<string, int> kvPair in fieldTally)
                    {
                        if (kvPair.Value == dtResults.Rows.Count) // Add the column
                        {
                            ColumnInfo newInfo = new ColumnInfo(TypeOfField.DocType, kvPair.Key, TypeOfData.Text, null, false, false, null, null, null);
                            // A key with an apostrophe keeps its original text as the header,
                            // while the key itself has the apostrophe replaced with %27.
                            if (newInfo.Key.Contains('\''))
                            {
                                newInfo.LocalizedHeader = newInfo.Key;
                                newInfo.Key = newInfo.Key.Replace("'", "%27");
                            }
                            ColumnInfoItems.Add(newInfo);

                            AddColumnToDataTableAndGrid(newInfo.Key, TypeOfData.Text, null, newInfo.GroupThousands, newInfo.ZeroFillDecimal, newInfo.DecimalLength);
                        }
                    }
                }

                // prefill our cache of doc type fields
                Dictionary<Guid, DocTypeField> cachedDocTypeFields = new Dictionary<Guid, DocTypeField>();

                // The second pass fills cells using the stored dtSearch index, which points the
                // results cursor back at the row's hit before the values are read.
                foreach (DataRow row in dtResults.Rows)
                {
                    var rowIndex = (int) row[fldDtSearchIndex];
                    dtSearchResults.Results.GetNthDoc(rowIndex);
                        string filename = GetFileNameFromDtSearchResult(dtSearchResults.Results.CurrentItem);
                        DocumentVersionFileCB dvf = dvfCollection.Where(docVersionFileCb => (docVersionFileCb.DocFolder + docVersionFileCb.DocName) == filename).FirstOrDefault();
                        if (dvf != null)
                        {
                            foreach (ColumnInfo ci in ColumnInfoItems.Items)
                            {
                                object value = null;
                                // Keys starting with dtf_* and the Document, Thumbnail and Version
                                // columns are read from the hit or the record. Any other column
                                // reads the dtSearch user field named by NameToLowerToHex of the
                                // column's original key.
                                switch (ci.Key)
                                {
                                    case "dtf_*Hits":
                                        value = dtSearchResults.Results.CurrentItem.HitCount.ToString();
                                        break;

                                    case "dtf_*Relevance":
                                        value = dtSearchResults.Results.CurrentItem.Score.ToString();
                                        break;

                                    case "dtf_*DocSize":
                                        value = dtSearchResults.Results.CurrentItem.Size.ToString();
                                        break;

                                    case "dtf_*Catalog":
                                        value = dvf.CatalogName;
                                        break;

                                    case "dtf_*DocType":
                                        value = dvf.DocTypeName;
                                        break;

                                    case "dtf_*DocName":
                                        value = Path.GetFileName(filename);
                                        break;

                                    case "dtf_*FriendlyName":
                                        value = dtSearchResults.Results.CurrentItem.DisplayName;
                                        break;

                                    case "Document":
                                        value = Path.GetFileName(filename);
                                        break;

                                    // When there is no thumbnail record, value stays null and the
                                    // cell is left empty. For document types with thumbnails
                                    // turned off, the disabledThumbnail path is used instead of
                                    // the stored one.
                                    case "Thumbnail":
                                        DocumentVersionThumbnail thumbRecord = new DocumentVersionThumbnail();
                                        if (!thumbRecord.LoadByPrimaryKey(dvf.DocumentVersionId.Value))
                                            break;
                                        string thumbPath = thumbRecord.ThumbnailPath;
                                        if (!thumbRecord.UpToDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                            thumbPath = disabledThumbnail;
                                        value = thumbPath;
                                        break;

                                    // Version is filled only when all versions are searched. In
                                    // the grid, the span id is the major version padded to 4
                                    // digits plus "0000". For example, major 3 gives id
                                    // admDocVer00030000 and the text 3.0.
                                    case "Version":
                                        if (searchAllVersions)
                                        {
                                            if (wgResults1 != null)
                                                value = string.Format(
                                                    "<span id=\"admDocVer{0}\"><strong>{1}.{2}</strong></span>",
                                                    dvf.VersionMajor.Value.ToString().PadLeft(4, '0') + 0.ToString().PadLeft(4, '0'),
                                                    dvf.VersionMajor.Value,
                                                    0);
                                            else
                                                value = string.Format("{0}.{1}", dvf.VersionMajor.Value, 0);
                                        }

                                        break;

                                    default:
                                        value = ci.GetValueByDocumentAndDtSearch(dvf.DocumentId.Value, dvf.DocTypeId.Value,
                                            dtSearchResults.Results.CurrentItem.UserFields[DocumentField.NameToLowerToHex(ci.OriginalKey)], false,
                                            rowIndex, ref cachedDocTypeFields);
                                        break;
                                }

                                // A null value leaves the cell as it was, which is empty for a new
                                // row.
                                if (value != null)
                                    row[ci.Key] = value;
                            }
                        }
                    
                }
            

                if (wgResults1 != null)
                {
                    const int resultsLimitErrorCode = 120;
                    // The total is the raw hit count minus duplicates and every excluded hit, and
                    // it is used for the page count and the label.
                    recordTotal = dtSearchResults.Results.Count - numberRemoved - missingVerIssueCount - noPermIssueCount;
                    SetGridTotalPages();
                    string resultString = String.Format(GetLocalResourceObject("SR_ResultsCount").ToString(), recordTotal.ToString("N0"));
                    // When dtSearch found more files than MaxFilesToRetrieve, the "best of" text
                    // is used; a "+" is added if the job's errors include resultsLimitErrorCode.
                    if (dtSearchResults.FileCount > gridSettings.MaxFilesToRetrieve)
                    {
                        resultString =
                            String.Format(GetLocalResourceObject("SR_ResultsBestOf").ToString(), recordTotal.ToString("N0"),
                                          dtSearchResults.FileCount.ToString("N0"));
                        for (int a = 0; a < dtSearchResults.Errors.Count; a++)
                        {
                            int errorCode = dtSearchResults.Errors.Code(a);
                            if (errorCode == resultsLimitErrorCode)
                            {
                                resultString += "+";
                                break;
                            }
                        }
                    }
                    labelResults.Text = resultString;
                }
            }
            // Final step return the filtered dt
            DataTable tempDT = new DataTable();
            // To sort, the table's columns are copied and its rows cleared, and then rows from
            // Select, ordered by the chosen column and direction, are copied in. Without a sort
            // column, a plain copy keeps the current row order.
            if (!String.IsNullOrEmpty(dataOrder.ColumnInfoKey))
            {
                string dir = " asc";
                if (dataOrder.Descending)
                    dir = " desc";
                tempDT = dtResults.Copy();
                tempDT.Rows.Clear();
                dtResults.Select("", dataOrder.ColumnInfoKey + dir).CopyToDataTable(tempDT, LoadOption.OverwriteChanges);
            }
            else
            {
                tempDT = dtResults.Copy();
            }

            

            // The sorted copy is kept in session; later postbacks read it back at the top of this
            // method instead of searching again.
            Session.Add("parmDocumentResults_SearchResults_DataTable", tempDT);

            // The total is reset to the cached table's row count, replacing the figure computed
            // after the search, and the page count is worked out again.
            recordTotal = tempDT.Rows.Count;
            SetGridTotalPages();

            // Must come last for column to display
            int skipRowsCount = GridPageNumber * gridSettings.GridPageSize;
            // dtResults keeps its columns but its rows are replaced with just the current page
            // taken from the sorted copy.
            dtResults.Rows.Clear();
            tempDT.AsEnumerable().Skip(skipRowsCount).Take(gridSettings.GridPageSize).CopyToDataTable(dtResults, LoadOption.OverwriteChanges);
        }
    }
}
