/*
 * QuickBooks Desktop integration editor view: the company file location, a nullable idle timeout
 * in seconds and an active-connection flag are read and written, and the remove pane flag can only
 * be written.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string CompanyFileLocation { get; set; }
        int? ConnectionIdleTimeoutInSeconds { get; set; }
        bool ShowRemovePane { set; }
        bool IsConnectionActive { get; set; }
        //
    }
}
