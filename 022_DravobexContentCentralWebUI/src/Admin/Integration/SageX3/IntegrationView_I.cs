/*
 * SageX3 integration editor view: connection name, user name, password, server name, port and web
 * service pool alias are read and written as strings, alongside HTTPS and logging flags. Port is
 * held as a string, not a number, and the remove pane flag can only be written.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string ConnectionName { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        bool UseHttps { get; set; }
        string ServerName { get; set; }
        string Port { get; set; }
        string WebServicePoolAlias { get; set; }
        bool EnableLogging { get; set; }

        bool ShowRemovePane { set; }
        //
    }
}
