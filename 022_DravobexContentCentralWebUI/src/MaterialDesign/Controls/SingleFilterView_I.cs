/*
 * One filter row. It takes data sources and selections for the filter item, the match type and
 * restricted match values, and client scripts for change and removal. Initialize prepares the row.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public interface SingleFilterView_I : IUserControlViewBase
    {
        void Initialize();
        /// <summary>
        /// Applies the main id and a suffix to the row's controls recursively, so several filter
        /// rows can coexist on one page with distinct client ids.
        /// </summary>
        void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix);
        IOnDemandComboBoxDataSource FilterItemDataSource { set; }
        IOnDemandComboBoxDataSource MatchTypeDataSource { set; }
        string FilterItem_ClientEvents_OnChange { set; }
        string MatchType_ClientEvents_OnChange { set; }
        OnDemandComboBoxValue SelectedFilterItem { set; }
        OnDemandComboBoxValue SelectedMatchType { set; }
        string SelectedMatchValue { set; }
        IOnDemandComboBoxDataSource RestrictedMatchValuesDataSource { set; }
        string RemoveItem_ClientEvents_OnClick { set; }
        string MatchValueOnChangeScriptContent { set; }
    }
}
