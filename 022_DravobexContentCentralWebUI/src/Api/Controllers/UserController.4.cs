/*
 * Handles a user's per-document-type search and result field settings: three HTTP endpoints read
 * or replace those settings, and private helpers reorder result columns, load grid layouts and
 * copy grid field settings. The three endpoints run the same checks in the same order: they
 * resolve the current user (401 if none), parse the route GUID (400), load the doc type (404) and
 * check a unified permission (403), before they touch field rows. Any exception after that is
 * logged and returned as a 400 with an endpoint-specific code. Field IDs leave as 32-digit "N"
 * GUID strings and are compared case-insensitively.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class UserController : ReactApiController
    {
        /// <summary>
        /// Applies a column order to every doc type for which the user already has saved
        /// result-field rows. In each such doc type, the matching named fields come first in the
        /// given order and the user's other saved fields follow in their loaded order. Example:
        /// keys ["dtf_Title", "status", "DTF_title", "dtf_Date"] give the names [Title, Date]; a
        /// doc type holding Date, Author and Title is saved as Title, Date, Author.
        /// </summary>
        private static void UpdateUserSearchResultFieldColumnOrder(Guid userId, IEnumerable<string> normalizedOrderedKeys)
        {
            // Distinct keeps the first occurrence, so a repeated name keeps its earliest position.
            var orderedNames = normalizedOrderedKeys
                .Select(TryGetDocTypeFieldNameFromGridColumnKey)
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .Distinct(StringComparer.InvariantCultureIgnoreCase)
                .ToList();

            // If no key carries the "dtf_" prefix, there is nothing to reorder, so the method
            // returns before any database access.
            if (orderedNames.Count == 0)
            {
                return;
            }

            // Loads all of this user's result-field rows across every doc type, not only one,
            // because the column keys do not say which doc type they belong to.
            var existingRows = new DocTypeDefaultUserSearchResultFieldCollection();
            existingRows.Query.Where(existingRows.Query.UserId == userId);
            existingRows.Query.Load();

            var byDocType = new Dictionary<Guid, List<DocTypeField>>();

            // Groups the fields by doc type. Rows without a field ID, or whose related field lacks
            // an Id or DocTypeId, are skipped and never rewritten.
            foreach (var row in existingRows)
            {
                if (!row.DocTypeFieldId.HasValue)
                {
                    continue;
                }

                var field = row.UpToDocTypeFieldByDocTypeFieldId;
                if (field is null || field.Id is null || field.DocTypeId is null)
                {
                    continue;
                }

                if (!byDocType.TryGetValue(field.DocTypeId.Value, out var fields))
                {
                    fields = new List<DocTypeField>();
                    byDocType.Add(field.DocTypeId.Value, fields);
                }

                fields.Add(field);
            }

            foreach (var kv in byDocType)
            {
                var docTypeFields = kv.Value;

                // Looks up each requested name in this doc type with a case-insensitive name
                // match. Names this doc type lacks are ignored, so one key list can serve several
                // doc types.
                var orderedFieldIds = new List<Guid>();
                foreach (var fieldName in orderedNames)
                {
                    var match = docTypeFields.FirstOrDefault(field =>
                        string.Equals(field.Name, fieldName, StringComparison.InvariantCultureIgnoreCase));

                    if (match != null && match.Id.HasValue)
                    {
                        orderedFieldIds.Add(match.Id.Value);
                    }
                }

                // A doc type with no requested field is left as stored instead of being rewritten
                // in the same order.
                if (orderedFieldIds.Count == 0)
                {
                    continue;
                }

                // Appends the fields that were not named, so the saved set for the doc type keeps
                // every field it had and only their order changes.
                foreach (var field in docTypeFields)
                {
                    if (field.Id.HasValue && !orderedFieldIds.Contains(field.Id.Value))
                    {
                        orderedFieldIds.Add(field.Id.Value);
                    }
                }

                var updateInfo = new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo(kv.Key, userId, false);

                // The list order becomes FieldInfosInOrder, and that is the order UpdateFields is
                // given to store.
                foreach (var docTypeFieldId in orderedFieldIds)
                {
                    updateInfo.FieldInfosInOrder.Add(
                        new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo.FieldInfo(docTypeFieldId));
                }

                // One UpdateFields call is made per affected doc type; a doc type processed
                // earlier stays written if a later call throws.
                DocTypeDefaultUserSearchResultFieldCollection.UpdateFields(updateInfo, false, false);
            }
        }

        /// <summary>
        /// Returns the text after a case-insensitive "dtf_" prefix, or null. Example: " DTF_Amount
        /// " is trimmed to "DTF_Amount" and gives "Amount"; "dtf_" and "status" give null. Only the
        /// whole key is trimmed, so "dtf_ Amount" keeps its leading space.
        /// </summary>
        private static string TryGetDocTypeFieldNameFromGridColumnKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            var trimmed = key.Trim();
            if (!trimmed.StartsWith("dtf_", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            var name = trimmed.Substring("dtf_".Length);
            return string.IsNullOrWhiteSpace(name) ? null : name;
        }

        /// <summary>
        /// Picks a grid layout through a fallback chain. A BrowseCatalog grid with a non-blank path
        /// first tries the layout stored for that path; if that fails or is empty, it tries the
        /// user's layout for the grid type; if that also fails or is empty, it generates a default.
        /// Other grid types, and a blank path, start at the grid-type load.
        /// </summary>
        private static GridResultsFieldCollection LoadGridResultsFieldsForColumnOrder(
            Guid userId,
            GridColumn.TypeOfGrid gridType,
            string browsePath)
        {
            var collection = new GridResultsFieldCollection();
            bool loadedFromDb;

            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog && !string.IsNullOrWhiteSpace(browsePath))
            {
                loadedFromDb = collection.LoadByGridTypeAndParameter(userId, gridType, browsePath);
            }
            else
            {
                loadedFromDb = collection.LoadByGridType(userId, gridType, false);
            }

            if (!loadedFromDb || collection.Count == 0)
            {
                // The browse condition is tested again so that the grid-type load is not repeated
                // when it was already the first attempt.
                if (gridType == GridColumn.TypeOfGrid.BrowseCatalog && !string.IsNullOrWhiteSpace(browsePath))
                {
                    loadedFromDb = collection.LoadByGridType(userId, gridType, false);
                }

                if (!loadedFromDb || collection.Count == 0)
                {
                    collection = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(userId, gridType);
                }
            }

            return collection;
        }

        /// <summary>
        /// Builds a new collection with one row per source row, copying the listed settings and
        /// replacing only DocumentFolderId. Properties not assigned here keep whatever AddNew gives
        /// them. The source collection is only read, and this method does not save the clone.
        /// </summary>
        private static GridResultsFieldCollection CloneGridResultsFieldsForBrowseFolder(
            GridResultsFieldCollection sourceFields,
            Guid documentFolderId)
        {
            var clone = new GridResultsFieldCollection();

            foreach (var source in sourceFields)
            {
                var gf = clone.AddNew();
                gf.UserId = source.UserId;
                gf.GridType = source.GridType;
                gf.DocumentFolderId = documentFolderId;
                gf.FieldOrder = source.FieldOrder;
                gf.SortIndex = source.SortIndex;
                gf.SortOrder = source.SortOrder;
                gf.GridColumnKey = source.GridColumnKey;
                gf.FieldType = source.FieldType;
                gf.DisplayInGrid = source.DisplayInGrid;
                gf.IsGroupBy = source.IsGroupBy;
                gf.IsFiltered = source.IsFiltered;
                gf.FilterCondition = source.FilterCondition;
                gf.FilterText = source.FilterText;
                gf.FilterNumeric = source.FilterNumeric;
                gf.FilterDate = source.FilterDate;
            }

            return clone;
        }
    }

    public partial class UserController
    {
        /// <summary>
        /// Get search configuration (selected and available fields for doc type)
        /// GET /api/react/user/search-fields/{docTypeId}
        /// </summary>
        [HttpGet]
        [Route("search-fields/{docTypeId}")]
        public IHttpActionResult GetSearchFields(string docTypeId)
        {
            // Every failure inside, including data access errors, becomes a 400 with
            // SEARCH_FIELDS_ERROR after logging, not a 500.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse GUID from route parameter
                if (!Guid.TryParse(docTypeId, out var docTypeIdGuid))
                {
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID", System.Net.HttpStatusCode.BadRequest);
                }

                // Load doc type
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeIdGuid))
                {
                    return NotFoundError("Document type not found");
                }

                // Check doc search permission
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    docTypeIdGuid,
                    user.Id.Value,
                    null,
                    null,
                    null
                );

                // A null AllowDocSearch counts as denied, because GetValueOrDefault turns it into
                // false.
                if (!permissions.AllowDocSearch.GetValueOrDefault())
                {
                    return ForbiddenError("Access denied to this document type");
                }

                // Get selected fields
                var selectedFields = new List<DocTypeFieldDto>();
                var selectedCollection = new DocTypeDefaultUserSearchFieldCollection();
                // The selected list keeps the order LoadCustom returns, and the client receives it
                // in that order.
                selectedCollection.LoadCustom(docTypeIdGuid, user.Id.Value);

                foreach (var field in selectedCollection)
                {
                    selectedFields.Add(new DocTypeFieldDto
                    {
                        Id = field.DocTypeFieldId.Value.ToString("N"),
                        Name = field.UpToDocTypeFieldByDocTypeFieldId.Name
                    });
                }

                // Get available fields that aren't selected
                var availableFields = new List<DocTypeFieldDto>();
                var allFieldsCollection = new DocTypeFieldCollection();
                allFieldsCollection.LoadByDocTypeIdAndFieldType(
                    docTypeIdGuid,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem
                );

                // The available fields are the doc type's non-line-item fields minus the selected
                // ones. The match is on the "N" string form, so a field whose ID is in the
                // selected list never appears in both lists.
                foreach (var field in allFieldsCollection)
                {
                    // Skip if already selected
                    bool isSelected = selectedFields.Any(f => string.Equals(f.Id, field.Id.Value.ToString("N"), StringComparison.OrdinalIgnoreCase));
                    if (!isSelected)
                    {
                        availableFields.Add(new DocTypeFieldDto
                        {
                            Id = field.Id.Value.ToString("N"),
                            Name = field.Name
                        });
                    }
                }

                // Every ID in the response, the doc type's included, uses the "N" format (32 hex
                // digits, no hyphens).
                var result = new SearchFieldsConfigDto
                {
                    DocTypeId = docTypeIdGuid.ToString("N"),
                    SelectedFields = selectedFields.ToArray(),
                    AvailableFields = availableFields.ToArray()
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_FIELDS_ERROR", "Failed to load search fields",
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Update search fields configuration
        /// PUT /api/react/user/search-fields/{docTypeId}
        /// </summary>
        [HttpPut]
        [Route("search-fields/{docTypeId}")]
        public IHttpActionResult UpdateSearchFields(string docTypeId, [FromBody] UpdateDocTypeFieldsRequest request)
        {
            // Runs the same user, GUID, doc type and search-permission checks as GetSearchFields
            // before anything is written.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse GUID from route parameter
                if (!Guid.TryParse(docTypeId, out var docTypeIdGuid))
                {
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID", System.Net.HttpStatusCode.BadRequest);
                }

                // Load doc type
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeIdGuid))
                {
                    return NotFoundError("Document type not found");
                }

                // Check doc search permission
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    docTypeIdGuid,
                    user.Id.Value,
                    null,
                    null,
                    null
                );

                if (!permissions.AllowDocSearch.GetValueOrDefault())
                {
                    return ForbiddenError("Access denied to this document type");
                }

                // Validate all field IDs exist and are valid
                var validFieldIds = new HashSet<Guid>();
                // Builds the set of acceptable IDs: only non-line-item fields of this doc type may
                // be stored.
                var allFieldsCollection = new DocTypeFieldCollection();
                allFieldsCollection.LoadByDocTypeIdAndFieldType(
                    docTypeIdGuid,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem
                );

                foreach (var field in allFieldsCollection)
                {
                    validFieldIds.Add(field.Id.Value);
                }

                var fieldIds = new List<Guid>();
                // A missing body or a missing list leaves fieldIds empty, and that empty list is
                // still passed to UpdateFields.
                if (request != null && request.SelectedFieldIds != null)
                {
                    foreach (var idString in request.SelectedFieldIds)
                    {
                        // Entries that do not parse as GUIDs, or that belong to another doc type
                        // or are line-item fields, are dropped without an error. The remaining
                        // entries keep the client's order.
                        if (Guid.TryParse(idString, out var fieldId) && validFieldIds.Contains(fieldId))
                        {
                            fieldIds.Add(fieldId);
                        }
                    }
                }

                // Use the existing backend method to update fields
                DocTypeDefaultUserSearchFieldCollection.UpdateFields(
                    docTypeIdGuid,
                    user.Id.Value,
                    fieldIds,
                    false,
                    false
                );

                // The response reports success whenever UpdateFields returns without throwing,
                // even if every submitted ID was dropped.
                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_FIELDS_UPDATE_ERROR", "Failed to update search fields",
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Get results configuration (selected and available fields for doc type)
        /// GET /api/react/user/results-fields/{docTypeId}
        /// </summary>
        [HttpGet]
        [Route("results-fields/{docTypeId}")]
        public IHttpActionResult GetResultsFields(string docTypeId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse GUID from route parameter
                if (!Guid.TryParse(docTypeId, out var docTypeIdGuid))
                {
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID", System.Net.HttpStatusCode.BadRequest);
                }

                // Load doc type
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeIdGuid))
                {
                    return NotFoundError("Document type not found");
                }

                // Check doc view permission (results are more about viewing)
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    docTypeIdGuid,
                    user.Id.Value,
                    null,
                    null,
                    null
                );

                // Results use AllowDocView instead of AllowDocSearch, so a user may be able to
                // configure results without search rights, or the reverse.
                if (!permissions.AllowDocView.GetValueOrDefault())
                {
                    return ForbiddenError("Access denied to this document type");
                }

                // Get selected fields
                var selectedFields = new List<DocTypeFieldDto>();
                var selectedCollection = new DocTypeDefaultUserSearchResultFieldCollection();
                // Loads the result-field selection, a separate store from the search-field
                // selection that GetSearchFields reads.
                selectedCollection.LoadByDocTypeAndUser(docTypeIdGuid, user.Id.Value);

                // Filter out special fields for guest users
                foreach (var field in selectedCollection)
                {
                    // Skip special fields for guest users
                    if (user.IsGuest && field.UpToDocTypeFieldByDocTypeFieldId.Name.StartsWith("*"))
                    {
                        continue;
                    }

                    // Use localized label if available
                    var displayName = DocTypeField.GetSpecialFieldLocalizedFromKey(field.UpToDocTypeFieldByDocTypeFieldId.Name)
                                      ?? field.UpToDocTypeFieldByDocTypeFieldId.Name;

                    // Name carries the localized label when GetSpecialFieldLocalizedFromKey gives
                    // one, and the raw field name otherwise. Id stays the raw field ID, so the
                    // availability check below is not affected by localization.
                    selectedFields.Add(new DocTypeFieldDto
                    {
                        Id = field.DocTypeFieldId.Value.ToString("N"),
                        Name = displayName
                    });
                }

                // Get available fields that aren't selected
                var availableFields = new List<DocTypeFieldDto>();
                var allFieldsCollection = new DocTypeFieldCollection();
                allFieldsCollection.LoadByDocTypeIdAndFieldType(
                    docTypeIdGuid,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem
                );

                foreach (var field in allFieldsCollection)
                {
                    // Skip special fields for guest users
                    if (user.IsGuest && field.Name.StartsWith("*"))
                    {
                        // Guests never see fields whose names start with "*". Because such a field
                        // was also left out of selectedFields, this skip also keeps it out of the
                        // available list.
                        continue;
                    }

                    // Skip if already selected
                    bool isSelected = selectedFields.Any(f => string.Equals(f.Id, field.Id.Value.ToString("N"), StringComparison.OrdinalIgnoreCase));
                    if (!isSelected)
                    {
                        // Use localized label if available
                        var displayName = DocTypeField.GetSpecialFieldLocalizedFromKey(field.Name)
                                          ?? field.Name;

                        availableFields.Add(new DocTypeFieldDto
                        {
                            Id = field.Id.Value.ToString("N"),
                            Name = displayName
                        });
                    }
                }

                var result = new ResultsFieldsConfigDto
                {
                    DocTypeId = docTypeIdGuid.ToString("N"),
                    SelectedFields = selectedFields.ToArray(),
                    AvailableFields = availableFields.ToArray()
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                // Errors here are logged and returned as 400 with RESULTS_FIELDS_ERROR, like the
                // other two endpoints.
                LogException(ex);
                return Error("RESULTS_FIELDS_ERROR", "Failed to load results fields",
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

    }

}
