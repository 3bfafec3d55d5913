/*
 * Workday custom report list view, whose only member is a write-only add-hint flag.
 */
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
    public interface CustomReportCollectionView_I : IViewBase
    {
        bool ShowAddHint { set; }
    }
}
