using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region RuleNumberNode2

    [Serializable()]
    public class RuleNumberNode2 : FilteringNode2<NumericFilterRules2, Decimal>
    {
        #region FilteringNode2 Members

        /// <summary>
        /// Returns the value with trailing fractional zeros removed, using the current culture's
        /// decimal separator. For example, 1000.00 becomes "1000" and 2.50 becomes "2.5".
        /// </summary>
        protected override String getValueAsString()
        {
            String strDecimal = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            String value = Value.ToString();

            // The value stored in this class is a decimal.  Decimals with a precision greater than zero are stored
            // as "1000.00", not "1000".  When we search the database where the column is an integer, "1000.00" will fail
            // since it is effectively a string.  This code ensures this behavior isn't encountered.
            if (value.Contains(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                value = value.TrimEnd(new char[] { '0' });
                if (value.EndsWith(strDecimal))
                    value = value.Substring(0, value.Length - 1);
            }

            return value;
        }

        #endregion
    }

    #endregion
}
