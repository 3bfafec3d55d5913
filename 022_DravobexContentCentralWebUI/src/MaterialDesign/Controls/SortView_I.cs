/*
 * Sort view that takes selected column and direction values, a redirect URL for apply, and a
 * visibility flag for catalog-level sort.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public interface SortView_I : FilterSortBaseView_I
    {
        OnDemandComboBoxValue SelectedSortColumn { set; }
        OnDemandComboBoxValue SelectedSortDirection { set; }
        string OnApplyRedirectUrl { set; }
        bool SetCatalogSortVisible { set; }
    }
}
