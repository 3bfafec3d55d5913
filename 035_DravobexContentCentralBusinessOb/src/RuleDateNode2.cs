/*
 * A date filter node whose text form uses the date format given when it is built; the converter
 * from Infragistics filters passes "MM/dd/yyyy".
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region RuleDateNode2

    [Serializable()]
    public class RuleDateNode2 : FilteringNode2<DateTimeFilterRules2, DateTime>
    {
        #region Private fields

        String dateFormat;

        #endregion

        #region Constructors

        public RuleDateNode2(String dateFormat)
        {
            this.dateFormat = dateFormat;
        }

        #endregion

        #region FilteringNode2 Members

        protected override String getValueAsString()
        {
            return Value.ToString(dateFormat);
        }

        #endregion
    }

    #endregion
}
