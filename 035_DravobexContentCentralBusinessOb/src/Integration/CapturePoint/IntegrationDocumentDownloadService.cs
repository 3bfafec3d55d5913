/*
 * Turns a document id into a download descriptor for an integration connection. It checks in
 * order: the connection's download scope, that the document exists and has a type, and that the
 * type belongs to a catalog and asks no reason for access. It then checks the catalog grant, the
 * service user's download permission and the limiting-field policy for that user. Every access
 * failure raises the same KeyNotFoundException, so a caller cannot tell a missing document from a
 * forbidden one. Only an absent current file raises FileNotFoundException.
 */
using System.Collections.Generic;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationDocumentDownloadService
    {
        public IntegrationDocumentDownloadDescriptor Resolve(
            IntegrationPrincipal principal,
            System.Guid documentId)
        {
            if (principal == null) throw new System.ArgumentNullException(nameof(principal));
            if (!principal.HasScope("documents.download"))
                throw new KeyNotFoundException(
                    "The document is not available to this connection.");
            var document = new Document();
            // An empty id is rejected before any load. DocTypeId must be set because the later
            // checks use its value.
            if (documentId == System.Guid.Empty
                || !document.LoadByPrimaryKey(documentId)
                || document.DocTypeId == null)
                throw new KeyNotFoundException(
                    "The document is not available to this connection.");
            var documentType = document.UpToDocTypeByDocTypeId;
            if (documentType == null
                || documentType.CatalogId == null
                || documentType.RequireReasonForAccessInSearchAndFolderBrowser == true
                || !principal.HasCatalogGrant(documentType.CatalogId.Value, "documents.download")
                || !IntegrationClientManager.HasDirectDocumentDownloadPermission(
                        principal.ServiceUserId, document.DocTypeId.Value))
                throw new KeyNotFoundException(
                    "The document is not available to this connection.");
            var user = new User();
            if (!user.LoadByPrimaryKey(principal.ServiceUserId)
                || !DocumentLimitingFieldAccessPolicy.AllowsDocument(
                    user, documentId, document.DocTypeId.Value))
                throw new KeyNotFoundException(
                    "The document is not available to this connection.");

            // Only the current major version is served. It needs an id and a file record, and the
            // path it yields must exist on disk at the time of the call.
            DocumentVersion version = document.CurrentVersionMajor;
            if (version == null || version.Id == null || version.DocumentVersionFile == null)
                throw new FileNotFoundException(
                    "The current document file is not available.");
            string path = version.GetDocPath();
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                throw new FileNotFoundException(
                    "The current document file is not available.");
            // The descriptor carries the on-disk path, the stored base name and the service user's
            // id and domain name.
            return new IntegrationDocumentDownloadDescriptor
            {
                DocumentId = documentId,
                Path = path,
                Filename = version.DocumentVersionFile.BaseName,
                ServiceUserId = user.Id.Value,
                ServiceUserName = user.DomainUserName,
            };
        }
    }
}
