/*
 * Workday integration editor view. Connection name, user name, tenant id and base URL are read and
 * written, while password and confirmation are read-only clear text. The API version is read as a
 * combo box value whose choices come from SetApiVersionsDataSource over the Versions enum, with an
 * optional default. The remove and custom-report button flags can only be written.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string ConnectionName { get; set; }
        string UserName { get; set; }
        string PasswordClearText { get; }
        string ConfirmPasswordClearText { get; }

        string TenantId { get; set; }
        OnDemandComboBoxValue ApiVersion { get; }
        string BaseURL { get; set; }

        bool ShowRemoveButton { set; }
        bool ShowCustomReportsButton { set; }
        //

        void SetApiVersionsDataSource(OnDemandComboBoxEnumDataSource<Versions> dataSource, Versions? defaultVersion);
    }
}
