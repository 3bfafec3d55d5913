/*
 * MDCRM integration editor view: server address, company name, user name and password are read and
 * written as strings, and the remove pane flag can only be written.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.MDCRM
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string ServerAddress { get; set; }
        string CompanyName { get; set; }
        string CompanyUserName { get; set; }
        string CompanyPassword { get; set; }

        bool ShowRemovePane { set; }
        //
    }
}
