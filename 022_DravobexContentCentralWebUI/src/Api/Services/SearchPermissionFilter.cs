/*
 * Narrows an ordered list of search hits to the documents a user may see, keeping the input order.
 * It first drops malformed candidates. A document is then kept when its type grants the user
 * document search, or when the type only grants creator search and the creator is among the user
 * IDs returned by the substitute lookup. Limiting-field access is applied next, and finally
 * documents are removed when they have work-queue rows or sit on an approval step and the matching
 * setting says to hide them. An optional SearchWorkBudget supplies timeout seconds and a
 * cancellation token to the lookups and is checked for expiry at the start, before the hide
 * queries and at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SemanticSearch.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Services
{
    internal static class SearchPermissionFilter
    {
        /// <summary>
        /// Without a budget, settings come from the parameterless constructors, and the other
        /// lookups get no timeout and a default cancellation token.
        /// </summary>
        public static List<DocumentS> Filter(User user, IEnumerable<DocumentS> orderedCandidates)
        {
            return Filter(user, orderedCandidates, null);
        }

        public static List<DocumentS> Filter(User user, IEnumerable<DocumentS> orderedCandidates,
            SearchWorkBudget workBudget)
        {
            // This runs before the null check, so an expired budget fails before any argument
            // validation or query.
            workBudget?.ThrowIfExpired();
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // Null candidates and ones missing DocumentId or DocTypeId are dropped here, so the
            // later .Value reads on those two cannot throw.
            List<DocumentS> results = orderedCandidates == null
                ? new List<DocumentS>()
                : orderedCandidates
                    .Where(ds => ds != null && ds.DocumentId.HasValue && ds.DocTypeId.HasValue)
                    .ToList();
            // Empty input returns early and skips the settings reads and every permission query.
            if (results.Count == 0)
            {
                return results;
            }

            // Both hide settings are read up front. With a budget, they go through the overload
            // that takes its timeout and token.
            bool hideWorkQueue = workBudget == null
                ? new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.WorkQueueSettings().HideFromSystem
                : Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.WorkQueueSettings.ReadHideFromSystem(
                    workBudget.GetTimeoutSeconds(), workBudget.Token);
            bool hideApproval = workBudget == null
                ? new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings()
                    .HideFromSystem
                : Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings
                    .ReadHideFromSystem(workBudget.GetTimeoutSeconds(), workBudget.Token);
            // Permissions are loaded once per distinct document type, not once per document.
            HashSet<Guid> candidateDocTypeIds = new HashSet<Guid>(
                results.Select(candidate => candidate.DocTypeId.Value));
            // This array is passed to the general permission load and also serves as the creator
            // allow-list below.
            Guid[] substituteForUserIds = workBudget == null
                ? UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value)
                : UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value,
                    workBudget.GetTimeoutSeconds(), workBudget.Token);
            var substituteForUserIdsSet = new HashSet<Guid>(substituteForUserIds);
            var generalTypes = new DocTypeCollection();
            generalTypes.LoadByIdsAndSpecifiedPermission(candidateDocTypeIds.ToArray(), user,
                "AllowDocSearch", false, substituteForUserIds, workBudget?.GetTimeoutSeconds(),
                workBudget?.Token ?? default(System.Threading.CancellationToken));
            // The load result is limited to candidate type IDs, so only types that actually appear
            // among the candidates count as generally searchable.
            HashSet<Guid> generallySearchableTypeIds = new HashSet<Guid>(generalTypes
                .Cast<DocType>()
                .Where(documentType => documentType.Id.HasValue
                    && candidateDocTypeIds.Contains(documentType.Id.Value))
                .Select(documentType => documentType.Id.Value));
            // Types that are already generally searchable are excluded, so this set holds only the
            // types where creator-restricted search is the sole route.
            HashSet<Guid> creatorSearchableTypeIds = new HashSet<Guid>(DocTypePermissionCollection
                .LoadCreatorSearchByDocTypeIds(candidateDocTypeIds,
                    workBudget?.GetTimeoutSeconds(), workBudget?.Token ?? default(System.Threading.CancellationToken))
                .Cast<DocTypePermission>()
                .Where(permission => permission.DocTypeId.HasValue
                    && !generallySearchableTypeIds.Contains(permission.DocTypeId.Value))
                .Select(permission => permission.DocTypeId.Value));

            var permitted = new List<DocumentS>();
            // For example, a document of a creator-only type created by user X is kept only if X
            // is in substituteForUserIdsSet. A type in neither set drops all of its documents, and
            // a creator-only document with no CreatedByUserId is dropped.
            foreach (DocumentS candidate in results)
            {
                Guid docTypeId = candidate.DocTypeId.Value;
                if (!generallySearchableTypeIds.Contains(docTypeId))
                {
                    if (!creatorSearchableTypeIds.Contains(docTypeId))
                    {
                        continue;
                    }
                    if (!candidate.CreatedByUserId.HasValue
                        || !substituteForUserIdsSet.Contains(candidate.CreatedByUserId.Value))
                    {
                        continue;
                    }
                }
                permitted.Add(candidate);
            }
            // The limiting-field policy sees only the documents that passed the type checks, and
            // the Where below keeps their order.
            var limitingFieldAllowedIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(user,
                permitted.Select(candidate => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                    candidate.DocumentId.Value, candidate.DocTypeId.Value)),
                workBudget?.GetTimeoutSeconds(), workBudget?.Token ?? default(System.Threading.CancellationToken));
            permitted = permitted
                .Where(candidate => limitingFieldAllowedIds.Contains(candidate.DocumentId.Value))
                .ToList();
            List<Guid> permittedDocumentIds = permitted
                .Select(ds => ds.DocumentId.Value)
                .ToList();
            // Expiry is checked again before the hide queries start.
            workBudget?.ThrowIfExpired();

            // Each hide query runs only when its setting is on. Otherwise an empty set stands in
            // and no call is made.
            HashSet<Guid> hiddenByWorkQueue = hideWorkQueue
                ? WorkQueueDocumentCollection.GetDocumentIdsWithRows(permittedDocumentIds, 1000,
                    workBudget?.GetTimeoutSeconds(), workBudget?.Token ?? default(System.Threading.CancellationToken))
                : new HashSet<Guid>();
            HashSet<Guid> hiddenByApproval = hideApproval
                ? ApprovalProcessStepCollection.GetDocumentIdsOnLatestStep(permittedDocumentIds, 1000,
                    workBudget?.GetTimeoutSeconds(), workBudget?.Token ?? default(System.Threading.CancellationToken))
                : new HashSet<Guid>();
            workBudget?.ThrowIfExpired();

            // A document survives only if no enabled hide rule lists its ID. The result keeps the
            // candidates' original order.
            return permitted.Where(ds =>
                (!hideWorkQueue || !hiddenByWorkQueue.Contains(ds.DocumentId.Value)) &&
                (!hideApproval || !hiddenByApproval.Contains(ds.DocumentId.Value))).ToList();
        }
    }
}
