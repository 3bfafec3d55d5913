/*
 * Helpers and private types for a search API controller. The helpers parse date condition values
 * against a doc type field's format, find that format on the field or its global field, and write
 * exceptions to the event log. The nested types hold state for semantic result windows,
 * continuation tokens, hybrid search results and field-only searches. A status handler ties a
 * full-text search run to a SearchWorkBudget so the run is cancelled once the budget expires.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using Dravobex;
using Dravobex.ContentCentral.BusinessObjects;
using dtSearch.Engine;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Newtonsoft.Json;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        private static readonly TimeSpan SemanticCandidateSearchTimeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Static, so one queue is shared by every controller instance and every request.
        /// </summary>
        private static readonly Queue<string> SearchWindowKeys = new Queue<string>();
        /// <summary>
        /// Used only when the field's own format is missing or fails. Formats are tried in array
        /// order, so "03/04/2024" becomes March 4 through MM/dd/yyyy, while "25/04/2024" fails both
        /// month-first patterns and matches dd/MM/yyyy.
        /// </summary>
        private static readonly string[] FallbackDocTypeDateFormats = new[]
        {
            "yyyy-MM-dd",
            "MM/dd/yyyy",
            "M/d/yyyy",
            "dd/MM/yyyy",
            "d/M/yyyy",
            "MM-dd-yyyy",
            "M-d-yyyy",
            "dd-MM-yyyy",
            "d-M-yyyy"
        };

        /// <summary>
        /// Returns true on the first parser that accepts the trimmed value. The order is the
        /// field's format, then the fallback formats, then a general parse in the invariant culture
        /// and then in the current culture.
        /// </summary>
        private static bool TryParseDocTypeDateConditionValue(string value, string docTypeFormat, out DateTime parsedDate)
        {
            // The out value must be assigned before any early return; it stays MinValue when the
            // input is blank.
            parsedDate = DateTime.MinValue;

            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            string trimmedValue = value.Trim();

            if (!string.IsNullOrWhiteSpace(docTypeFormat))
            {
                // The invariant culture is tried before the current culture, so a format with
                // culture-dependent parts such as month names gets a second chance under the
                // server's locale.
                if (DateTime.TryParseExact(
                        trimmedValue,
                        docTypeFormat,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out parsedDate) ||
                    DateTime.TryParseExact(
                        trimmedValue,
                        docTypeFormat,
                        CultureInfo.CurrentCulture,
                        DateTimeStyles.None,
                        out parsedDate))
                {
                    return true;
                }
            }

            // This is reached when the field format is empty or rejects the value. Free-form
            // TryParse can accept inputs the fixed patterns do not, such as values with a time
            // part.
            if (DateTime.TryParseExact(
                    trimmedValue,
                    FallbackDocTypeDateFormats,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out parsedDate) ||
                DateTime.TryParse(
                    trimmedValue,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out parsedDate) ||
                DateTime.TryParse(
                    trimmedValue,
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.None,
                    out parsedDate))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolution order is the field's own Format, then the Format of its global field when
        /// GlobalDocTypeFieldId is set, otherwise the field's own (blank) Format. A null field
        /// yields null.
        /// </summary>
        private static string GetEffectiveDocTypeFieldFormat(
            DocTypeField field,
            SearchWorkBudget workBudget = null)
        {
            if (field == null)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(field.Format))
            {
                return field.Format;
            }

            if (field.GlobalDocTypeFieldId.HasValue)
            {
                DocTypeField globalField;
                // With no budget this does an unbounded single-row load. With a budget it uses the
                // batch loader, which takes a timeout and the budget's token; if the id is missing
                // from the result, TryGetValue leaves globalField null.
                if (workBudget == null)
                {
                    globalField = new DocTypeField();
                    if (!globalField.LoadByPrimaryKey(field.GlobalDocTypeFieldId.Value))
                    {
                        globalField = null;
                    }
                }
                else
                {
                    DocTypeFieldCollection.LoadByIdsBatch(
                        new[] { field.GlobalDocTypeFieldId.Value },
                        SemanticPassageHydrationTimeoutMilliseconds,
                        workBudget.GetTimeoutSeconds(),
                        workBudget.Token)
                    .TryGetValue(field.GlobalDocTypeFieldId.Value, out globalField);
                }

                if (globalField != null && !string.IsNullOrWhiteSpace(globalField.Format))
                {
                    return globalField.Format;
                }
            }

            // At this point field.Format is null or whitespace, so callers must treat a blank
            // result as "no format".
            return field.Format;
        }

        /// <summary>
        /// Any failure while writing to the event log is swallowed, so logging can never throw out
        /// of the caller's own error handling.
        /// </summary>
        private void LogException(Exception ex)
        {
            try
            {
                EventLog.WriteEntry("AdmCCWebsite", Utility.ExceptionToEventLogString(ex), EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Holds one semantic candidate response with its result order, tagged with an owner and
        /// scope.
        /// </summary>
        private sealed class SearchWindow
        {
            public string Owner;
            public string Scope;
            public SemanticCandidateResponse Response;
            public Guid[] Order;
        }

        /// <summary>
        /// Links a continuation token to the owner, scope and window it continues.
        /// </summary>
        private sealed class SearchContinuation
        {
            public string Token;
            public string Owner;
            public string Scope;
            public SearchWindow Window;
        }

        private sealed class FullTextSearchCoverage
        {
            public bool IsLimited;
        }

        /// <summary>
        /// Only CheckForAbort does work; the other callbacks are no-ops, so found items and
        /// progress are not tracked here.
        /// </summary>
        private sealed class BudgetedSearchStatusHandler : ISearchStatusHandler
        {
            private readonly SearchWorkBudget _budget;

            internal BudgetedSearchStatusHandler(SearchWorkBudget budget)
            {
                _budget = budget;
            }

            public void OnFound(SearchResultsItem item)
            {
            }

            public void OnSearchingIndex(string index)
            {
            }

            public void OnSearchingFile(string filename)
            {
            }

            /// <summary>
            /// The search engine polls this during a search and stops at once after the budget
            /// expires.
            /// </summary>
            public AbortValue CheckForAbort()
            {
                return _budget.IsExpired ? AbortValue.CancelImmediately : AbortValue.Continue;
            }
        }

        private sealed class HybridSearchExecution
        {
            public string ContinuationToken { get; set; }
            /// <summary>
            /// Nullable, so "unknown" can be told apart from a definite false.
            /// </summary>
            public bool? HasMore { get; set; }
            public bool CandidateLimitReached { get; set; }
            public List<Document> Documents { get; set; }
            public int TotalCount { get; set; }
            public Dictionary<Guid, SearchMatchDto> Matches { get; set; }
            public string SearchMode { get; set; }
            public string SemanticStatus { get; set; }
            public string RelevanceState { get; set; }
            public List<SearchCoverageDto> Coverage { get; set; }
            public int? QueryEmbeddingMilliseconds { get; set; }
            public int? RetrievalMilliseconds { get; set; }
        }

        private sealed class FieldOnlySearchContext
        {
            public Dictionary<string, object> FieldValues { get; } = new Dictionary<string, object>();
            public Dictionary<string, object> SecondaryFieldValues { get; } = new Dictionary<string, object>();
            public Dictionary<string, string> SystemFieldValues { get; } = new Dictionary<string, string>();
            public Dictionary<string, string> FieldOperators { get; } = new Dictionary<string, string>();
            public Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SearchSettings SearchSettings { get; set; }
            public Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.WorkQueueSettings WorkQueueSettings { get; set; }
            public Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings ApprovalSettings { get; set; }
            public Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings FolderSettings { get; set; }
            public Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings DocumentPropertySettings { get; set; }
            public string[] AccessLimitingFieldValues { get; set; }
            /// <summary>
            /// Whole-word matching applies only when no explicit field operators were given and the
            /// search setting enables it for field-only searches.
            /// </summary>
            public bool UseWholeWordMatching => FieldOperators.Count == 0 && SearchSettings.UseWholeWordMatchWithFieldOnlySearch;
        }
        internal class FieldSearchCondition
        {
            public string FieldId { get; set; }
            public string Operator { get; set; }
            public string Value { get; set; }
            public string Value2 { get; set; }
        }
    }
}
