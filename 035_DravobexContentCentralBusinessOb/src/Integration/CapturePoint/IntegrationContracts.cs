/*
 * Defines the data passed between the integration and Content Central for document exports, and
 * checks typed field values against field definitions. A typed value pairs a field id, a
 * value-type tag and a JSON token. Format takes or loads a document type field, checks that the
 * tag matches the field's data type, and returns the string to store. Validate runs the same kinds
 * of checks against an integration field definition, and also checks ownership, choice lists and
 * multi-value text. Every rejection is an ArgumentException, line-item expansion has a cell-count
 * guard, and two export failures have their own exception types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// One submitted field value; ValueType is the tag that Format and Validate compare with
    /// "null", "date", "integer", "decimal" or "text".
    /// </summary>
    public sealed class IntegrationTypedValue
    {
        public Guid FieldId { get; set; }
        public string ValueType { get; set; }
        public JToken Value { get; set; }
    }

    public static class IntegrationTypedValueFormatter
    {
        /// <summary>
        /// Loads the field by id and passes it to the overload that takes a field, so an id with no
        /// loaded field is rejected before any value check runs.
        /// </summary>
        public static string Format(Guid fieldId, string valueType, JToken value)
        {
            DocTypeField field = new DocTypeField();
            if (!field.LoadByPrimaryKey(fieldId))
                throw new ArgumentException("A typed value references an unavailable field.");
            return Format(field, valueType, value);
        }

        public static string Format(DocTypeField field, string valueType, JToken value)
        {
            if (field == null || field.Id == null)
                throw new ArgumentException("A typed value references an unavailable field.");

            // A missing token and an explicit JSON null are handled the same way: both need the
            // "null" tag and return an empty string, and the "null" tag is refused for any other
            // token.
            bool nullValue = value == null || value.Type == JTokenType.Null;
            if (nullValue)
            {
                if (!string.Equals(valueType, "null", StringComparison.Ordinal))
                    throw new ArgumentException("A null field value must use the null value type.");
                return string.Empty;
            }
            if (string.Equals(valueType, "null", StringComparison.Ordinal))
                throw new ArgumentException("A non-null field value cannot use the null value type.");

            string expectedValueType;
            // The required tag comes from the field, not from the caller. A Numeric field whose
            // DecimalLength is null or 0 expects "integer", one with DecimalLength 2 expects
            // "decimal", and every other data type expects "text".
            switch (field.DataTypeEnum)
            {
                case DocTypeFieldDataType.Date:
                    expectedValueType = "date";
                    break;
                case DocTypeFieldDataType.Numeric:
                    expectedValueType = field.DecimalLength.GetValueOrDefault() == 0 ? "integer" : "decimal";
                    break;
                default:
                    expectedValueType = "text";
                    break;
            }
            if (!string.Equals(valueType, expectedValueType, StringComparison.Ordinal))
                throw new ArgumentException("A submitted value type does not match its Content Central field.");

            if (string.Equals(valueType, "date", StringComparison.Ordinal))
            {
                DateTime parsed;
                // Only a JSON string is accepted, and it must match yyyy-MM-dd exactly, so text
                // with a time part fails. The parsed date is then written in the field's own
                // Format string.
                string wire = value.Type == JTokenType.String ? value.ToObject<string>() : null;
                if (wire == null || !DateTime.TryParseExact(wire, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                    throw new ArgumentException("A date field value must be a JSON string in ISO yyyy-MM-dd format.");
                return parsed.ToString(field.Format, CultureInfo.InvariantCulture);
            }

            if (string.Equals(valueType, "integer", StringComparison.Ordinal))
            {
                string wire = value.ToString(Newtonsoft.Json.Formatting.None);
                long parsed;
                // Both tests are needed: the token must be a JSON integer, and its text must fit
                // in a long, so an integer beyond the long range is rejected.
                if (value.Type != JTokenType.Integer || !long.TryParse(wire, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                    throw new ArgumentException("A whole-number field value must be a JSON integer.");
                return parsed.ToString(CultureInfo.InvariantCulture);
            }

            if (string.Equals(valueType, "decimal", StringComparison.Ordinal))
            {
                string wire = value.ToString(Newtonsoft.Json.Formatting.None);
                decimal parsed;
                if ((value.Type != JTokenType.Integer && value.Type != JTokenType.Float)
                    || !decimal.TryParse(wire, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                    throw new ArgumentException("A numeric field value must be a canonical JSON number.");
                // The scale check compares the value with itself rounded to the field's
                // DecimalLength. With scale 2, 12.3 equals its rounding and passes, while 12.345
                // rounds to 12.35 and is rejected. A null DecimalLength counts as scale 0 here.
                int scale = field.DecimalLength.GetValueOrDefault();
                if (parsed != Math.Round(parsed, scale, MidpointRounding.AwayFromZero))
                    throw new ArgumentException("A numeric field value has more decimal places than its Content Central field supports.");
                return parsed.ToString(CultureInfo.InvariantCulture);
            }

            if (value.Type != JTokenType.String)
                throw new ArgumentException("A text field value must be a string.");
            string text = value.ToObject<string>() ?? string.Empty;
            int configuredLength = field.Length.GetValueOrDefault();
            // A configured length of 0 or less falls back to 100,000. The second test also caps
            // every field at 100,000 even when its configured length is larger, so 150,000
            // characters fail on a field set to 200,000.
            int effectiveLimit = configuredLength > 0 ? configuredLength : 100000;
            if (text.Length > effectiveLimit || text.Length > 100000)
                throw new ArgumentException("A text field value exceeds its Content Central length limit.");
            // Text is accepted only when Security.StringIsXssSafe returns true for it, and this
            // check runs after both length limits.
            if (!Security.StringIsXssSafe(text))
                throw new ArgumentException("A field value contains markup or scripting that Content Central does not allow.");
            return text;
        }

        /// <summary>
        /// Checks a client-supplied value and produces no output. The field must be extractable,
        /// and its ValueOwner must equal clientValueOwner; clientActor is used only in the error
        /// message.
        /// </summary>
        public static void Validate(IntegrationFieldDefinition field, IntegrationTypedValue value, string clientValueOwner, string clientActor)
        {
            if (field == null || value == null || value.FieldId != field.Id)
                throw new ArgumentException("A submitted value references an unavailable field.");
            if (!field.Extractable || field.ValueOwner != clientValueOwner)
                throw new ArgumentException("A submitted value is controlled by Content Central and cannot be supplied by " + clientActor + ".");
            // A "null" tag with a null or missing token is accepted at once. A "null" tag carrying
            // a real value falls through to the tag comparison below.
            if (value.ValueType == "null")
            {
                if (value.Value == null || value.Value.Type == JTokenType.Null)
                    return;
            }
            if (!string.Equals(value.ValueType, field.ValueType, StringComparison.Ordinal))
                throw new ArgumentException("A submitted value type does not match its Content Central field.");
            if (value.Value == null || value.Value.Type == JTokenType.Null)
                throw new ArgumentException("A null field value must use the null value type.");

            string text;
            if (field.ValueType == "date")
            {
                text = value.Value.Type == JTokenType.String ? value.Value.ToObject<string>() : null;
                DateTime parsed;
                if (text == null || !DateTime.TryParseExact(
                    text,
                    "yyyy-MM-dd",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out parsed))
                {
                    throw new ArgumentException("A date field value must use the ISO yyyy-MM-dd format.");
                }
            }
            else if (field.ValueType == "integer")
            {
                text = value.Value.ToString(Newtonsoft.Json.Formatting.None);
                long parsed;
                if (value.Value.Type != JTokenType.Integer
                    || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    throw new ArgumentException("A whole-number field value must be a JSON integer.");
                }
            }
            else if (field.ValueType == "decimal")
            {
                text = value.Value.ToString(Newtonsoft.Json.Formatting.None);
                decimal parsed;
                if ((value.Value.Type != JTokenType.Integer && value.Value.Type != JTokenType.Float)
                    || !decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                {
                    throw new ArgumentException("A numeric field value must be a canonical JSON number.");
                }
                // Unlike Format, a field with no DecimalPlaces skips the scale check, so any
                // number of decimal places is accepted.
                if (field.DecimalPlaces.HasValue
                    && parsed != Math.Round(parsed, field.DecimalPlaces.Value, MidpointRounding.AwayFromZero))
                {
                    throw new ArgumentException("A numeric field value has more decimal places than its Content Central field supports.");
                }
            }
            else
            {
                if (value.Value.Type != JTokenType.String)
                    throw new ArgumentException("A text field value must be a string.");
                text = value.Value.ToObject<string>() ?? string.Empty;
                // A null MaximumLength means a limit of 100,000 characters.
                if (text.Length > field.MaximumLength.GetValueOrDefault(100000))
                    throw new ArgumentException("A text field value exceeds its Content Central length limit.");
                if (!Security.StringIsXssSafe(text))
                    throw new ArgumentException("A field value contains markup or scripting that Content Central does not allow.");
                // For a multi-value field the text is split on commas, empty entries are dropped
                // and each item is trimmed, so "Red, blue," becomes two items. A single-value
                // field is checked as one whole item.
                IEnumerable<string> items = field.Multiple
                    ? text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(item => item.Trim())
                    : new[] { text };
                // Choice matching ignores case, items left empty by trimming are skipped, and an
                // empty choice list allows any text. With choices Red and Blue, "red, BLUE"
                // passes.
                if (field.Choices.Count > 0 && items.Any(item => item.Length > 0 && !field.Choices.Contains(item, StringComparer.OrdinalIgnoreCase)))
                    throw new ArgumentException("A field value is not in its Content Central choice list.");
            }
            // This last cap also covers the raw text of date, integer and decimal values, which
            // have no length check of their own.
            if (text != null && text.Length > 100000)
                throw new ArgumentException("A field value is too large.");
        }
    }

    /// <summary>
    /// One line-item row; each cell is a typed value for a line-item field.
    /// </summary>
    public sealed class IntegrationLineItemRow
    {
        public IList<IntegrationTypedValue> Cells { get; set; }
    }
    /// <summary>
    /// Forces invariant parsing and formatting semantics on the current thread.
    /// </summary>
    internal sealed class IntegrationInvariantCultureScope : IDisposable
    {
        /// <summary>
        /// Holds the culture that was current when the scope was created, which Dispose puts back.
        /// Dispose acts on whichever thread calls it, so the scope must be disposed on the thread
        /// that created it, and nested scopes must be disposed in reverse order to restore the
        /// outer culture.
        /// </summary>
        private readonly CultureInfo _originalCulture;

        public IntegrationInvariantCultureScope()
        {
            _originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = _originalCulture;
        }
    }

    /// <summary>
    /// Describes one document export: its target catalog and document type, the header values and
    /// line-item rows, and the file's name, PDF profile, byte length, page count and SHA-256 text.
    /// </summary>
    public sealed class IntegrationDocumentExportRequest
    {
        public Guid InstallationId { get; set; }
        public Guid ExportId { get; set; }
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public string DeliverySchemaRevision { get; set; }
        public IList<IntegrationTypedValue> Values { get; set; }
        public IList<IntegrationLineItemRow> LineItems { get; set; }
        public string SourceFilename { get; set; }
        public string PdfProfile { get; set; }
        public long ByteLength { get; set; }
        public int PageCount { get; set; }
        public string Sha256 { get; set; }
    }

    /// <summary>
    /// Result of a committed export: the document and version it produced, its logical folders, the
    /// file's size and hash, and the schema and filing rule revisions it carries.
    /// </summary>
    public sealed class IntegrationDocumentReceipt
    {
        public Guid OperationId { get; set; }
        public Guid ExportId { get; set; }
        public Guid DocumentId { get; set; }
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public IList<string> LogicalFolders { get; set; }
        public string Filename { get; set; }
        public string DisplayFilename { get; set; }
        public Guid VersionId { get; set; }
        public string VersionNumber { get; set; }
        public long ByteLength { get; set; }
        public string Sha256 { get; set; }
        public DateTime CommittedAtUtc { get; set; }
        public string DeliverySchemaRevision { get; set; }
        public string FilingRuleRevision { get; set; }
        public string IndexingState { get; set; }
        public string WorkflowState { get; set; }
    }

    /// <summary>
    /// Tracks one export operation by OperationId and ExportId, with its state strings, an optional
    /// receipt, and an error code and message.
    /// </summary>
    public sealed class IntegrationDocumentExportOperation
    {
        public Guid OperationId { get; set; }
        public Guid ExportId { get; set; }
        public string State { get; set; }
        public bool OutcomeKnown { get; set; }
        public string ContentState { get; set; }
        public IntegrationDocumentReceipt Receipt { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime CreatedAtUtc { get; set; }
        public DateTime UpdatedAtUtc { get; set; }
    }

    public static class IntegrationLineItemBounds
    {
        public const long MaximumExpandedCells = 100000L;

        public static void EnsureExpandedCellCount(int rowCount, int distinctFieldCount)
        {
            // The product is computed as a long so that a large row count times a large field
            // count cannot overflow an int. 1,000 rows by 100 fields gives exactly 100,000 and
            // passes, 50,000 rows by 3 fields gives 150,000 and fails, and a negative count always
            // fails.
            if (rowCount < 0 || distinctFieldCount < 0 || ((long)rowCount * distinctFieldCount) > MaximumExpandedCells)
            {
                throw new ArgumentException(
                    "Line items expand beyond the supported 100,000-cell limit.");
            }
        }
    }

    /// <summary>
    /// A separate InvalidOperationException subtype, so callers can catch this case apart from
    /// other invalid-operation failures.
    /// </summary>
    public sealed class IntegrationExportEffectPendingException : InvalidOperationException
    {
        public IntegrationExportEffectPendingException()
            : base("The document export's downstream effects are still being processed.")
        {
        }
    }

    /// <summary>
    /// Carries the quota kind along with the message; QuotaKind is set only by this constructor.
    /// </summary>
    public sealed class IntegrationDocumentExportQuotaExceededException : InvalidOperationException
    {
        public IntegrationDocumentExportQuotaExceededException(
            IntegrationDocumentExportQuotaKind quotaKind,
            string message)
            : base(message)
        {
            QuotaKind = quotaKind;
        }

        public IntegrationDocumentExportQuotaKind QuotaKind { get; private set; }
    }

    public sealed class IntegrationWorkflowCommandDependency
    {
        public Guid DocumentId { get; set; }
        public bool WaitingForIndex { get; set; }
    }
}
