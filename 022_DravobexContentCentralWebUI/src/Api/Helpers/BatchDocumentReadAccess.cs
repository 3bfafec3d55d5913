/*
 * Decides whether a user may view one document by combining unified doc-type permissions, an
 * optional approval-queue context and the document's current major version, then passing them to
 * DocumentLookup.CanView.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    internal static class BatchDocumentReadAccess
    {
        public static bool Allows(User user, Document document, string source)
        {
            // A missing user, document, id or doc type denies access instead of throwing.
            if (user == null || document == null || document.Id == null || document.DocTypeId == null)
                return false;
            var documentId = document.Id.Value;

            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                document.DocTypeId.Value, user.Id.Value, documentId, null, (DocTypePermission)null, null);
            // The approval-queue grid type is used only when source is "approval" in any case and
            // the user has at least one approval step on this document; otherwise null is passed.
            GridColumn.TypeOfGrid? type = null;
            if (string.Equals(source, "approval", StringComparison.OrdinalIgnoreCase) &&
                ApprovalProcessStepCollection.GetCountByDocumentAndUser(documentId, user.Id.Value) > 0)
                type = GridColumn.TypeOfGrid.ApprovalQueue;

            document.CurrentVersionMajor.LoadCurrentMajor(documentId);
            // A document whose current major version loads without an id is denied.
            if (document.CurrentVersionMajor.Id == null) return false;
            return DocumentLookup.CanView(new DocIdDocInfo(document.DocTypeId.Value, documentId,
                    document.CurrentVersionMajor.Id.Value),
                permissions, user, type, permissions.Edition);
        }
    }
}
