/*
 * Reduces a batch of export-queue documents to those the caller may read, and decides whether
 * error details may be shown for an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public static class ExportQueueDocumentAccessPolicy
    {
        public sealed class DocumentTarget
        {
            public DocumentTarget(Guid documentId, Guid docTypeId, Guid? createdByUserId)
            {
                DocumentId = documentId;
                DocTypeId = docTypeId;
                CreatedByUserId = createdByUserId;
            }

            public Guid DocumentId { get; private set; }
            public Guid DocTypeId { get; private set; }
            public Guid? CreatedByUserId { get; private set; }
        }

        /// <summary>
        /// Null documents yield an empty set, and null targets or empty ids are dropped first.
        /// Administrators get every remaining id; anyone else needs the id in
        /// limitingFieldAllowedDocumentIds and allowsDocumentView to accept its doc type and
        /// creator. A null set or delegate denies everything, and duplicate ids collapse in the
        /// HashSet.
        /// </summary>
        public static HashSet<Guid> ResolveReadableDocumentIds(
            bool isSystemAdministrator,
            IEnumerable<DocumentTarget> documents,
            ISet<Guid> limitingFieldAllowedDocumentIds,
            Func<Guid, Guid?, bool> allowsDocumentView)
        {
            var targets = (documents ?? Enumerable.Empty<DocumentTarget>())
                .Where(target => target != null && target.DocumentId != Guid.Empty)
                .ToList();
            if (isSystemAdministrator)
                return new HashSet<Guid>(targets.Select(target => target.DocumentId));

            var readable = new HashSet<Guid>();
            if (limitingFieldAllowedDocumentIds == null || allowsDocumentView == null)
                return readable;

            foreach (var target in targets)
            {
                if (limitingFieldAllowedDocumentIds.Contains(target.DocumentId) &&
                    allowsDocumentView(target.DocTypeId, target.CreatedByUserId))
                    readable.Add(target.DocumentId);
            }
            return readable;
        }

        /// <summary>
        /// Non-administrators see details only for entries that reference a document they can read.
        /// </summary>
        public static bool CanViewErrorDetails(bool isSystemAdministrator, bool referencesDocument, bool documentIsReadable)
        {
            return isSystemAdministrator || (referencesDocument && documentIsReadable);
        }
    }
}
