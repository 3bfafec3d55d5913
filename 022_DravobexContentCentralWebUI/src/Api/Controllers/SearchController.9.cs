/*
 * Runs paged field-only document searches and serves the saved-search and searchable-field
 * endpoints of the search API. ExecuteFieldOnlySearch counts matches first. It returns early when
 * there are none; otherwise it loads one sorted page of lightweight rows, then fetches the full
 * documents for those rows in a single batch. The saved-search endpoints share per-user state in
 * UserOptions.HiddenSearches, where an id in the list means the search is inactive for that user.
 * GetSearchableFields merges search fields across the requested document types, or the global
 * fields, and keeps one entry per field name.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Net.Http;
using System.ServiceModel.Activation;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Newtonsoft.Json;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using DocTypeFieldCollection = Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCollection;
using DocTypeField = Dravobex.ContentCentral.BusinessObjects.DocTypeField;
using CatalogCollection = Dravobex.ContentCentral.BusinessObjects.CatalogCollection;
using DocTypeFieldType = Dravobex.ContentCentral.BusinessObjects.DocTypeFieldType;
using DocTypeFieldLineItemType = Dravobex.ContentCentral.BusinessObjects.DocTypeFieldLineItemType;


namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Returns one page of documents matching the field conditions and reports the full match
        /// count through totalResults. A count query and a paged load run with the same filter
        /// arguments, so a change to one call's arguments must be made to the other as well.
        /// </summary>
        private List<Document> ExecuteFieldOnlySearch(
            Dravobex.ContentCentral.BusinessObjects.User user,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            List<FieldSearchCondition> fieldConditions,
            int pageIndex,
            int pageSize,
            out int totalResults,
            IReadOnlyCollection<Guid> candidateDocumentIds = null,
            ColumnFilters2 columnFilters = null,
            Dravobex.ContentCentral.WebUI.Api.Helpers.FolderSearchScope folderScope = null,
            string resultSort = null,
            Dravobex.ContentCentral.SemanticSearch.Core.SearchWorkBudget workBudget = null)
        {
            // Stops before any database work if the work budget has already run out.
            workBudget?.ThrowIfExpired();
            var documents = new List<Document>();
            totalResults = 0;
            // The sort is validated before any query runs, so an unsupported value throws
            // ArgumentException without touching the database.
            if (!Dravobex.ContentCentral.SemanticSearch.Core.FieldResultSortPolicy.TryNormalize(resultSort, out var normalizedSort))
                throw new ArgumentException("Unsupported field result ordering.", nameof(resultSort));

            var context = BuildFieldOnlySearchContext(user, fieldConditions);
            // Null id lists become empty lists so the data layer always receives non-null
            // collections.
            catalogIds = catalogIds ?? new List<Guid>();
            docTypeIds = docTypeIds ?? new List<Guid>();

            // The count runs first with the same deadline and cancellation token as the page load;
            // without a budget, no timeout is passed and CancellationToken.None is used.
            totalResults = DocumentSCollection.GetCountForFieldOnlySearchByUserWithDeadline(
                user.Id.Value,
                context.FieldValues,
                context.SecondaryFieldValues,
                context.SystemFieldValues,
                catalogIds,
                docTypeIds,
                context.WorkQueueSettings.HideFromSystem,
                context.ApprovalSettings.HideFromSystem,
                context.FolderSettings.CheckCreatedByWhenLoadingCatalogList,
                context.SearchSettings.UseExactMatchWithFieldOnlySearch,
                context.UseWholeWordMatching,
                context.SearchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                context.DocumentPropertySettings.EnableFieldForLimitingPermissions ? context.DocumentPropertySettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                context.AccessLimitingFieldValues,
                columnFilters,
                null,
                candidateDocumentIds,
                context.FieldOperators,
                folderScope?.CanonicalPath,
                workBudget?.GetTimeoutSeconds(),
                workBudget?.Token ?? System.Threading.CancellationToken.None);

            // With zero matches the paged query and document loading are skipped, and the empty
            // list is returned with totalResults still 0.
            if (totalResults == 0)
                return documents;

            // Enumerate matching document ids, then load those documents in one batch.
            var dsc = new DocumentSCollection();
            // The fresh collection's es.Source is handed to the paged loader as its base query.
            string baseCountQuery = dsc.es.Source;
            // The "default" sort keeps these values, ordering by base name as text, descending.
            string sortField = "CurrentBaseName";
            DocTypeFieldDataType sortFieldType = DocTypeFieldDataType.Text;
            bool sortDescending = true;
            if (normalizedSort != "default")
            {
                // The direction comes from the suffix, so "modified-asc" gives sortDescending
                // false, sortField CurrentDocVersionCreatedUtc and a Date sort type. Any other
                // non-default value keeps the base-name field but still takes its direction from
                // the suffix.
                sortDescending = normalizedSort.EndsWith("-desc", StringComparison.Ordinal);
                if (normalizedSort.StartsWith("captured-", StringComparison.Ordinal))
                {
                    sortField = "DocCreatedUtc";
                    sortFieldType = DocTypeFieldDataType.Date;
                }
                else if (normalizedSort.StartsWith("modified-", StringComparison.Ordinal))
                {
                    sortField = "CurrentDocVersionCreatedUtc";
                    sortFieldType = DocTypeFieldDataType.Date;
                }
            }
            // pageIndex is passed plus one, so pageIndex 0 requests page 1. Only the listed
            // columns are selected for each row.
            dsc.LoadForFieldOnlySearchByUserPagedWithDeadline(
                user.Id.Value,
                context.FieldValues,
                context.SecondaryFieldValues,
                context.SystemFieldValues,
                catalogIds,
                docTypeIds,
                pageIndex + 1,
                pageSize,
                sortFieldType,
                baseCountQuery,
                sortField,
                null,
                sortDescending,
                context.WorkQueueSettings.HideFromSystem,
                context.ApprovalSettings.HideFromSystem,
                context.FolderSettings.CheckCreatedByWhenLoadingCatalogList,
                context.SearchSettings.UseExactMatchWithFieldOnlySearch,
                context.UseWholeWordMatching,
                context.SearchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                context.DocumentPropertySettings.EnableFieldForLimitingPermissions ? context.DocumentPropertySettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                context.AccessLimitingFieldValues,
                columnFilters,
                null,
                candidateDocumentIds,
                context.FieldOperators,
                folderScope?.CanonicalPath,
                workBudget?.GetTimeoutSeconds(),
                workBudget?.Token ?? System.Threading.CancellationToken.None,
                dsc.Query.DocumentId,
                dsc.Query.DocTypeId,
                dsc.Query.CurrentBaseName,
                dsc.Query.CurrentDocumentVersionId,
                dsc.Query.CatalogName,
                dsc.Query.DocTypeName);

            // Rows without a DocumentId add nothing here, but they still reach the fallback below.
            var documentIds = new List<Guid>();
            foreach (DocumentS documentS in dsc)
            {
                if (documentS.DocumentId.HasValue)
                    documentIds.Add(documentS.DocumentId.Value);
            }
            // One batched load replaces a per-row document fetch.
            var loadedDocuments = LoadDocumentsByIds(documentIds, workBudget);
            // This second pass walks the page rows again rather than the dictionary, so the result
            // keeps the query's sort order.
            foreach (DocumentS documentS in dsc)
            {
                if (documentS.DocumentId.HasValue &&
                    loadedDocuments.TryGetValue(documentS.DocumentId.Value, out var document))
                {
                    documents.Add(document);
                    continue;
                }

                // Used when a row has no id or the batch did not return its document. If this is
                // also null the row is dropped, so the list can be shorter than pageSize while
                // totalResults is unchanged.
                Document fallbackDocument = documentS.UpToDocument;
                if (fallbackDocument != null)
                    documents.Add(fallbackDocument);
            }

            return documents;
        }

        /// <summary>
        /// Get saved searches for current user
        /// </summary>
        [HttpGet]
        [Route("saved")]
        public IHttpActionResult GetSavedSearches()
        {
            try
            {
                // A null user gets an unauthorized result before any data is read.
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // A UserOptions row is created and saved for users who have none, so this user has
                // a stored options record from then on.
                var userOptions = new UserOptions();
                if (!userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    userOptions.AddNew();
                    userOptions.UserId = user.Id;
                    userOptions.Save();
                }

                // A null hidden list is treated as empty, which makes every saved search active.
                var hiddenSearches = userOptions.HiddenSearches ?? new List<Guid>();

                var savedSearches = new SavedSearchCollection();
                savedSearches.LoadCurrentUser(user.Id.Value);

                // IsActive is the inverse of membership in the user's hidden list. SearchData
                // returns the stored parameter string as is, without parsing it.
                var result = savedSearches.Select(s => new SavedSearchDto
                {
                    Id = s.SearchId.Value.ToString(),
                    Name = s.Title,
                    IsPublic = s.IsPublic ?? false,
                    IsActive = !hiddenSearches.Contains(s.SearchId.Value),
                    SearchData = s.SearchParameters
                }).ToList();

                // Any exception in this method is logged and turned into the SAVED_SEARCHES_ERROR
                // result instead of propagating.
                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SAVED_SEARCHES_ERROR", "Failed to load saved searches");
            }
        }

        /// <summary>
        /// Save a search
        /// </summary>
        [HttpPost]
        [Route("saved")]
        public IHttpActionResult SaveSearch([FromBody] SaveSearchRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // A missing body or a blank name is rejected before anything is written.
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                    return Error("INVALID_REQUEST", "Search name is required");

                // Create new saved search
                var savedSearch = new SavedSearch();
                savedSearch.AddNew();
                savedSearch.Owner = user.Id;
                savedSearch.Title = request.Name;
                savedSearch.IsPublic = request.IsPublic ?? false;
                // SearchData is stored as its JSON serialization; GetSavedSearches later returns
                // this string as is.
                savedSearch.SearchParameters = JsonConvert.SerializeObject(request.SearchData);
                savedSearch.Save();

                // If it was hidden before, unhide it (restore flow)
                var userOptions = new UserOptions();
                // No UserOptions row is created here; if the user has none, the hidden list is
                // left untouched.
                if (userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    if (userOptions.HiddenSearches.Contains(savedSearch.SearchId.Value))
                    {
                        userOptions.HiddenSearches.Remove(savedSearch.SearchId.Value);
                        userOptions.Save();
                    }
                }

                // IsActive is reported as true without reading the hidden list again.
                var result = new SavedSearchDto
                {
                    Id = savedSearch.SearchId.Value.ToString(),
                    Name = savedSearch.Title,
                    IsPublic = savedSearch.IsPublic ?? false,
                    IsActive = true,
                    SearchData = savedSearch.SearchParameters
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SAVE_SEARCH_ERROR", "Failed to save search");
            }
        }

        /// <summary>
        /// Update a saved search
        /// </summary>
        [HttpPut]
        [Route("saved/{id}")]
        public IHttpActionResult UpdateSavedSearch(string id, [FromBody] UpdateSavedSearchRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // A malformed id is answered with INVALID_SEARCH_ID before any load.
                if (!Guid.TryParse(id, out var searchId))
                    return Error("INVALID_SEARCH_ID", "Invalid search ID");

                var savedSearch = new SavedSearch();
                if (!savedSearch.LoadByPrimaryKey(searchId))
                    return NotFoundError("Saved search not found");

                // The ownership check comes after the existence check, so a missing id gives
                // not-found and another user's search gives forbidden.
                if (savedSearch.Owner != user.Id)
                    return ForbiddenError("You can only update your own saved searches");

                // Update properties if provided
                if (request != null)
                {
                    // A blank name leaves the title unchanged, and an absent IsPublic keeps the
                    // stored flag.
                    if (!string.IsNullOrWhiteSpace(request.Name))
                        savedSearch.Title = request.Name;
                    if (request.IsPublic.HasValue)
                        savedSearch.IsPublic = request.IsPublic.Value;
                }

                // Save runs even when the request changed nothing, including a null body.
                savedSearch.Save();

                // Handle active state via UserOptions.HiddenSearches
                var userOptions = new UserOptions();
                bool userOptionsLoaded = userOptions.LoadByPrimaryKey(user.Id.Value);
                // A user with no options row has nothing hidden, so the search counts as active.
                bool isActive = !userOptionsLoaded || !userOptions.HiddenSearches.Contains(searchId);

                // The hidden list is changed only when IsActive is supplied; a missing options row
                // is created just for this.
                if (request != null && request.IsActive.HasValue)
                {
                    if (!userOptionsLoaded)
                    {
                        userOptions.AddNew();
                        userOptions.UserId = user.Id;
                    }

                    // The membership checks keep the list free of duplicates: activating removes
                    // the id only if present, and deactivating adds it only if absent.
                    if (request.IsActive.Value)
                    {
                        if (userOptions.HiddenSearches.Contains(searchId))
                            userOptions.HiddenSearches.Remove(searchId);
                    }
                    else
                    {
                        if (!userOptions.HiddenSearches.Contains(searchId))
                            userOptions.HiddenSearches.Add(searchId);
                    }
                    userOptions.Save();
                    // The response reports the requested state rather than reading the list again.
                    isActive = request.IsActive.Value;
                }

                var result = new SavedSearchDto
                {
                    Id = savedSearch.SearchId.Value.ToString(),
                    Name = savedSearch.Title,
                    IsPublic = savedSearch.IsPublic ?? false,
                    IsActive = isActive,
                    SearchData = savedSearch.SearchParameters
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("UPDATE_SEARCH_ERROR", "Failed to update saved search");
            }
        }

        /// <summary>
        /// Delete a saved search
        /// </summary>
        [HttpDelete]
        [Route("saved/{id}")]
        public IHttpActionResult DeleteSavedSearch(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // The id check, existence check and ownership check run in the same order as in
                // UpdateSavedSearch.
                if (!Guid.TryParse(id, out var searchId))
                    return Error("INVALID_SEARCH_ID", "Invalid search ID");

                var savedSearch = new SavedSearch();
                if (!savedSearch.LoadByPrimaryKey(searchId))
                    return NotFoundError("Saved search not found");

                if (savedSearch.Owner != user.Id)
                    return ForbiddenError("You can only delete your own saved searches");

                // MarkAsDeleted only flags the entity; the row is removed when Save runs.
                savedSearch.MarkAsDeleted();
                savedSearch.Save();

                // Success returns a small anonymous payload rather than the deleted search.
                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DELETE_SEARCH_ERROR", "Failed to delete saved search");
            }
        }

        /// <summary>
        /// Get searchable fields
        /// </summary>
        [HttpGet]
        [Route("fields")]
        public IHttpActionResult GetSearchableFields(string catalogId = null, string docTypeId = null, string docTypeIds = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                var searchableFields = new List<SearchFieldDto>();
                var docPropsSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings();

                // Collect all doc type IDs to search
                var allDocTypeIds = new List<Guid>();
                // A docTypeIds list takes precedence over a single docTypeId. Unparseable entries
                // are dropped silently, so "id1, junk" yields one id. If every entry is invalid
                // and catalogId is empty, global fields are used instead.
                if (!string.IsNullOrEmpty(docTypeIds))
                {
                    var ids = docTypeIds.Split(',');
                    foreach (var id in ids)
                    {
                        if (Guid.TryParse(id.Trim(), out var parsedDocTypeId))
                            allDocTypeIds.Add(parsedDocTypeId);
                    }
                }
                else if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out var parsedDocTypeId))
                {
                    allDocTypeIds.Add(parsedDocTypeId);
                }

                // If no document types specified, use global fields (DocTypeId = NULL)
                bool useGlobalFields = allDocTypeIds.Count == 0 && string.IsNullOrEmpty(catalogId);
                // Global fields are used only when there are no doc types and no catalogId. A
                // catalogId with no doc types leaves the id list empty, so an empty field list is
                // returned.
                if (useGlobalFields)
                {
                    allDocTypeIds.Add(Guid.Empty); // Dummy value to trigger the foreach loop
                }

                // Get fields for all selected document types (not just ones in current catalog)
                // De-duplicate fields by name since multiple document types may share the same field names
                if (allDocTypeIds.Count > 0)
                {
                    // The set is case-insensitive, and the keys are lowercased as well.
                    var seenFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    
                    foreach (var dtId in allDocTypeIds)
                    {
                        var docTypeFields = new DocTypeFieldCollection();
                        // In global mode the loop runs once, for the single placeholder id, so the
                        // global fields load once.
                        if (useGlobalFields)
                        {
                            docTypeFields.LoadGlobalFields(DocTypeFieldLineItemType.Both);
                        }
                        else
                        {
                            docTypeFields.LoadByDocTypeIdAndFieldType(dtId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);
                        }

                        foreach (var field in docTypeFields)
                        {
                            if (useGlobalFields)
                            {
                                CatalogCollection cats = new CatalogCollection();
                                // This runs one catalog query per global field. It keeps a field
                                // only if it exists in at least one catalog where the user may
                                // search documents.
                                cats.LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists((Guid)user.Id, (Guid)field.Id);
                                if (cats.Count == 0)
                                    continue; // Skip to next field
                            }

                            // Skip fields we've already seen (by display name or name)
                            var fieldKey = (field.DisplayName ?? field.Name).ToLowerInvariant();
                            if (seenFieldNames.Contains(fieldKey))
                                continue;
                            
                            seenFieldNames.Add(fieldKey);
                            // The mapped type is kept even for dropdown fields, because the Format
                            // decision below depends on it.
                            var fieldType = MapFieldType(field.DataType);
                            
                            // Check if field has entry list (dropdown options)
                            bool hasEntryList = (field.UseEntryList ?? false);
                            
                            List<string> choices = null;
                            if (hasEntryList)
                            {
                                // A failure while reading choices leaves Choices null, but the
                                // field is still reported as a dropdown.
                                try
                                {
                                    // Get field choices/entry list
                                    var fieldChoices = field.LocalOrSharedFieldChoices;
                                    if (!string.IsNullOrEmpty(fieldChoices))
                                    {
                                        choices = field.GetFieldChoicesAsList(fieldChoices);
                                    }
                                }
                                catch
                                {
                                    // Ignore choice parsing errors - continue without choices
                                }
                            }

                            // Type is "dropdown" whenever an entry list exists. Format is set only
                            // for date and datetime fields. Multi-select needs both the
                            // system-wide DocPropsSettings flag and the field's own flag, and the
                            // entry-list options are null for fields without a list.
                            searchableFields.Add(new SearchFieldDto
                            {
                                Id = field.Id.Value.ToString(),
                                GlobalFieldId = field.GlobalDocTypeFieldId?.ToString(),
                                Name = field.DisplayName ?? field.Name,
                                Type = hasEntryList ? "dropdown" : fieldType,
                                Format = fieldType == "date" || fieldType == "datetime"
                                    ? GetEffectiveDocTypeFieldFormat(field) : null,
                                Choices = choices,
                                AllowNewEntry = hasEntryList ? field.AllowNewEntry : null,
                                AllowMultiSelect = hasEntryList
                                    ? (docPropsSettings.AllowMultipleSelectionDropDownLists && (field.AllowMultiSelect ?? false))
                                    : (bool?)null
                            });
                        }
                    }
                }

                // Fields appear in load order, grouped by document type in the order the ids were
                // given.
                return Success(searchableFields);
            }
            catch (Exception ex)
            {
                // Any exception, including one from field or catalog loading, is logged and turned
                // into SEARCH_FIELDS_ERROR.
                LogException(ex);
                return Error("SEARCH_FIELDS_ERROR", "Failed to load search fields");
            }
        }
    }
}
