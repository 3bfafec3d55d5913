/*
 * Lets a whole Infragistics filter collection be assigned to a serializable list of ColumnFilter2,
 * converting each filter through the explicit operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Web.UI.GridControls;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region ColumnFilters2

    [Serializable()]
    public class ColumnFilters2 : List<ColumnFilter2>
    {
        public ColumnFilters2()
        {
        }

        public ColumnFilters2(IEnumerable<ColumnFilter2> collection)
            : base(collection)
        {
        }

        public ColumnFilters2(Int32 capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Pre-sizes the list to the source count; a single unexpected condition type throws and
        /// aborts the whole conversion.
        /// </summary>
        public static implicit operator ColumnFilters2(ColumnFilters columnFilters)
        {
            ColumnFilters2 cf2 = new ColumnFilters2(columnFilters.Count);
            foreach (ColumnFilter cf in ((ColumnFilters)columnFilters))
            {
                cf2.Add((ColumnFilter2)cf);
            }

            return cf2;
        }
    }

    #endregion
}
