/*
 * Supports a single column filter. UpdateColumnFilterFromView copies the selected column, rule and
 * value from three combo boxes into a ColumnFilter2. The static helpers build the list of filter
 * rules for a data type as name/value pairs, either into a new data-table source or through any
 * caller-supplied handler, optionally limited to a given set of rules.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using static Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class SingleFilterPresenter : LocalUserControlMaterialDesignPresenter
    {
        public SingleFilterPresenter(SingleFilterView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            this._view = view;
        }

        public void UpdateColumnFilterFromView(ColumnFilter2 _filter)
        {
            // Combo boxes are read by ID with no form data passed; each ID fills one part of the
            // filter.
            _filter.ColumnKey = OnDemandComboBox.GetSelectedValueByFormDataAndId(null, "filterItem").Value;
            _filter.Condition.Rule = OnDemandComboBox.GetSelectedValueByFormDataAndId(null, "matchType").Value;
            _filter.Condition.Value = OnDemandComboBox.GetSelectedValueByFormDataAndId(null, "matchValue").Value;
        }

        public static OnDemandComboBox2dDataTableDataSource GetNameValueDataSourceByDataType(TypeOfData dataType)
        {
            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            // Each name/value pair becomes one table row, so the table rows follow the order of
            // the calls below.
            Action<string, string> addNameValueHandler = delegate (string x, string y) { dt.Rows.Add(x, y); };
            PopulateNameValueDataSourceByDataType(dataType, addNameValueHandler);
            return new OnDemandComboBox2dDataTableDataSource(dt);
        }

        public static void PopulateNameValueDataSourceByDataType(TypeOfData dataType, Action<string, string> addNameValueHandler, Enum[] onlyIncludeValues = null)
        {
            // A null filter includes every rule; an empty array includes none.
            bool noRestrictions = (onlyIncludeValues == null);

            Action<Enum> addEnumValueByNameValuePair = delegate (Enum enumValue)
            {
                // Enum equality also compares the enum type, so a TextFilterRules2 value in the
                // filter never matches a NumericFilterRules2 value with the same number.
                if (noRestrictions || onlyIncludeValues.Any(y => y.Equals(enumValue)))
                {
                    // The name is the localized description and the value is the enum's integer as
                    // text.
                    addNameValueHandler(enumValue.GetLocalizedDescription(), Convert.ToInt32(enumValue).ToString());
                }
            };

            // Rules are emitted in this fixed order, whatever the filter order: eight for numeric,
            // eight for date, six for text. For example, Numeric filtered to GreaterThan and
            // Equals yields Equals, then GreaterThan.
            switch (dataType)
            {
                case TypeOfData.Numeric:
                    addEnumValueByNameValuePair(NumericFilterRules2.Between);
                    addEnumValueByNameValuePair(NumericFilterRules2.NotBetween);
                    addEnumValueByNameValuePair(NumericFilterRules2.Equals);
                    addEnumValueByNameValuePair(NumericFilterRules2.DoesNotEqual);
                    addEnumValueByNameValuePair(NumericFilterRules2.GreaterThan);
                    addEnumValueByNameValuePair(NumericFilterRules2.GreaterThanOrEqualTo);
                    addEnumValueByNameValuePair(NumericFilterRules2.LessThan);
                    addEnumValueByNameValuePair(NumericFilterRules2.LessThanOrEqualTo);
                    break;

                case TypeOfData.Date:
                    addEnumValueByNameValuePair(DateTimeFilterRules2.Between);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.NotBetween);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.Equals);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.DoesNotEqual);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.After);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.Before);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.WithinTheLast);
                    addEnumValueByNameValuePair(DateTimeFilterRules2.OlderThan);
                    break;

                case TypeOfData.Text:
                    addEnumValueByNameValuePair(TextFilterRules2.BeginsWith);
                    addEnumValueByNameValuePair(TextFilterRules2.Contains);
                    addEnumValueByNameValuePair(TextFilterRules2.EndsWith);
                    addEnumValueByNameValuePair(TextFilterRules2.Equals);
                    addEnumValueByNameValuePair(TextFilterRules2.DoesNotContain);
                    addEnumValueByNameValuePair(TextFilterRules2.DoesNotEqual);
                    break;

                default:
                    // Any other data type throws before the handler is called at all.
                    throw new NotImplementedException();
            }
        }
    }
}
