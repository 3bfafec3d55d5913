/*
 * Workday single report field view: it offers Initialize, a recursive re-id of its controls from a
 * main id plus a suffix, and write-only setters for the input field choices, the selected input
 * field and the output field name.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls
{
    public interface SingleReportFieldView_I : IUserControlViewBase
    {
        void Initialize();

        void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix);

        IOnDemandComboBoxDataSource InputFieldsDataSource { set; }
        OnDemandComboBoxValue SelectedInputField { set; }
        string OutputField { set; }
    }
}
