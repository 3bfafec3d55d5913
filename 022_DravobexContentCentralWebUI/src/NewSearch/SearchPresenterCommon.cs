/*
 * Turns a set of DocumentS search hits into in-memory dictionaries keyed by document id or version
 * id. Each dictionary is filled from the data layer in batches of at most 1000 ids, so a result
 * set takes a handful of loads instead of one per row. getSortValueForSearchResult reads these
 * dictionaries to build a row's sort string, and loads per document whenever a dictionary is null
 * or has no entry. Every sort string it returns ends with a space plus the result's file path, so
 * rows with equal field values still order by path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
	/// <summary>
	/// Shared helpers that build batched lookup caches for search results and compute their sort values.
	/// </summary>
	internal static class SearchPresenterCommon
	{
		/// <summary>
		/// Maps each distinct CurrentDocumentVersionId to its loaded DocumentVersion. Null entries
		/// and entries without a current version id are skipped, and a null or empty input returns
		/// an empty dictionary without any load.
		/// </summary>
		public static System.Collections.Generic.Dictionary<System.Guid, DocumentVersion> BuildCurrentDocumentVersionCache(DocumentSCollection dsCache)
		{
			System.Collections.Generic.Dictionary<System.Guid, DocumentVersion> cache = new System.Collections.Generic.Dictionary<System.Guid, DocumentVersion>();

			if (dsCache == null || dsCache.Count == 0)
			{
				return cache;
			}

			System.Collections.Generic.List<System.Guid> versionIds = new System.Collections.Generic.List<System.Guid>();
			// The HashSet drops repeated ids while the list keeps them in first-seen order, so no
			// id is requested twice.
			System.Collections.Generic.HashSet<System.Guid> seenIds = new System.Collections.Generic.HashSet<System.Guid>();

			for (int i = 0; i < dsCache.Count; i++)
			{
				Dravobex.ContentCentral.BusinessObjects.DocumentS ds = (Dravobex.ContentCentral.BusinessObjects.DocumentS) dsCache[i];

				if (ds == null)
				{
					continue;
				}

				if (ds.CurrentDocumentVersionId.HasValue)
				{
					if (seenIds.Add(ds.CurrentDocumentVersionId.Value))
					{
						versionIds.Add(ds.CurrentDocumentVersionId.Value);
					}
				}
			}

			const int BATCH_SIZE = 1000;
			for (int startIndex = 0; startIndex < versionIds.Count; startIndex += BATCH_SIZE)
			{
				// Skip/Take slices the id list into batches. For example, 2500 ids are loaded as
				// 1000, 1000 and 500, and 0 ids means no load at all.
				System.Collections.Generic.List<System.Guid> batch = versionIds.Skip(startIndex).Take(BATCH_SIZE).ToList();
				DocumentVersionCollection versionCollection = DocumentVersionCollection.LoadByIdsBatch(batch);

				foreach (DocumentVersion version in versionCollection)
				{
					if (version.Id.HasValue)
					{
						// Using the indexer means a version returned twice overwrites its earlier
						// entry instead of throwing.
						cache[version.Id.Value] = version;
					}
				}
			}

			return cache;
		}

		/// <summary>
		/// Keyed by DocumentId. An empty or null input produces an empty id list, so the loop never
		/// runs and the result is empty.
		/// </summary>
		public static System.Collections.Generic.Dictionary<System.Guid, Document> BuildDocumentByDocIdCache(System.Collections.Generic.IEnumerable<DocumentS> dsCache)
		{
			System.Collections.Generic.Dictionary<System.Guid, Document> cache = new System.Collections.Generic.Dictionary<System.Guid, Document>();
			System.Collections.Generic.List<System.Guid> docIds = GetDistinctDocumentIds(dsCache);

			const int BATCH_SIZE = 1000;
			for (int startIndex = 0; startIndex < docIds.Count; startIndex += BATCH_SIZE)
			{
				System.Collections.Generic.List<System.Guid> batch = docIds.Skip(startIndex).Take(BATCH_SIZE).ToList();
				DocumentCollection docCollection = DocumentCollection.LoadByIdsBatch(batch);

				foreach (Document doc in docCollection)
				{
					if (doc.Id.HasValue)
					{
						cache[doc.Id.Value] = doc;
					}
				}
			}

			return cache;
		}

		/// <summary>
		/// Keyed by DocumentId rather than version id. If a batch returns several versions for one
		/// document, the last one read wins, unlike BuildDocPathByDocIdCache, which keeps the
		/// first.
		/// </summary>
		public static System.Collections.Generic.Dictionary<System.Guid, DocumentVersion> BuildCurrentMajorVersionByDocIdCache(System.Collections.Generic.IEnumerable<DocumentS> dsCache)
		{
			System.Collections.Generic.Dictionary<System.Guid, DocumentVersion> cache = new System.Collections.Generic.Dictionary<System.Guid, DocumentVersion>();
			System.Collections.Generic.List<System.Guid> docIds = GetDistinctDocumentIds(dsCache);

			const int BATCH_SIZE = 1000;
			for (int startIndex = 0; startIndex < docIds.Count; startIndex += BATCH_SIZE)
			{
				System.Collections.Generic.List<System.Guid> batch = docIds.Skip(startIndex).Take(BATCH_SIZE).ToList();
				DocumentVersionCollection versionCol = DocumentVersionCollection.LoadCurrentMajorsByDocumentIds(batch);

				foreach (DocumentVersion version in versionCol)
				{
					if (version.DocumentId.HasValue)
					{
						cache[version.DocumentId.Value] = version;
					}
				}
			}

			return cache;
		}

		/// <summary>
		/// Resolves the path in two stages: document id to current major version id, then version
		/// id to DocPath. A document with no major version, or whose version has no path row, is
		/// left out of the result.
		/// </summary>
		public static System.Collections.Generic.Dictionary<System.Guid, string> BuildDocPathByDocIdCache(System.Collections.Generic.IEnumerable<DocumentS> dsCache)
		{
			System.Collections.Generic.Dictionary<System.Guid, string> cache = new System.Collections.Generic.Dictionary<System.Guid, string>();
			System.Collections.Generic.List<System.Guid> docIds = GetDistinctDocumentIds(dsCache);

			if (docIds.Count == 0)
			{
				return cache;
			}

			System.Collections.Generic.Dictionary<System.Guid, System.Guid> majorVersionIdByDocId = new System.Collections.Generic.Dictionary<System.Guid, System.Guid>();
			System.Collections.Generic.List<System.Guid> versionIds = new System.Collections.Generic.List<System.Guid>();
			System.Collections.Generic.HashSet<System.Guid> seenVersionIds = new System.Collections.Generic.HashSet<System.Guid>();

			const int BATCH_SIZE = 1000;
			for (int startIndex = 0; startIndex < docIds.Count; startIndex += BATCH_SIZE)
			{
				System.Collections.Generic.List<System.Guid> batch = docIds.Skip(startIndex).Take(BATCH_SIZE).ToList();
				DocumentVersionCollection versionCol = DocumentVersionCollection.LoadCurrentMajorsByDocumentIds(batch);

				foreach (DocumentVersion version in versionCol)
				{
					if (!version.DocumentId.HasValue)
					{
						continue;
					}

					if (!version.Id.HasValue)
					{
						continue;
					}

					// Only the first version seen for a document is kept. That version id is later
					// used to look up the path.
					if (!majorVersionIdByDocId.ContainsKey(version.DocumentId.Value))
					{
						majorVersionIdByDocId[version.DocumentId.Value] = version.Id.Value;

						// If two documents report the same version id, that id is still requested
						// only once.
						if (seenVersionIds.Add(version.Id.Value))
						{
							versionIds.Add(version.Id.Value);
						}
					}
				}
			}

			System.Collections.Generic.Dictionary<System.Guid, string> docPathByVersionId = new System.Collections.Generic.Dictionary<System.Guid, string>();

			for (int startIndex = 0; startIndex < versionIds.Count; startIndex += BATCH_SIZE)
			{
				System.Collections.Generic.List<System.Guid> batch = versionIds.Skip(startIndex).Take(BATCH_SIZE).ToList();
				DocumentPathCollection pathCol = DocumentPathCollection.LoadByDocumentVersionIdsBatch(batch);

				foreach (DocumentPath path in pathCol)
				{
					if (!path.DocumentVersionId.HasValue)
					{
						continue;
					}

					// When several path rows share a version id, the first one kept wins and the
					// rest are ignored.
					if (!docPathByVersionId.ContainsKey(path.DocumentVersionId.Value))
					{
						docPathByVersionId[path.DocumentVersionId.Value] = path.DocPath;
					}
				}
			}

			// Joins the two stages through the version id. A version with no path simply leaves
			// its document out of the cache.
			foreach (System.Collections.Generic.KeyValuePair<System.Guid, System.Guid> kvp in majorVersionIdByDocId)
			{
				string docPath;
				if (docPathByVersionId.TryGetValue(kvp.Value, out docPath))
				{
					cache[kvp.Key] = docPath;
				}
			}

			return cache;
		}

		/// <summary>
		/// Collects distinct DocumentIds in first-seen order. Null input, null entries and entries
		/// without an id contribute nothing.
		/// </summary>
		private static System.Collections.Generic.List<System.Guid> GetDistinctDocumentIds(System.Collections.Generic.IEnumerable<DocumentS> dsCache)
		{
			System.Collections.Generic.List<System.Guid> docIds = new System.Collections.Generic.List<System.Guid>();

			if (dsCache == null)
			{
				return docIds;
			}

			System.Collections.Generic.HashSet<System.Guid> seenDocIds = new System.Collections.Generic.HashSet<System.Guid>();

			foreach (Dravobex.ContentCentral.BusinessObjects.DocumentS ds in dsCache)
			{
				if (ds == null)
				{
					continue;
				}

				if (ds.DocumentId.HasValue)
				{
					if (seenDocIds.Add(ds.DocumentId.Value))
					{
						docIds.Add(ds.DocumentId.Value);
					}
				}
			}

			return docIds;
		}

		/// <summary>
		/// The cache arguments are optional accelerators. Each lookup in them falls back to a
		/// direct load or to null when the dictionary is null or lacks the id.
		/// </summary>
		public static string getSortValueForSearchResult(Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo sortItem,
														MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource.SearchResult searchResult,
														Dravobex.ContentCentral.BusinessObjects.DocumentS ds,
														System.Collections.Generic.Dictionary<System.Guid, Document> documentByDocIdCache,
														System.Collections.Generic.Dictionary<System.Guid, DocumentVersion> currentMajorVersionByDocIdCache,
														System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<string, DocumentField>> docFieldsByNameCache,
														System.Collections.Generic.Dictionary<System.Guid, string> docPathByDocIdCache = null)
		{
			string sortValue = string.Empty;

			// For a FilePath of "/a/b.pdf" the suffix is " /a/b.pdf". A Grid "Document" column
			// with FileName "b.pdf" then yields "b.pdf /a/b.pdf".
			string sortValueSuffix = " " + searchResult.FilePath;

			if (sortItem == null)
			{
				// With no sort column, rows are ordered by file path alone.
				return sortValueSuffix;
			}

			switch (sortItem.FieldTypeEnum)
			{
				case Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfField.Grid:
					{
						// A Grid key other than the three listed leaves sortValue empty, so the
						// result is just the suffix.
						switch (sortItem.Key)
						{
							case "Document":
								sortValue = searchResult.FileName;
								break;
							case "Catalog":
								sortValue = searchResult.CatalogName;
								break;
							case "DocumentType":
								sortValue = searchResult.DocTypeName;
								break;
						}

						sortValue += sortValueSuffix;

						break;
					}
				case Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfField.DocType:
				case Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfField.System:
					{
						Document doc;
						// The empty branch is intentional: on a cache hit, TryGetValue has already
						// set doc. On a miss, the document is taken from ds.UpToDocument.
						if (ds.DocumentId.HasValue
							&& documentByDocIdCache != null
							&& documentByDocIdCache.TryGetValue(ds.DocumentId.Value, out doc))
						{
						}
						else
						{
							doc = ds.UpToDocument;
						}

						if (doc != null)
						{
							DocumentVersion docVersion;
							// On a cache miss, a fresh DocumentVersion is loaded by doc.Id.Value,
							// which therefore has to have a value on this path.
							if (ds.DocumentId.HasValue
								&& currentMajorVersionByDocIdCache != null
								&& currentMajorVersionByDocIdCache.TryGetValue(ds.DocumentId.Value, out docVersion))
							{
							}
							else
							{
								docVersion = new DocumentVersion();
								docVersion.LoadCurrentMajor(doc.Id.Value);
							}

							string docPath = null;
							// docPath stays null when no path cache is passed or the document has
							// no entry. It is then handed on as the last argument unchanged.
							if (ds.DocumentId.HasValue && docPathByDocIdCache != null)
							{
								docPathByDocIdCache.TryGetValue(ds.DocumentId.Value, out docPath);
							}

							sortValue = sortItem.GetValueByDocumentAndDocumentVersionCached(docFieldsByNameCache, doc, docVersion, false, true, true, true, false, docPath) + sortValueSuffix;
						}

						break;
					}
			}

			// This catches field types other than Grid, DocType and System, and also the case
			// where no document was found. Both leave sortValue empty, and the suffix is returned
			// on its own.
			if (string.IsNullOrEmpty(sortValue))
			{
				sortValue = sortValueSuffix;
			}

			return sortValue;
		}
	}
}
