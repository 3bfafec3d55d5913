using System;
using System.Globalization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// One value mapped to a Workday field: the raw value taken from the document, plus the
    /// Workday ID type (for example "Supplier_Reference_ID") that reference fields are sent with.
    /// </summary>
    public class ServiceOperationFieldValue
    {
        public object RawValue { get; set; }

        /// <summary>
        /// The Workday ID type for reference fields; null when the field is not a reference or no
        /// type was chosen.
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// The raw value as invariant text, or null when there is no raw value.
        /// </summary>
        public string FormattedValue_IfPropertyIsString
        {
            get { return RawValue == null ? null : Convert.ToString(RawValue, CultureInfo.InvariantCulture); }
        }

        public static ServiceOperationFieldValue FromRawValue(object rawValue, string valueType = null)
        {
            return new ServiceOperationFieldValue { RawValue = rawValue, ValueType = valueType };
        }
    }
}
