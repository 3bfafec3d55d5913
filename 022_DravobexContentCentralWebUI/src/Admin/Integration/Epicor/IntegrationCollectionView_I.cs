/*
 * Epicor integration list view; its only member is a write-only add-hint flag.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
    public interface IntegrationCollectionView_I : IViewBase
    {
        bool ShowAddHint { set; }
    }
}
