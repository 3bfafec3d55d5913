using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
	/// <summary>
	/// Translates ag-Grid filter models to existing ColumnFilter2 objects.
	/// Reuses existing business logic for filter creation.
	/// </summary>
	public static class AgGridFilterTranslator
	{
		/// <summary>
		/// Converts ag-Grid filter models to ColumnFilters2.
		/// </summary>
		/// <param name="agFilterModel">ag-Grid filter model dictionary</param>
		/// <param name="columnKeyMap">Optional mapping from column IDs to column keys (for dynamic fields)</param>
		/// <param name="fieldDataTypes">Optional mapping from column IDs to TypeOfData</param>
		/// <returns>ColumnFilters2 object ready for use with Document queries</returns>
		public static ColumnFilters2 ToColumnFilters(
			Dictionary<string, AgGridFilterModel> agFilterModel,
			Dictionary<string, string> columnKeyMap = null,
			Dictionary<string, GridColumn.TypeOfData> fieldDataTypes = null)
		{
			var columnFilters = new ColumnFilters2();

			// A null or empty model yields an empty filter set, not null, so callers can use the
			// result without checking.
			if (agFilterModel == null || agFilterModel.Count == 0)
			{
				return columnFilters;
			}

			foreach (var kvp in agFilterModel)
			{
				var columnId = kvp.Key;
				var agFilter = kvp.Value;

				// Entries with no Type are skipped, so one incomplete column filter does not drop
				// the others.
				if (agFilter == null || string.IsNullOrEmpty(agFilter.Type))
				{
					continue;
				}

				// Map the column ID to the column key
				var columnKey = MapColumnIdToKey(columnId, columnKeyMap);
				// Columns that cannot be mapped to a key are left out without raising an error.
				if (string.IsNullOrEmpty(columnKey))
				{
					continue;
				}

				// Lookup data type from fieldDataTypes if available
				GridColumn.TypeOfData? resolvedDataType = null;
				// Type lookup uses the raw ag-Grid column ID, not the mapped key, so both maps are
				// keyed the same way.
				if (fieldDataTypes != null && fieldDataTypes.TryGetValue(columnId, out var dataType))
				{
					resolvedDataType = dataType;
				}

				// Create the filter
				var columnFilter = CreateColumnFilter(columnKey, agFilter, resolvedDataType);
				// A null result means the filter type or value was not usable, so the column is
				// skipped.
				if (columnFilter != null)
				{
					columnFilters.Add(columnFilter);
				}
			}

			return columnFilters;
		}

		/// <summary>
		/// Maps ag-Grid column IDs to existing column keys used by ColumnFilter2.
		/// </summary>
		private static string MapColumnIdToKey(string colId, Dictionary<string, string> customMap)
		{
			// Check custom map first
			if (customMap != null && customMap.TryGetValue(colId, out var customKey))
			{
				// A custom entry wins even over the standard names below, so callers can remap
				// "name" and similar IDs.
				return customKey;
			}

			// Standard column mappings
			switch (colId.ToLowerInvariant())
			{
				case "name":
				case "documentname":
					return "Document";

				case "catalog":
				case "catalogname":
					return "Catalog";

				case "doctype":
				case "doctypename":
					return "DocumentType";

				default:
					// Check for dynamic fields: field_{GUID}
					if (colId.StartsWith("field_", StringComparison.OrdinalIgnoreCase))
					{
						// For example "field_" followed by a GUID leaves only the GUID text for
						// parsing.
						var fieldIdStr = colId.Substring("field_".Length);
						if (Guid.TryParse(fieldIdStr, out var fieldId))
						{
							// Load the field to get its name for the column key prefix
							var field = new DocTypeField();
							// This runs a database load for each dynamic column; an unknown ID
							// yields no key and the filter is dropped.
							if (field.LoadByPrimaryKey(fieldId))
							{
								// The key is built from the field's Name, so it changes when the
								// field is renamed.
								return "dtf_" + field.Name;
							}
						}
					}
					break;
			}

			// Return null if we can't map the column
			return null;
		}

		/// <summary>
		/// Creates a ColumnFilter2 from ag-Grid filter data.
		/// </summary>
		private static ColumnFilter2 CreateColumnFilter(string columnKey, AgGridFilterModel agFilter, GridColumn.TypeOfData? fieldDataTypeOverride = null)
		{
			var filter = new ColumnFilter2
			{
				ColumnKey = columnKey
			};

			// Determine the data type
			// Use explicit override if provided
			GridColumn.TypeOfData dataType;
			// A known field type wins over the filter kind that the grid reports.
			if (fieldDataTypeOverride.HasValue)
			{
				dataType = fieldDataTypeOverride.Value;
			}
			else
			{
				// Fall back to inference from filter type
				switch (agFilter.FilterType?.ToLowerInvariant())
				{
					case "number":
						dataType = GridColumn.TypeOfData.Numeric;
						break;
					case "date":
						dataType = GridColumn.TypeOfData.Date;
						break;
					default:
						dataType = GridColumn.TypeOfData.Text;
						break;
				}
			}

			if (dataType == GridColumn.TypeOfData.Numeric)
			{
				filter.Condition = CreateNumericCondition(agFilter);

				// If the filter type has no numeric rule, rebuild as a text filter using the
				// original user-entered value.
				if (filter.Condition == null)
				{
					dataType = GridColumn.TypeOfData.Text;
					filter.Condition = CreateTextCondition(agFilter);
				}
			}
			else
			{
				switch (dataType)
				{
					case GridColumn.TypeOfData.Date:
						filter.Condition = CreateDateCondition(agFilter);
						break;
					case GridColumn.TypeOfData.Text:
					default:
						filter.Condition = CreateTextCondition(agFilter);
						break;
				}
			}

			// Set after any fallback so that DataType matches the kind of condition attached.
			filter.DataType = dataType;

			if (filter.Condition == null)
			{
				return null;
			}

			return filter;
		}

		/// <summary>
		/// Creates a text condition node from ag-Grid filter.
		/// </summary>
		private static RuleTextNode2 CreateTextCondition(AgGridFilterModel agFilter)
		{
			var filterType = MapTextFilterType(agFilter.Type);
			// Unknown type strings return null, and the caller then drops the whole filter.
			if (filterType == TextFilterRules2.All)
			{
				return null;
			}

			// Blank/NotBlank filters don't need a value
			if (filterType != TextFilterRules2.IsNull &&
			    filterType != TextFilterRules2.IsNotNull &&
			    string.IsNullOrEmpty(agFilter.Filter))
			{
				// A value-based rule with an empty value would match everything or nothing, so it
				// is dropped.
				return null;
			}

			return new RuleTextNode2
			{
				Rule = filterType,
				Value = agFilter.Filter ?? string.Empty
			};
		}

		/// <summary>
		/// Creates a numeric condition node from ag-Grid filter.
		/// </summary>
		private static RuleNumberNode2 CreateNumericCondition(AgGridFilterModel agFilter)
		{
			var filterType = MapNumericFilterType(agFilter.Type);
			if (filterType == NumericFilterRules2.All)
			{
				return null;
			}

			// Blank and NotBlank need no number, so the value stays 0.
			decimal value = 0;
			if (!string.IsNullOrEmpty(agFilter.Filter))
			{
				// Parse failure is ignored, which leaves the value at 0.
				decimal.TryParse(agFilter.Filter, out value);
			}

			return new RuleNumberNode2
			{
				Rule = filterType,
				Value = value
			};
		}

		/// <summary>
		/// Creates a date condition node from ag-Grid filter.
		/// </summary>
		private static RuleDateNode2 CreateDateCondition(AgGridFilterModel agFilter)
		{
			var filterType = MapDateFilterType(agFilter.Type);
			if (filterType == DateTimeFilterRules2.All)
			{
				return null;
			}

			// DateFrom is the usual ag-Grid date field; Filter is read only when DateFrom is
			// empty.
			DateTime value = DateTime.MinValue;
			if (!string.IsNullOrEmpty(agFilter.DateFrom))
			{
				DateTime.TryParse(agFilter.DateFrom, out value);
			}
			else if (!string.IsNullOrEmpty(agFilter.Filter))
			{
				DateTime.TryParse(agFilter.Filter, out value);
			}

			// The format string here is passed to the date node and is separate from the format of
			// the incoming value.
			return new RuleDateNode2("MM/dd/yyyy")
			{
				Rule = filterType,
				Value = value
			};
		}

		/// <summary>
		/// Maps ag-Grid text filter type to TextFilterRules2 enum.
		/// </summary>
		private static TextFilterRules2 MapTextFilterType(string agFilterType)
		{
			// Matching ignores case, so "notEqual" and "NOTEQUAL" map the same way.
			switch (agFilterType?.ToLowerInvariant())
			{
				case "contains":
					return TextFilterRules2.Contains;
				case "notcontains":
					return TextFilterRules2.DoesNotContain;
				case "equals":
					return TextFilterRules2.Equals;
				case "notequal":
					return TextFilterRules2.DoesNotEqual;
				case "startswith":
					return TextFilterRules2.BeginsWith;
				case "endswith":
					return TextFilterRules2.EndsWith;
				case "blank":
					return TextFilterRules2.IsNull;
				case "notblank":
					return TextFilterRules2.IsNotNull;
				default:
					return TextFilterRules2.All;
			}
		}

		/// <summary>
		/// Maps ag-Grid numeric filter type to NumericFilterRules2 enum.
		/// </summary>
		private static NumericFilterRules2 MapNumericFilterType(string agFilterType)
		{
			switch (agFilterType?.ToLowerInvariant())
			{
				case "equals":
					return NumericFilterRules2.Equals;
				case "notequal":
					return NumericFilterRules2.DoesNotEqual;
				case "lessthan":
					return NumericFilterRules2.LessThan;
				case "lessthanorequal":
					return NumericFilterRules2.LessThanOrEqualTo;
				case "greaterthan":
					return NumericFilterRules2.GreaterThan;
				case "greaterthanorequal":
					return NumericFilterRules2.GreaterThanOrEqualTo;
				case "blank":
					return NumericFilterRules2.IsNull;
				case "notblank":
					return NumericFilterRules2.IsNotNull;
				default:
					return NumericFilterRules2.All;
			}
		}

		/// <summary>
		/// Maps ag-Grid date filter type to DateTimeFilterRules2 enum.
		/// </summary>
		private static DateTimeFilterRules2 MapDateFilterType(string agFilterType)
		{
			// Date filters have no "or equal" variants here, so those types become Ignored.
			switch (agFilterType?.ToLowerInvariant())
			{
				case "equals":
					return DateTimeFilterRules2.Equals;
				case "notequal":
					return DateTimeFilterRules2.DoesNotEqual;
				case "lessthan":
					return DateTimeFilterRules2.Before;
				case "greaterthan":
					return DateTimeFilterRules2.After;
				case "blank":
					return DateTimeFilterRules2.IsNull;
				case "notblank":
					return DateTimeFilterRules2.IsNotNull;
				default:
					return DateTimeFilterRules2.All;
			}
		}
	}
}
