/*
 * Support routines for the search controller. The lexical fallback removes duplicate candidates,
 * ranks filename matches first, partial field matches second and everything else last, then pages
 * the result. Other helpers fold semantic candidates into per-document scores and map core enums
 * to the strings the API returns. Further helpers resolve which catalogs a user may search,
 * translate field conditions into dtSearch boolean conditions, and write a search audit entry.
 * When a SearchWorkBudget is supplied, database calls take its timeout and token and
 * ThrowIfExpired is checked between steps. Without a budget, simpler per-entity loads are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        #region Search Helpers

        /// <summary>
        /// Builds lexical-only search results, ranking filename matches first and partial field matches second.
        /// </summary>
        private static HybridSearchExecution BuildLexicalFallback(string query, List<Document> lexicalCandidates, int pageIndex,
            int pageSize, string status, IReadOnlyCollection<Guid> partialFieldDocumentIds = null,
            SearchWorkBudget workBudget = null, bool candidateLimitReached = false)
        {
            // Checks the budget before the summary lookup, so an expired budget stops the work
            // before any database call is made.
            workBudget?.ThrowIfExpired();
            // Drops null or id-less documents and keeps the first document for each id. This keeps
            // duplicates out of TotalCount and stops ToDictionary below from throwing. Example:
            // [A, B, A2] where A2 has A's id becomes [A, B].
            List<Document> orderedDocuments = (lexicalCandidates ?? new List<Document>())
                .Where(document => document != null && document.Id.HasValue)
                .GroupBy(document => document.Id.Value)
                .Select(group => group.First())
                .ToList();
            HashSet<Guid> titleMatchIds = FindVisibleTitleMatchIds(query, orderedDocuments, workBudget);
            HashSet<Guid> partialMatchIds = new HashSet<Guid>(partialFieldDocumentIds ?? Array.Empty<Guid>());
            // OrderBy is a stable sort, so each tier keeps its incoming order. Tier 0 is a
            // filename match, 1 is a partial field match, 2 is the rest. Example: [X (other), Y
            // (partial), Z (title)] becomes [Z, Y, X]. A document in both sets lands in tier 0.
            orderedDocuments = orderedDocuments
                .OrderBy(document => titleMatchIds.Contains(document.Id.Value) ? 0
                    : partialMatchIds.Contains(document.Id.Value) ? 1 : 2)
                .ToList();
            // pageIndex is zero-based. With pageIndex 2 and pageSize 10, the first 20 are skipped
            // and items 21–30 are taken. A page past the end gives an empty list, while TotalCount
            // still reports the full count.
            List<Document> pagedDocuments = orderedDocuments
                .Skip(pageIndex * pageSize)
                .Take(pageSize)
                .ToList();
            // MatchKind is "partial" only for a partial field match that is not also a title
            // match. Plain word hits are labelled "exact" too; Explanation is what tells the three
            // tiers apart. Ids are unique after the grouping above, so the dictionary keys cannot
            // collide.
            Dictionary<Guid, SearchMatchDto> matches = pagedDocuments
                .Where(doc => doc.Id.HasValue)
                .ToDictionary(
                    doc => doc.Id.Value,
                    doc => new SearchMatchDto
                    {
                        DocumentId = doc.Id.Value.ToString("D"),
                        MatchKind = titleMatchIds.Contains(doc.Id.Value) || !partialMatchIds.Contains(doc.Id.Value)
                            ? "exact" : "partial",
                        Explanation = titleMatchIds.Contains(doc.Id.Value) ? "Exact filename"
                            : partialMatchIds.Contains(doc.Id.Value) ? "Partial field value" : "Exact words",
                        RelevanceBand = "unclassified"
                    });

            // Checks the budget a second time after the in-memory ranking, before the result is
            // handed back.
            workBudget?.ThrowIfExpired();
            // Marks the result as fallback with unclassified relevance and no coverage entries.
            // The status string passes through unchanged from the caller.
            return new HybridSearchExecution
            {
                Documents = pagedDocuments,
                TotalCount = orderedDocuments.Count,
                Matches = matches,
                SearchMode = "fallback",
                SemanticStatus = status,
                CandidateLimitReached = candidateLimitReached,
                RelevanceState = "unclassified",
                Coverage = new List<SearchCoverageDto>()
            };
        }

        /// <summary>
        /// Moves visible candidates whose title or filename matches the query ahead of the others,
        /// keeping the existing order otherwise.
        /// </summary>
        private static List<Document> PromoteVisibleTitleMatches(string query, IEnumerable<Document> candidates)
        {
            // Uses the same cleanup as the fallback: null and id-less entries are removed and the
            // first document per id is kept.
            List<Document> orderedCandidates = (candidates ?? Enumerable.Empty<Document>())
                .Where(document => document != null && document.Id.HasValue)
                .GroupBy(document => document.Id.Value)
                .Select(group => group.First())
                .ToList();
            // Zero or one candidate cannot be reordered, so the summary lookup is skipped.
            if (orderedCandidates.Count < 2)
            {
                return orderedCandidates;
            }
            // Passes no budget, so this lookup runs without the expiry checks the fallback path
            // uses.
            HashSet<Guid> titleMatchIds = FindVisibleTitleMatchIds(query, orderedCandidates, null);
            // The stable sort keeps the relative order inside both the matched group and the
            // unmatched group.
            return orderedCandidates.OrderBy(document => titleMatchIds.Contains(document.Id.Value) ? 0 : 1).ToList();
        }

        /// <summary>
        /// Returns visible candidates whose title or filename matches the request.
        /// </summary>
        private static HashSet<Guid> FindVisibleTitleMatchIds(string query, IEnumerable<Document> candidates,
            SearchWorkBudget workBudget = null)
        {
            // Distinct ids keep the same summary from being loaded twice.
            Guid[] candidateIds = (candidates ?? Enumerable.Empty<Document>())
                .Where(document => document != null && document.Id.HasValue)
                .Select(document => document.Id.Value)
                .Distinct()
                .ToArray();
            // A document counts as a match when DocumentTitleMatchPolicy.IsMatch accepts the query
            // against the summary's CurrentBaseName and CurrentDocName. Summaries without a
            // DocumentId are ignored. A candidate with no summary returned is never a match.
            return new HashSet<Guid>(LoadOrderedDocumentSummaries(candidateIds, workBudget)
                .Where(summary => summary.DocumentId.HasValue && DocumentTitleMatchPolicy.IsMatch(query,
                    summary.CurrentBaseName, summary.CurrentDocName))
                .Select(summary => summary.DocumentId.Value));
        }

        /// <summary>
        /// Builds a document-level max-similarity map.
        /// </summary>
        private static Dictionary<Guid, double> BuildSemanticDistanceMap(IEnumerable<Dravobex.ContentCentral.SemanticSearch.Contracts.SemanticCandidate> candidates)
        {
            // Drops candidates with an empty DocumentId. For a document with several passages, the
            // highest cosine similarity wins: passages at 0.62 and 0.81 give 0.81. The values are
            // similarities, so higher means closer.
            return (candidates ?? Enumerable.Empty<Dravobex.ContentCentral.SemanticSearch.Contracts.SemanticCandidate>())
                .Where(candidate => candidate != null && candidate.DocumentId != Guid.Empty)
                .GroupBy(candidate => candidate.DocumentId)
                .ToDictionary(group => group.Key, group => group.Max(candidate => candidate.CosineSimilarity));
        }

        /// <summary>
        /// The "N" format writes each Guid as 32 hex digits without hyphens. The key is two such
        /// strings joined by a colon, one key per document and passage pair.
        /// </summary>
        private static string GetPassageKey(Guid documentId, Guid passageId)
        {
            return documentId.ToString("N") + ":" + passageId.ToString("N");
        }

        /// <summary>
        /// Only Supported maps to "supported"; any other value is reported as "unsupported".
        /// </summary>
        private static string GetCoverageStateName(Dravobex.ContentCentral.SemanticSearch.Core.IntentCoverageState state)
        {
            switch (state)
            {
                case Dravobex.ContentCentral.SemanticSearch.Core.IntentCoverageState.Supported: return "supported";
                default: return "unsupported";
            }
        }

        /// <summary>
        /// The four named bands map to lowercase strings. Any other value becomes "unclassified",
        /// the same band string the lexical fallback assigns.
        /// </summary>
        private static string GetRelevanceBandName(Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceBand band)
        {
            switch (band)
            {
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceBand.Exact: return "exact";
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceBand.Best: return "best";
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceBand.Strong: return "strong";
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceBand.Additional: return "additional";
                default: return "unclassified";
            }
        }

        /// <summary>
        /// Calibrated and NoCloseMatch have their own strings. Every other state becomes
        /// "unclassified", which matches the fallback's RelevanceState.
        /// </summary>
        private static string GetRelevanceStateName(Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceState state)
        {
            switch (state)
            {
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceState.Calibrated:
                    return "calibrated";
                case Dravobex.ContentCentral.SemanticSearch.Core.SearchRelevanceState.NoCloseMatch:
                    return "no-close-match";
                default:
                    return "unclassified";
            }
        }

        /// <summary>
        /// Returns null when the response or its calibration is missing. It also returns null when
        /// the calibration's GenerationId differs from the response's GenerationId under ordinal
        /// comparison. Thresholds are therefore applied only for the same generation: calibration
        /// "g7" against response "g8" gives null.
        /// </summary>
        private static Dravobex.ContentCentral.SemanticSearch.Core.RelevanceCalibrationProfile BuildTrustedCalibration(
            Dravobex.ContentCentral.SemanticSearch.Contracts.SemanticCandidateResponse response)
        {
            Dravobex.ContentCentral.SemanticSearch.Contracts.SemanticRelevanceCalibration calibration = response == null
                ? null : response.RelevanceCalibration;
            if (calibration == null || !string.Equals(calibration.GenerationId, response.GenerationId, StringComparison.Ordinal))
            {
                return null;
            }
            return new Dravobex.ContentCentral.SemanticSearch.Core.RelevanceCalibrationProfile(calibration.GenerationId,
                calibration.BestMinimumSimilarity, calibration.StrongMinimumSimilarity, calibration.MaximumBestResults);
        }

        #endregion

        #region Catalog / DocType / Condition Helpers

        /// <summary>
        /// Gets searchable catalogs for user.
        /// </summary>
        private CatalogCollection GetSearchableCatalogs(User user, List<Guid> filterCatalogIds,
            SearchWorkBudget workBudget = null)
        {
            // The budgeted path loads catalogs in bulk, with the budget's timeout and token on
            // every query.
            if (workBudget != null)
            {
                bool hasExplicitCatalogFilter = filterCatalogIds != null && filterCatalogIds.Count > 0;
                // With an explicit catalog filter, only the user's own id is in scope. Otherwise
                // the scope comes from UserSubstitute.GetUserIdsForWhichUserIsSubstitute.
                Guid[] scopeUserIds = hasExplicitCatalogFilter
                    ? new[] { user.Id.Value }
                    : UserSubstitute.GetUserIdsForWhichUserIsSubstitute(
                        user.Id.Value, workBudget.GetTimeoutSeconds(), workBudget.Token);
                // An explicit filter always turns on the created-by check. Otherwise the setting
                // is read from folder settings.
                bool checkCreatedBy = hasExplicitCatalogFilter
                    || FolderSettings.ReadCheckCreatedByWhenLoadingCatalogList(
                        workBudget.GetTimeoutSeconds(), workBudget.Token);
                CatalogCollection allCatalogs = new CatalogCollection();
                // Duplicate filter ids are removed before being passed to the loader. Null means
                // no id filter.
                Guid[] filterIds = hasExplicitCatalogFilter ? filterCatalogIds.Distinct().ToArray() : null;
                allCatalogs.LoadSearchCatalogs(user, checkCreatedBy, scopeUserIds,
                    workBudget.GetTimeoutSeconds(), workBudget.Token, filterIds);
                if (!hasExplicitCatalogFilter)
                {
                    return allCatalogs;
                }
                Dictionary<Guid, Catalog> catalogsById = allCatalogs.Where(catalog => catalog.Id.HasValue)
                    .ToDictionary(catalog => catalog.Id.Value);
                CatalogCollection filteredCatalogs = new CatalogCollection();
                // The result follows the caller's filter order, each catalog once. Ids the loader
                // did not return are silently left out.
                foreach (Guid catalogId in filterCatalogIds.Distinct())
                {
                    Catalog catalog;
                    if (catalogsById.TryGetValue(catalogId, out catalog))
                    {
                        filteredCatalogs.AttachEntity(catalog);
                    }
                }
                workBudget.ThrowIfExpired();
                return filteredCatalogs;
            }
            // The unbudgeted path loads each filtered catalog on its own, or uses the membership
            // query when there is no filter.
            FolderSettings folderSettings = new FolderSettings();
            CatalogCollection catalogs = new CatalogCollection();

            if (filterCatalogIds != null && filterCatalogIds.Count > 0)
            {
                // A filtered catalog is kept only if it exists and the user has AllowDocSearch for
                // at least one doc type in it.
                foreach (Guid catalogId in filterCatalogIds)
                {
                    Catalog catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(catalogId) &&
                        user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocSearch", catalogId, true))
                    {
                        catalogs.AttachEntity(catalog);
                    }
                }
            }
            else
            {
                catalogs.LoadCatalogsByMembershipAndOptionalPermission(
                    user, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList, null);
            }

            return catalogs;
        }

        /// <summary>
        /// Builds the dtSearch boolean conditions for the given doc types and field conditions.
        /// </summary>
        private string BuildBooleanConditions(List<Guid> docTypeIds, List<FieldSearchCondition> fieldConditions,
            ref string fullTextQuery,
            SearchSettings searchSettings = null, SearchWorkBudget workBudget = null)
        {
            // Falls back to default settings, which supply AppendWildcardToChoiceLists below.
            searchSettings = searchSettings ?? new SearchSettings();
            List<MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource.FieldSearchConditionInfo> conditions =
                new List<MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource.FieldSearchConditionInfo>();

            if (fieldConditions != null)
            {
                foreach (FieldSearchCondition fc in fieldConditions)
                {
                    // A condition is used when it has a value, or when its operator is isEmpty or
                    // isNotEmpty (case-insensitive), which need none. Other conditions with an
                    // empty value are dropped.
                    if (!string.IsNullOrEmpty(fc.Value) ||
                        string.Equals(fc.Operator, "isEmpty", StringComparison.InvariantCultureIgnoreCase) ||
                        string.Equals(fc.Operator, "isNotEmpty", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid fieldId;
                        // Conditions whose FieldId is not a Guid are skipped without error.
                        if (Guid.TryParse(fc.FieldId, out fieldId))
                        {
                            // A null value becomes an empty string, so the value-less operators
                            // still carry a non-null Value.
                            string conditionValue = fc.Value ?? string.Empty;
                            DocTypeField field;
                            // Without a budget the field is loaded directly. With one, the batch
                            // loader is used with the passage hydration timeout and the budget's
                            // limits. In both cases a field that is not found ends up null.
                            if (workBudget == null)
                            {
                                field = new DocTypeField();
                                if (!field.LoadByPrimaryKey(fieldId))
                                {
                                    field = null;
                                }
                            }
                            else
                            {
                                DocTypeFieldCollection.LoadByIdsBatch(new[] { fieldId },
                                    SemanticPassageHydrationTimeoutMilliseconds, workBudget.GetTimeoutSeconds(), workBudget.Token)
                                    .TryGetValue(fieldId, out field);
                            }
                            DateTime parsedDate;
                            // For date fields, the value is parsed with the field's effective
                            // format and rewritten as invariant MM/dd/yyyy for dtSearch. If
                            // parsing fails or the field is not a date, the raw value is passed
                            // on.
                            if (field != null
                                && field.DataTypeEnum == DocTypeFieldDataType.Date
                                && TryParseDocTypeDateConditionValue(
                                    fc.Value,
                                    GetEffectiveDocTypeFieldFormat(field, workBudget),
                                    out parsedDate))
                            {
                                conditionValue = parsedDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                            }

                            conditions.Add(new MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource.FieldSearchConditionInfo
                            {
                                FieldId = fieldId,
                                Operator = fc.Operator,
                                Value = conditionValue
                            });
                        }
                    }
                }
            }

            // The out value is discarded; the method's result is the return value. fullTextQuery
            // is passed by ref, so the callee may rewrite the caller's query.
            string booleanConditions;
            return MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource.BuildDtSearchBooleanConditions(
                ref fullTextQuery,
                docTypeIds,
                conditions,
                searchSettings.AppendWildcardToChoiceLists,
                out booleanConditions,
                workBudget);
        }

        /// <summary>
        /// For hits inside zip, mdb or dbf containers, the Filename contains the extension followed
        /// by "&gt;". The container path is then cut from Location just past the last occurrence of
        /// the extension. Example: LastIndexOf(".zip") at 10 gives Substring(0, 14), ending in
        /// ".zip". These checks are case-sensitive.
        /// </summary>
        private static string GetFileNameFromDtSearchResult(SearchResultsItem item)
        {
            string filename = item.Filename;
            if (filename.Contains(".zip>"))
            {
                return item.Location.Substring(0, 4 + item.Location.LastIndexOf(".zip"));
            }
            if (filename.Contains(".mdb>"))
            {
                return item.Location.Substring(0, 4 + item.Location.LastIndexOf(".mdb"));
            }
            if (filename.Contains(".dbf>"))
            {
                return item.Location.Substring(0, 4 + item.Location.LastIndexOf(".dbf"));
            }
            return filename;
        }

        private void LogSearchAction(User user, List<Guid> catalogIds, List<Guid> docTypeIds,
            List<FieldSearchCondition> fieldConditions, string fullTextQuery)
        {
            // Everything runs inside a try, so any failure while logging is passed to LogException
            // and never reaches the search response.
            try
            {
                Dictionary<Guid, string> catalogNameMap = CatalogCollection.GetNamesByIds(catalogIds);
                Dictionary<Guid, string> docTypeNameMap = DocTypeCollection.GetNamesByIds(docTypeIds);
                
                // Collect field conditions with a valid field id
                List<KeyValuePair<Guid, FieldSearchCondition>> parsedConditions = new List<KeyValuePair<Guid, FieldSearchCondition>>();
                if (fieldConditions != null)
                {
                    foreach (FieldSearchCondition fc in fieldConditions)
                    {
                        Guid fieldId;
                        // Null conditions and unparseable field ids are left out of the audit.
                        if (fc != null && !string.IsNullOrEmpty(fc.FieldId) && Guid.TryParse(fc.FieldId, out fieldId))
                        {
                            parsedConditions.Add(new KeyValuePair<Guid, FieldSearchCondition>(fieldId, fc));
                        }
                    }
                }

                Dictionary<Guid, string> docTypeFieldNameMap = DocTypeFieldCollection.GetNamesByIds(
                    parsedConditions.Select(p => p.Key));

                StringBuilder catalogNamesBuilder = new StringBuilder();
                if (catalogIds != null)
                {
                    // Catalog names keep the caller's order and are joined with semicolons. Ids
                    // without a known name are skipped.
                    foreach (Guid id in catalogIds)
                    {
                        string name;
                        if (catalogNameMap.TryGetValue(id, out name))
                        {
                            if (catalogNamesBuilder.Length > 0)
                                catalogNamesBuilder.Append(";");
                            catalogNamesBuilder.Append(name);
                        }
                    }
                }

                List<string> docTypeNames = new List<string>();
                if (docTypeIds != null)
                {
                    foreach (Guid id in docTypeIds)
                    {
                        string name;
                        if (docTypeNameMap.TryGetValue(id, out name))
                        {
                            docTypeNames.Add(name);
                        }
                    }
                }

                // Convert field conditions into SearchAuditField entries
                List<SearchAuditField> auditFields = new List<SearchAuditField>();
                // Conditions whose field name could not be found are left out of the audit string.
                foreach (KeyValuePair<Guid, FieldSearchCondition> kv in parsedConditions)
                {
                    string fieldName;
                    if (docTypeFieldNameMap.TryGetValue(kv.Key, out fieldName))
                    {
                        auditFields.Add(new SearchAuditField
                        {
                            Name = fieldName,
                            Operator = kv.Value.Operator,
                            Value = kv.Value.Value,
                            Value2 = kv.Value.Value2
                        });
                    }
                }

                string searchAuditString = LogEntry.BuildSearchAuditString(
                    fullTextQuery, docTypeNames, auditFields);

                // Only log if there was some search criteria
                if (searchAuditString.Length == 0 && catalogNamesBuilder.Length == 0)
                    return;

                // The entry is initialised with AddNew, filled in, then persisted with Save.
                LogEntry entry = new LogEntry();
                entry.AddNew();
                entry.UserId = user.Id.Value;
                entry.DomainUserName = user.DomainUserName ?? string.Empty;
                // The IP address is empty when there is no current HTTP request, for example when
                // this runs off a request thread.
                entry.IPAddress = (HttpContext.Current != null && HttpContext.Current.Request != null)
                    ? HttpContext.Current.Request.UserHostAddress ?? string.Empty
                    : string.Empty;
                // Stores the enum member's name as the action text.
                entry.Action = LogEntry.ActionType.Search.ToString();
                entry.SearchCatalogs = catalogNamesBuilder.ToString();
                entry.SearchString = searchAuditString;
                entry.Save();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        #endregion


        #region Query Sanitization Helpers

        /// <summary>
        /// Maps an API operator to its field-only search operator name.
        /// Returns null if the operator has no field-only equivalent.
        /// </summary>
        private static string MapToFieldOnlySearchOperator(string apiOperator)
        {
            if (string.IsNullOrWhiteSpace(apiOperator))
            {
                return null;
            }

            // Matching ignores case and surrounding whitespace, and the result uses camelCase: "
            // StartsWith " gives "startsWith". Any other operator, including isEmpty and
            // isNotEmpty, returns null.
            switch (apiOperator.Trim().ToLowerInvariant())
            {
                case "contains": return "contains";
                case "equals": return "equals";
                case "startswith": return "startsWith";
                case "endswith": return "endsWith";
                case "greaterthanorequal": return "greaterThanOrEqual";
                case "lessthanorequal": return "lessThanOrEqual";
                default: return null;
            }
        }
        #endregion
    }
}
