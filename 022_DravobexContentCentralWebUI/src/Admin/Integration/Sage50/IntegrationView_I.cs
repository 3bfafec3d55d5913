/*
 * Sage50 integration editor view: company name, user name and password are read and written as
 * strings, and the remove pane flag can only be written.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string CompanyName { get; set; }
        string CompanyUserName { get; set; }
        string CompanyPassword { get; set; }

        bool ShowRemovePane { set; }
        //
    }
}
