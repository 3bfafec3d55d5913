/*
 * Converts grid filters between the Infragistics filter types and serializable copies made of a
 * column key, a data type and a typed condition node. The explicit operator reads an Infragistics
 * filter, picks the matching date, number or text node by the condition's runtime type, and
 * records the data type. ToInfragisticsColumnFilter rebuilds an Infragistics filter for a given
 * grid from the stored node.
 */
using System;
using Infragistics.Web.UI.GridControls;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region ColumnFilter2

    [Serializable()]
    public class ColumnFilter2
    {
        #region Properties

        /// <summary>
        /// Column the filter applies to; CreateFilterClauses switches on this key to choose the SQL
        /// source.
        /// </summary>
        public String ColumnKey
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by the explicit operator; ToInfragisticsColumnFilter does not read it.
        /// </summary>
        public GridColumn.TypeOfData DataType
        {
            get;
            set;
        }

        public IFilteringNode2 Condition
        {
            get;
            set;
        }

        #endregion

        #region Public Methods - LoadFromInfragisticsColumnFilter

        /// <summary>
        /// A null or unrecognised condition matches none of the type checks and ends in the
        /// exception, so every result carries a non-null Condition.
        /// </summary>
        public static explicit operator ColumnFilter2(ColumnFilter columnFilter)
        {
            ColumnFilter2 cf = new ColumnFilter2() { ColumnKey = columnFilter.ColumnKey };

            // Process the Condition object according to its type
            if (columnFilter.Condition is RuleDateNode)
            {
                RuleDateNode condition = (RuleDateNode)columnFilter.Condition;
                // The format only affects ValueAsString; the stored DateTime is unchanged.
                RuleDateNode2 condition2 = new RuleDateNode2("MM/dd/yyyy");
                // Casting one enum to another maps by underlying number, so each member of the
                // *Rules2 enums must keep the same numeric value as its Infragistics counterpart.
                condition2.Rule = (DateTimeFilterRules2)condition.Rule;
                condition2.Value = condition.Value;
                cf.Condition = condition2;
                cf.DataType = GridColumn.TypeOfData.Date;
            }
            else if (columnFilter.Condition is RuleNumberNode)
            {
                RuleNumberNode condition = (RuleNumberNode)columnFilter.Condition;
                RuleNumberNode2 condition2 = new RuleNumberNode2();
                condition2.Rule = (NumericFilterRules2)condition.Rule;
                // The Infragistics value is cast to decimal here and back to double in
                // ToInfragisticsColumnFilter.
                condition2.Value = (decimal)condition.Value;
                cf.Condition = condition2;
                cf.DataType = GridColumn.TypeOfData.Numeric;
            }
            else if (columnFilter.Condition is RuleTextNode)
            {
                RuleTextNode condition = (RuleTextNode)columnFilter.Condition;
                RuleTextNode2 condition2 = new RuleTextNode2();
                condition2.Rule = (TextFilterRules2)condition.Rule;
                condition2.Value = condition.Value;
                cf.Condition = condition2;
                cf.DataType = GridColumn.TypeOfData.Text;
            }
            else
                throw new Exception("This Infragistics FilteringNode type was not expected.");

            return cf;
        }

        #endregion

        #region Public Methods - LoadFromColumnFilter2

        /// <summary>
        /// Requires the target grid because the Infragistics filter is built for it; the node type,
        /// not DataType, selects the branch.
        /// </summary>
        public ColumnFilter ToInfragisticsColumnFilter(WebDataGrid grid)
        {
            ColumnFilter columnFilter = new ColumnFilter(grid) { ColumnKey = this.ColumnKey };
            if (this.Condition is RuleDateNode2)
            {
                RuleDateNode2 condition = (RuleDateNode2)this.Condition;
                // Same by-number enum mapping as the explicit operator, in reverse.
                RuleDateNode condition2 = new RuleDateNode() { Rule = (DateTimeFilterRules)condition.Rule, Value = condition.Value };
                columnFilter.Condition = condition2;
            }
            else if (this.Condition is RuleNumberNode2)
            {
                RuleNumberNode2 condition = (RuleNumberNode2)this.Condition;
                RuleNumberNode condition2 = new RuleNumberNode() { Rule = (NumericFilterRules)condition.Rule, Value = (double)condition.Value };
                columnFilter.Condition = condition2;
            }
            else if (this.Condition is RuleTextNode2)
            {
                RuleTextNode2 condition = (RuleTextNode2)this.Condition;
                RuleTextNode condition2 = new RuleTextNode() { Rule = (TextFilterRules)condition.Rule, Value = condition.Value };
                columnFilter.Condition = condition2;
            }
            else
                throw new Exception("This FilteringNode2 type was not expected.");

            return columnFilter;
        }

        #endregion
    }

    #endregion
}
