using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Memoizes per-document-type and per-creator permission lookups for a
    /// bulk operation so repeated documents of the same type don't repeat
    /// the lookups.
    /// </summary>
    public class BulkDocTypePermissionMemo
    {
        private readonly Guid userId;
        private readonly Func<DocTypePermission, bool> flagSelector;
        private readonly Dictionary<Guid, bool> docTypeLevelAllows = new Dictionary<Guid, bool>();
        private readonly Dictionary<Guid, bool> creatorCanGrant = new Dictionary<Guid, bool>();
        private HashSet<Guid> substituteUserIds;

        public BulkDocTypePermissionMemo(Guid userId, Func<DocTypePermission, bool> flagSelector)
        {
            this.userId = userId;
            this.flagSelector = flagSelector;
        }

        /// <summary>
        /// True if the user has the permission at the doc-type level, or the
        /// creator permission on the doc type grants it and the user substitutes
        /// for the document's creator.
        /// </summary>
        public bool Allows(Guid docTypeId, Guid? documentCreatedByUserId)
        {
            // The doc-type result is cached per type, so later documents of the same type skip the
            // lookup.
            if (!docTypeLevelAllows.TryGetValue(docTypeId, out bool allow))
            {
                allow = flagSelector(DocTypePermission.GetUnifiedPermissions(docTypeId, userId));
                docTypeLevelAllows[docTypeId] = allow;
            }
            if (allow) return true;

            if (!creatorCanGrant.TryGetValue(docTypeId, out bool canGrant))
            {
                var dtp = new DocTypePermission();
                // Whether the creator permission grants the flag depends only on the type, so it
                // is cached; a type with no creator permission stores false.
                canGrant = dtp.LoadForCreatorByDocType(docTypeId) && flagSelector(dtp);
                creatorCanGrant[docTypeId] = canGrant;
            }
            if (!canGrant) return false;

            // Without a known creator the creator path cannot grant access.
            if (!documentCreatedByUserId.HasValue) return false;
            // The substitute list loads once, and only when some document actually needs the
            // creator path.
            if (substituteUserIds == null)
                substituteUserIds = new HashSet<Guid>(UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId));
            return substituteUserIds.Contains(documentCreatedByUserId.Value);
        }
    }
}
