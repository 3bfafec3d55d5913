/*
 * Converts Document business objects into DocumentDto payloads for the web API, including
 * display-ready field values. MapToDto collects the version file, folder path, favorite flag, doc
 * type and catalog names, creator and checkout details for one document. It reads each of these
 * from a DocumentMapperBatch of preloaded data when one is passed, and otherwise from per-document
 * database loads. Doc type info, user names and MIME types are memoized in process-wide static
 * dictionaries that share one lock. Field values go through MapDataTypeForDto and then either the
 * date grid formatter, which also yields a yyyymmdd sort key, or FormatValueForDisplay. Folder ids
 * pack the catalog id and path as "catalogId|base64(path)", and ParseFolderId reverses this.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Maps Document to DocumentDto for API responses
    /// </summary>
    public static class DocumentMapper
    {
        /// <summary>
        /// Keyed by doc type id; the tuple holds (doc type name, catalog id, catalog name). Failed
        /// lookups are stored too, as ("Unknown", Guid.Empty, "Unknown") or with only the catalog
        /// name unknown. Nothing in this class removes entries, so they last for the process
        /// lifetime.
        /// </summary>
        private static readonly Dictionary<Guid, (string, Guid, string)> _docTypeCache = new Dictionary<Guid, (string, Guid, string)>();
        /// <summary>
        /// Maps a user id to its display name, or "Unknown" when the user row is missing. Negative
        /// results are cached like hits.
        /// </summary>
        private static readonly Dictionary<Guid, string> _userNameCache = new Dictionary<Guid, string>();
        /// <summary>
        /// Keys are extensions without leading dots, compared case-insensitively, so ".PDF" and
        /// "pdf" share one entry.
        /// </summary>
        private static readonly Dictionary<string, string> _mimeTypeCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// One lock guards all three caches. Each cache method looks up under the lock, releases it
        /// for the database load and takes it again to store the result. Concurrent misses for the
        /// same key can therefore each load and store, and the later write wins.
        /// </summary>
        private static readonly object _cacheLock = new object();
        /// <summary>
        /// Text shapes for values that ReadPreviousGridDate accepts as ISO dates. K takes "Z", a
        /// numeric offset or nothing, and FFFFFFF allows zero to seven fraction digits.
        /// </summary>
        private static readonly string[] IsoDateFieldFormats =
        {
            "yyyy-MM-dd",
            "yyyy-MM-dd'T'HH:mm:ssK",
            "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK",
            "yyyy-MM-dd HH:mm:ss"
        };
        /// <summary>
        /// Built once at type initialization from every CatalogDateFieldFormat value. Slashes are
        /// turned into dashes so these formats can be compared with values and formats normalized
        /// the same way. Distinct drops enum values that map to the same pattern.
        /// </summary>
        private static readonly string[] LegacyDateFieldFormats = Enum.GetValues(typeof(CatalogDateFieldFormat))
            .Cast<CatalogDateFieldFormat>()
            .Select(format => DocTypeField.DateEnum2Format(format).Replace('/', '-'))
            .Distinct()
            .ToArray();

        /// <summary>
        /// Map Document entity to DocumentDto for API response
        /// </summary>
        /// <param name="doc">Document entity</param>
        /// <param name="currentUserId">Current user ID for checking favorites</param>
        /// <param name="overrideIsFavorite">When set (favorites search/cache), IsFavorite is taken from here instead of querying the database.</param>
        /// <param name="legacyContentLocation">When set with <paramref name="legacyContentItemId"/>, builds a full DocumentDetail URL with return parameters.</param>
        /// <param name="legacyContentItemId">When set with <paramref name="legacyContentLocation"/>, passed with legacy return parameters.</param>
        /// <param name="batch">When set, uses pre-loaded DocType, User, and checkout data to avoid per-document queries (e.g. folder browse/search).</param>
        /// <returns>DocumentDto</returns>
        public static DocumentDto MapToDto(Document doc, Guid currentUserId, bool? overrideIsFavorite = null, GridColumn.TypeOfGrid? legacyContentLocation = null, Guid? legacyContentItemId = null, DocumentMapperBatch batch = null)
        {
            // Make sure current version is loaded with all necessary data
            Guid? versionId = doc.CurrentVersionMajor?.Id;
            // A missing version or a version without an Id is replaced and loaded as the current
            // major version. This branch reads doc.Id.Value, so it requires the document to have
            // an Id.
            if (!versionId.HasValue)
            {
                // Force reload of current version if it's null or has no ID
                doc.CurrentVersionMajor = new DocumentVersion();
                doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
            }

            // The version file can still be null after loading. The name then falls back to
            // "Unknown" and the size to 0.
            var version = doc.CurrentVersionMajor.DocumentVersionFile;
            string docName = version?.DocName ?? "Unknown";
            long? fileSize = version?.FileSize ?? 0;

            // Calculate extension
            string extension = string.Empty;
            if (!string.IsNullOrEmpty(docName))
            {
                // Everything from the last dot on, dot included. "report.final.pdf" gives ".pdf",
                // "README" gives "", and the "Unknown" fallback name gives "".
                int lastDotIndex = docName.LastIndexOf('.');
                if (lastDotIndex >= 0)
                {
                    extension = docName.Substring(lastDotIndex);
                }
            }

            // Get folder path
            string folderPath = string.Empty;
            // With a batch, the path comes only from its FolderPathsById map, and a miss leaves it
            // empty. Without a batch, one DocumentFolder row is loaded per call.
            if (version != null && version.DocumentFolderId.HasValue)
            {
                if (batch != null)
                {
                    if (batch.FolderPathsById.TryGetValue(version.DocumentFolderId.Value, out string cachedPath))
                    {
                        folderPath = cachedPath;
                    }
                }
                else
                {
                    var folder = new DocumentFolder();
                    if (folder.LoadByPrimaryKey(version.DocumentFolderId.Value))
                    {
                        folderPath = folder.DocFolder;
                    }
                }
            }

            // Check if document is favorited by current user
            bool isFavorite;
            // Precedence is the explicit override, then the batch favorite set, then a
            // per-document database query. A document without an Id is never a favorite in the
            // last two cases.
            if (overrideIsFavorite.HasValue)
            {
                isFavorite = overrideIsFavorite.Value;
            }
            else if (batch != null)
            {
                isFavorite = doc.Id.HasValue && batch.FavoriteDocIds.Contains(doc.Id.Value);
            }
            else
            {
                var favorite = new UserDocumentFavorite();
                isFavorite = doc.Id.HasValue && favorite.LoadByUserAndDocument(currentUserId, doc.Id.Value);
            }

            // Get DocType name and catalog info (use cache for grid performance)
            string docTypeName = "Unknown";
            Guid catalogId = Guid.Empty;
            string catalogName = "Unknown";
            // When a batch is passed but holds no entry for this doc type, the values stay
            // "Unknown"/Guid.Empty and no database fallback happens. Only the no-batch path uses
            // the static cache.
            if (doc.DocTypeId.HasValue)
            {
                (string, Guid, string) docTypeInfo;
                if (batch != null && batch.DocTypeInfoById.TryGetValue(doc.DocTypeId.Value, out docTypeInfo))
                {
                    docTypeName = docTypeInfo.Item1;
                    catalogId = docTypeInfo.Item2;
                    catalogName = docTypeInfo.Item3;
                }
                else if (batch == null)
                {
                    var info = GetCachedDocTypeInfo(doc.DocTypeId.Value);
                    docTypeName = info.Item1;
                    catalogId = info.Item2;
                    catalogName = info.Item3;
                }
            }

            // Get CreatedBy username (use cache)
            string createdBy = "Unknown";
            if (doc.CreatedByUserId.HasValue)
            {
                if (batch != null)
                {
                    // TryGetValue sets createdBy to null on a miss, so the check below turns both
                    // misses and blank names into "Unknown".
                    batch.UserNamesById.TryGetValue(doc.CreatedByUserId.Value, out createdBy);
                }
                else
                {
                    createdBy = GetCachedUserName(doc.CreatedByUserId.Value);
                }
                if (string.IsNullOrWhiteSpace(createdBy))
                    createdBy = "Unknown";
            }

            // Check if document is checked out
            bool isCheckedOut = false;
            string checkedOutBy = null;
            DateTime? checkedOutDate = null;
            
            // Checkout state also comes from the batch or from one database load, never both. A
            // checkout row whose UserId is null marks the document as checked out but leaves
            // CheckedOutBy null rather than "Unknown".
            if (batch != null)
            {
                DocumentCheckedOut batchCheckedOut = null;
                bool found = doc.Id.HasValue && batch.CheckoutByDocId.TryGetValue(doc.Id.Value, out batchCheckedOut);
                if (found)
                {
                    isCheckedOut = true;
                    checkedOutDate = batchCheckedOut.CheckedOutUtc;
                    if (batchCheckedOut.UserId != null)
                    {
                        batch.UserNamesById.TryGetValue(batchCheckedOut.UserId.Value, out checkedOutBy);
                        if (string.IsNullOrWhiteSpace(checkedOutBy))
                            checkedOutBy = "Unknown";
                    }
                }
            }
            else
            {
                var checkedOut = new DocumentCheckedOut();
                if (doc.Id.HasValue && checkedOut.LoadCustom(doc.Id.Value))
                {
                    isCheckedOut = true;
                    checkedOutDate = checkedOut.CheckedOutUtc;
                    if (checkedOut.UserId != null)
                    {
                        checkedOutBy = GetCachedUserName(checkedOut.UserId.Value);
                        if (string.IsNullOrWhiteSpace(checkedOutBy))
                            checkedOutBy = "Unknown";
                    }
                }
            }

            // Get timestamps - Document doesn't have CreatedDate/ModifiedDate directly
            DateTime createdDate = doc.CreatedUtc ?? DateTime.UtcNow;
            // CreatedUtc falls back to the current UTC time, and ModifiedUtc falls back to that
            // created value, so both DTO dates are always set.
            DateTime modifiedDate = doc.ModifiedUtc ?? createdDate;

            // Null for a document without an Id; see BuildLegacyDocumentDetailUrl for the two URL
            // shapes.
            var legacyDocumentDetailUrl = BuildLegacyDocumentDetailUrl(doc.Id, legacyContentLocation, legacyContentItemId);
            // True only for a capture form whose form data is loaded, allows revision submits and
            // has no signatures. A null SignatureCount counts as 0. IsCaptureForm and
            // AllowSubmitRevisions are read with .Value, so both must be set.
            bool isCaptureFormWithRevisions = doc.CurrentVersionMajor.IsCaptureForm.Value
                && doc.CurrentVersionMajor.DocumentVersionForm != null
                && doc.CurrentVersionMajor.DocumentVersionForm.AllowSubmitRevisions.Value
                && (doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount ?? 0) == 0;

            // FolderId carries Guid.Empty as catalog prefix when the doc type could not be
            // resolved. FieldsVersion uses the raw ModifiedUtc, so it is empty whenever
            // ModifiedUtc is null, even though ModifiedDate has a fallback.
            return new DocumentDto
            {
                Id = doc.Id?.ToString() ?? Guid.Empty.ToString(),
                FolderId = CreateFolderIdFromPath(catalogId, folderPath),
                CatalogId = catalogId.ToString(),
                Name = docName,
                Extension = extension,
                MimeType = GetMimeTypeFromExtension(extension),
                Size = fileSize ?? 0,
                PageCount = doc.CurrentVersionMajor?.PagesCaptured ?? 0,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate,
                CreatedBy = createdBy,
                ModifiedBy = createdBy, // Document doesn't have ModifiedByUserId, use CreatedBy
                IsCheckedOut = isCheckedOut,
                CheckedOutBy = checkedOutBy,
                CheckedOutDate = checkedOutDate,
                IsFavorite = isFavorite,
                DocTypeId = doc.DocTypeId?.ToString() ?? Guid.Empty.ToString(),
                DocTypeName = docTypeName,
                CatalogName = catalogName,
                ThumbnailUrl = "", // Will be set by controller based on request context
                LegacyDocumentDetailUrl = legacyDocumentDetailUrl,
                IsCaptureFormWithRevisions = isCaptureFormWithRevisions,
                FieldsVersion = FormatFieldsVersion(doc.ModifiedUtc)
            };
        }

        /// <summary>
        /// Cache-busting token for field values (bump when field metadata/rules change on the server).
        /// </summary>
        public static string FormatFieldsVersion(DateTime? modifiedUtc)
        {
            // The token is the tick count in invariant digits. Any change of ModifiedUtc, even by
            // one tick, yields a different string, and a null date yields "".
            if (!modifiedUtc.HasValue) return string.Empty;
            return modifiedUtc.Value.Ticks.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds the same-origin legacy ASPX URL used by the API without converting it to an SPA route.
        /// </summary>
        private static string BuildLegacyDocumentDetailUrl(Guid? documentId, GridColumn.TypeOfGrid? legacyContentLocation, Guid? legacyContentItemId)
        {
            // Without a document id there is no target page, so no URL is produced.
            if (!documentId.HasValue)
                return null;

            // Both return parameters must be present. Otherwise the plain URL below is used and a
            // single supplied parameter is ignored.
            if (legacyContentLocation.HasValue && legacyContentItemId.HasValue)
                return Utility.GetDocumentDetailRedirectLocationAndQuery(legacyContentLocation.Value, legacyContentItemId.Value, documentId.Value, null, null);

            // ToAbsolute("~/") yields the application's virtual root with a trailing slash. Under
            // the site root this gives "/DocumentDetail/DocumentDetail.aspx?docid=…".
            return System.Web.VirtualPathUtility.ToAbsolute("~/") + BuildDocumentDetailRelativeUrl(documentId.Value);
        }

        /// <summary>
        /// Relative URL used as legacyDocumentDetailUrl in list payloads (without ?it=&amp;for=).
        /// </summary>
        internal static string BuildDocumentDetailRelativeUrl(Guid documentId)
        {
            // The "D" specifier writes the id as 32 hex digits in hyphenated groups, with no
            // braces.
            return $"DocumentDetail/DocumentDetail.aspx?docid={documentId:D}";
        }

        /// <summary>
        /// Get MIME type from file extension.
        /// Queries dbo.MimeType by primary key (MimeTypeExtension). Returns "type/subtype" or fallback like "application/octet-stream".
        /// </summary>
        public static string GetMimeTypeFromExtension(string extension)
        {
            // Null or empty extensions skip both the cache and the database.
            if (string.IsNullOrEmpty(extension))
                return "application/octet-stream";

            // All leading dots are removed, so ".pdf", "..pdf" and "pdf" use the same key and
            // table lookup.
            string normalized = extension.TrimStart('.');
            lock (_cacheLock)
            {
                if (_mimeTypeCache.TryGetValue(normalized, out string cached))
                    return cached;
            }
            // Fallback when table has no row for extension (Type/SubType are NOT NULL in schema).
            string resolved = "application/octet-stream";
            var mimeType = new MimeType();
            // The extension is the table's primary key. A missing row, or a row with an empty Type
            // or SubType, keeps the octet-stream fallback, and that fallback is cached as well.
            if (mimeType.LoadByPrimaryKey(normalized))
            {
                if (!string.IsNullOrEmpty(mimeType.Type) && !string.IsNullOrEmpty(mimeType.SubType))
                    resolved = $"{mimeType.Type}/{mimeType.SubType}";
            }
            lock (_cacheLock)
            {
                _mimeTypeCache[normalized] = resolved;
            }
            return resolved;
        }

        /// <summary>
        /// Get user display name from User entity
        /// </summary>
        public static string GetUserDisplayName(User user)
        {
            // A null user gives "Unknown", which matches the fallback used everywhere else in this
            // mapper.
            if (user == null) return "Unknown";

            // C# concatenation treats null parts as empty, so FirstName "Ada" with a null LastName
            // gives "Ada". When both are empty the result trims to "" and UserName is returned
            // instead.
            string displayName = (user.FirstName + " " + user.LastName).Trim();
            return string.IsNullOrEmpty(displayName) ? user.UserName : displayName;
        }

        /// <summary>
        /// Get DocType name and catalog info with caching (for grid performance)
        /// </summary>
        private static (string, Guid, string) GetCachedDocTypeInfo(Guid docTypeId)
        {
            lock (_cacheLock)
            {
                if (_docTypeCache.TryGetValue(docTypeId, out var cached))
                    return cached;
            }

            string docTypeName = "Unknown";
            Guid catalogId = Guid.Empty;
            string catalogName = "Unknown";

            var docType = new DocType();
            // A missing doc type keeps all three "Unknown"/Guid.Empty defaults, and that result is
            // cached under the id.
            if (docType.LoadByPrimaryKey(docTypeId))
            {
                docTypeName = docType.Name ?? "Unknown";
                
                if (docType.CatalogId.HasValue)
                {
                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                    {
                        catalogName = catalog.Name ?? "Unknown";
                    }
                    // The catalog id is kept even when the catalog row cannot be loaded, so the
                    // result can be (name, real id, "Unknown").
                    catalogId = docType.CatalogId.Value;
                }
            }

            var result = (docTypeName, catalogId, catalogName);
            lock (_cacheLock)
            {
                _docTypeCache[docTypeId] = result;
            }
            return result;
        }

        /// <summary>
        /// Get user name with caching (for grid performance)
        /// </summary>
        private static string GetCachedUserName(Guid userId)
        {
            lock (_cacheLock)
            {
                if (_userNameCache.TryGetValue(userId, out string cached))
                    return cached;
            }

            string userName = "Unknown";
            var user = new User();
            // A missing user row caches "Unknown" under the id, so later calls for it do not hit
            // the database again.
            if (user.LoadByPrimaryKey(userId))
            {
                userName = GetUserDisplayName(user);
            }

            lock (_cacheLock)
            {
                _userNameCache[userId] = userName;
            }
            return userName;
        }

        /// <summary>
        /// Create FolderId from catalogId and folder path for API navigation
        /// Format: base64 encoded path with catalogId prefix
        /// </summary>
        public static string CreateFolderIdFromPath(Guid catalogId, string path)
        {
            // Include catalogId in FolderId so API can find catalog when using FolderId
            var pathBytes = System.Text.Encoding.UTF8.GetBytes(path ?? string.Empty);
            // Base64 output never contains '|', which keeps the separator unambiguous. For
            // example, path "A" becomes "QQ==", and an empty or null path gives "{catalogId}|".
            var pathBase64 = Convert.ToBase64String(pathBytes);
            // Format: catalogId|pathBase64
            return $"{catalogId}|{pathBase64}";
        }

        /// <summary>
        /// Parse FolderId to extract catalogId and folderPath
        /// </summary>
        public static bool ParseFolderId(string folderId, out Guid catalogId, out string folderPath)
        {
            // Both outs start empty. On a false return catalogId can still hold a guid that parsed
            // before the path failed to decode.
            catalogId = Guid.Empty;
            folderPath = string.Empty;

            if (string.IsNullOrEmpty(folderId))
                return false;

            // Exactly two parts means the combined form; a single bare guid is handled below, and
            // any other shape is rejected.
            var parts = folderId.Split('|');
            if (parts.Length == 2)
            {
                // Format: catalogId|pathBase64
                if (!Guid.TryParse(parts[0], out catalogId))
                    return false;

                // Invalid Base64 makes FromBase64String throw, and that is reported as a failed
                // parse. An empty second part decodes to an empty path and succeeds.
                try
                {
                    var pathBytes = Convert.FromBase64String(parts[1]);
                    folderPath = System.Text.Encoding.UTF8.GetString(pathBytes);
                }
                catch
                {
                    return false;
                }
            }
            else if (Guid.TryParse(folderId, out catalogId))
            {
                // Backward compatibility: just catalogId
                folderPath = string.Empty;
                // A bare catalog id is accepted and means the catalog root (empty path).
                return true;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Path belongs to the given catalog (config string, drive letter, or UNC server share) when catalog is present.
        /// </summary>
        public static bool PathBelongsToCatalog(Catalog catalog, string path)
        {
            // Only forwards to DocumentTransferDestination, so both places apply one rule for path
            // ownership.
            return DocumentTransferDestination.PathBelongsToCatalog(catalog, path);
        }

        /// <summary>
        /// Returns true when <paramref name="path"/> belongs to the catalog identified by <paramref name="catalogId"/>.
        /// Loads the catalog from the database and delegates to <see cref="PathBelongsToCatalog"/>.
        /// </summary>
        public static bool CatalogOwnsPath(Guid catalogId, string path)
        {
            var catalog = new Catalog();
            // An unknown catalog id owns no path.
            if (!catalog.LoadByPrimaryKey(catalogId))
                return false;

            return PathBelongsToCatalog(catalog, path);
        }

        /// <summary>
        /// Map Document entity to DocumentDto, optionally including field values
        /// </summary>
        /// <param name="doc">Document entity</param>
        /// <param name="currentUserId">Current user ID for checking favorites</param>
        /// <param name="includeFieldValues">Whether to include field values</param>
        /// <param name="overrideIsFavorite">When set (favorites search/cache), IsFavorite is taken from here instead of querying the database.</param>
        /// <param name="legacyContentLocation">When set with <paramref name="legacyContentItemId"/>, builds a full DocumentDetail URL with return parameters.</param>
        /// <param name="legacyContentItemId">When set with <paramref name="legacyContentLocation"/>, passed with legacy return parameters.</param>
        /// <param name="batch">When set, uses pre-loaded DocType, User, and checkout data to avoid per-document queries (e.g. folder browse/search).</param>
        /// <returns>DocumentDto</returns>
        public static DocumentDto MapToDtoWithFields(Document doc, Guid currentUserId, bool includeFieldValues, bool? overrideIsFavorite = null, GridColumn.TypeOfGrid? legacyContentLocation = null, Guid? legacyContentItemId = null, DocumentMapperBatch batch = null)
        {
            // All base properties come from MapToDto with the same arguments, so favorites, batch
            // use and the legacy URL behave identically.
            var dto = MapToDto(doc, currentUserId, overrideIsFavorite, legacyContentLocation, legacyContentItemId, batch);

            // Field values need both an Id and a doc type. When either is missing, FieldValues is
            // left as DocumentDto sets it.
            if (includeFieldValues && doc.Id.HasValue && doc.DocTypeId.HasValue)
            {
                dto.FieldValues = LoadFieldValues(doc, doc.DocTypeId.Value, batch);
            }

            return dto;
        }

        /// <summary>
        /// Load field values for a document
        /// </summary>
        public static List<FieldValueDto> LoadFieldValues(Document doc, Guid docTypeId, DocumentMapperBatch batch = null, Func<DocTypeField, bool> includeField = null, Action<Exception> onError = null)
        {
            // The list is returned even after a failure, so callers get the fields collected up to
            // the point of the exception.
            var fieldValues = new List<FieldValueDto>();
            // Shared across fields and passed as out; GetFieldData sets it for each field, and
            // later date fields are compared against it.
            DateTime? indexedDate = null;
            try
            {
                DocTypeFieldCollection nonLineItemFields;
                DocTypeFieldCollection lineItemFields;
                // Schemas preloaded per doc type in the batch avoid two queries per document. A
                // batch without an entry for this doc type falls back to loading both collections.
                if (batch != null && batch.FieldSchemaByDocType != null && batch.FieldSchemaByDocType.TryGetValue(docTypeId, out DocumentMapperBatch.FieldSchema schema))
                {
                    nonLineItemFields = schema.NonLineItem;
                    lineItemFields = schema.LineItem;
                }
                else
                {
                    nonLineItemFields = new DocTypeFieldCollection();
                    nonLineItemFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                    lineItemFields = new DocTypeFieldCollection();
                    lineItemFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);
                }

                foreach (var field in nonLineItemFields)
                {
                    // Fields without an Id are skipped, as are fields that the optional
                    // includeField predicate rejects. A null predicate keeps every field.
                    if (!field.Id.HasValue || (includeField != null && !includeField(field))) continue;
                    
                    var docTypeFieldId = field.Id.Value;
                    // indexedDate is overwritten for each field here and read right after by the
                    // date formatter for that same field.
                    var value = doc.GetFieldData(field, out indexedDate, null);
                    var dataType = MapDataTypeForDto(field.DataType);
                    int? dateSortKey = null;
                    // Only fields that map to "date" use the grid date formatter and get a sort
                    // key. "datetime", "timestamp" and every other type use FormatValueForDisplay
                    // and leave DateSortKey null.
                    string displayValue = dataType == "date"
                        ? FormatDateFieldForGrid(value, field.Format, indexedDate, out dateSortKey)
                        : FormatValueForDisplay(value, field.DataType, field.Format);

                    fieldValues.Add(new FieldValueDto
                    {
                        FieldId = docTypeFieldId.ToString(),
                        GlobalFieldId = field.GlobalDocTypeFieldId?.ToString(),
                        FieldName = field.Name ?? string.Empty,
                        DisplayName = string.IsNullOrWhiteSpace(field.DisplayName) ? field.Name : field.DisplayName,
                        Value = value,
                        DisplayValue = displayValue,
                        DataType = dataType,
                        DateSortKey = dateSortKey
                    });
                }

                foreach (var lineItemField in lineItemFields)
                {
                    if (!lineItemField.Id.HasValue || (includeField != null && !includeField(lineItemField))) continue;
                    
                    var docTypeFieldId = lineItemField.Id.Value;
                    // Each line-item column adds one FieldValueDto per row, so a column with 3
                    // rows adds 3 entries sharing the same FieldId. Zero rows adds none.
                    var rowCount = doc.GetLineItemCount(docTypeFieldId);
                    // Unlike DisplayName below, this keeps an empty but non-null DisplayName
                    // rather than falling back to Name.
                    string columnName = lineItemField.DisplayName ?? lineItemField.Name ?? string.Empty;

                    for (int row = 0; row < rowCount; row++)
                    {
                        var value = doc.GetFieldDataForLineItems(docTypeFieldId, row, null);
                        var displayValue = FormatValueForDisplay(value, lineItemField.DataType, lineItemField.Format);

                        fieldValues.Add(new FieldValueDto
                        {
                            FieldId = docTypeFieldId.ToString(),
                            FieldName = lineItemField.Name ?? string.Empty,
                            DisplayName = string.IsNullOrWhiteSpace(lineItemField.DisplayName) ? lineItemField.Name : lineItemField.DisplayName,
                            Value = value,
                            DisplayValue = displayValue,
                            DataType = "lineItems",
                            LineItemColumnId = docTypeFieldId.ToString(),
                            LineItemColumnName = columnName,
                            LineItemRow = row
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading or reading fields ends both loops. It goes to onError
                // when one is given and is dropped otherwise.
                onError?.Invoke(ex);
            }

            return fieldValues;
        }

        /// <summary>
        /// Produces the grid text for a date field and a yyyymmdd sort key. The stored text is used
        /// when it parses and agrees with the indexed date; otherwise the indexed or previously
        /// formatted date is recovered. An empty value gives "" and a null key, and an unreadable
        /// value with no indexed match is returned as stored, with a null key.
        /// </summary>
        private static string FormatDateFieldForGrid(string value, string format, DateTime? indexedDate, out int? sortKey)
        {
            sortKey = null;
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;

            string trimmedValue = value.Trim();
            // A blank field format is treated as "yyyy-MM-dd" for parsing, while display still
            // receives the original format.
            string normalizedFormat = string.IsNullOrWhiteSpace(format) ? "yyyy-MM-dd" : format;
            bool hasValidStoredDate = DocumentPropertiesCommon.TryParseDateFieldValue(trimmedValue, normalizedFormat, out DateTime storageDate);
            if (!hasValidStoredDate)
            {
                // Slashes and dots are unified to dashes so that a format written with any of
                // these separators can match the dash-normalized legacy list.
                string normalizedLegacyFormat = normalizedFormat.Replace('/', '-').Replace('.', '-');
                if (LegacyDateFieldFormats.Contains(normalizedLegacyFormat))
                {
                    // MM→M and dd→d let single-digit months and days parse as well; "M" still
                    // accepts "03". For example, "MM-dd-yyyy" becomes "M-d-yyyy", so "3.7.2024"
                    // normalized to "3-7-2024" reads as 7 March 2024.
                    string netDateFormat = normalizedLegacyFormat.Replace("MM", "M").Replace("dd", "d");
                    string normalizedLegacyValue = trimmedValue.Replace('/', '-').Replace('.', '-');
                    hasValidStoredDate = DateTime.TryParseExact(normalizedLegacyValue, netDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out storageDate);
                }
            }

            // The stored date wins when there is no indexed date, or when both fall on the same
            // calendar day; the time of day is ignored.
            if (hasValidStoredDate && (!indexedDate.HasValue || indexedDate.Value.Date == storageDate.Date))
            {
                // Year*10000 + month*100 + day turns a date into an integer that sorts in date
                // order. For 7 March 2024: 20240000 + 300 + 7 = 20240307.
                sortKey = storageDate.Year * 10000 + storageDate.Month * 100 + storageDate.Day;
                return FormatDateForDisplay(storageDate, format);
            }

            // Reached when the stored text does not parse, or parses to a day other than the
            // indexed date; the text is then tried as an earlier grid or ISO rendering.
            DateTime? dateToDisplay = ReadPreviousGridDate(trimmedValue, indexedDate);
            // Nothing readable at all, so the original untrimmed value is shown and the sort key
            // stays null.
            if (!dateToDisplay.HasValue && !hasValidStoredDate)
                return value;

            // A recovered date takes precedence. Otherwise the stored date is shown even though it
            // disagrees with the indexed date.
            DateTime displayDate = dateToDisplay ?? storageDate;
            sortKey = displayDate.Year * 10000 + displayDate.Month * 100 + displayDate.Day;
            return FormatDateForDisplay(displayDate, format);
        }

        private static DateTime? ReadPreviousGridDate(string value, DateTime? indexedDate)
        {
            // Without an offset in the text, DateTimeStyles.None assumes the local offset. .Date
            // is the calendar day in the parsed offset, so "2024-03-07T23:30:00+02:00" gives 7
            // March.
            if (DateTimeOffset.TryParseExact(value, IsoDateFieldFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset parsedOffset))
                return parsedOffset.Date;

            string normalized = value.Replace('/', '-').Replace('.', '-');
            // && binds tighter than ||, so a legacy format matches when the indexed date rendered
            // in it equals the text, or when the text parses in it to the same day as the indexed
            // date. The full indexed value, time included, is returned.
            if (indexedDate.HasValue && LegacyDateFieldFormats.Any(format => indexedDate.Value.ToString(format, CultureInfo.InvariantCulture) == normalized
                || DateTime.TryParseExact(normalized, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedFormatDate) && parsedFormatDate.Date == indexedDate.Value.Date))
                return indexedDate.Value;

            // A US-ordered 12-hour timestamp parsed with the current culture, whose date separator
            // and AM/PM designators apply. It is accepted only when its day matches the indexed
            // date.
            if (indexedDate.HasValue && DateTime.TryParseExact(value, "MM/dd/yyyy hh:mm:ss tt", CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsedLocalDate)
                && parsedLocalDate.Date == indexedDate.Value.Date)
                return indexedDate.Value;

            // Null tells the caller that the text could not be tied to any date.
            return null;
        }

        private static string FormatDateForDisplay(DateTime date, string format)
        {
            try
            {
                if (!string.IsNullOrEmpty(format))
                {
                    try
                    {
                        // A custom format that the formatter rejects throws FormatException and
                        // falls through to the culture's short date pattern.
                        return date.ToString(format, CultureInfo.CurrentCulture);
                    }
                    catch (FormatException)
                    {
                    }
                }
                return date.ToString("d", CultureInfo.CurrentCulture);
            }
            catch (ArgumentOutOfRangeException)
            {
                // ArgumentOutOfRangeException from either attempt, for example a date outside the
                // current culture's calendar range, ends with the culture-independent ISO day.
                return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Format field value for display based on data type and format
        /// </summary>
        public static string FormatValueForDisplay(object value, string dataType, string format)
        {
            // Null, and values whose ToString is empty, display as "".
            if (value == null)
                return string.Empty;

            string valueStr = value.ToString();
            if (string.IsNullOrEmpty(valueStr))
                return string.Empty;

            // A null data type counts as "text", which has no case below and returns the raw
            // string. Matching is case-insensitive and uses the catalog's raw type names, not the
            // MapDataTypeForDto results.
            string dataTypeLower = (dataType ?? "text").ToLowerInvariant();

            // Format based on data type and format pattern
            try
            {
                switch (dataTypeLower)
                {
                    case "currency":
                    case "money":
                        // decimal.TryParse uses the current culture. In en-US, "1234.5" displays
                        // as "$1,234.50"; unparseable text falls through to the raw value.
                        if (decimal.TryParse(valueStr, out decimal currencyValue))
                        {
                            return currencyValue.ToString("C", CultureInfo.CurrentCulture);
                        }
                        break;

                    case "numeric":
                    case "integer":
                    case "int":
                    case "long":
                        // Only whole numbers parse here, so "12.5" in a numeric field is shown
                        // unchanged. An invalid custom format falls back to plain culture digits.
                        if (long.TryParse(valueStr, out long numValue))
                        {
                            if (!string.IsNullOrEmpty(format))
                            {
                                try { return numValue.ToString(format, CultureInfo.CurrentCulture); }
                                catch { }
                            }
                            return numValue.ToString(CultureInfo.CurrentCulture);
                        }
                        break;

                    case "float":
                    case "decimal":
                    case "double":
                        // Without a format, two decimals with group separators are used; in en-US,
                        // 3.14159 shows as "3.14".
                        if (double.TryParse(valueStr, out double floatValue))
                        {
                            if (!string.IsNullOrEmpty(format))
                            {
                                try { return floatValue.ToString(format, CultureInfo.CurrentCulture); }
                                catch { }
                            }
                            return floatValue.ToString("N2", CultureInfo.CurrentCulture);
                        }
                        break;

                    case "date":
                        // DateTime.TryParse follows the current culture, and a parsed date gets
                        // the same format fallbacks as grid dates.
                        if (DateTime.TryParse(valueStr, out DateTime dateValue))
                        {
                            return FormatDateForDisplay(dateValue, format);
                        }
                        break;

                    case "datetime":
                    case "timestamp":
                        // "g" is the culture's short date plus short time.
                        if (DateTime.TryParse(valueStr, out DateTime dateTimeValue))
                        {
                            if (!string.IsNullOrEmpty(format))
                            {
                                try { return dateTimeValue.ToString(format, CultureInfo.CurrentCulture); }
                                catch { }
                            }
                            return dateTimeValue.ToString("g", CultureInfo.CurrentCulture);
                        }
                        break;

                    case "checkbox":
                    case "boolean":
                    case "bool":
                        // Only true/1/yes and false/0/no, in any case, are translated; other text
                        // such as "Y" is shown raw.
                        var lowerValue = valueStr.ToLowerInvariant();
                        if (lowerValue == "true" || lowerValue == "1" || lowerValue == "yes")
                            return "Yes";
                        if (lowerValue == "false" || lowerValue == "0" || lowerValue == "no")
                            return "No";
                        break;

                    case "memo":
                    case "text area":
                    case "multiline":
                        // For memo fields, truncate if too long for grid display
                        if (valueStr.Length > 100)
                        {
                            // Keeps the first 100 characters and appends "...", so long memos
                            // display as 103 characters.
                            return valueStr.Substring(0, 100) + "...";
                        }
                        break;
                }
            }
            catch
            {
                // If formatting fails, return raw value
            }

            // Return raw value if no special formatting applies
            return valueStr;
        }

        /// <summary>
        /// Map DataType string from Catalog to DTO format
        /// </summary>
        public static string MapDataTypeForDto(string dataType)
        {
            // Null and empty types count as plain text.
            if (string.IsNullOrEmpty(dataType))
                return "text";

            // Case-insensitive and many-to-one: catalog aliases collapse into a small set of DTO
            // types, and any unrecognized name becomes "text".
            switch (dataType.ToLowerInvariant())
            {
                case "text":
                case "varchar":
                case "string":
                    return "text";
                
                case "long":
                case "numeric":
                case "integer":
                case "decimal":
                case "double":
                case "int":
                case "float":
                    return "number";

                case "money":
                case "currency":
                    return "currency";

                case "date":
                    return "date";

                case "datetime":
                case "timestamp":
                    return "datetime";

                case "memo":
                case "text area":
                case "multiline":
                    return "memo";

                case "bool":
                case "boolean":
                case "checkbox":
                    return "boolean";

                // "dropdown" exists only here; FormatValueForDisplay has no case for these names,
                // so their values are displayed raw.
                case "select":
                case "dropdown":
                case "combobox":
                    return "dropdown";

                default:
                    return "text";
            }
        }
    }
}
