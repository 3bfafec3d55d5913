using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Batch-level cache/preload context for multi-document mapping operations.
    /// All cache state and preload logic live here; DocumentMapper holds the per-document
    /// transform and delegates batch preloads to this class.
    /// </summary>
    public sealed class DocumentMapperBatch
    {
        // ── shared state (read by DocumentMapper) ────────────────────────────────
        internal Dictionary<Guid, string> FolderPathsById = new Dictionary<Guid, string>();
        /// <summary>
        /// Only populated when includeFavorites is true; otherwise it stays empty and no document
        /// shows as a favorite.
        /// </summary>
        internal HashSet<Guid> FavoriteDocIds = new HashSet<Guid>();
        /// <summary>
        /// Holds the first checkout row seen for each document; any later rows for the same
        /// document are ignored.
        /// </summary>
        internal Dictionary<Guid, DocumentCheckedOut> CheckoutByDocId = new Dictionary<Guid, DocumentCheckedOut>();
        internal Dictionary<Guid, FieldSchema> FieldSchemaByDocType = new Dictionary<Guid, FieldSchema>();
        internal Dictionary<Guid, (string name, Guid catalogId, string catalogName)> DocTypeInfoById = new Dictionary<Guid, (string, Guid, string)>();
        internal Dictionary<Guid, string> UserNamesById = new Dictionary<Guid, string>();
        /// <summary>
        /// Never assigned here, so it stays null after Build.
        /// </summary>
        internal Dictionary<Guid, User> CheckoutUsersById;

        /// <summary>
        /// A struct, so reading it out of the dictionary gives a copy. The two collections inside
        /// are references, so attaching to them through the copy still changes the stored schema.
        /// </summary>
        public struct FieldSchema
        {
            public DocTypeFieldCollection NonLineItem;
            public DocTypeFieldCollection LineItem;
        }

        // SQL Server allows at most 2100 parameters. IN-clauses are capped at 1000 per query so that
        // queries alongside these paths stay safely under the limit even on very large result sets.
        private const int InClauseChunkSize = 1000;

        /// <summary>
        /// Yields nothing for an empty list. For 2,500 ids it yields chunks of 1000, 1000 and 500.
        /// </summary>
        private static IEnumerable<List<Guid>> ChunkIds(List<Guid> ids)
        {
            // Chunk any ID collection into batches suitable for SQL IN clauses.
            for (int offset = 0; offset < ids.Count; offset += InClauseChunkSize)
                yield return ids.Skip(offset).Take(InClauseChunkSize).ToList();
        }

        private static void PreloadCurrentVersions(List<Document> docList)
        {
            // Load current versions for documents that are missing it, then preload their
            // file/form children so per-document mapping avoids redundant queries.
            // Query in chunks to stay within the parameter limit for very large batches.
            var missingVersionDocs = docList
                .Where(d => d.CurrentVersionMajor == null || !d.CurrentVersionMajor.Id.HasValue)
                .ToList();
            // If every document already has a current version with an id, no queries run at all.
            if (missingVersionDocs.Count == 0)
                return;

            var docIds = missingVersionDocs
                .Select(d => d.Id.Value)
                .Distinct()
                .ToList();

            var latestByDocId = new Dictionary<Guid, DocumentVersion>();

            foreach (var chunk in ChunkIds(docIds))
            {
                // Load only current major versions keyed by document id to avoid N+1 fetches.
                var versions = DocumentVersionCollection.LoadCurrentMajorsByDocumentIds(chunk);
                foreach (var version in versions)
                {
                    if (!version.DocumentId.HasValue)
                        continue;
                    // The first version returned for a document wins, so the order of the query
                    // results decides which one is kept.
                    if (!latestByDocId.ContainsKey(version.DocumentId.Value))
                        latestByDocId[version.DocumentId.Value] = version;
                }
            }

            var versionIds = latestByDocId.Values
                .Where(v => v.Id.HasValue)
                .Select(v => v.Id.Value)
                .ToList();

            var filesByVersionId = new Dictionary<Guid, DocumentVersionFile>();

            foreach (var chunk in ChunkIds(versionIds))
            {
                // Load and index version files for all loaded versions in single batches.
                var versionFiles = DocumentVersionFileCollection.LoadByDocumentVersionIdsBatch(chunk);
                foreach (var file in versionFiles)
                {
                    if (!file.DocumentVersionId.HasValue)
                        continue;
                    // Only one file is kept per version, the first one returned; later files for
                    // the same version are dropped.
                    if (!filesByVersionId.ContainsKey(file.DocumentVersionId.Value))
                        filesByVersionId[file.DocumentVersionId.Value] = file;
                }
            }

            var formVersionIds = latestByDocId.Values
                .Where(v => v.Id.HasValue && v.IsCaptureForm == true)
                .Select(v => v.Id.Value)
                .ToList();

            var formsByVersionId = new Dictionary<Guid, DocumentVersionForm>();

            foreach (var chunk in ChunkIds(formVersionIds))
            {
                // Load forms only for versions marked as capture forms.
                var forms = DocumentVersionFormCollection.LoadByDocumentVersionIdsBatch(chunk);
                foreach (var form in forms)
                {
                    if (!form.DocumentVersionId.HasValue)
                        continue;
                    if (!formsByVersionId.ContainsKey(form.DocumentVersionId.Value))
                        formsByVersionId[form.DocumentVersionId.Value] = form;
                }
            }

            // A document with no matching version is left unchanged here. Build then falls back to
            // loading it one document at a time.
            foreach (var doc in missingVersionDocs)
            {
                // Pin version and preload version children into each document object.
                if (!latestByDocId.TryGetValue(doc.Id.Value, out var version))
                    continue;

                // The preloaded file and form are set on the same version object that was just
                // assigned. Later reads of DocumentVersionFile therefore skip the database.
                doc.CurrentVersionMajor = version;
                if (version.Id.HasValue && filesByVersionId.TryGetValue(version.Id.Value, out var file))
                    version.SetPreloadedDocumentVersionFile(file);
                if (version.Id.HasValue && formsByVersionId.TryGetValue(version.Id.Value, out var form))
                    version.SetPreloadedDocumentVersionForm(form);
            }
        }

        internal static void PreloadDocumentFields(List<Document> docList, List<Guid> docIds)
        {
            // Preload document fields per batch and attach them onto document objects so
            // downstream mapping can avoid additional DB calls.
            if (docIds.Count == 0)
                return;

            var fieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();
            // Every requested id gets a collection up front, even an empty one. A document with no
            // fields still gets a preloaded empty set instead of triggering a lazy load.
            foreach (var docId in docIds)
            {
                if (!fieldsByDocId.ContainsKey(docId))
                    fieldsByDocId[docId] = new DocumentFieldCollection();
            }

            foreach (var chunk in ChunkIds(docIds))
            {
                var fields = DocumentFieldCollection.LoadByDocumentIdsBatch(chunk);
                // Copied into a list first because the loop below detaches entities from fields,
                // which would change the collection while it is being enumerated.
                var fieldRows = new List<DocumentField>();
                foreach (DocumentField row in fields)
                    fieldRows.Add(row);

                foreach (var field in fieldRows)
                {
                    // Route fields back to the document they belong to when attaching.
                    if (!field.DocumentId.HasValue)
                        continue;
                    // Rows for documents that were not requested are skipped and stay in the
                    // loaded collection.
                    if (!fieldsByDocId.TryGetValue(field.DocumentId.Value, out var target))
                        continue;

                    // Move the entity from the loaded collection to the per-document collection.
                    fields.DetachEntity(field);
                    target.AttachEntity(field);
                }
            }

            foreach (var doc in docList)
            {
                // Attach the preloaded field collection to each document.
                if (!doc.Id.HasValue)
                    continue;
                if (!fieldsByDocId.TryGetValue(doc.Id.Value, out var fields))
                    continue;

                doc.SetPreloadedDocumentFields(fields);
            }
        }

        // ── static factory ────────────────────────────────────────────────────────

        /// <summary>
        /// Build a populated <see cref="DocumentMapperBatch"/> context for all documents in <paramref name="docs"/>.
        /// Pre-loads folder paths, favorites, checkout info, doc-type schemas, and user names in single batch queries.
        /// Field-value preloading can be disabled via parameters.
        /// </summary>
        /// <param name="docs">Documents to load batch data for; null document entries are skipped.</param>
        /// <param name="currentUserId">Current user's ID used to look up the per-user favorites flag.</param>
        /// <param name="includeFieldValues">If true, preloads doc-type field schemas and document field values.</param>
        /// <returns>A populated <see cref="DocumentMapperBatch"/> ready to pass to DocumentMapper.</returns>
        public static DocumentMapperBatch Build(
            IEnumerable<Document> docs,
            Guid   currentUserId,
            bool   includeFieldValues,
            bool   includeFavorites      = true,
            bool   includeLineItemFieldValues = true)
        {
            var batch   = new DocumentMapperBatch();
            // Documents without an Id are dropped along with null entries, because every lookup
            // below is keyed by Id.Value.
            var docList = docs == null ? new List<Document>() : docs.Where(d => d != null && d.Id.HasValue).ToList();
            if (docList.Count == 0)
                return batch;

            // This must run before the loop below, which reads
            // CurrentVersionMajor.DocumentVersionFile to collect folder ids.
            PreloadCurrentVersions(docList);

            var docIds      = new List<Guid>();
            var folderIds   = new List<Guid>();
            var docTypeIds  = new HashSet<Guid>();
            var userIds     = new HashSet<Guid>();

            foreach (var doc in docList)
            {
                // docIds is a List and may hold duplicates if the same document appears twice.
                // Duplicates are passed into the chunked queries.
                docIds.Add(doc.Id.Value);
                // Fallback for documents the batch load found no current version for. It costs one
                // query per document.
                if (doc.CurrentVersionMajor == null || !doc.CurrentVersionMajor.Id.HasValue)
                {
                    doc.CurrentVersionMajor = new DocumentVersion();
                    doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
                }

                var file = doc.CurrentVersionMajor.DocumentVersionFile;
                // The Contains check on a List is linear, so collecting folder ids is quadratic in
                // the number of distinct folders.
                if (file?.DocumentFolderId != null && !folderIds.Contains(file.DocumentFolderId.Value))
                    folderIds.Add(file.DocumentFolderId.Value);

                if (doc.DocTypeId.HasValue) docTypeIds.Add(doc.DocTypeId.Value);
                if (doc.CreatedByUserId.HasValue) userIds.Add(doc.CreatedByUserId.Value);
            }

            foreach (var chunk in ChunkIds(folderIds))
            {
                var folders = new DocumentFolderCollection();
                // Ids are passed as strings to the In clause.
                folders.Query.Where(folders.Query.Id.In(chunk.Select(guid => guid.ToString()).ToArray()));
                if (folders.Query.Load())
                {
                    foreach (DocumentFolder folder in folders)
                    {
                        if (folder.Id != null)
                            batch.FolderPathsById[folder.Id.Value] = folder.DocFolder;
                    }
                }
            }

            if (includeFavorites)
            {
                foreach (var chunk in ChunkIds(docIds))
                {
                    var favs = new UserDocumentFavoriteCollection();
                    favs.Query.Where(favs.Query.UserId.Equal(currentUserId) &
                                     favs.Query.DocumentId.In(chunk.Select(guid => guid.ToString()).ToArray()));
                    if (favs.Query.Load())
                    {
                        foreach (UserDocumentFavorite fav in favs)
                        {
                            if (fav.DocumentId.HasValue)
                                batch.FavoriteDocIds.Add(fav.DocumentId.Value);
                        }
                    }
                }
            }

            foreach (var chunk in ChunkIds(docIds))
            {
                var coll = DocumentCheckedOutCollection.LoadByDocumentIdsBatch(chunk);

                foreach (DocumentCheckedOut co in coll)
                {
                    if (co.DocumentId.HasValue && !batch.CheckoutByDocId.ContainsKey(co.DocumentId.Value))
                        batch.CheckoutByDocId[co.DocumentId.Value] = co;
                    // Checkout holders are added to the user set so their display names load in
                    // the same batch as creators. This is why user names load after checkouts.
                    if (co.UserId.HasValue) userIds.Add(co.UserId.Value);
                }
            }

            var docTypeSummariesById = DocTypeCollection.GetCatalogAndNamesByIds(docTypeIds);
            // Item1 is the catalog id and Item2 is the doc type name in the summaries returned
            // here.
            var catalogNamesById = CatalogCollection.GetNamesByIds(docTypeSummariesById.Values.Select(summary => summary.Item1));
            foreach (var kvp in docTypeSummariesById)
            {
                catalogNamesById.TryGetValue(kvp.Value.Item1, out var catalogName);
                // A missing doc type name or catalog name falls back to the text "Unknown". Doc
                // types absent from the summaries get no entry at all.
                batch.DocTypeInfoById[kvp.Key] = (
                    kvp.Value.Item2        ?? "Unknown",
                    kvp.Value.Item1,
                    catalogName            ?? "Unknown");
            }

            // Load user display names for creators and checkout holders
            foreach (var chunk in ChunkIds(userIds.ToList()))
            {
                var users = UserCollection.LoadByIdsBatch(chunk);
                foreach (var user in users)
                {
                    if (user.Id.HasValue)
                        batch.UserNamesById[user.Id.Value] = DocumentMapper.GetUserDisplayName(user);
                }
            }

            if (includeFieldValues)
            {
                // Preload doc-type field schemas first so document field preloading can
                // build immediately against stable per-doc-type metadata.
                foreach (var docTypeId in docTypeIds)
                {
                    // Every doc type gets empty schemas first, so doc types that have no fields
                    // still map to an empty schema rather than being missing.
                    batch.FieldSchemaByDocType[docTypeId] = new FieldSchema
                    {
                        NonLineItem = new DocTypeFieldCollection(),
                        LineItem    = new DocTypeFieldCollection()
                    };
                }

                var schemasColl = new DocTypeFieldCollection();
                // When line-item values are excluded, only Standard line-item types are requested,
                // so the LineItem schema stays empty.
                schemasColl.LoadByDocTypeIdsAndFieldType(
                    docTypeIds, DocTypeFieldType.All,
                    includeLineItemFieldValues
                        ? DocTypeFieldLineItemType.LineItem | DocTypeFieldLineItemType.NonLineItem
                        : DocTypeFieldLineItemType.NonLineItem);

                // Copied to a list because the loop below detaches entities from schemasColl while
                // iterating.
                var schemaRows = schemasColl.Cast<DocTypeField>().ToList();
                foreach (var field in schemaRows)
                {
                    // Split each doc type's fields into line-item and non-line-item schemas.
                    if (!field.DocTypeId.HasValue)
                        continue;
                    if (!batch.FieldSchemaByDocType.TryGetValue(field.DocTypeId.Value, out var flds))
                        continue;

                    schemasColl.DetachEntity(field);
                    if (field.IsLineItem == true)
                        flds.LineItem.AttachEntity(field);
                    else
                        flds.NonLineItem.AttachEntity(field);

                    // Writing the struct back is not strictly needed, since the collections are
                    // shared references. The stored value ends up the same either way.
                    batch.FieldSchemaByDocType[field.DocTypeId.Value] = flds;
                }

                // Field values load last and only when includeFieldValues is true, using the
                // duplicate-tolerant docIds list.
                PreloadDocumentFields(docList, docIds);
            }

            return batch;
        }
    }
}
