/*
 * Converts search criteria kept in the legacy session keys into a PowerSearchRequest, builds a
 * JSON signature of those keys, clears them, and runs paged full-text searches against dtSearch
 * indexes. The session helpers only read or remove the shared WebSessionKeys entries; they never
 * write criteria. ExecuteFullTextSearch turns the searchable catalogs into index paths, optionally
 * plans an OCR identifier lookup, and repeats a dtSearch job with a growing candidate window. Each
 * pass loads hit paths in batches and filters them by permission and folder scope. The hits are
 * then put back in relevance order, and full Document objects are loaded only for the requested
 * page. An optional SearchWorkBudget supplies timeouts and cancellation and is checked between
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Newtonsoft.Json;
using dtSearch.Engine;
using Document = Dravobex.ContentCentral.BusinessObjects.Document;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Turns power-search conditions into two dictionaries keyed by the lower-cased
        /// DocTypeField name: the returned one from Value and the out one from Value2. A condition
        /// is skipped when it is null, its FieldId is blank or not a GUID, or the field cannot be
        /// loaded. Empty values are never added.
        /// </summary>
        private static Dictionary<string, object> GetLegacyDocTypeFieldNamesAndValues(
            List<PowerSearchCondition> conditions,
            out Dictionary<string, object> secondaryFieldNamesAndValues)
        {
            // Both dictionaries compare keys case-insensitively. The out dictionary is assigned
            // before the null check, so callers always get two non-null dictionaries.
            Dictionary<string, object> primaryFieldNamesAndValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            secondaryFieldNamesAndValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

            // A null list yields two empty dictionaries.
            if (conditions == null)
                return primaryFieldNamesAndValues;

            foreach (PowerSearchCondition condition in conditions)
            {
                Guid fieldId;
                if (condition == null ||
                    String.IsNullOrWhiteSpace(condition.FieldId) ||
                    !Guid.TryParse(condition.FieldId, out fieldId))
                    continue;

                // Each condition causes its own field lookup through LoadByPrimaryKey, so repeated
                // FieldIds are loaded repeatedly.
                DocTypeField docTypeField = new DocTypeField();
                if (!docTypeField.LoadByPrimaryKey(fieldId))
                    continue;

                string normalizedName = docTypeField.Name.ToLowerInvariant();
                // The first condition for a field name wins. For example, two conditions on the
                // same field with Value "A" and then "B" keep only "A".
                if (!primaryFieldNamesAndValues.ContainsKey(normalizedName) && !String.IsNullOrEmpty(condition.Value))
                    primaryFieldNamesAndValues.Add(normalizedName, GetLegacyFieldValue(docTypeField, condition.Value));

                // The secondary dictionary is filled independently, so a condition with only
                // Value2 set adds an entry here but none to the primary dictionary.
                if (!secondaryFieldNamesAndValues.ContainsKey(normalizedName) && !String.IsNullOrEmpty(condition.Value2))
                    secondaryFieldNamesAndValues.Add(normalizedName, GetLegacyFieldValue(docTypeField, condition.Value2));
            }

            return primaryFieldNamesAndValues;
        }

        /// <summary>
        /// Non-date fields keep the raw string. Date fields are parsed with the field's effective
        /// format, and on a parse failure the raw string is kept. Values can therefore be either
        /// DateTime or string.
        /// </summary>
        private static object GetLegacyFieldValue(DocTypeField field, string value)
        {
            if (field.DataTypeEnum != DocTypeFieldDataType.Date)
                return value;

            DateTime dateValue;
            return TryParseDocTypeDateConditionValue(
                value,
                GetEffectiveDocTypeFieldFormat(field, null),
                out dateValue)
                ? (object)dateValue
                : value;
        }

        /// <summary>
        /// Reads the legacy session criteria back into a request with InterpretFieldSyntax and
        /// ExactPhrase off. System-field criteria are not converted into conditions; the out flag
        /// only reports whether any non-empty ones exist.
        /// </summary>
        private static PowerSearchRequest BuildRequestFromLegacyCriteria(
            HttpSessionState session,
            out bool hasUnsupportedSystemFields)
        {
            hasUnsupportedSystemFields = LegacySessionHasSystemFieldCriteria(session);
            PowerSearchRequest request = new PowerSearchRequest
            {
                Conditions = new List<PowerSearchCondition>(),
                InterpretFieldSyntax = false,
                ExactPhrase = false
            };

            string fullTextValue = session[WebSessionKeys.WebSession_SearchResults_FullTextValue] as string;
            // A blank or absent full-text value leaves FullTextQuery at its initializer default.
            if (!String.IsNullOrWhiteSpace(fullTextValue))
                request.FullTextQuery = fullTextValue;

            List<Guid> catalogIds = session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as List<Guid>;
            // Absent or empty GUID lists leave CatalogIds unset; otherwise each GUID becomes its
            // string form.
            if (catalogIds != null && catalogIds.Count > 0)
                request.CatalogIds = catalogIds.Select(id => id.ToString()).ToList();

            List<Guid> docTypeIds = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as List<Guid>;
            if (docTypeIds != null && docTypeIds.Count > 0)
                request.DocTypeIds = docTypeIds.Select(id => id.ToString()).ToList();

            Dictionary<string, object> fieldNamesAndValues =
                session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object>;
            Dictionary<string, object> secondaryFieldNamesAndValues =
                session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object>;

            // Without a primary field dictionary no conditions are added, even if secondary values
            // exist in the session.
            if (fieldNamesAndValues != null)
            {
                // Sorting by key makes the condition order deterministic whatever order the
                // session dictionary holds. FieldId receives the dictionary key itself, and every
                // condition uses the "contains" operator.
                foreach (KeyValuePair<string, object> criterion in fieldNamesAndValues.OrderBy(kvp => kvp.Key, StringComparer.InvariantCultureIgnoreCase))
                {
                    // Value2 is filled only when the secondary dictionary has the same key;
                    // otherwise it stays null.
                    request.Conditions.Add(new PowerSearchCondition
                    {
                        FieldId = criterion.Key,
                        Operator = "contains",
                        Value = LegacyCriteriaValueToString(criterion.Value),
                        Value2 = secondaryFieldNamesAndValues != null && secondaryFieldNamesAndValues.ContainsKey(criterion.Key)
                            ? LegacyCriteriaValueToString(secondaryFieldNamesAndValues[criterion.Key])
                            : null
                    });
                }
            }

            return request;
        }

        /// <summary>
        /// Stringifies a stored criterion value. Null becomes an empty string, and a DateTime
        /// becomes MM/dd/yyyy in the invariant culture, so the fifth of March gives 03/05 and then
        /// the four-digit year. A string array is comma-joined, so {"a","b"} gives "a,b". Anything
        /// else goes through Convert.ToString with the invariant culture.
        /// </summary>
        private static string LegacyCriteriaValueToString(object value)
        {
            if (value == null)
                return String.Empty;
            if (value is DateTime)
                return ((DateTime)value).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            string[] arrayValue = value as string[];
            if (arrayValue != null)
                return String.Join(",", arrayValue);

            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? String.Empty;
        }

        /// <summary>
        /// Builds one JSON string from every criteria key so two sessions holding the same criteria
        /// produce identical text. GUIDs use the "D" format and are sorted, and dictionaries are
        /// sorted by key. A missing key serializes the same as an empty value.
        /// </summary>
        private static string BuildLegacyCriteriaSignature(HttpSessionState session)
        {
            Dictionary<string, string> systemFields =
                session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string>;
            Dictionary<string, object> fields =
                session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object>;
            Dictionary<string, object> secondaryFields =
                session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object>;

            // The anonymous type's property order fixes the JSON property order, which keeps the
            // string comparable between calls.
            object signature = new
            {
                FullText = session[WebSessionKeys.WebSession_SearchResults_FullTextValue] as string ?? String.Empty,
                CatalogIds = (session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as List<Guid> ?? new List<Guid>())
                    .Select(id => id.ToString("D"))
                    .OrderBy(id => id, StringComparer.OrdinalIgnoreCase)
                    .ToArray(),
                DocTypeIds = (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as List<Guid> ?? new List<Guid>())
                    .Select(id => id.ToString("D"))
                    .OrderBy(id => id, StringComparer.OrdinalIgnoreCase)
                    .ToArray(),
                Fields = ToSortedStringDictionary(fields),
                SecondaryFields = ToSortedStringDictionary(secondaryFields),
                SystemFields = ToSortedStringDictionary(systemFields)
            };

            // The catalog and doc type name keys are not part of the signature, so changing only
            // those leaves it unchanged.
            return JsonConvert.SerializeObject(signature);
        }

        /// <summary>
        /// Copies any dictionary into a case-insensitive sorted dictionary of strings. Keys
        /// differing only by case collapse into one entry, and the indexer assignment keeps the
        /// value seen last. A null input gives an empty dictionary.
        /// </summary>
        private static SortedDictionary<string, string> ToSortedStringDictionary<TValue>(Dictionary<string, TValue> values)
        {
            SortedDictionary<string, string> sortedValues =
                new SortedDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            if (values == null)
                return sortedValues;

            foreach (KeyValuePair<string, TValue> entry in values)
                sortedValues[entry.Key] = LegacyCriteriaValueToString(entry.Value);

            return sortedValues;
        }

        /// <summary>
        /// True only when at least one system field has a non-empty value. A dictionary holding
        /// only empty values counts as no criteria.
        /// </summary>
        private static bool LegacySessionHasSystemFieldCriteria(HttpSessionState session)
        {
            Dictionary<string, string> systemFieldNamesAndValues =
                session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string>;

            return systemFieldNamesAndValues != null &&
                   systemFieldNamesAndValues.Any(kvp => !String.IsNullOrEmpty(kvp.Value));
        }

        /// <summary>
        /// Removes the React criteria key and every legacy criteria key, including the name-only
        /// keys that the signature ignores. Removing a key that is absent does nothing.
        /// </summary>
        private static void ClearSearchCriteriaSessionKeys(HttpSessionState session)
        {
            session.Remove(ReactLastSearchCriteriaSessionKey);
            session.Remove(WebSessionKeys.WebSession_SearchResults_FullTextValue);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues);
        }

        /// <summary>
        /// Returns one page of Document objects, while totalResults counts every permission- and
        /// folder-filtered hit across all pages. When ocrIdentifier is set, the search runs in
        /// identifier mode: a single pass that keeps only exact identifier hits. That mode also
        /// records each match in ocrMatches by document id. coverage.IsLimited reports whether
        /// dtSearch or paging cut off results.
        /// </summary>
        private List<Document> ExecuteFullTextSearch(
            User user,
            string query,
            bool exactPhrase,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            List<FieldSearchCondition> fieldConditions,
            int pageIndex,
            int pageSize,
            out int totalResults,
            int? maxFilesToRetrieveOverride = null,
            FolderSearchScope folderScope = null,
            string ocrIdentifier = null,
            Dictionary<Guid, OcrIdentifierMatch> ocrMatches = null,
            SearchWorkBudget workBudget = null,
            FullTextSearchCoverage coverage = null)
        {
            // An already expired budget throws before any catalog or index work starts.
            if (workBudget != null)
                workBudget.ThrowIfExpired();

            HttpContext context = HttpContext.Current;
            SearchRequestTiming.Mark(context, "fullTextStart");
            List<Document> results = new List<Document>();
            totalResults = 0;

            CatalogCollection catalogCollection = GetSearchableCatalogs(user, catalogIds, workBudget);
            // With no searchable catalogs the method returns an empty list and totalResults stays
            // 0.
            if (catalogCollection.Count == 0)
                return results;

            StringCollection indexesToSearch = new StringCollection();
            // Every catalog contributes its index path, and one job searches all of them together.
            foreach (Catalog catalog in catalogCollection)
            {
                indexesToSearch.Add(catalog.IndexPath);
            }

            OcrIdentifierQueryPlan ocrPlan = null;
            // Identifier mode plans candidates from term occurrence counts in the indexes, and the
            // lookup is disposed right after planning. A null plan means there is nothing to
            // search, so an empty list is returned.
            if (ocrIdentifier != null)
            {
                Engine indexEngine = new Engine();
                using (IndexedTermLookup termLookup = new IndexedTermLookup(
                    indexesToSearch.Cast<string>(),
                    workBudget != null ? workBudget.Token : CancellationToken.None))
                {
                    ocrPlan = OcrIdentifierMatchPolicy.BuildCandidatePlan(ocrIdentifier,
                        termLookup.GetOccurrenceCount);
                }
                if (ocrPlan == null)
                    return results;
                query = ocrPlan.Request;
            }

            // Without a budget the settings use their constructors; with one they are loaded
            // read-only under the budget's timeout and cancellation token.
            SearchSettings settings = workBudget == null
                ? new SearchSettings()
                : SearchSettings.LoadReadOnly(workBudget.GetTimeoutSeconds(), workBudget.Token);
            GridSettings gridSettings = workBudget == null
                ? new GridSettings()
                : GridSettings.LoadReadOnly(workBudget.GetTimeoutSeconds(), workBudget.Token);
            string request = ocrPlan == null
                ? DtSearchQueryPolicy.Prepare(query, exactPhrase)
                : ocrPlan.Request;

            // BuildBooleanConditions may rewrite the request through ref. In identifier mode it
            // gets an empty string and its rewrite is discarded, so the plan's request is sent
            // unchanged.
            string requestBeforeBooleanConditions = ocrIdentifier == null ? request : string.Empty;
            string booleanConditions = BuildBooleanConditions(
                docTypeIds,
                fieldConditions,
                ref requestBeforeBooleanConditions,
                settings,
                workBudget);
            if (ocrIdentifier == null)
                request = requestBeforeBooleanConditions;

            // Checked on the final request; boolean requests skip the dtsSearchComputeNear flag.
            bool exactBooleanQuery = Engine.IsBooleanSearch(request);
            // Decided from query, which in identifier mode has already been replaced by the plan's
            // request. This choice drives the candidate ceiling, title-match expansion and the
            // final title ordering.
            bool exactCandidateSearchOnly =
                SemanticQueryAnchorPolicy.ShouldUseExactCandidateSearchOnly(query);
            // Maps each hit filename to its first dtSearch result index, which is later used to
            // restore relevance order after filtering.
            Dictionary<string, int> dtSearchIndexByFilename =
                new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, OcrIdentifierMatch> indexedOcrMatches =
                new Dictionary<string, OcrIdentifierMatch>(StringComparer.InvariantCultureIgnoreCase);
            List<DocumentS> documentList = new List<DocumentS>();
            // The override, when given, replaces the grid setting as the first candidate window.
            int requestedCandidateCount = workBudget == null
                ? (maxFilesToRetrieveOverride ?? gridSettings.MaxFilesToRetrieve)
                : (maxFilesToRetrieveOverride ?? gridSettings.MaxFilesToRetrieve);
            // Only literal searches get a finite ceiling from the policy; other searches can grow
            // without a ceiling when folder scope requires it.
            int candidateCeiling = exactCandidateSearchOnly
                ? LiteralCandidateWindowPolicy.GetExpansionCeiling(requestedCandidateCount, 2000)
                : int.MaxValue;
            // processedStart is the first result index not yet handled, and lastResultCount lets
            // the loop notice when widening stops adding results.
            int processedStart = 0;
            int lastResultCount = -1;

            // Literal title searches can start with a smaller candidate window and expand it
            // when permission filtering or title ranking needs more of dtSearch's
            // relevance-ordered candidates.
            while (true)
            {
                // Each pass re-checks the budget and reruns the whole search with a fresh engine
                // and job. Only the results from processedStart onward are processed.
                if (workBudget != null)
                    workBudget.ThrowIfExpired();
                Engine engine = new Engine(settings.SynonymCharacter);
                using (SearchIndexCache.Lease cache = SearchIndexCache.Acquire())
                {
                // The identifier filter exists only when the plan has a FilterRequest; without a
                // budget it gets a 1-second timeout and no cancellation.
                using (SearchFilter identifierFilter = ocrPlan == null || ocrPlan.FilterRequest == null
                    ? null
                    : IdentifierSearchFilter.Create(
                        indexesToSearch,
                        ocrPlan.FilterRequest,
                        cache.Attach,
                        workBudget != null ? workBudget.GetTimeoutSeconds() : 1,
                        workBudget != null ? workBudget.Token : CancellationToken.None))
                using (SearchJob searchJob = engine.GetSearchJob())
                {
                    // The cache lease is attached to the job as well as to the filter, and both
                    // are disposed at the end of each pass.
                    cache.Attach(searchJob);
                    if (identifierFilter != null)
                        searchJob.SetFilter(identifierFilter);
                    searchJob.IndexesToSearch = indexesToSearch;
                    searchJob.Request = request;
                    searchJob.BooleanConditions = booleanConditions;
                    searchJob.MaxFilesToRetrieve = requestedCandidateCount;
                    if (workBudget != null)
                    {
                        searchJob.TimeoutSeconds = workBudget.GetTimeoutSeconds();
                        searchJob.StatusHandler = new BudgetedSearchStatusHandler(workBudget);
                    }
                    searchJob.SearchFlags |= SearchFlags.dtsSearchReturnFilenameArray;
                    if (!exactBooleanQuery)
                        searchJob.SearchFlags |= SearchFlags.dtsSearchComputeNear;
                    searchJob.SearchFlags |= SearchFlags.dtsSearchDelayDocInfo;
                    searchJob.SearchFlags |= SearchFlags.dtsSearchReturnDocIDs;
                    if (ocrIdentifier != null)
                    {
                        searchJob.SearchFlags |= SearchFlags.dtsSearchNoResults;
                        // Identifier mode caps retrieval at 100 files and auto-stops at 500. It
                        // also sets a 1-second timeout, which replaces the budget timeout set
                        // above.
                        searchJob.MaxFilesToRetrieve = 100;
                        searchJob.AutoStopLimit = 500;
                        searchJob.TimeoutSeconds = 1;
                    }
                    // Stemming applies only when settings allow it and the search is not an exact
                    // phrase.
                    if (settings.AllowStemming && !exactPhrase)
                        searchJob.SearchFlags |= SearchFlags.dtsSearchStemming;

                    SearchRequestTiming.Mark(context, "fullTextEngineStart");
                    searchJob.Execute();
                    SearchRequestTiming.Mark(context, "fullTextEngineDone");
                    if (workBudget != null)
                        workBudget.ThrowIfExpired();
                    // Errors are examined only in identifier mode or under a budget. Any error
                    // with code 13 becomes a TimeoutException carrying a user-facing message, and
                    // other errors are not raised here.
                    if ((ocrIdentifier != null || workBudget != null) &&
                        searchJob.Errors.Count > 0)
                    {
                        for (int i = 0; i < searchJob.Errors.Count; i++)
                        {
                            if (searchJob.Errors.Code(i) == 13)
                                throw new TimeoutException(
                                    "Search could not finish. Please try again or select a catalog.");
                        }
                    }

                    using (SearchResults dtSearchResults = searchJob.Results)
                    {
                        if (coverage != null)
                            coverage.IsLimited = dtSearchResults.Count < searchJob.FileCount;
                        // When a wider window returns the same count as the last pass, nothing new
                        // can be processed and the loop ends. For example, 500 results on two
                        // passes in a row stops the search.
                        if (dtSearchResults.Count == lastResultCount)
                            break;
                        lastResultCount = dtSearchResults.Count;

                        List<string> orderedPaths = new List<string>();
                        // A filename seen on an earlier index keeps that first index and is not
                        // added to orderedPaths again.
                        for (int i = processedStart; i < dtSearchResults.Count; i++)
                        {
                            dtSearchResults.GetNthDoc(i);
                            string filename = GetFileNameFromDtSearchResult(dtSearchResults.CurrentItem);
                            if (ocrIdentifier != null)
                            {
                                // Keep only hits whose details contain an exact identifier match.
                                OcrIdentifierMatch match = OcrIdentifierMatchPolicy.FindIndexedMatch(
                                    ocrIdentifier,
                                    dtSearchResults.CurrentItem.HitDetails ?? Array.Empty<string>());
                                // In identifier mode a hit without an exact match in its details
                                // is dropped entirely, and a kept hit's match is stored by
                                // filename.
                                if (match == null)
                                    continue;
                                indexedOcrMatches[filename] = match;
                            }
                            if (!dtSearchIndexByFilename.ContainsKey(filename))
                            {
                                dtSearchIndexByFilename.Add(filename, i);
                                orderedPaths.Add(filename);
                            }
                        }

                        DocumentSCollection documentS = new DocumentSCollection();
                        SearchRequestTiming.Mark(context, "fullTextPathsReady");

                        // Load the hit paths in batches of 100.
                        for (int pathIndex = 0; pathIndex < orderedPaths.Count; pathIndex += 100)
                        {
                            // Batches of 100, so 250 paths load as 0–99, 100–199 and 200–249.
                            // Without a budget the load passes 50; with one it passes 100 plus the
                            // budget's timeout and token.
                            IEnumerable<string> pathBatch = orderedPaths.Skip(pathIndex).Take(100);
                            DocumentSCollection batch = new DocumentSCollection();
                            if (workBudget == null)
                            {
                                batch.LoadByDocumentPaths(pathBatch, 50);
                            }
                            else
                            {
                                batch.LoadByDocumentPaths(
                                    pathBatch,
                                    100,
                                    workBudget.GetTimeoutSeconds(),
                                    workBudget.Token);
                            }
                            foreach (DocumentS document in batch)
                                documentS.AttachEntity(document);
                        }
                        SearchRequestTiming.Mark(context, "fullTextPathsLoaded");
                        // Permission filtering runs first, then the folder scope check on
                        // DocFolder. Survivors from every pass accumulate in documentList.
                        documentList.AddRange(SearchPermissionFilter.Filter(user, documentS, workBudget)
                            .Where(document => folderScope == null ||
                                folderScope.ContainsPath(document.DocFolder)));
                        SearchRequestTiming.Mark(context, "fullTextPermissionsDone");

                        // Identifier mode always stops after one pass, and any search stops once
                        // every matched file has been returned.
                        if (ocrIdentifier != null)
                            break;
                        if (dtSearchResults.Count >= searchJob.FileCount)
                            break;

                        // Only literal searches depend on a title match; other searches count as
                        // already satisfied, so only folder scope can widen them.
                        bool hasExactOrPrefixTitleMatch = !exactCandidateSearchOnly ||
                            documentList.Any(document => DocumentTitleMatchPolicy.IsMatch(
                                query,
                                document.CurrentBaseName,
                                document.CurrentDocName));
                        // For exact phrases the target is the end of the requested page; with
                        // pageIndex 2 and pageSize 25 that is 75, and checked arithmetic throws on
                        // overflow. Otherwise the settings target is used.
                        bool needsMoreFolderCandidates = FolderScopedCandidateWindowPolicy.ShouldExpand(
                            folderScope != null,
                            settings.TargetSpecificNumberOfFullTextSearchResults || exactPhrase,
                            exactPhrase ? checked((pageIndex + 1) * pageSize) : settings.FullTextSearchResultsToTarget,
                            documentList.Count,
                            pageIndex,
                            pageSize);
                        // Literal widening continues only while no title matches and the window is
                        // still below the ceiling.
                        bool needsMoreLiteralCandidates = !hasExactOrPrefixTitleMatch &&
                            requestedCandidateCount < candidateCeiling;
                        if (!(needsMoreFolderCandidates || needsMoreLiteralCandidates))
                            break;
                        // When the policy says to stop at the ceiling, a warning is traced and the
                        // permission-filtered hits gathered so far are used as they are.
                        if (LiteralCandidateWindowPolicy.ShouldStopAtSupplementalCeiling(
                            exactCandidateSearchOnly,
                            requestedCandidateCount,
                            candidateCeiling,
                            needsMoreFolderCandidates))
                        {
                            Trace.TraceWarning(
                                "Search identifier title lookup reached its bounded {0}-candidate ceiling; returning permission-filtered literal matches without an exact filename promotion.",
                                candidateCeiling);
                            break;
                        }

                        // The next pass processes from the old window size onward. A literal
                        // search grows through the policy; any other search grows by 500, so a
                        // 1000 window becomes 1500 with processing resuming at index 1000.
                        processedStart = requestedCandidateCount;
                        requestedCandidateCount = exactCandidateSearchOnly
                            ? LiteralCandidateWindowPolicy.GetNextCandidateCount(
                                requestedCandidateCount,
                                candidateCeiling,
                                500,
                                needsMoreFolderCandidates)
                            : checked(requestedCandidateCount + 500);
                        continue;
                    }
                }
                }
            }

            // Apply the original dtSearch relevance order to the filtered Document set.
            documentList = documentList
                .OrderBy(ds =>
                {
                    // The key DocFolder + CurrentDocName must match the filename text taken from
                    // the dtSearch result, and documents without a recorded index sort last.
                    return dtSearchIndexByFilename.TryGetValue(ds.DocFolder + ds.CurrentDocName, out int searchIndex)
                        ? searchIndex
                        : int.MaxValue;
                })
                .ToList();

            // OrderBy is stable, so title matches move to the front while both groups keep their
            // relevance order.
            if (exactCandidateSearchOnly)
            {
                // Preserve dtSearch's relevance order, but let matching titles float to the top.
                documentList = documentList.OrderBy(document =>
                    DocumentTitleMatchPolicy.IsMatch(
                        query,
                        document.CurrentBaseName,
                        document.CurrentDocName) ? 0 : 1).ToList();
            }

            // The total is taken before paging. The page end is computed in long to avoid
            // overflow; with pageIndex 0 and pageSize 20, 21 documents mark coverage as limited.
            totalResults = documentList.Count;
            if (coverage != null && documentList.Count > (pageIndex + 1L) * pageSize)
                coverage.IsLimited = true;
            // Matches are recorded for every filtered document that has an id, not only for those
            // on the returned page.
            if (ocrMatches != null)
            {
                foreach (DocumentS document in documentList)
                {
                    if (document.DocumentId.HasValue &&
                        indexedOcrMatches.TryGetValue(document.DocFolder + document.CurrentDocName,
                            out OcrIdentifierMatch ocrMatch))
                    {
                        ocrMatches[document.DocumentId.Value] = ocrMatch;
                    }
                }
            }

            // Load only the page we are about to return
            List<DocumentS> pageDocuments = documentList
                .Skip(pageIndex * pageSize)
                .Take(pageSize)
                .ToList();

            // Documents without an id cannot be batch-loaded and fall through to the fallback
            // below.
            List<Guid> docIds = new List<Guid>();
            foreach (DocumentS docS in pageDocuments)
            {
                if (docS.DocumentId.HasValue) docIds.Add(docS.DocumentId.Value);
            }
            // One batched load covers the whole page, under the budget when one is given.
            Dictionary<Guid, Document> loaded = LoadDocumentsByIds(docIds, workBudget);
            SearchRequestTiming.Mark(context, "fullTextDocumentsLoaded");
            foreach (DocumentS docS in pageDocuments)
            {
                Document document;
                // Results keep the page order, not the order of the loaded dictionary.
                if (docS.DocumentId.HasValue && loaded.TryGetValue(docS.DocumentId.Value, out document))
                {
                    results.Add(document);
                    continue;
                }

                // With a work budget, documents that were not loaded are omitted.
                if (workBudget == null)
                {
                    // UpToDocument converts the summary row itself, and a null conversion is
                    // skipped, so the page can come back shorter than pageSize.
                    Document fallbackDocument = docS.UpToDocument;
                    if (fallbackDocument != null) results.Add(fallbackDocument);
                }
            }

            // The list can be empty, for example when there are no catalogs, no identifier plan,
            // or no hits left after filtering.
            return results;
        }
    }
}
