using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// The choice-list dependency of a field for the API: its mode ("parentValue", "criteria" or
    /// empty) and, in criteria mode, the filter rows (DocTypeFieldChoiceListFilter) that select
    /// the external data source's choices. Rows are read and written the same way as the
    /// classic field editor (Admin/wucFieldDetails): they belong to the global field when there
    /// is one, group markers open nested groups, and a save replaces all rows.
    /// </summary>
    public static class ChoiceListFilterHelpers
    {
        public const string ClientModeParentValue = "parentValue";
        public const string ClientModeCriteria = "criteria";

        private const string TypeField = "Field";
        private const string TypeStatic = "Static";
        private const string TypeGroup = "Group";

        /// <summary>
        /// An empty value means no mode (null); otherwise the names are compared ignoring case.
        /// </summary>
        public static bool TryParseClientMode(string value, out DocTypeField.ChoiceListDependencyModeType? mode)
        {
            mode = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            if (string.Equals(value.Trim(), ClientModeParentValue, StringComparison.OrdinalIgnoreCase))
            {
                mode = DocTypeField.ChoiceListDependencyModeType.ParentValue;
                return true;
            }

            if (string.Equals(value.Trim(), ClientModeCriteria, StringComparison.OrdinalIgnoreCase))
            {
                mode = DocTypeField.ChoiceListDependencyModeType.Criteria;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The field's stored mode for the client; a field without one whose choices depend on a
        /// parent field is in parent-value mode.
        /// </summary>
        public static string MapChoiceListDependencyMode(DocTypeField field)
        {
            if (field == null)
            {
                return string.Empty;
            }

            switch (field.ChoiceListDependencyModeEnum)
            {
                case DocTypeField.ChoiceListDependencyModeType.Criteria:
                    return ClientModeCriteria;
                case DocTypeField.ChoiceListDependencyModeType.ParentValue:
                    return ClientModeParentValue;
                default:
                    return field.FieldChoicesDependOnDocTypeFieldId != null ? ClientModeParentValue : string.Empty;
            }
        }

        /// <summary>
        /// The stored filter rows in group and item order; empty unless the field is in criteria
        /// mode. Missing values get the defaults the editor uses (AND, EQ, group 0).
        /// </summary>
        public static List<ChoiceListFilterRowDto> LoadChoiceListFilterRowsForField(DocTypeField field)
        {
            List<ChoiceListFilterRowDto> rows = new List<ChoiceListFilterRowDto>();
            if (field == null || field.ChoiceListDependencyModeEnum != DocTypeField.ChoiceListDependencyModeType.Criteria)
            {
                return rows;
            }

            Guid ownerId = GetOwnerId(field);
            if (ownerId == Guid.Empty)
            {
                return rows;
            }

            DocTypeFieldChoiceListFilterCollection filters = new DocTypeFieldChoiceListFilterCollection();
            if (!filters.LoadByOwnerDocTypeField(ownerId))
            {
                return rows;
            }

            foreach (DocTypeFieldChoiceListFilter f in filters)
            {
                string type = TypeStatic;
                if (string.Equals(f.Type, TypeField, StringComparison.OrdinalIgnoreCase)) type = TypeField;
                else if (string.Equals(f.Type, TypeGroup, StringComparison.OrdinalIgnoreCase)) type = TypeGroup;

                rows.Add(new ChoiceListFilterRowDto
                {
                    Id = f.Id ?? Guid.NewGuid(),
                    Boolean = string.IsNullOrEmpty(f.Boolean) ? "AND" : f.Boolean,
                    ExternalColumn = f.ExternalColumn ?? string.Empty,
                    Operator = type == TypeGroup ? string.Empty : (string.IsNullOrEmpty(f.Operator) ? "EQ" : f.Operator),
                    Type = type,
                    SourceFieldId = f.SourceDocTypeFieldId,
                    StaticValue = f.StaticValue ?? string.Empty,
                    IgnoreEmptyFields = f.IgnoreEmptyFields ?? false,
                    Group = f.Group ?? 0,
                    NewGroup = f.NewGroup,
                    ItemOrder = f.ItemOrder ?? 0
                });
            }

            return rows;
        }

        /// <summary>
        /// The reasons the rows cannot be saved in criteria mode (empty when they can), the checks
        /// of the field editor: no row names an external column, a group is empty, a Field row
        /// without a choice-list source field, or an ordering operator on a multi-select source.
        /// </summary>
        public static List<string> ValidateChoiceListFilterRows(List<ChoiceListFilterRowDto> rows)
        {
            List<string> errors = new List<string>();
            rows = rows ?? new List<ChoiceListFilterRowDto>();

            if (!rows.Any(r => r != null && !IsGroup(r) && !string.IsNullOrEmpty(Column(r))))
            {
                errors.Add("At least one filter row must have an External Column selected.");
            }

            foreach (ChoiceListFilterRowDto group in rows.Where(r => r != null && IsGroup(r) && r.NewGroup.HasValue))
            {
                if (!GroupHasContent(group.NewGroup.Value, rows, new HashSet<int>()))
                {
                    errors.Add("A group has no configured items.");
                    break;
                }
            }

            foreach (ChoiceListFilterRowDto r in rows)
            {
                if (r == null || IsGroup(r) || string.IsNullOrEmpty(Column(r)))
                {
                    continue;
                }

                if (!string.Equals(r.Type, TypeField, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (!r.SourceFieldId.HasValue || r.SourceFieldId.Value == Guid.Empty)
                {
                    errors.Add($"Row for column '{Column(r)}' is set to Type=Field but no source field is selected.");
                    continue;
                }

                DocTypeField source = new DocTypeField();
                if (!source.LoadByPrimaryKey(r.SourceFieldId.Value))
                {
                    continue;
                }

                bool isChoiceListField = (source.UseEntryList ?? false) || source.IntegrationDataSource != null;
                if (!isChoiceListField)
                {
                    errors.Add($"Source field '{source.Name}' for column '{Column(r)}' is not a choice-list-rendered field. Field-criterion source fields must be a basic choice list or an external/integration data source field.");
                }

                string op = (r.Operator ?? string.Empty).ToUpperInvariant();
                if ((source.AllowMultiSelect ?? false) && (op == "GT" || op == "GTE" || op == "LT" || op == "LTE"))
                {
                    errors.Add($"Row for column '{Column(r)}' uses operator '{op}' against multi-select source '{source.Name}'. Multi-select sources only support '=', '≠', and 'contains'.");
                }
            }

            return errors;
        }

        /// <summary>
        /// Replaces the field's stored rows with the given ones (inside the caller's transaction,
        /// after the field is saved). Outside criteria mode the stored rows are only removed.
        /// Rows without an external column are dropped, as in the editor.
        /// </summary>
        public static void PersistChoiceListFilterRows(DocTypeField field, List<ChoiceListFilterRowDto> rows, bool isCriteria)
        {
            Guid ownerId = GetOwnerId(field);
            bool hasRows = rows != null && rows.Count > 0;
            if (ownerId == Guid.Empty)
            {
                if (isCriteria && hasRows)
                {
                    throw new InvalidOperationException("Cannot save choice-list filter rows: the field has no id yet; save the field first.");
                }
                return;
            }

            DocTypeFieldChoiceListFilterCollection existing = new DocTypeFieldChoiceListFilterCollection();
            if (existing.LoadByOwnerDocTypeField(ownerId) && existing.Count > 0)
            {
                existing.MarkAllAsDeleted();
                existing.Save();
            }

            if (!isCriteria || !hasRows)
            {
                return;
            }

            DocTypeFieldChoiceListFilterCollection collection = new DocTypeFieldChoiceListFilterCollection();
            foreach (ChoiceListFilterRowDto r in rows)
            {
                if (r == null)
                {
                    continue;
                }

                string booleanType = string.IsNullOrEmpty(r.Boolean) ? "AND" : r.Boolean.ToUpperInvariant();

                if (IsGroup(r))
                {
                    DocTypeFieldChoiceListFilter groupOnly = collection.AddNew();
                    groupOnly.Id = Guid.NewGuid();
                    groupOnly.OwnerDocTypeFieldId = ownerId;
                    groupOnly.ExternalColumn = null;
                    groupOnly.Operator = string.Empty;
                    groupOnly.Boolean = booleanType;
                    groupOnly.Group = r.Group;
                    groupOnly.ItemOrder = r.ItemOrder;
                    groupOnly.IgnoreEmptyFields = false;
                    groupOnly.Type = TypeGroup;
                    groupOnly.NewGroup = r.NewGroup;
                    continue;
                }

                string column = Column(r);
                if (string.IsNullOrEmpty(column))
                {
                    continue;
                }

                DocTypeFieldChoiceListFilter row = collection.AddNew();
                row.Id = Guid.NewGuid();
                row.OwnerDocTypeFieldId = ownerId;
                row.ExternalColumn = column;
                row.Operator = (string.IsNullOrEmpty(r.Operator) ? "EQ" : r.Operator).ToUpperInvariant();
                row.Boolean = booleanType;
                row.Group = r.Group;
                row.ItemOrder = r.ItemOrder;
                row.IgnoreEmptyFields = r.IgnoreEmptyFields;
                if (string.Equals(r.Type, TypeField, StringComparison.OrdinalIgnoreCase))
                {
                    row.Type = TypeField;
                    row.SourceDocTypeFieldId = r.SourceFieldId.Value;
                }
                else
                {
                    row.Type = TypeStatic;
                    row.StaticValue = r.StaticValue ?? string.Empty;
                }
            }

            collection.Save();
        }

        /// <summary>
        /// Filters belong to the global field when there is one, so every copy of a shared field
        /// reads the same rows.
        /// </summary>
        private static Guid GetOwnerId(DocTypeField field)
        {
            if (field == null)
            {
                return Guid.Empty;
            }

            return field.GlobalDocTypeFieldId ?? field.Id.GetValueOrDefault();
        }

        private static bool IsGroup(ChoiceListFilterRowDto row)
        {
            return string.Equals(row.Type, TypeGroup, StringComparison.OrdinalIgnoreCase);
        }

        private static string Column(ChoiceListFilterRowDto row)
        {
            return (row.ExternalColumn ?? string.Empty).Trim();
        }

        /// <summary>
        /// A group has content when one of its rows names a column, directly or in a nested group.
        /// Groups already visited are skipped, so a cycle of NewGroup links ends.
        /// </summary>
        private static bool GroupHasContent(int groupId, List<ChoiceListFilterRowDto> rows, HashSet<int> visited)
        {
            if (!visited.Add(groupId))
            {
                return false;
            }

            foreach (ChoiceListFilterRowDto r in rows)
            {
                if (r == null || r.Group != groupId)
                {
                    continue;
                }

                if (IsGroup(r))
                {
                    if (r.NewGroup.HasValue && GroupHasContent(r.NewGroup.Value, rows, visited))
                    {
                        return true;
                    }
                }
                else if (!string.IsNullOrEmpty(Column(r)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
