/*
 * Web API actions that let the signed-in user save scanner defaults, get an editing token, and
 * read or rewrite the left-to-right column order of their results grids. Every action resolves the
 * current user first, answers unauthorized when there is none, and turns any exception into a
 * logged BadRequest with its own error code. Column order is stored as FieldOrder on the user's
 * GridResultsField rows. For search-type grids it is also merged with, or written to, the user's
 * default search-result fields. The private helpers below normalize client keys, decide whether a
 * document-type column may be added, and list the user's search-result columns.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class UserController : ReactApiController
    {
        /// <summary>
        /// Persists updated DirectScan / scanner defaults for the current user so Add Documents
        /// pre-selects them next time. Only non-null fields are written.
        /// </summary>
        [HttpPut]
        [Route("directscan-settings")]
        public IHttpActionResult UpdateDirectScanSettings([FromBody] UpdateDirectScanSettingsRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                if (request == null) return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);

                // The row is fetched or created up front, so a request with no fields still leaves
                // a settings row for the user without saving it.
                var settings = UserDirectScanSettings.GetOrCreateUserDirectScanSettings(currentUser.Id.Value);
                // Tracks whether any field was supplied so Save runs only when something was
                // written. Null means "leave unchanged", but an empty string is not null and will
                // overwrite the stored value.
                bool anyChanged = false;

                if (request.DeviceSourceName != null)
                {
                    settings.DeviceSourceName = request.DeviceSourceName;
                    anyChanged = true;
                }
                // Nullable so an explicit false can be told apart from an omitted value.
                if (request.UseDeviceSoftware.HasValue)
                {
                    settings.UseDeviceSoftware = request.UseDeviceSoftware.Value;
                    anyChanged = true;
                }
                if (request.Resolution != null)
                {
                    settings.DeviceResolution = request.Resolution;
                    anyChanged = true;
                }
                if (request.Size != null)
                {
                    settings.DeviceSize = request.Size;
                    anyChanged = true;
                }
                if (request.PixelType != null)
                {
                    settings.DevicePixelType = request.PixelType;
                    anyChanged = true;
                }
                if (request.InputSource != null)
                {
                    settings.DeviceInputSource = request.InputSource;
                    anyChanged = true;
                }
                if (request.DuplexType != null)
                {
                    settings.DeviceDuplexType = request.DuplexType;
                    anyChanged = true;
                }

                // A body like { "Size": "A4" } changes only DeviceSize and saves once. An empty
                // body saves nothing and still reports ok.
                if (anyChanged) settings.Save();

                return Success(new { ok = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DIRECTSCAN_SETTINGS_UPDATE_ERROR", "Failed to save scan settings", HttpStatusCode.BadRequest);
            }
        }

        #region Content Director

        /// <summary>
        /// Issues a short-lived token for the Content Director editor, together with the
        /// current user's id. Requires a logged-in web user.
        /// </summary>
        [HttpGet]
        [Route("content-director-token")]
        public IHttpActionResult GetContentDirectorToken()
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                // The token is tied to the user's id. Id.Value assumes a resolved user always
                // carries an id.
                var token = ContentDirectorAuthentication.IssueUserToken(currentUser.Id.Value);

                // The "N" format gives the id as 32 hex digits without hyphens.
                return Success(new { token = token, userId = currentUser.Id.Value.ToString("N") });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CONTENT_DIRECTOR_TOKEN_ERROR", "Failed to prepare the editing session", HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region Grid column order

        /// <summary>
        /// Saved FieldOrder for a grid type. Only columns with DisplayInGrid are returned.
        /// </summary>
		[HttpGet]
		[Route("grid-config/{gridType}/column-order")]
		public IHttpActionResult GetGridColumnOrder(string gridType, [FromUri] string browsePath = null)
		{
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                if (string.IsNullOrWhiteSpace(gridType))
                    return Error("INVALID_GRIDTYPE", "Grid type is required", HttpStatusCode.BadRequest);

                // Parsing is case-insensitive, so "search" and "Search" select the same grid.
                // Numeric strings also parse under Enum.TryParse.
                GridColumn.TypeOfGrid gridEnum;
                if (!Enum.TryParse<GridColumn.TypeOfGrid>(gridType, ignoreCase: true, result: out gridEnum))
                    return Error("INVALID_GRIDTYPE", "Invalid grid type", HttpStatusCode.BadRequest);

				GridResultsFieldCollection fields = LoadGridResultsFieldsForColumnOrder(
					currentUser.Id.Value, gridEnum, browsePath);

                // Keeps only visible columns that have a key. Rows without a FieldOrder sort last
                // through Int32.MaxValue, and the stable OrderBy keeps load order among ties.
                IEnumerable<string> orderedFieldKeys = fields
                    .Where(f => f.DisplayInGrid.HasValue && f.DisplayInGrid.Value
                        && !String.IsNullOrWhiteSpace(f.GridColumnKey))
                    .OrderBy(f => f.FieldOrder.GetValueOrDefault(Int32.MaxValue))
                    .Select(f => f.GridColumnKey);

				// Search-type grids append the user's search-result columns after the grid's own
				// keys. Distinct below keeps the first occurrence, so a key already placed by a
				// grid row keeps that earlier position.
				if (UsesSearchResultFieldsForColumnOrder(gridEnum))
				{
					orderedFieldKeys = orderedFieldKeys
						.Concat(LoadUserSearchResultFieldColumnKeys(currentUser.Id.Value));
				}
                // LoadUserSearchResultFieldColumnKeys is a lazy iterator, so its query runs only
                // here, when Distinct and ToArray enumerate the sequence.
                return Success(new GridColumnOrderDto
                {
                    GridType = gridEnum.ToString(),
                    OrderedFieldKeys = orderedFieldKeys
                        .Distinct(StringComparer.InvariantCultureIgnoreCase)
                        .ToArray(),
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GRID_COLUMN_ORDER_ERROR", "Failed to load grid column order",
                    HttpStatusCode.BadRequest);
            }
        }

		/// <summary>
        /// Sets FieldOrder for visible columns to match the client column order (left = lowest
        /// order). Creates default GridResultsFields when the user record doesn't exist yet.
        /// </summary>
		[HttpPut]
		[Route("grid-config/{gridType}/column-order")]
		public IHttpActionResult UpdateGridColumnOrder(string gridType, [FromBody] UpdateGridColumnOrderRequest request)
		{
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                if (string.IsNullOrWhiteSpace(gridType))
                    return Error("INVALID_GRIDTYPE", "Grid type is required", HttpStatusCode.BadRequest);

                GridColumn.TypeOfGrid gridEnum;
                if (!Enum.TryParse<GridColumn.TypeOfGrid>(gridType, ignoreCase: true, result: out gridEnum))
                    return Error("INVALID_GRIDTYPE", "Invalid grid type", HttpStatusCode.BadRequest);

                if (request == null || request.OrderedFieldKeys == null)
                    return Error("INVALID_COLUMN_ORDER", "Column order is required", HttpStatusCode.BadRequest);

                // Drops blank keys, normalizes the rest and removes case-insensitive duplicates
                // while keeping the first. For example, ["Title", " title", " "] becomes
                // ["Title"].
                var orderedKeys = request.OrderedFieldKeys
                    .Where(k => !String.IsNullOrWhiteSpace(k))
                    .Select(NormalizeGridColumnKeyFromClient)
                    .Distinct(StringComparer.InvariantCultureIgnoreCase)
                    .ToList();

                Guid? queueDocumentTypeId = null;
                // On queue grids, any key that names a document-type field makes a valid
                // DocumentTypeId mandatory. Without it, those fields could not be checked or
                // added.
                if (GridColumn.IsQueueGridType(gridEnum)
                    && orderedKeys.Any(key => !String.IsNullOrWhiteSpace(TryGetDocTypeFieldNameFromGridColumnKey(key))))
                {
                    Guid parsedDocumentTypeId;
                    if (!Guid.TryParse(request.DocumentTypeId, out parsedDocumentTypeId))
                        return Error("INVALID_DOCTYPE_ID", "A valid document type ID is required for queue field order", HttpStatusCode.BadRequest);

                    queueDocumentTypeId = parsedDocumentTypeId;
                }

				Guid? browseCatalogDocumentFolderId = null;
				// A BrowseCatalog request with a path is stored per folder. An unknown folder
				// returns a success envelope with ok=false rather than an error status.
				if (gridEnum == GridColumn.TypeOfGrid.BrowseCatalog && !String.IsNullOrWhiteSpace(request.BrowsePath))
				{
					var documentFolder = new DocumentFolder();
					if (!documentFolder.LoadByFolder(request.BrowsePath))
						return Success(new { ok = false, error = "BrowseCatalog folder was not found" });

					browseCatalogDocumentFolderId = documentFolder.Id.Value;
				}

				GridResultsFieldCollection fields = new GridResultsFieldCollection();
				bool loaded = browseCatalogDocumentFolderId.HasValue
					? fields.LoadByGridTypeAndParameter(currentUser.Id.Value, gridEnum, request.BrowsePath)
					: fields.LoadByGridType(currentUser.Id.Value, gridEnum, false);

				// When nothing is stored yet, defaults are built. For a browse folder, the user's
				// general grid rows, or generated defaults if there are none, are passed through
				// CloneGridResultsFieldsForBrowseFolder with the folder id.
				if (!loaded || fields.Count == 0)
				{
					if (browseCatalogDocumentFolderId.HasValue)
					{
						GridResultsFieldCollection defaultFields = new GridResultsFieldCollection();
						if (!defaultFields.LoadByGridType(currentUser.Id.Value, gridEnum, false)
							|| defaultFields.Count == 0)
						{
                        defaultFields = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(
								currentUser.Id.Value, gridEnum);
						}

						fields = CloneGridResultsFieldsForBrowseFolder(
							defaultFields, browseCatalogDocumentFolderId.Value);
					}
					else
					{
                    fields = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(
							currentUser.Id.Value, gridEnum);
					}
				}

				// Only visible rows can be positioned by the client. Grouping is case-insensitive,
				// and a null key groups under the empty string, so several rows can share one key.
				var visibleFieldsByKey = fields
					.Where(f => f.DisplayInGrid.HasValue && f.DisplayInGrid.Value)
					.GroupBy(f => f.GridColumnKey ?? String.Empty, StringComparer.InvariantCultureIgnoreCase)
					.ToDictionary(g => g.Key, g => g.ToList(), StringComparer.InvariantCultureIgnoreCase);

                // Positions start at 0 for the leftmost client column and grow by one for each
                // placed row.
                int nextOrder = 0;
                var reorderedFields = new List<GridResultsField>();
                foreach (string key in orderedKeys)
                {
                    string docTypeFieldName = TryGetDocTypeFieldNameFromGridColumnKey(key);
                    // Queue document-type columns the user may not see are skipped. They get no
                    // position here and fall into the trailing pass below.
                    if (GridColumn.IsQueueGridType(gridEnum) && !String.IsNullOrWhiteSpace(docTypeFieldName)
                        && !UserHasQueueFieldWithName(currentUser, queueDocumentTypeId, docTypeFieldName))
                    {
                        continue;
                    }

                    // Tries the exact key first, then the "sys_" prefixed form. So a client key
                    // "Title" also matches a stored "sys_Title" row.
                    var matches = visibleFieldsByKey.TryGetValue(key, out List<GridResultsField> fieldsForKey)
                        ? fieldsForKey
                        : visibleFieldsByKey.TryGetValue("sys_" + key, out fieldsForKey)
                            ? fieldsForKey
                            : null;

                    if (matches == null)
                    {
						// A key with no visible row may still become a new document-type column.
						// If it cannot, the key is ignored.
						var addedField = TryAddDocTypeGridResultsFieldForColumnOrder(
							fields, currentUser.Id.Value, gridEnum,
							browseCatalogDocumentFolderId, queueDocumentTypeId, key);
						if (addedField == null)
							continue;

						matches = new List<GridResultsField> { addedField };
                    }

                    // Rows sharing a key keep their previous relative order. For example, with
                    // client keys ["dtf_Amount", "Title"], the dtf_Amount rows take 0 and up, and
                    // the sys_Title row takes the next number.
                    foreach (var field in matches.OrderBy(f => f.FieldOrder.GetValueOrDefault(Int32.MaxValue)))
                    {
                        field.FieldOrder = nextOrder++;
                        reorderedFields.Add(field);
                    }
                }

                // Every row the client did not place, including hidden ones, is renumbered after
                // the placed rows in its old order. ReferenceEquals works because the dictionary
                // holds the same instances as the collection.
                foreach (GridResultsField field in fields.OrderBy(f => f.FieldOrder.GetValueOrDefault(Int32.MaxValue)))
                {
                    if (!reorderedFields.Any(reorderedField => ReferenceEquals(reorderedField, field)))
                        field.FieldOrder = nextOrder++;
                }

                // Saving the whole collection persists both the new order and any rows added
                // during the loop.
                fields.Save();

				if (UsesSearchResultFieldsForColumnOrder(gridEnum))
				{
					// Receives the normalized keys, including any that were skipped for the grid
					// rows.
					UpdateUserSearchResultFieldColumnOrder(currentUser.Id.Value, orderedKeys);
				}

				return Success(new { ok = true });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("GRID_COLUMN_ORDER_UPDATE_ERROR", "Failed to update grid column order",
					HttpStatusCode.BadRequest);
			}
		}

        /// <summary>
        /// Turns "field_&lt;guid&gt;" into "dtf_&lt;Name&gt;" when a DocTypeField with that id
        /// loads. Any other key, or an id that does not load, is returned trimmed but otherwise
        /// unchanged.
        /// </summary>
        private static string NormalizeGridColumnKeyFromClient(string key)
        {
            string trimmed = key.Trim();
            Guid parsedId;
            if (trimmed.StartsWith("field_", StringComparison.InvariantCultureIgnoreCase)
                && Guid.TryParse(trimmed.Substring("field_".Length), out parsedId))
            {
                var docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(parsedId))
                    return "dtf_" + docTypeField.Name;
            }

            return trimmed;
        }

		/// <summary>
		/// Add a default dtf_ column for the given document type when the user's grid has no row yet.
		/// </summary>
		private static GridResultsField TryAddDocTypeGridResultsFieldForColumnOrder(
			GridResultsFieldCollection fields,
			Guid userId,
			GridColumn.TypeOfGrid gridType,
			Guid? documentFolderId,
			Guid? queueDocumentTypeId,
			string key)
		{
			// Keys that yield no document-type field name are never added.
			string fieldName = TryGetDocTypeFieldNameFromGridColumnKey(key);
			if (String.IsNullOrWhiteSpace(fieldName))
				return null;

			// Queue grids need only a document type id here, because visibility was already
			// checked by the caller. Other grids must be search-type and the user must have a
			// default search-result field with this name.
			if (GridColumn.IsQueueGridType(gridType))
			{
				if (!queueDocumentTypeId.HasValue)
					return null;
			}
			else if (!UsesSearchResultFieldsForColumnOrder(gridType)
				|| !UserHasSearchResultFieldWithName(userId, fieldName))
			{
				return null;
			}

			// FieldOrder is left unset because the caller numbers the new row straight away.
			// SortIndex 0 and IsFiltered false give it a plain unsorted, unfiltered start.
			var field = fields.AddNew();
			field.UserId = userId;
			field.GridType = gridType.ToString();
			field.DocumentFolderId = documentFolderId;
			field.FieldTypeEnum = GridColumn.TypeOfField.DocType;
			field.GridColumnKey = "dtf_" + fieldName;
			field.DisplayInGrid = true;
			field.SortIndex = 0;
			field.IsFiltered = false;
			return field;
		}

		/// <summary>
		/// These four grid types are the ones whose column order is also tied to the user's default
		/// search-result fields.
		/// </summary>
		private static bool UsesSearchResultFieldsForColumnOrder(GridColumn.TypeOfGrid gridType)
		{
			return gridType == GridColumn.TypeOfGrid.Search
				|| gridType == GridColumn.TypeOfGrid.Searchv7
				|| gridType == GridColumn.TypeOfGrid.BrowseCatalog
				|| gridType == GridColumn.TypeOfGrid.FieldOnlySearch;
		}

        private static bool UserHasQueueFieldWithName(User user, Guid? documentTypeId, string fieldName)
        {
            // Missing user, document type or name all mean the field is not available.
            if (user == null || !documentTypeId.HasValue || String.IsNullOrWhiteSpace(fieldName))
                return false;

            var docFields = new DocTypeFieldCollection();
            docFields.LoadByDocTypeIdAndFieldType(
                documentTypeId.Value,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);

            // The field must exist on the document type as a non-line-item, must not be hidden in
            // the UI, and must not be one of SpecialResultsFields. Guests are also refused names
            // starting with "*".
            var docField = docFields.FirstOrDefault(field =>
                String.Equals(field.Name, fieldName, StringComparison.InvariantCultureIgnoreCase)
                && field.HideFieldInUI != true
                && !DocTypeField.SpecialResultsFields.Contains(field.Name ?? String.Empty, StringComparer.InvariantCulture)
                && (!user.IsGuest || !field.Name.StartsWith("*", StringComparison.Ordinal)));

            if (docField == null)
                return false;

            var userFields = new UserTableViewFieldCollection();
            userFields.LoadCustom(user.Id.Value);

            var customUserField = userFields.FirstOrDefault(field =>
                String.Equals(field.FieldName, fieldName, StringComparison.InvariantCultureIgnoreCase));

            // A custom table-view entry for the same name can turn the field off. A null
            // FieldEnabled counts as enabled, and no entry at all also allows it.
            if (customUserField != null)
                return customUserField.FieldEnabled ?? true;

            return true;
        }

		private static bool UserHasSearchResultFieldWithName(Guid userId, string fieldName)
		{
			// Loads every default search-result row of the user and follows each one's
			// DocTypeField link. The name match is case-insensitive, and the first match ends the
			// scan.
			var fields = new DocTypeDefaultUserSearchResultFieldCollection();
			fields.Query
				.Where(fields.Query.UserId == userId)
				.Load();

			foreach (var field in fields)
			{
				if (!field.DocTypeFieldId.HasValue)
					continue;

				var docTypeField = field.UpToDocTypeFieldByDocTypeFieldId;
				if (docTypeField != null
					&& String.Equals(docTypeField.Name, fieldName, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		private static IEnumerable<string> LoadUserSearchResultFieldColumnKeys(Guid userId)
		{
			var fields = new DocTypeDefaultUserSearchResultFieldCollection();
			// Ordered by the stored FieldOrder, so the appended keys keep the user's search-result
			// order. Rows without a linked field or with a blank name are skipped.
			fields.Query
				.Where(fields.Query.UserId == userId)
				.OrderBy(fields.Query.FieldOrder.Ascending)
				.Load();

			foreach (var field in fields)
			{
				if (!field.DocTypeFieldId.HasValue)
					continue;

				var docTypeField = field.UpToDocTypeFieldByDocTypeFieldId;
				if (docTypeField != null && !String.IsNullOrWhiteSpace(docTypeField.Name))
				{
					yield return "dtf_" + docTypeField.Name;
				}
			}
		}

        #endregion
	}
}
