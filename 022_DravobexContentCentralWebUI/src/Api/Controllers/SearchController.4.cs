/*
 * Runs a literal-aware full-text search that merges exact text hits, exact field-value hits,
 * configured numeric field hits and optional OCR near-matches, then deduplicates, filters and
 * pages them. It also resolves which document types a user may search, loads searchable field
 * metadata, decides semantic routing and builds a share URL. ExecuteLiteralAwareFullTextSearch is
 * the main path: it picks plain or exact-candidate search, records a per-document explanation in
 * the optional matches dictionary, and uses ExecuteOptionalOcrSearch to absorb OCR timeouts. A
 * SearchWorkBudget is passed into its searches and into the semantic scope resolver so expiry and
 * cancellation carry across steps.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.AppCode;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
  public partial class SearchController : ReactApiController
  {
    /// <summary>
    /// Returns one page of documents and sets totalResults to the size of the merged, deduplicated
    /// list rather than to any single search's total.
    /// </summary>
    private List<Document> ExecuteLiteralAwareFullTextSearch(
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
      Dictionary<Guid, SearchMatchDto> matches = null,
      SearchWorkBudget workBudget = null)
    {
      // Fails fast before any query runs when the shared budget has already expired.
      workBudget?.ThrowIfExpired();
      // An exact-phrase request never gets an OCR candidate; a null ocrQuery turns off the OCR
      // steps below.
      string ocrQuery = exactPhrase
        ? null
        : OcrIdentifierMatchPolicy.BuildCandidateQuery(query);

      // With no exact-only anchor requirement and no OCR candidate, the request goes straight to
      // plain full-text search with the caller's own paging.
      if (!SemanticQueryAnchorPolicy.ShouldUseExactCandidateSearchOnly(query) && ocrQuery == null)
      {
        return ExecuteFullTextSearch(
          user, query, exactPhrase, catalogIds, docTypeIds, fieldConditions,
          pageIndex, pageSize, out totalResults,
          maxFilesToRetrieveOverride, folderScope: folderScope, workBudget: workBudget);
      }

      // Retrieves enough rows to cover the requested page: pageIndex 2 and pageSize 10 give 30,
      // and an override of 20 is raised to 30 on the next line.
      int maxToRetrieve = maxFilesToRetrieveOverride ?? (pageIndex + 1) * pageSize;
      maxToRetrieve = Math.Max(maxToRetrieve, (pageIndex + 1) * pageSize);
      // The exact pass always starts at page 0 with exactPhrase true; its total is discarded
      // because paging happens after merging.
      var exactResults = this.ExecuteFullTextSearch(
        user, query, true, catalogIds, docTypeIds, fieldConditions,
        0, maxToRetrieve, out int ignoredExactTotal, maxToRetrieve,
        folderScope: folderScope, workBudget: workBudget);
      bool exactFieldMatched = false;
      // Field-value and numeric supplements run only when the caller gave no field conditions.
      if (fieldConditions == null || fieldConditions.Count == 0)
      {
        // On the OCR path the anchors are the trimmed query and its normalized form; otherwise
        // they are the required anchors the policy extracts.
        var anchors = ocrQuery != null
          ? new[] { query.Trim(), OcrIdentifierMatchPolicy.NormalizeQuery(query) }
          : SemanticQueryAnchorPolicy.ExtractRequiredAnchors(query);
        // Each anchor is kept together with its exact numeric variants, and duplicates differing
        // only in case collapse into one term.
        var exactIdentifierTerms = anchors
          .SelectMany(anchor => new[] { anchor }.Concat(
            StructuredNumericSearchPolicy.GetExactVariants(anchor)))
          .Distinct(StringComparer.OrdinalIgnoreCase)
          .ToArray();
        var fieldValueResults = this.ExecuteBoundedAuthorizedExactFieldValueSearch(
          user, exactIdentifierTerms, catalogIds, docTypeIds, maxToRetrieve,
          folderScope, workBudget);
        // Any field-value or numeric hit sets this flag, which later skips the OCR supplement.
        exactFieldMatched = fieldValueResults.Count > 0;
        exactResults = exactResults
          .Concat(fieldValueResults)
          .ToList();
        var configuredNumericResults = this.ExecuteConfiguredNumericFieldSearch(
          user, query.Trim(), catalogIds, docTypeIds, maxToRetrieve,
          folderScope, workBudget);
        exactFieldMatched = exactFieldMatched || configuredNumericResults.Count > 0;
        exactResults = exactResults.Concat(configuredNumericResults).ToList();
      }
      // Drops null or id-less entries and keeps the first document per id, so a text hit wins over
      // a later field hit for the same document.
      var exactOnly = exactResults
        .Where(document => document != null && document.Id.HasValue)
        .GroupBy(document => document.Id!.Value)
        .Select(group => group.First())
        .ToList();
      exactOnly = PromoteVisibleTitleMatches(query, exactOnly);
      if (matches != null)
      {
        foreach (var document in exactOnly)
        {
          // The indexer overwrites any entry already present for the id, so earlier explanations
          // are replaced with the exact label.
          matches[document.Id!.Value] = new SearchMatchDto
          {
            DocumentId = document.Id.Value.ToString("D"),
            MatchKind = "exact",
            Explanation = "Exact words",
            RelevanceBand = "exact"
          };
        }
      }

      if (ocrQuery != null && !exactFieldMatched)
      {
        var evidence = new Dictionary<Guid, OcrIdentifierMatch>();
        // OCR candidates are capped at 100; the search fills evidence keyed by document id for
        // candidates it judges close to the identifier.
        var ocrCandidates = ExecuteOptionalOcrSearch(() =>
          ExecuteFullTextSearch(
            user, ocrQuery, true, catalogIds, docTypeIds, fieldConditions,
            0, 100, out _, 100, folderScope: folderScope,
            ocrIdentifier: query, ocrMatches: evidence, workBudget: workBudget),
          exactOnly.Count);
        // The ids collected so far are held here so OCR supplements never duplicate an exact
        // result.
        var exactIds = new HashSet<Guid>(exactOnly.Select(document => document.Id!.Value));
        // Keeps only new ids that have evidence, one per id, with the lowest edit distance first
        // and at most 20 in total.
        var supplementalOcrMatches = ocrCandidates
          .Where(document => document.Id.HasValue
            && !exactIds.Contains(document.Id.Value)
            && evidence.ContainsKey(document.Id.Value))
          .GroupBy(document => document.Id!.Value)
          .Select(group => group.First())
          .OrderBy(document => evidence[document.Id!.Value].EditDistance)
          .Take(20)
          .ToArray();
        foreach (var document in supplementalOcrMatches)
        {
          // OCR matches are appended after every exact result, so they always rank below them.
          exactOnly.Add(document);
          if (matches != null)
          {
            matches[document.Id!.Value] = new SearchMatchDto
            {
              DocumentId = document.Id.Value.ToString("D"),
              MatchKind = "ocr",
              Explanation = "Possible OCR match",
              Passage = "Indexed text: " + evidence[document.Id.Value].Original,
              RelevanceBand = "unclassified"
            };
          }
        }
      }

      // On the OCR path with field conditions, the collected results are re-checked by a
      // field-only search limited to their ids, and any document that search does not return is
      // removed.
      if (ocrQuery != null
        && fieldConditions != null
        && fieldConditions.Count > 0
        && exactOnly.Count > 0)
      {
        var selectedIds = exactOnly.Select(document => document.Id!.Value).ToList();
        var authorized = this.ExecuteFieldOnlySearch(
          user, catalogIds, docTypeIds, fieldConditions,
          0, selectedIds.Count, out _, selectedIds, folderScope: folderScope);
        var allowedIds = new HashSet<Guid>(authorized.Select(document => document.Id!.Value));
        exactOnly = exactOnly
          .Where(document => allowedIds.Contains(document.Id!.Value))
          .ToList();
      }

      totalResults = exactOnly.Count;
      // Pages the merged list in memory: pageIndex 1 and pageSize 10 skip 10 and take the next 10.
      return exactOnly.Skip(pageIndex * pageSize).Take(pageSize).ToList();
    }

    private static List<Document> ExecuteOptionalOcrSearch(
      Func<List<Document>> search,
      int exactCount)
    {
      // A timeout is swallowed only when exact results already exist; with zero exact results it
      // propagates, as does any other exception.
      try { return search(); }
      catch (TimeoutException) when (exactCount > 0)
      {
        // Records on the current request that the OCR supplement timed out, then returns no extra
        // documents.
        SearchRequestTiming.Mark(HttpContext.Current, "ocrSupplementTimeout");
        return new List<Document>();
      }
    }

    /// <summary>
    /// Returns null unless the server URL override is enabled and the configured URL is non-blank.
    /// </summary>
    private static string GetConfiguredSearchShareUrl()
    {
      NotificationSettings settings = new NotificationSettings();
      if (!settings.OverrideServerURL || string.IsNullOrWhiteSpace(settings.ServerURL))
      {
        return null;
      }

      string raw = settings.ServerURL.Trim();
      // The trailing slash makes Search.aspx resolve under the configured path; without it the
      // last path segment would be replaced.
      if (!raw.EndsWith("/", StringComparison.Ordinal))
      {
        raw += "/";
      }

      Uri baseUri;
      // Rejects values that are not absolute, use a scheme other than http or https, or carry user
      // info.
      if (!Uri.TryCreate(raw, UriKind.Absolute, out baseUri)
        || (baseUri.Scheme != Uri.UriSchemeHttp && baseUri.Scheme != Uri.UriSchemeHttps)
        || !string.IsNullOrEmpty(baseUri.UserInfo))
      {
        return null;
      }

      return new Uri(baseUri, "Search.aspx").AbsoluteUri;
    }

    private static bool CanUseSemanticSearch(
      PowerSearchRequest request,
      List<FieldSearchCondition> fieldConditions)
    {
      // Uses the request's own full-text query as the query to route.
      return CanUseSemanticSearch(request?.FullTextQuery, request, fieldConditions);
    }

    private static bool CanUseSemanticSearch(
      string executionQuery,
      PowerSearchRequest request,
      List<FieldSearchCondition> fieldConditions)
    {
      if (request == null)
      {
        return false;
      }

      // Exact mode is requested either by the ExactPhrase flag or by a SearchMode of "exact" in
      // any letter case.
      bool wantsExact =
        request.ExactPhrase
        || string.Equals(request.SearchMode, "exact", StringComparison.OrdinalIgnoreCase);
      var decision = QueryRouter.Decide(
        executionQuery,
        wantsExact,
        fieldConditions != null && fieldConditions.Count > 0);
      // Only a hybrid route allows semantic search; every other route returns false.
      return decision.Route == SearchRoute.Hybrid;
    }

    private static List<Guid> ResolveAuthorizedDocumentTypeIntentIds(
      User user,
      string query,
      List<Guid> catalogIds,
      List<Guid> selectedDocTypeIds)
    {
      // A null user, a blank query or a query with no normalized tokens yields an empty list.
      if (user == null || string.IsNullOrWhiteSpace(query))
      {
        return new List<Guid>();
      }

      string[] tokens = DocumentTypeIntentPolicy.GetNormalizedQueryTokens(query);
      if (tokens.Length == 0)
      {
        return new List<Guid>();
      }

      Guid[] substituteUserIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id!.Value);
      var docTypes = new DocTypeCollection();
      // Explicitly selected document types are loaded by id; otherwise types are looked up by the
      // query's name terms within the given catalogs.
      if (selectedDocTypeIds != null && selectedDocTypeIds.Count > 0)
      {
        docTypes.LoadByIdsAndSpecifiedPermission(
          selectedDocTypeIds.Distinct().ToArray(),
          user,
          "AllowDocSearch",
          false,
          substituteUserIds);
      }
      else
      {
        docTypes.LoadByNameTermsAndSpecifiedPermission(
          tokens,
          catalogIds?.Distinct().ToArray(),
          user,
          "AllowDocSearch",
          false,
          substituteUserIds);
      }

      // Keeps only permitted types that the query actually names, with duplicates removed.
      return docTypes.Cast<DocType>()
        .Where(documentType =>
          documentType.Id.HasValue
          && DocumentTypeIntentPolicy.QueryNamesDocumentType(query, documentType.Name))
        .Select(documentType => documentType.Id!.Value)
        .Distinct()
        .ToList();
    }

    private static List<Guid> ResolveAuthorizedSemanticDocumentTypeIds(
      User user,
      List<Guid> catalogIds,
      List<Guid> selectedDocTypeIds,
      out bool scopeIsRestricted,
      SearchWorkBudget workBudget)
    {
      Guid[] selectedIds = (selectedDocTypeIds ?? new List<Guid>())
        .Where(id => id != Guid.Empty)
        .Distinct()
        .ToArray();
      // Guests, a null user and administrators get the selected ids unchanged, and the scope
      // counts as restricted only when at least one id was selected.
      if (user == null || user.IsGuest
        || user.IsAdministrator(
          workBudget.GetTimeoutSeconds(),
          workBudget.Token))
      {
        scopeIsRestricted = selectedIds.Length > 0;
        return selectedIds.ToList();
      }

      var docTypes = new DocTypeCollection();
      Guid[] substituteUserIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(
        user.Id!.Value,
        workBudget.GetTimeoutSeconds(),
        workBudget.Token);
      // Selected document types take precedence: when any are given, catalog ids are passed as
      // null.
      docTypes.LoadSearchScopeBySpecifiedPermission(
        selectedIds.Length > 0 ? null : catalogIds?.Where(id => id != Guid.Empty).Distinct().ToArray(),
        selectedIds.Length > 0 ? selectedIds : null,
        user,
        "AllowDocSearch",
        true,
        substituteUserIds,
        timeoutSeconds: workBudget.GetTimeoutSeconds(),
        cancellationToken: workBudget.Token);
      // On this path the scope is always restricted, even when no permitted type is found and the
      // list is empty.
      scopeIsRestricted = true;

      return docTypes.Cast<DocType>()
        .Where(documentType => documentType.Id.HasValue)
        .Select(documentType => documentType.Id!.Value)
        .Distinct()
        .ToList();
    }

    private List<FieldSearchLanguageField> LoadAuthorizedFieldLanguage(
      User user,
      List<Guid> catalogIds,
      List<Guid> selectedDocTypeIds)
    {
      var docTypes = new DocTypeCollection();
      // Without catalog ids, every document type the user may search is loaded.
      if (catalogIds != null && catalogIds.Count > 0)
      {
        docTypes.LoadByCatalogAndSpecifiedPermission(
          catalogIds.Distinct().ToArray(),
          user,
          "AllowDocSearch",
          false);
      }
      else
      {
        docTypes.LoadBySpecifiedPermission(user, "AllowDocSearch", false);
      }

      // An empty or null selection means every loaded type with both an id and a catalog id is a
      // candidate.
      var selected = new HashSet<Guid>(selectedDocTypeIds ?? new List<Guid>());
      var candidateDocTypes = docTypes.Cast<DocType>()
        .Where(documentType =>
          documentType.Id.HasValue
          && documentType.CatalogId.HasValue
          && (selected.Count == 0 || selected.Contains(documentType.Id.Value)))
        .ToList();
      var catalogNames = CatalogCollection.GetNamesByIds(candidateDocTypes
        .Select(documentType => documentType.CatalogId!.Value));
      var fields = new List<FieldSearchLanguageField>();
      var docTypeFields = new DocTypeFieldCollection();
      docTypeFields.LoadByDocTypeIdsAndFieldType(
        candidateDocTypes.Select(documentType => documentType.Id!.Value),
        DocTypeFieldType.All,
        DocTypeFieldLineItemType.NonLineItem);
      // Fields are grouped by document type so each candidate type can look up its own fields in
      // the loop below.
      var fieldsByDocType = docTypeFields.Cast<DocTypeField>()
        .Where(field => field.DocTypeId.HasValue)
        .GroupBy(field => field.DocTypeId!.Value)
        .ToDictionary(group => group.Key, group => group.ToList());

      foreach (var documentType in candidateDocTypes)
      {
        if (!fieldsByDocType.TryGetValue(documentType.Id!.Value, out var loadedFields))
        {
          continue;
        }

        foreach (var field in loadedFields)
        {
          // Fields without an id or a name are skipped.
          if (!field.Id.HasValue || string.IsNullOrWhiteSpace(field.Name))
          {
            continue;
          }

          // A catalog with no resolved name is reported with an empty string, and a missing
          // display name falls back to the internal name.
          catalogNames.TryGetValue(documentType.CatalogId!.Value, out string catalogName);
          fields.Add(new FieldSearchLanguageField
          {
            FieldId = field.Id.Value.ToString(),
            DisplayName = field.DisplayName ?? field.Name,
            InternalName = field.Name,
            DataType = MapFieldType(field.DataType),
            CatalogId = documentType.CatalogId.Value.ToString(),
            CatalogName = catalogName ?? string.Empty,
            DocTypeId = documentType.Id.Value.ToString(),
            DocTypeName = documentType.Name ?? string.Empty
          });
        }
      }

      return fields;
    }
  }
}
