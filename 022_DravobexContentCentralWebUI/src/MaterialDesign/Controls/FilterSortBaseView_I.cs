/*
 * Shared filter/sort view base that sets the URL to redirect to on apply.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public interface FilterSortBaseView_I : IUserControlViewBase
    {
        string OnApplyRedirectUrl { set; }
    }
}
