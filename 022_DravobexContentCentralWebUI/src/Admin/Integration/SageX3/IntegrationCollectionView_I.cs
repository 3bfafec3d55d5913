/*
 * SageX3 integration list view; its single member is a write-only add-hint flag.
 */
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard;
using Dravobex.ContentCentral.WebUI.Base;
using Infragistics.WebUI.Shared;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3
{
    public interface IntegrationCollectionView_I : IViewBase
    {
        bool ShowAddHint { set; }
    }
}
