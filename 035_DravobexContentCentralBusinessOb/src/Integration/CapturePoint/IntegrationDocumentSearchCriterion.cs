using System;
using System.Globalization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// A validated search value in storage form: exactly one of TextValue, DateValue (with its
    /// day's upper bound) or NumericValue is set.
    /// </summary>
    public sealed class IntegrationDocumentSearchCriterion
    {
        public Guid FieldId { get; set; }
        public string FieldName { get; set; }
        public string ValueType { get; set; }
        public bool UsesMemoColumn { get; set; }
        public string TextValue { get; set; }
        public DateTime? DateValue { get; set; }
        public DateTime? DateUpperValue { get; set; }
        public decimal? NumericValue { get; set; }

        /// <summary>
        /// The value as one invariant string: yyyy-MM-dd for dates, invariant numbers, or the text.
        /// </summary>
        public string CanonicalValue
        {
            get
            {
                if (DateValue.HasValue)
                    return DateValue.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (NumericValue.HasValue)
                    return NumericValue.Value.ToString(CultureInfo.InvariantCulture);
                return TextValue;
            }
        }
    }
}
