/*
 * Sage50 integration list view with just a write-only add-hint flag.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50
{
    public interface IntegrationCollectionView_I : IViewBase
    {
        bool ShowAddHint { set; }
    }
}
