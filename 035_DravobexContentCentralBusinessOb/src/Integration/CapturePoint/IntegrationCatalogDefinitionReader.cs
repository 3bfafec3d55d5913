/*
 * Builds the integration-contract view of one catalog. Read loads the catalog and its document
 * types, maps each type's visible fields through ReadField and its folder and file building rules
 * through ReadFiling, and keeps running totals so that size limits apply to the whole catalog
 * rather than to each type. It then hashes two separate projections of the result. SchemaRevision
 * covers the summary, the add permissions and the fields; FilingRevision covers only the filing
 * rules. Because of this split, a change to filing rules alters FilingRevision and leaves
 * SchemaRevision as it was. The per-type add flag combines the caller's canAddDocuments with an
 * optional per-user permission check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Reads a catalog's document types, fields and filing rules in the integration contract form,
    /// with revision hashes that change whenever the schema or the filing rules change.
    /// </summary>
    public sealed class IntegrationCatalogDefinitionReader
    {
        /// <summary>
        /// Value owner stamped on fields that Content Central fills itself; every other field takes
        /// the caller's clientValueOwner.
        /// </summary>
        public const string ContentCentralValueOwner = "content-central";
        /// <summary>
        /// Checked once against the raw document-type count, before any field is loaded. The three
        /// limits below are running totals across all types and count only visible fields.
        /// </summary>
        public const int MaximumCatalogDocumentTypes = 500;
        public const int MaximumCatalogFields = 5000;
        public const int MaximumCatalogChoices = 20000;
        /// <summary>
        /// Sum of the Length of every choice string, kept as a long so the total cannot overflow
        /// while it is being accumulated.
        /// </summary>
        public const long MaximumCatalogChoiceCharacters = 10000000L;
        /// <summary>
        /// Item-text markers that FilingItem turns into the year, month and day date parts.
        /// </summary>
        const string DateFolderMarkerYear = "(1)";
        const string DateFolderMarkerMonth = "(2)";
        const string DateFolderMarkerDay = "(3)";

        /// <summary>
        /// Returns null when the catalog does not exist. A document type can receive documents only
        /// when canAddDocuments is true and, for a given service user, that user may add documents
        /// of the type. Throws IntegrationDefinitionLimitException when the catalog is larger than
        /// the bounded schema limits.
        /// </summary>
        public IntegrationCatalogDefinition Read(Guid catalogId, bool canAddDocuments,
            Guid? serviceUserId, string clientValueOwner)
        {
            var catalog = new Catalog();
            // An empty id returns null without touching the database.
            if (catalogId == Guid.Empty || !catalog.LoadByPrimaryKey(catalogId))
                return null;

            var documentTypes = new DocTypeCollection();
            documentTypes.LoadByCatalogId(catalogId);
            // Failing here avoids running one field query per document type for a catalog that
            // would be rejected anyway.
            if (documentTypes.Count > MaximumCatalogDocumentTypes)
                throw new IntegrationDefinitionLimitException("The catalog has more document types than the integration schema supports.");

            // These totals are not reset per type. For example, ten types of 600 fields each give
            // 4,800 after eight types, so the 201st field of the ninth type (the 5,001st overall)
            // throws.
            int fieldCount = 0;
            int choiceCount = 0;
            long choiceCharacters = 0;
            var definitions = new List<IntegrationDocumentTypeDefinition>();
            foreach (DocType documentType in documentTypes)
            {
                var definition = new IntegrationDocumentTypeDefinition
                {
                    Id = documentType.Id.Value,
                    Name = documentType.Name,
                    CanAddDocuments = canAddDocuments && (!serviceUserId.HasValue ||
                        IntegrationClientManager.HasDirectDocumentAddPermission(serviceUserId.Value, documentType.Id.Value)),
                    Fields = new List<IntegrationFieldDefinition>(),
                    Filing = ReadFiling(documentType),
                    Warnings = new List<string>(),
                };

                var fields = new DocTypeFieldCollection();
                fields.Query.Where(fields.Query.DocTypeId == documentType.Id.Value);
                // Ordering by template order and then by name keeps the Fields list, and so the
                // SchemaRevision hash, stable across reads of unchanged data.
                fields.Query.OrderBy(fields.Query.TemplateFieldOrder.Ascending, fields.Query.Name.Ascending);
                fields.Query.Load();
                foreach (DocTypeField field in fields)
                {
                    // Hidden special columns are skipped before counting, so they never count
                    // toward any limit.
                    if (!IsIntegrationVisibleFieldName(field.Name))
                        continue;
                    var fieldDefinition = ReadField(field, documentType.Id.Value, clientValueOwner);
                    fieldCount++;
                    choiceCount += fieldDefinition.Choices.Count;
                    choiceCharacters += fieldDefinition.Choices.Sum(choice => (long)choice.Length);
                    // The check runs after each field's counts are added, so the exception comes
                    // at the first field that crosses any limit, and that field is never added.
                    if (fieldCount > MaximumCatalogFields || choiceCount > MaximumCatalogChoices ||
                        choiceCharacters > MaximumCatalogChoiceCharacters)
                        throw new IntegrationDefinitionLimitException("The catalog has more fields or choices than the integration schema supports.");
                    definition.Fields.Add(fieldDefinition);
                }
                definitions.Add(definition);
            }

            var summary = new IntegrationCatalogSummary
            {
                Id = catalogId,
                Name = catalog.Name,
                Description = catalog.Description,
                DocumentTypeCount = definitions.Count,
                CanAddDocuments = definitions.Any(value => value.CanAddDocuments),
            };
            // The hash includes CanAddDocuments at both catalog and type level. A permission
            // change for the service user therefore changes SchemaRevision even when the fields
            // stay the same. DocumentTypeCount, Filing and Warnings are left out.
            summary.SchemaRevision = Revision(new
            {
                summary.Id,
                summary.Name,
                summary.Description,
                summary.CanAddDocuments,
                DocumentTypes = definitions.Select(value => new { value.Id, value.Name, value.CanAddDocuments, value.Fields }),
            });
            // Only type ids and filing definitions go into this hash, so field edits leave
            // FilingRevision unchanged.
            summary.FilingRevision = Revision(definitions.Select(value => new { value.Id, value.Filing }));
            return new IntegrationCatalogDefinition
            {
                Catalog = summary,
                DocumentTypes = definitions,
            };
        }

        /// <summary>
        /// Names starting with '*' are the special search-result columns, not document data.
        /// </summary>
        public static bool IsIntegrationVisibleFieldName(string name)
        {
            // Null and empty names are treated as not visible as well.
            return !string.IsNullOrEmpty(name) && !name.StartsWith("*", StringComparison.Ordinal);
        }

        /// <summary>
        /// "date", "integer" (numeric without decimal places), "decimal" or "text", the same value
        /// types IntegrationTypedValueFormatter expects for the field.
        /// </summary>
        public static string MapValueType(DocTypeField field)
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            switch (field.DataTypeEnum)
            {
                case DocTypeFieldDataType.Date:
                    return "date";
                case DocTypeFieldDataType.Numeric:
                    // A missing or zero decimal length maps to "integer", and two decimal places
                    // maps to "decimal". Every non-date, non-numeric type becomes "text".
                    return field.DecimalLength.GetValueOrDefault() == 0 ? "integer" : "decimal";
                default:
                    return "text";
            }
        }

        private static IntegrationFieldDefinition ReadField(DocTypeField field, Guid documentTypeId, string clientValueOwner)
        {
            string valueType = MapValueType(field);
            // Values Content Central fills itself (capture date, a counter that cannot be
            // overridden) are not supplied by the client.
            bool contentCentralOwned = field.AutoCaptureDate == true ||
                (field.AutoIncrement == true && field.AllowIncrementOverride != true);
            // Choices are read only for entry-list fields. Both branches yield a list, so Choices
            // is never null, which the Count and Sum calls in Read rely on.
            var rawChoices = field.UseEntryList == true ? field.LocalOrSharedFieldChoices : null;
            var choices = string.IsNullOrWhiteSpace(rawChoices)
                ? new List<string>()
                : field.GetFieldChoicesAsList(rawChoices) ?? new List<string>();
            bool lineItem = field.IsLineItem == true;
            // MaximumLength is set only for text fields with a positive length. DecimalPlaces is
            // set for both numeric kinds (0 for integer). Extractable is simply the inverse of
            // contentCentralOwned. BuilderDateFormat is carried only for date fields.
            return new IntegrationFieldDefinition
            {
                Id = field.Id.Value,
                Name = field.Name,
                ValueType = valueType,
                Required = field.RequiredEntry == true,
                Multiple = field.AllowMultiSelect == true,
                ValueOwner = contentCentralOwned ? ContentCentralValueOwner : clientValueOwner,
                MaximumLength = valueType == "text" && field.Length.GetValueOrDefault() > 0 ? field.Length : null,
                DecimalPlaces = valueType == "decimal" || valueType == "integer" ? field.DecimalLength.GetValueOrDefault() : (int?)null,
                Choices = choices,
                // A document type has one line-item table, so its id names the group.
                LineItemGroupId = lineItem ? documentTypeId : (Guid?)null,
                LineItemOrder = lineItem ? field.TemplateFieldOrder : null,
                Hidden = field.HideFieldInUI == true,
                Extractable = !contentCentralOwned,
                Warnings = new List<string>(),
                BuilderDateFormat = valueType == "date" ? field.Format : null,
            };
        }

        /// <summary>
        /// Folder and file rules are loaded per type and ordered by ItemOrder, with a missing order
        /// sorting as 0. Only folder items pass a subfolder character limit. Null enable flags read
        /// as false.
        /// </summary>
        private static IntegrationFilingDefinition ReadFiling(DocType documentType)
        {
            var folderRules = new DocTypeFolderBuildItemCollection();
            folderRules.LoadCustom(documentType.Id.Value);
            var fileRules = new DocTypeFileBuildItemCollection();
            fileRules.LoadCustom(documentType.Id.Value);
            return new IntegrationFilingDefinition
            {
                FolderBuildingEnabled = documentType.FolderBuildingEnabled ?? false,
                FileBuildingEnabled = documentType.FileBuildingEnabled ?? false,
                EmptyFieldText = documentType.FolderEmptyFieldText,
                InvalidCharacterReplacement = documentType.FolderFileBuilderInvalidChar,
                FolderItems = folderRules.Cast<DocTypeFolderBuildItem>()
                    .OrderBy(item => item.ItemOrder ?? 0)
                    .Select(item => FilingItem(FolderKind(item.ItemTypeEnum), item.ItemText,
                        item.DocTypeFieldId, item.NumFieldSubfolderChars))
                    .ToList(),
                FileItems = fileRules.Cast<DocTypeFileBuildItem>()
                    .OrderBy(item => item.ItemOrder ?? 0)
                    .Select(item => FilingItem(FileKind(item.ItemTypeEnum), item.ItemText,
                        item.DocTypeFieldId, null))
                    .ToList(),
            };
        }

        /// <summary>
        /// Literal items carry their text; the other kinds store a date-part marker (or nothing)
        /// in the item text.
        /// </summary>
        private static IntegrationFilingItem FilingItem(string kind, string itemText, Guid? fieldId, int? maximumCharacters)
        {
            // A literal item with null text becomes an empty literal. A non-literal item whose
            // text is none of the three markers gets a null DatePart.
            return new IntegrationFilingItem
            {
                Kind = kind,
                FieldId = fieldId,
                Literal = kind == "literal" ? itemText ?? string.Empty : null,
                DatePart = kind == "literal" ? null :
                    itemText == DateFolderMarkerYear ? "year" :
                    itemText == DateFolderMarkerMonth ? "month" :
                    itemText == DateFolderMarkerDay ? "day" : null,
                MaximumCharacters = maximumCharacters,
            };
        }

        /// <summary>
        /// Any item type other than the three listed falls to "literal", so FilingItem keeps its
        /// item text as literal text.
        /// </summary>
        private static string FolderKind(DocTypeFolderBuildItemType value)
        {
            switch (value)
            {
                case DocTypeFolderBuildItemType.DocumentType: return "document-type";
                case DocTypeFolderBuildItemType.Field: return "field";
                case DocTypeFolderBuildItemType.NewFolder: return "new-folder";
                default: return "literal";
            }
        }

        /// <summary>
        /// File rules have no new-folder kind; everything except document type and field is
        /// literal.
        /// </summary>
        private static string FileKind(DocTypeFileBuildItemType value)
        {
            switch (value)
            {
                case DocTypeFileBuildItemType.DocumentType: return "document-type";
                case DocTypeFileBuildItemType.Field: return "field";
                default: return "literal";
            }
        }

        /// <summary>
        /// Serializes compactly with Json.NET and hashes the UTF-8 bytes (no BOM; invalid
        /// characters throw) with SHA-256. Property order follows the anonymous type's declaration,
        /// so reordering or renaming a property changes every revision.
        /// </summary>
        private static string Revision(object value)
        {
            var json = JsonConvert.SerializeObject(value, Formatting.None);
            using (var hash = SHA256.Create())
            {
                var bytes = hash.ComputeHash(new UTF8Encoding(false, true).GetBytes(json));
                // BitConverter yields dash-separated uppercase pairs. Removing the dashes and
                // lowercasing leaves 64 lowercase hex characters.
                return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
