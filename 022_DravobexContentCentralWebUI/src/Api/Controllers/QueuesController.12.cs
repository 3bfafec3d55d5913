/*
 * Supports a queues API controller by turning document types into sorted catalog and doc-type
 * scope entries, choosing the visible non-line-item fields of a doc type as grid columns plus
 * matching field DTOs, loading per-document field values, and parsing sort and filter input into a
 * queue query. IsQueueFieldVisible is used both when columns are chosen and when values are
 * loaded, so the two apply the same filter. LoadQueueFieldSelection merges a user's saved column
 * preferences with the doc type's current fields. TryResolveQueueQuery turns a QueueQueryException
 * into a 400 error result instead of letting it propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        private static List<QueueScopeDto> BuildQueueScopesFromDocTypes(IEnumerable<DocType> docTypes)
        {
            // Null entries and doc types missing Id or CatalogId are dropped, and only the first
            // entry per Id is kept; two entries sharing an Id produce one scope.
            var uniqueDocTypes = (docTypes ?? Enumerable.Empty<DocType>())
                .Where(docType => docType != null && docType.Id.HasValue && docType.CatalogId.HasValue)
                .GroupBy(docType => docType.Id.Value)
                .Select(group => group.First())
                .ToList();

            // Catalog names are fetched in one batch call for all remaining doc types rather than
            // once per doc type.
            var catalogNames = CatalogCollection.GetNamesByIds(
                uniqueDocTypes.Select(docType => docType.CatalogId.Value));

            // Results are ordered by catalog name, then doc type name, both compared
            // case-insensitively in the current culture.
            return uniqueDocTypes
                .Select(docType =>
                {
                    // When a catalog id has no name, catalogName stays null and the scope shows
                    // "Unknown".
                    catalogNames.TryGetValue(docType.CatalogId.Value, out var catalogName);
                    return new QueueScopeDto
                    {
                        CatalogId = docType.CatalogId.Value.ToString(),
                        CatalogName = catalogName ?? "Unknown",
                        DocTypeId = docType.Id.Value.ToString(),
                        DocTypeName = docType.Name ?? "Unknown"
                    };
                })
                .OrderBy(item => item.CatalogName, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(item => item.DocTypeName, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        private static QueueFieldSelection LoadQueueFieldSelection(
            User user,
            Guid docTypeId,
            string docTypeName)
        {
            var allFields = new DocTypeFieldCollection();
            allFields.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);

            var visibleFields = allFields
                .Cast<DocTypeField>()
                .Where(field => field.Id.HasValue && IsQueueFieldVisible(user, field))
                .ToList();
            // The first visible field per name is kept, with names compared case-insensitively, so
            // "Total" and "total" resolve to one field.
            var byName = visibleFields
                .GroupBy(field => field.Name ?? string.Empty, StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.InvariantCultureIgnoreCase);

            var selected = new List<DocTypeField>();
            var selectedIds = new HashSet<Guid>();
            // selectedIds stops a field from being added twice, for example when two saved
            // settings differ only in case and map to the same field.
            Action<DocTypeField> addField = field =>
            {
                if (field != null && field.Id.HasValue && selectedIds.Add(field.Id.Value))
                    selected.Add(field);
            };

            var userViewFields = new UserTableViewFieldCollection();
            // Requires user.Id to have a value, since .Value is read directly.
            userViewFields.LoadCustom(user.Id.Value);
            var columnSettings = userViewFields
                .Cast<UserTableViewField>()
                .Where(setting => !string.IsNullOrWhiteSpace(setting.FieldName))
                .GroupBy(setting => setting.FieldName, StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.InvariantCultureIgnoreCase);

            // Saved preferences are applied only if at least one saved name matches a visible
            // field; otherwise every visible field is shown in load order.
            bool hasSavedColumnSelection = columnSettings.Keys.Any(
                fieldName => byName.ContainsKey(fieldName));

            if (hasSavedColumnSelection)
            {
                // Settings with no FieldOrder sort after all numbered ones, and a null
                // FieldEnabled counts as enabled.
                foreach (var setting in userViewFields.Cast<UserTableViewField>()
                             .OrderBy(item => item.FieldOrder ?? int.MaxValue))
                {
                    if (string.IsNullOrWhiteSpace(setting.FieldName))
                        continue;

                    if (setting.FieldEnabled.GetValueOrDefault(true) &&
                        byName.TryGetValue(setting.FieldName, out var visibleField))
                    {
                        addField(visibleField);
                    }
                }

                // Newly configured fields are appended after saved column preferences.
                foreach (var field in visibleFields)
                {
                    // A field named in a saved setting that is disabled is not re-added here, so a
                    // user can hide it; only fields absent from all settings are appended.
                    if (!columnSettings.ContainsKey(field.Name ?? string.Empty))
                        addField(field);
                }
            }
            else
            {
                foreach (var field in visibleFields)
                    addField(field);
            }

            var result = new QueueFieldSelection();
            // FieldOrder is the zero-based position in the final selection. Saved orders 5 and 9
            // followed by one new field therefore become 0, 1 and 2.
            for (int fieldIndex = 0; fieldIndex < selected.Count; fieldIndex++)
            {
                var field = selected[fieldIndex];
                var dataType = MapQueueGridDataType(field);
                var column = new Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo(
                    Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfField.DocType,
                    field.Name,
                    dataType,
                    field.Format,
                    field.UseNumberGroupSeparator.GetValueOrDefault(),
                    field.ZeroFillDecimal.GetValueOrDefault(),
                    field.DecimalLength,
                    new DocTypeField().es.Source,
                    "Name")
                {
                    LocalizedHeader = string.IsNullOrWhiteSpace(field.DisplayName) ? field.Name : field.DisplayName,
                    DocTypeFieldName = field.Name,
                    isMemoField = field.MultiLineText.GetValueOrDefault()
                };

                // ColumnKey links each DTO to the ColumnInfo built just above, and the header
                // falls back to Name when DisplayName is blank.
                result.Fields.Add(new ResultFieldConfigDto
                {
                    FieldId = field.Id.Value.ToString(),
                    FieldName = field.Name ?? string.Empty,
                    ColumnKey = column.Key,
                    DisplayName = string.IsNullOrWhiteSpace(field.DisplayName) ? field.Name : field.DisplayName,
                    DataType = DocumentMapper.MapDataTypeForDto(field.DataType),
                    FieldOrder = fieldIndex,
                    IsLineItem = false,
                    DataFormat = field.Format,
                    DocTypeId = docTypeId.ToString(),
                    DocTypeName = docTypeName ?? string.Empty
                });
                // Fields and Columns are filled in the same loop, so the same index in each refers
                // to the same field.
                result.Columns.Add(column);
            }

            return result;
        }

        private static bool IsQueueFieldVisible(User user, DocTypeField field)
        {
            // A field is hidden when it is null, has a blank name, is a line item, is flagged
            // hidden in the UI, or is a special results field. Guests also cannot see fields whose
            // names start with "*".
            return field != null &&
                   !string.IsNullOrWhiteSpace(field.Name) &&
                   !field.IsLineItem.GetValueOrDefault(false) &&
                   !field.HideFieldInUI.GetValueOrDefault() &&
                   !DocTypeField.SpecialResultsFields.Contains(
                       field.Name ?? string.Empty,
                       StringComparer.InvariantCulture) &&
                   !(user.IsGuest && field.Name.StartsWith("*", StringComparison.Ordinal));
        }

        private List<FieldValueDto> LoadQueueFieldValues(
            Document document,
            User user,
            DocumentMapperBatch mapperBatch)
        {
            // Returns null rather than an empty list when there is no document or its doc type is
            // unknown.
            if (document == null || !document.DocTypeId.HasValue)
                return null;

            // Keep the mapper definition metadata aligned with the per-call field visibility filter.
            return DocumentMapper.LoadFieldValues(
                document,
                document.DocTypeId.Value,
                mapperBatch,
                field => IsQueueFieldVisible(user, field),
                LogException);
        }

        private static GridColumn.TypeOfData MapQueueGridDataType(DocTypeField field)
        {
            // Only Date and Numeric have their own grid type; every other data type is shown as
            // text.
            switch (field.DataTypeEnum)
            {
                case DocTypeFieldDataType.Date:
                    return GridColumn.TypeOfData.Date;
                case DocTypeFieldDataType.Numeric:
                    return GridColumn.TypeOfData.Numeric;
                default:
                    return GridColumn.TypeOfData.Text;
            }
        }

        private bool TryResolveQueueQuery(
            GridColumn.TypeOfGrid gridType,
            string sortColumn,
            bool sortDescending,
            string filters,
            out QueueQuery query,
            out IHttpActionResult error,
            IEnumerable<GridColumn.ColumnInfo> scopedColumns = null,
            string currentUserEmail = null)
        {
            // On success, error is null and the method returns true. Only QueueQueryException is
            // caught; any other exception reaches the caller.
            try
            {
                query = QueueQuery.Resolve(
                    gridType,
                    sortColumn,
                    sortDescending,
                    filters,
                    scopedColumns,
                    currentUserEmail);
                error = null;
                return true;
            }
            catch (QueueQueryException ex)
            {
                LogException(ex);
                query = null;
                // The exception message becomes the client-facing error text with code
                // QUEUE_QUERY_INVALID and status 400.
                error = Error(
                    "QUEUE_QUERY_INVALID",
                    ex.Message,
                    System.Net.HttpStatusCode.BadRequest);
                return false;
            }
        }
    }
}
