/*
 * Epicor integration editor view. Connection name, app pool host and instance, user name and API
 * key are read and written as strings. Password and confirmation are read-only, so they cannot be
 * written back through this interface. API version and license are read as combo box values; their
 * choices come from the two data-source setters, each of which takes an optional default. The
 * request-logging flag is read and written, and the remove pane flag can only be written.
 */
using EpicorRestAPI;
using EpicorLicenseType = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.EpicorLicenseType;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
    public interface IntegrationView_I : IViewBase
    {
        //
        // Properties
        //
        string ConnectionName { get; set; }

        string AppPoolHost { get; set; }
        string AppPoolInstance { get; set; }
        string UserName { get; set; }
        string Password { get; }
        string ConfirmPassword { get; }
        string ApiKey { get; set; }

        bool LogRequests { get; set; }
        OnDemandComboBoxValue ApiVersion { get; }
        OnDemandComboBoxValue License { get; }

        bool ShowRemovePane { set; }
        //

        void SetApiVersionsDataSource(OnDemandComboBoxEnumDataSource<EpicorRestVersion> dataSource, EpicorRestVersion? defaultVersion);
        void SetLicenseDataSource(OnDemandComboBoxEnumDataSource<EpicorLicenseType> dataSource, EpicorLicenseType? defaultLicense);
    }
}
