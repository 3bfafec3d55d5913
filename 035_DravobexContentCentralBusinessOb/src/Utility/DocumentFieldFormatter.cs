using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Utility
{
	public static class DocumentFieldFormatter
	{
		/// <summary>
		/// Returns an empty string for null or empty input before querying the field definitions.
		/// </summary>
		public static string FormatFieldsAsPlainText(Dictionary<string, string> fields, Guid docTypeId)
		{
			if (fields == null || fields.Count == 0)
				return "";

			// Build fieldInfoMap by querying DocTypeField
			Dictionary<string, FieldInfo> fieldInfoMap = GetFieldInfoMap(docTypeId);
			return FormatFieldsAsPlainText(fields, fieldInfoMap);
		}

		public static string FormatFieldsAsPlainText(Dictionary<string, string> fields, Dictionary<string, FieldInfo> fieldInfoMap)
		{
			if (fields == null || fields.Count == 0)
				return "";

			// A null map gives every field order 2, so fields are then sorted by key alone.
			if (fieldInfoMap == null)
				fieldInfoMap = new Dictionary<string, FieldInfo>(StringComparer.InvariantCultureIgnoreCase);

			// Separate regular fields from line item fields
			List<KeyValuePair<string, string>> regularFields = new List<KeyValuePair<string, string>>();
			Dictionary<string, DocumentField.DocumentFieldLineItems> lineItemFields = new Dictionary<string, DocumentField.DocumentFieldLineItems>();

			foreach (KeyValuePair<string, string> kvp in fields)
			{
				// Check if this is a line item field by checking if the value is XML containing <lineItems>
				string value = kvp.Value?.Trim();
				// Values are detected as line items by their XML prefix. A value that fails to
				// parse falls back to the regular key = value output.
				bool isLineItemField = value != null &&
					(value.StartsWith("<lineItems>") || (value.StartsWith("<?xml") && value.Contains("<lineItems>")));

				if (isLineItemField)
				{
					try
					{
						DocumentField.DocumentFieldLineItems lineItems = DocumentField.DocumentFieldLineItems.FromXml(kvp.Value);
						lineItemFields.Add(kvp.Key, lineItems);
					}
					catch
					{
						// If parsing fails, treat as regular field
						regularFields.Add(kvp);
					}
				}
				else
				{
					regularFields.Add(kvp);
				}
			}

			// Sort regular fields by TemplateFieldOrder, visible before hidden
			List<KeyValuePair<string, string>> sortedRegularFields = regularFields
				.OrderBy(f => !fieldInfoMap.ContainsKey(f.Key) ? 2 : (fieldInfoMap[f.Key].IsHidden ? 1 : 0))
				.ThenBy(f => !fieldInfoMap.ContainsKey(f.Key) ? int.MaxValue : fieldInfoMap[f.Key].TemplateFieldOrder)
				.ThenBy(f => f.Key)
				.ToList();

			// Format regular fields
			string result = "";
			int fieldCount = 0;
			foreach (KeyValuePair<string, string> field in sortedRegularFields)
			{
				if (fieldCount > 0) result += ", ";
				// Output looks like [Name] = "Value", joined with ", ". Quotes inside values are
				// not escaped.
				result += "[" + field.Key + "] = \"" + field.Value + "\"";
				fieldCount++;
			}

			// Format line item fields if any
			if (lineItemFields.Count > 0)
			{
				if (fieldCount > 0) result += "\n\n";
				result += FormatLineItemsAsPlainText(lineItemFields, fieldInfoMap);
			}

			return result;
		}

		private static string FormatLineItemsAsPlainText(Dictionary<string, DocumentField.DocumentFieldLineItems> lineItemFields, Dictionary<string, FieldInfo> fieldInfoMap)
		{
			if (lineItemFields.Count == 0)
				return "";

			// Get the number of rows (all line item fields should have same row count)
			int rowCount = lineItemFields.First().Value.Count;
			if (rowCount == 0)
				return "";

			// Sort line item fields by TemplateFieldOrder, visible before hidden
			string result = "Line Items:\n";
			List<KeyValuePair<string, DocumentField.DocumentFieldLineItems>> sortedLineItemFields = lineItemFields
				.OrderBy(kvp => !fieldInfoMap.ContainsKey(kvp.Key) ? 2 : (fieldInfoMap[kvp.Key].IsHidden ? 1 : 0))
				.ThenBy(kvp => !fieldInfoMap.ContainsKey(kvp.Key) ? int.MaxValue : fieldInfoMap[kvp.Key].TemplateFieldOrder)
				.ThenBy(kvp => kvp.Key)
				.ToList();

			// Row numbers are zero-padded to the width of the total. For example, 120 rows gives
			// width 3, so "001:".
			int columnWidth = rowCount.ToString().Length;

			// Output first 15 rows
			int rowsToDisplay = Math.Min(15, rowCount);
			for (int i = 0; i < rowsToDisplay; i++)
			{
				result += (i + 1).ToString().PadLeft(columnWidth, '0') + ": ";
				List<string> rowValues = new List<string>();

				foreach (KeyValuePair<string, DocumentField.DocumentFieldLineItems> field in sortedLineItemFields)
				{
					if (i < field.Value.Count)
					{
						DocumentField.DocumentFieldLineItem lineItem = field.Value[i];
						string displayValue = GetLineItemDisplayValue(lineItem);
						// Skip empty values
						if (!string.IsNullOrEmpty(displayValue))
						{
							// A "Line " prefix is stripped from labels. For example, "Line Amount"
							// becomes "Amount".
							string fieldKey = field.Key.StartsWith("Line ") ? field.Key.Substring(5) : field.Key;
							rowValues.Add(fieldKey + ": " + displayValue);
						}
					}
				}
				result += string.Join(" | ", rowValues) + "\n";
			}

			// If more than 15 rows, show ellipsis and last row
			if (rowCount > 15)
			{
				result += "...\n";
				int lastRowIndex = rowCount - 1;
				result += (lastRowIndex + 1).ToString().PadLeft(columnWidth, '0') + ": ";
				List<string> lastRowValues = new List<string>();

				foreach (KeyValuePair<string, DocumentField.DocumentFieldLineItems> field in sortedLineItemFields)
				{
					if (lastRowIndex < field.Value.Count)
					{
						DocumentField.DocumentFieldLineItem lineItem = field.Value[lastRowIndex];
						string displayValue = GetLineItemDisplayValue(lineItem);
						// Skip empty values
						if (!string.IsNullOrEmpty(displayValue))
						{
							string fieldKey = field.Key.StartsWith("Line ") ? field.Key.Substring(5) : field.Key;
							lastRowValues.Add(fieldKey + ": " + displayValue);
						}
					}
				}
				result += string.Join(" | ", lastRowValues);
			}
			else
			{
				// Remove trailing newline if we didn't show ellipsis
				result = result.TrimEnd('\n');
			}

			return result;
		}

		/// <summary>
		/// The first non-empty value wins, checked in the order text, numeric, date, then memo.
		/// Dates use yyyy-MM-dd. The numeric value uses the current culture's formatting.
		/// </summary>
		public static string GetLineItemDisplayValue(DocumentField.DocumentFieldLineItem lineItem)
		{
			// Check which value type is populated and return the first non-empty one
			if (!string.IsNullOrEmpty(lineItem.IndexFieldText))
				return lineItem.IndexFieldText;
			if (lineItem.IndexFieldNumeric.HasValue)
				return lineItem.IndexFieldNumeric.Value.ToString();
			if (lineItem.IndexFieldDate.HasValue)
				return lineItem.IndexFieldDate.Value.ToString("yyyy-MM-dd");
			if (!string.IsNullOrEmpty(lineItem.MemoFieldText))
				return lineItem.MemoFieldText;
			return "";
		}

		/// <summary>
		/// Public method to build the field info map. Useful for code that needs to access field ordering and hidden status.
		/// </summary>
		public static Dictionary<string, FieldInfo> BuildFieldInfoMap(Guid docTypeId)
		{
			return GetFieldInfoMap(docTypeId);
		}

		private static Dictionary<string, FieldInfo> GetFieldInfoMap(Guid docTypeId)
		{
			// Lookups ignore case, so field keys match definitions regardless of case.
			Dictionary<string, FieldInfo> fieldInfoMap = new Dictionary<string, FieldInfo>(StringComparer.InvariantCultureIgnoreCase);
			try
			{
				DocTypeFieldCollection docTypeFieldCol = new DocTypeFieldCollection();
				docTypeFieldCol.Query.Where(docTypeFieldCol.Query.DocTypeId == docTypeId);
				docTypeFieldCol.Query.Load();
				foreach (DocTypeField field in docTypeFieldCol)
				{
					if (!string.IsNullOrEmpty(field.Name))
					{
						// Fields without a TemplateFieldOrder stay out of the map and are
						// therefore sorted as unknown.
						if (field.TemplateFieldOrder.HasValue)
						{
							fieldInfoMap[field.Name] = new FieldInfo
							{
								TemplateFieldOrder = field.TemplateFieldOrder.Value,
								IsHidden = field.HideFieldInUI ?? false
							};
						}
					}
				}
			}
			catch
			{
				// If lookup fails, just use empty map
			}
			return fieldInfoMap;
		}

		public sealed class FieldInfo
		{
			public int TemplateFieldOrder { get; set; }
			public bool IsHidden { get; set; }
		}
	}
}
