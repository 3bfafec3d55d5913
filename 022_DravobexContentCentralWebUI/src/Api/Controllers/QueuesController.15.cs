/*
 * Gathers signature-queue and coding-queue data for the API while applying document limiting-field
 * access. Two paged loaders read signatory rows or incomplete signature sessions 500 at a time,
 * batch-load the sessions and documents behind them, and keep only entries whose document id
 * DocumentLimitingFieldAccessPolicy allows for the user. LoadDocsAwaitingSignatures turns sessions
 * into DTOs; it batch-loads documents, signatories and users first and caches doc types and
 * catalogs for the duration of the call. BuildCodingQueueItemDetail maps a post-scan document to a
 * detail DTO. LockCodingReclassificationSource reloads a post-scan document and throws
 * FieldSelectionConflictException unless its doc type, the user's permission, its field values and
 * its selections still match what the caller expected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.CodingQueue;
using DocTypeCollection = Dravobex.ContentCentral.BusinessObjects.DocTypeCollection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Returns the user's signatory rows from unsubmitted sessions whose document passes the
        /// limiting-field policy, in the order the paged query returns them. Filtering happens
        /// after paging, so a full page of 500 rows can add nothing and the loop still moves on to
        /// the next page.
        /// </summary>
        private List<SignatureSessionSignatory> LoadLimitingFieldAllowedSignatureQueueRows(
            User user,
            QueueQuery   query,
            bool         stopAfterFirstAllowed = false)
        {
            var allowed = new List<SignatureSessionSignatory>();
            // The loop ends on an empty page or a short page. For example, 1,200 rows give pages
            // of 500, 500 and 200, and it stops after page 3 because 200 < 500. With exactly 1,000
            // rows, page 3 comes back empty and the check below ends the loop.
            const int pageSize = 500;

            for (var page = 1; ; page++)
            {
                var rows = new SignatureSessionSignatoryCollection();
                rows.LoadForUnsubmittedSessionsByUserPaged(user.Id.Value, null, page, pageSize,
                    query.OrderDataType,
                    query.OrderTable,
                    query.OrderColumn,
                    query.OrderCustom,
                    query.Descending,
                    query.Filters,
                    query.Columns);

                if (rows.Count == 0)
                {
                    break;
                }

                // Rows without a session id are dropped before the batch lookup, because reading
                // SignatureSessionId.Value on them would throw.
                var candidateRows = rows.Cast<SignatureSessionSignatory>()
                                        .Where(row => row.SignatureSessionId.HasValue)
                                        .ToList();
                // Sessions and documents are loaded once per page by id rather than once per row.
                var sessions = LoadSessionsByIds(candidateRows.Select(row => row.SignatureSessionId.Value).ToList());
                var documents = LoadDocumentsByIds(sessions.Values
                                                           .Where(session => session.DocumentId.HasValue)
                                                           .Select(session => session.DocumentId.Value)
                                                           .ToList());
                // The policy runs only over documents that actually loaded on this page. A row is
                // kept only when its session's document id is in the returned set.
                var allowedDocuments = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    user,
                    documents.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document.Id.Value, document.DocTypeId.Value)));

                foreach (SignatureSessionSignatory row in rows)
                {
                    // A row is skipped when it has no session id, when its session is not in the
                    // batch, when the session has no document, or when that document is not
                    // allowed.
                    if (!row.SignatureSessionId.HasValue
                        || !sessions.TryGetValue(row.SignatureSessionId.Value, out SignatureSession session)
                        || !session.DocumentId.HasValue
                        || !allowedDocuments.Contains(session.DocumentId.Value))
                    {
                        continue;
                    }

                    allowed.Add(row);
                }

                // With stopAfterFirstAllowed set, the method returns after the first page that
                // produced any allowed row. It returns every allowed row from that page, not just
                // the first one.
                if (stopAfterFirstAllowed && allowed.Count > 0)
                {
                    return allowed;
                }

                // A page smaller than pageSize is the last one, which saves a query that would
                // come back empty.
                if (rows.Count < pageSize)
                {
                    break;
                }
            }

            return allowed;
        }

        /// <summary>
        /// Follows the same paging and stop rules as the signatory loader, but pages over sessions
        /// the user already has doc-type permission for. The limiting-field policy is then applied
        /// on top of that permission. Each row is already a session, so no separate session lookup
        /// is needed.
        /// </summary>
        private List<SignatureSession> LoadLimitingFieldAllowedAwaitingSignatureSessions(
            User      user,
            QueueQuery query,
            bool      stopAfterFirstAllowed = false)
        {
            var allowed = new List<SignatureSession>();
            const int pageSize = 500;

            for (var page = 1; ; page++)
            {
                var rows = new SignatureSessionCollection();
                rows.LoadIncompleteSessionsForWhichUserHasDocTypePermissionPaged(
                    user,
                    null,
                    page,
                    pageSize,
                    query.OrderDataType,
                    query.OrderTable,
                    query.OrderColumn,
                    query.OrderCustom,
                    query.Descending,
                    query.Filters,
                    query.Columns);

                if (rows.Count == 0)
                {
                    break;
                }

                var sessions = rows.Cast<SignatureSession>().ToList();
                var documents = LoadDocumentsByIds(sessions
                                                   .Where(session => session.DocumentId.HasValue)
                                                   .Select(session => session.DocumentId.Value)
                                                   .ToList());
                var allowedDocuments = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    user,
                    documents.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document.Id.Value, document.DocTypeId.Value)));

                foreach (SignatureSession session in sessions)
                {
                    // Sessions without a document id cannot be checked against the policy and are
                    // always left out.
                    if (!session.DocumentId.HasValue || !allowedDocuments.Contains(session.DocumentId.Value))
                    {
                        continue;
                    }

                    allowed.Add(session);
                }

                if (stopAfterFirstAllowed && allowed.Count > 0)
                {
                    return allowed;
                }

                if (rows.Count < pageSize)
                {
                    break;
                }
            }

            return allowed;
        }

        /// <summary>
        /// Builds one AwaitingSignatureItemDto for each supplied session whose document could be
        /// loaded. Sessions with no document, or whose document is not found, are skipped silently.
        /// Item order follows the order of the supplied sessions.
        /// </summary>
        private List<AwaitingSignatureItemDto> LoadDocsAwaitingSignatures(
            User                                user,
            int                                 pageIndex,
            int                                 pageSize,
            QueueQuery                          query,
            IEnumerable<SignatureSession>       suppliedSessions,
            bool                                includeFieldValues = false)
        {
            List<AwaitingSignatureItemDto> items = new List<AwaitingSignatureItemDto>();

            query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures);

            try
            {
                // A null suppliedSessions is treated as empty, so the method then returns an empty
                // list.
                IEnumerable<SignatureSession> sessions = suppliedSessions ?? Enumerable.Empty<SignatureSession>();
                var documentIds = new List<Guid>();
                var sessionIdsForSignatories = new List<Guid>();
                // Ids are collected in a first pass so that documents and signatories can each be
                // fetched in a single batch before the items are built.
                foreach (SignatureSession session in sessions)
                {
                    if (session.DocumentId.HasValue) documentIds.Add(session.DocumentId.Value);
                    if (session.Id.HasValue)         sessionIdsForSignatories.Add(session.Id.Value);
                }

                var documentsById = LoadDocumentsByIds(documentIds);
                // One mapper batch covers all documents and is passed to LoadQueueFieldValues for
                // every item that needs field values.
                DocumentMapperBatch batch = DocumentMapperBatch.Build(
                    documentsById.Values, user.Id.Value, includeFieldValues, false, false);
                var signatoriesBySession = LoadSignatoriesBySessionIds(sessionIdsForSignatories);
                // Only signatories with no email but with a user id need a user lookup.
                // Signatories with an email are shown by that email.
                var pendingUserIds = signatoriesBySession.Values
                    .SelectMany(list => list)
                    .Where(sss => string.IsNullOrEmpty(sss.Email) && sss.UserId.HasValue)
                    .Select(sss => sss.UserId.Value)
                    .ToList();
                var usersById = LoadUsersByIds(pendingUserIds);
                // These caches last for this call only, so each doc type and catalog is resolved
                // at most once per call.
                var docTypeCache = new Dictionary<Guid, DocType>();
                var catalogCache = new Dictionary<Guid, Catalog>();

                foreach (SignatureSession session in sessions)
                {
                    if (!session.DocumentId.HasValue) continue;
                    if (!documentsById.TryGetValue(session.DocumentId.Value, out Document doc)) continue;

                    // Load the current major version's file to get the readable file name.
                    if (doc.CurrentVersionMajor is null || doc.CurrentVersionMajor.Id is null)
                    {
                        // The version is replaced when either it or its id is missing. It is
                        // assigned back onto doc, so later code that reads doc sees the loaded
                        // version.
                        doc.CurrentVersionMajor = new DocumentVersion();
                        doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
                    }

                    // The name falls back to "Unknown" when the version has no file.
                    string fileName = doc.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "Unknown";

                    // Lazy-load the doc type and catalog (cached across the page)
                    string docTypeName = "Unknown";
                    Guid catalogId = Guid.Empty;
                    string catalogName = "Unknown";

                    // Resolve doc type and catalog via the page-level caches.
                    if (doc.DocTypeId.HasValue)
                    {
                        DocType cachedDocType = ResolveDocTypeCached(doc.DocTypeId.Value, docTypeCache);
                        if (cachedDocType is not null)
                        {
                            docTypeName = cachedDocType.Name;
                            if (cachedDocType.CatalogId.HasValue)
                            {
                                // catalogId is set before the catalog lookup. The DTO therefore
                                // carries the id even when the catalog itself cannot be resolved
                                // and its name stays "Unknown".
                                catalogId = cachedDocType.CatalogId.Value;
                                Catalog cachedCatalog = ResolveCatalogCached(catalogId, catalogCache);
                                if (cachedCatalog is not null)
                                {
                                    catalogName = cachedCatalog.Name;
                                }
                            }
                        }
                    }

                    // Build signatory lists from the already-loaded sigs — sigs with an email are treated
                    // as guests; sigs without an email resolve the user name from usersById.
                    var completed = new List<string>();
                    var pending = new List<string>();

                    if (session.Id.HasValue
                        && signatoriesBySession.TryGetValue(session.Id.Value, out List<SignatureSessionSignatory> sigs))
                    {
                        foreach (SignatureSessionSignatory sig in sigs)
                        {
                            string identity;
                            if (!string.IsNullOrEmpty(sig.Email))
                            {
                                identity = sig.Email;
                            }
                            else
                            {
                                // A user id that is missing or not found in usersById is shown as
                                // "Unknown".
                                User sigUser = null;
                                if (sig.UserId.HasValue) usersById.TryGetValue(sig.UserId.Value, out sigUser);
                                identity = sigUser?.UserName ?? "Unknown";
                            }

                            // Only an explicit true counts as completed. A Submitted value of
                            // false or null puts the signatory in the pending list.
                            if (sig.Submitted == true)
                                completed.Add(identity);
                            else
                                pending.Add(identity);
                        }
                    }

                    // DateReceived falls back to the current UTC time when the session has no
                    // creation time. FieldValues is filled only when the caller asked for it and
                    // the document has a doc type; otherwise it is null.
                    items.Add(new AwaitingSignatureItemDto
                    {
                        SessionId            = session.Id.Value.ToString(),
                        DocumentId           = doc.Id.Value.ToString(),
                        DocumentName         = fileName,
                        CatalogId            = catalogId.ToString(),
                        DocTypeId            = doc.DocTypeId.HasValue ? doc.DocTypeId.Value.ToString() : null,
                        CatalogName          = catalogName,
                        DocTypeName          = docTypeName,
                        DateReceived         = session.CreatedUtc ?? DateTime.UtcNow,
                        CompletedSignatories = completed.ToArray(),
                        PendingSignatories   = pending.ToArray(),
                        FieldValues          = includeFieldValues && doc.DocTypeId.HasValue
                                               ? LoadQueueFieldValues(doc, user, batch)
                                               : null
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                LogException(ex);
                throw;
            }

            return items;
        }

        /// <summary>
        /// Maps a post-scan document to the coding-queue detail DTO. When the doc type or catalog
        /// is missing, the names fall back to "Unknown" and the ids to an empty string.
        /// </summary>
        private CodingQueueItemDetailDto BuildCodingQueueItemDetail(PostScanDocument psd)
        {
            DocType docType = psd.UpToDocTypeByDocTypeId;
            Catalog catalog = docType?.UpToCatalogByCatalogId;
            string name = CodingQueueHelper.GetCodingQueueItemName(psd);
            string url = "~/ViewDocument/ViewDocumentHandler.ashx?psdid={0}";

            // The viewer URL is app-relative with the post-scan document id filled in.
            // VirtualPathUtility.ToAbsolute then turns it into a path rooted at the application's
            // virtual directory.
            string viewerUrl = string.Format(url, psd.Id.Value);
            // The filing-rules option is shown only when the doc type has folder or file building
            // enabled and also allows the user to bypass it. For example, FolderBuildingEnabled
            // true with the bypass flag false gives false. A null flag counts as false in every
            // case.
            bool showFilingRulesOption =
                docType != null &&
                (docType.FolderBuildingEnabled == true || docType.FileBuildingEnabled == true);

            bool allowUserToBypassFolderFileBuilding = docType?.AllowUserToBypassFolderFileBuilding ?? false;

            return new CodingQueueItemDetailDto
            {
                Id          = psd.Id.Value.ToString(),
                Name        = name,
                DocTypeName = docType?.Name ?? "Unknown",
                DocTypeId   = docType?.Id?.ToString() ?? string.Empty,
                CatalogName = catalog?.Name ?? "Unknown",
                CatalogId   = catalog?.Id?.ToString() ?? string.Empty,
                CreatedDate = psd.CreatedUtc,
                ViewerUrl   = VirtualPathUtility.ToAbsolute(viewerUrl),
                DocumentPath = psd.DocumentPath,
                PageCount   = psd.PagesCaptured ?? 1,
                ShowFilingRulesOption = showFilingRulesOption && allowUserToBypassFolderFileBuilding
            };
        }

        /// <summary>
        /// Reloads the post-scan document through LoadForPropertyUpdate and checks that nothing
        /// changed since the caller read it. Every mismatch raises FieldSelectionConflictException.
        /// On success it returns the reloaded instance, not the original, so callers should carry
        /// on with that instance.
        /// </summary>
        private PostScanDocument LockCodingReclassificationSource(
            PostScanDocument original,
            Guid originalDocTypeId,
            Guid targetDocTypeId,
            DocTypeFieldCollection destinationFields,
            IDictionary<Guid, string> expectedValues,
            IDictionary<Guid, FieldSelectionValue> expectedSelections,
            FieldSelectionWritePlan selectionPlan,
            User user)
        {
            PostScanDocument locked = new PostScanDocument();
            // The checks run in a fixed order: the original needs an id, the reload must succeed,
            // the reloaded doc type must still equal originalDocTypeId, and the user must still be
            // allowed to delete the item.
            if (!original.Id.HasValue
                || !locked.LoadForPropertyUpdate(original.Id.Value)
                || !locked.DocTypeId.HasValue
                || locked.DocTypeId.Value != originalDocTypeId
                || !UserCanDeleteCodingItem(user, locked))
            {
                throw new FieldSelectionConflictException();
            }

            // When the caller supplies no destination fields, the capture fields of the target doc
            // type are loaded in order.
            if (destinationFields == null)
            {
                destinationFields = new DocTypeFieldCollection();
                destinationFields.LoadCaptureFieldsInOrder(targetDocTypeId);
            }

            // The current non-line-item values are projected onto the target doc type and must
            // match expectedValues exactly. That means the same count, every key present, and
            // ordinal equality with null treated as empty. For example, null against "" matches,
            // but "abc" against "ABC" is a conflict.
            var lockedValues = ProjectCodingFieldValuesToTargetDocType(
                originalDocTypeId,
                targetDocTypeId,
                locked.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem));
            if (lockedValues.Count != expectedValues.Count || lockedValues.Any(
                    pair => !expectedValues.ContainsKey(pair.Key) ||
                    !string.Equals(pair.Value ?? string.Empty,
                        expectedValues[pair.Key] ?? string.Empty,
                        StringComparison.Ordinal)))
            {
                throw new FieldSelectionConflictException();
            }

            var lockedSelections = FieldSelectionApi.ProjectByName(
                originalDocTypeId,
                destinationFields,
                locked.GetFieldSelectionValues());
            // Every expected selection must still exist after projection by name, with the same
            // Revision and equal content. Selections that are present now but not expected are not
            // rejected here.
            foreach (var expected in expectedSelections)
            {
                if (!lockedSelections.TryGetValue(expected.Key, out FieldSelectionValue current)
                    || expected.Value.Revision != current.Revision
                    || !FieldSelectionValue.ContentEquals(expected.Value, current))
                {
                    throw new FieldSelectionConflictException();
                }
            }
            // The write plan then checks its own baselines against the freshly projected
            // selections, so the plan is validated against the reloaded state rather than the
            // caller's copy.
            selectionPlan.VerifyBaselines(lockedSelections);

            return locked;
        }
    }
}
