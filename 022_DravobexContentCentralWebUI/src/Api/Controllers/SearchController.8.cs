/*
 * Finds documents whose field values partly or exactly match a structured numeric query, limited
 * to what the user may see and to a bounded result count. The partial search derives prefix,
 * trailing-segment and suffix variants of the query and runs one paged seek for each kind that has
 * variants. It then merges the three id streams into one ranked, de-duplicated list. Each seek,
 * and the exact-combination search, follows one shape: resolve the catalogs the user may search,
 * page through summary rows by offset up to 2,000 inspected rows, and keep ids that pass the
 * permission filter and folder scope. Full documents for those ids are then loaded in the order
 * the ids were accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
    public partial class SearchController : ReactApiController {
        /// <summary>
        /// Returns an empty list without touching storage when the query yields no variants of any
        /// kind. Otherwise each kind is searched with the same cap, so up to three times
        /// maximumDocumentCount documents may be loaded before merging.
        /// </summary>
        private IReadOnlyList<Document> ExecuteBoundedAuthorizedPartialFieldValueSearch(
            User user,
            string query,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            int maximumDocumentCount,
            FolderSearchScope folderScope = null) {
            var prefixes =
                StructuredNumericSearchPolicy.GetPartialPrefixVariants(query);

            var trailingSegments =
                StructuredNumericSearchPolicy.GetPartialTrailingSegmentVariants(query);

            var suffixes =
                StructuredNumericSearchPolicy.GetPartialSuffixVariants(query);

            if (prefixes.Count == 0 &&
                trailingSegments.Count == 0 &&
                suffixes.Count == 0) {
                return Array.Empty<Document>();
            }

            // Each result is materialized with ToArray because it is enumerated twice below: once
            // for the id lookup and once for the ranking input.
            var prefixDocuments = prefixes.Count == 0
                ? Array.Empty<Document>()
                : ExecuteBoundedAuthorizedFieldValuePrefixSearch(
                    user,
                    prefixes,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope).ToArray();

            var trailingSegmentDocuments = trailingSegments.Count == 0
                ? Array.Empty<Document>()
                : ExecuteBoundedAuthorizedFieldValueTrailingSegmentSearch(
                    user,
                    trailingSegments,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope).ToArray();

            var suffixDocuments = suffixes.Count == 0
                ? Array.Empty<Document>()
                : ExecuteBoundedAuthorizedFieldValueSuffixSearch(
                    user,
                    suffixes,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope).ToArray();

            // Maps each id to one document; when several searches return the same id, GroupBy
            // keeps the first in prefix, then trailing-segment, then suffix order. Null documents
            // and documents without an id are skipped here and in the ranking input alike, so
            // every ranked id can be looked up.
            var candidatesById = prefixDocuments
                .Concat(trailingSegmentDocuments)
                .Concat(suffixDocuments)
                .Where(document =>
                    document != null &&
                    document.Id.HasValue)
                .GroupBy(document => document.Id.Value)
                .ToDictionary(
                    group => group.Key,
                    group => group.First());

            // The ranking, and any trimming to maximumDocumentCount, happen in
            // MergeRankedDocumentIds; the three id streams are passed in prefix, trailing-segment,
            // suffix order.
            var rankedIds =
                FieldSearchSuggestionCandidatePolicy.MergeRankedDocumentIds(
                    maximumDocumentCount,
                    prefixDocuments
                        .Where(document =>
                            document != null &&
                            document.Id.HasValue)
                        .Select(document => document.Id.Value),
                    trailingSegmentDocuments
                        .Where(document =>
                            document != null &&
                            document.Id.HasValue)
                        .Select(document => document.Id.Value),
                    suffixDocuments
                        .Where(document =>
                            document != null &&
                            document.Id.HasValue)
                        .Select(document => document.Id.Value));

            // Keeps the merged order and drops any ranked id for which no document was collected.
            return rankedIds
                .Where(candidatesById.ContainsKey)
                .Select(documentId => candidatesById[documentId])
                .ToArray();
        }

        /// <summary>
        /// Binds the shared seek loop to a prefix lookup; the lambda only forwards its seven
        /// arguments to the collection's loader.
        /// </summary>
        private IReadOnlyList<Document>
            ExecuteBoundedAuthorizedFieldValuePrefixSearch(
                User user,
                IEnumerable<string> prefixes,
                List<Guid> catalogIds,
                List<Guid> docTypeIds,
                int maximumDocumentCount,
                FolderSearchScope folderScope = null) {

            return
                ExecuteBoundedAuthorizedFieldValueSeekSearch(
                    user,
                    prefixes,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope,
                    (summaries, values, authorizedCatalogIds, types, count, path, offset) =>
                        summaries.LoadByDocumentFieldValuePrefixes(
                            values,
                            authorizedCatalogIds,
                            types,
                            count,
                            path,
                            offset));
        }

        /// <summary>
        /// Same as the prefix search, but each value is passed to the trailing numeric segment
        /// loader.
        /// </summary>
        private IReadOnlyList<Document>
            ExecuteBoundedAuthorizedFieldValueTrailingSegmentSearch(
                User user,
                IEnumerable<string> prefixes,
                List<Guid> catalogIds,
                List<Guid> docTypeIds,
                int maximumDocumentCount,
                FolderSearchScope folderScope = null) {

            return
                ExecuteBoundedAuthorizedFieldValueSeekSearch(
                    user,
                    prefixes,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope,
                    (summaries, values, authorizedCatalogIds, types, count, path, offset) =>
                        summaries
                            .LoadByDocumentFieldTrailingNumericSegmentPrefixes(
                                values,
                                authorizedCatalogIds,
                                types,
                                count,
                                path,
                                offset));
        }

        /// <summary>
        /// Same again, forwarding each value to the suffix loader.
        /// </summary>
        private IReadOnlyList<Document>
            ExecuteBoundedAuthorizedFieldValueSuffixSearch(
                User user,
                IEnumerable<string> suffixes,
                List<Guid> catalogIds,
                List<Guid> docTypeIds,
                int maximumDocumentCount,
                FolderSearchScope folderScope = null) {

            return
                ExecuteBoundedAuthorizedFieldValueSeekSearch(
                    user,
                    suffixes,
                    catalogIds,
                    docTypeIds,
                    maximumDocumentCount,
                    folderScope,
                    (summaries, values, authorizedCatalogIds, types, count, path, offset) =>
                        summaries
                            .LoadByDocumentFieldValueSuffixes(
                                values,
                                authorizedCatalogIds,
                                types,
                                count,
                                path,
                                offset));
        }

        /// <summary>
        /// loadPage fills the given collection with one page of summary rows. It receives the
        /// values, authorized catalogs, document types, page size, folder path (null when unscoped)
        /// and row offset.
        /// </summary>
        private IReadOnlyList<Document>
            ExecuteBoundedAuthorizedFieldValueSeekSearch(
                User user,
                IEnumerable<string> values,
                List<Guid> catalogIds,
                List<Guid> docTypeIds,
                int maximumDocumentCount,
                FolderSearchScope folderScope,
                Func<DocumentSCollection, IEnumerable<string>, IEnumerable<Guid>,
                    IEnumerable<Guid>, int, string, int, bool> loadPage) {

            // A zero or negative cap becomes 1. The page is at least 250 rows, so small caps still
            // scan enough rows to survive permission and folder filtering. For example, a cap of
            // 10 reads pages of 250 at offsets 0, 250, 500 and so on, while a cap of 3,000 gives a
            // single 2,000-row page.
            var bounded = Math.Max(1, maximumDocumentCount);
            var pageSize = Math.Max(250, bounded);
            var inspected = 0;
            // The list keeps acceptance order for the result; the set rejects ids already accepted
            // on an earlier page.
            var eligibleIds = new List<Guid>(bounded);
            var eligibleIdSet = new HashSet<Guid>();

            var authorizedCatalogIds = GetSearchableCatalogs(
                    user,
                    catalogIds)
                .Cast<Catalog>()
                .Where(catalog => catalog.Id.HasValue)
                .Select(catalog => catalog.Id.Value)
                .Distinct()
                .ToList();

            // With no searchable catalog the loader is never called and the result is empty.
            if (authorizedCatalogIds.Count == 0) {
                return Array.Empty<Document>();
            }

            // 2,000 is the total number of rows this method may inspect; the last page is
            // shortened so offset plus page size never passes it.
            while (inspected < 2_000) {
                var pageCount = Math.Min(pageSize, 2_000 - inspected);

                var page = new DocumentSCollection();
                loadPage(
                    page,
                    values,
                    authorizedCatalogIds,
                    docTypeIds,
                    pageCount,
                    folderScope == null ? null : folderScope.CanonicalPath,
                    inspected);

                // Rows the user may not see are removed before any id is counted toward the cap.
                var permittedSummaries =
                    SearchPermissionFilter.Filter(user, page);

                // The folder path is also sent to the loader, yet this in-memory ContainsPath
                // check still applies to every returned row. Distinct removes repeats within the
                // page; the set handles repeats across pages.
                foreach (var summary in permittedSummaries
                    .Where(summary =>
                        summary.DocumentId.HasValue &&
                        (folderScope == null ||
                            folderScope.ContainsPath(
                                summary.DocFolder)))
                    .Select(summary => summary.DocumentId.Value)
                    .Distinct()) {
                    if (eligibleIdSet.Add(summary)) {
                        eligibleIds.Add(summary);
                    }

                    // This break leaves only the inner loop; the check after the offset update
                    // ends the outer loop.
                    if (eligibleIds.Count >= bounded) {
                        break;
                    }
                }

                // A page shorter than requested means the loader has no further rows, so the
                // offset is not advanced and the loop ends.
                if (page.Count < pageCount) {
                    break;
                }

                // The offset advances by rows read, not rows accepted, so filtered-out rows are
                // never read again.
                inspected += page.Count;
                if (eligibleIds.Count >= bounded || inspected >= 2_000) {
                    break;
                }
            }

            // Documents are loaded in one batch after paging; ids with no loaded document are
            // dropped while the accepted order is kept.
            var documentsById = LoadDocumentsByIds(eligibleIds);

            return eligibleIds
                .Where(documentsById.ContainsKey)
                .Select(documentId => documentsById[documentId])
                .ToArray();
        }

        /// <summary>
        /// Pages like the seek loop but reads exact-combination candidates in pages of at least 500
        /// rows. It lets SelectEligibleDocumentIds choose which ids on each page qualify.
        /// </summary>
        private IReadOnlyList<Document>
            ExecuteBoundedAuthorizedExactFieldValueCombinationSearch(
                User user,
                IEnumerable<string> exactValues,
                List<Guid> catalogIds,
                List<Guid> docTypeIds,
                int maximumDocumentCount,
                FolderSearchScope folderScope = null) {

            var bounded = Math.Max(1, maximumDocumentCount);

            var pageSize = Math.Max(500, bounded);
            var inspected = 0;
            var eligibleIds = new List<Guid>(bounded);
            var eligibleIdSet = new HashSet<Guid>();

            var authorizedCatalogIds =
                GetSearchableCatalogs(user, catalogIds)
                    .Cast<Catalog>()
                    .Where(catalog => catalog.Id.HasValue)
                    .Select(catalog => catalog.Id.Value)
                    .Distinct()
                    .ToList();

            if (authorizedCatalogIds.Count == 0)
            {
                return Array.Empty<Document>();
            }

            // Unlike the seek loop, the cap is checked in the loop condition, so a full result
            // stops paging before another page is read.
            while (eligibleIds.Count < bounded && inspected < 2_000) {
                var page = new DocumentSCollection();
                page.LoadByExactDocumentFieldValueCombinationCandidates(
                    exactValues,
                    authorizedCatalogIds,
                    docTypeIds,
                    Math.Min(pageSize, 2_000 - inspected),
                    folderScope == null
                        ? null
                        : folderScope.CanonicalPath,
                    inspected);

                var permittedSummaries =
                    SearchPermissionFilter.Filter(user, page);

                // Three id sets are built per page: every row with an id, permitted rows whose
                // CurrentDocName is non-empty, and rows inside the folder scope (all rows when
                // unscoped). Only the second set uses the permission-filtered rows.
                var candidateDocumentIds = page
                    .Where(summary =>
                        summary.DocumentId.HasValue)
                    .Select(summary => summary.DocumentId.Value)
                    .ToArray();

                var physicallyFileBackedDocumentIds = permittedSummaries
                    .Where(summary =>
                        summary.DocumentId.HasValue &&
                        !string.IsNullOrEmpty(summary.CurrentDocName))
                    .Select(summary => summary.DocumentId.Value)
                    .ToArray();

                var folderBackedDocumentIds = page
                    .Where(summary =>
                        summary.DocumentId.HasValue &&
                        (folderScope == null ||
                            folderScope.ContainsPath(
                                summary.DocFolder)))
                    .Select(summary => summary.DocumentId.Value)
                    .ToArray();

                // The last argument is the remaining capacity; for example, with a cap of 20 and
                // 15 ids already accepted, it is 5.
                var eligiblePageIds =
                    FieldSearchSuggestionCandidatePolicy
                        .SelectEligibleDocumentIds(
                            candidateDocumentIds,
                            physicallyFileBackedDocumentIds,
                            folderBackedDocumentIds,
                            bounded - eligibleIds.Count);

                foreach (var documentId in eligiblePageIds)
                {
                    if (eligibleIdSet.Add(documentId))
                    {
                        eligibleIds.Add(documentId);
                    }

                    if (eligibleIds.Count >= bounded)
                    {
                        break;
                    }
                }

                // Recomputes the requested page size from the offset, which has not yet been
                // advanced; a short page ends paging.
                if (page.Count < Math.Min(pageSize, 2_000 - inspected)) {
                    break;
                }

                inspected += page.Count;
            }

            var documentsById = LoadDocumentsByIds(
                eligibleIds);

            return eligibleIds
                .Where(documentsById.ContainsKey)
                .Select(documentId => documentsById[documentId])
                .ToArray();
        }
    }
}
