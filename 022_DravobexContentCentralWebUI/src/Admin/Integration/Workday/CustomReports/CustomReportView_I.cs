/*
 * Workday custom report editor view. Name, base URL and relative URL are read and written as
 * strings, and the remove button flag can only be written. The ReportFields members mirror
 * ReportFieldContainerView_I: the input field choices and the OutputReportField items can only be
 * written here, while the JSON and CSV-specific name forms are read and written.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
    public interface CustomReportView_I : IViewBase
    {
        //
        // Properties
        //
        string Name { get; set; }
        string BaseURL { get; set; }
        string RelativeURL { get; set; }

        bool ShowRemoveButton { set; }

        //
        // Report Fields
        //
        string[] ReportFieldsInputFieldDataSource { set; }
        OutputReportField[] ReportFieldsItemsDataSource { set; }
        string ReportFieldsInputFieldNamesJson { get; set; }
        string ReportFieldsOutputFieldNamesJson { get; set; }

        string ReportFieldsOutputFieldNamesCsvSpecificJson { get; set; }
        string ReportFieldsOutputFieldNamesCsvSpecific { get; set; }
        //
    }
}
