/*
 * Sage50Canada integration editor view: it has the same company fields as the Sage50 view plus
 * CompanySaiFilePath, all read and written, and a write-only remove pane flag.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string CompanyName { get; set; }
        string CompanyUserName { get; set; }
        string CompanyPassword { get; set; }
        string CompanySaiFilePath { get; set; }

        bool ShowRemovePane { set; }
        //
    }
}
