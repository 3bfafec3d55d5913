/*
 * Workday custom report field container view. Output field names come as JSON, as CSV-specific
 * JSON and as a CSV-specific string. Input field names come as JSON and as a string array, and the
 * items are OutputReportField objects. All of these are read and written.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls
{
    public interface ReportFieldContainerView_I : IUserControlViewBase
    {
        string OutputFieldNamesJson { get; set; }

        string OutputFieldNamesCsvSpecificJson { get; set; }
        string OutputFieldNamesCsvSpecific { get; set; }

        string InputFieldNamesJson { get; set; }
        string[] InputFieldDataSource { get; set; }

        OutputReportField[] ItemsDataSource { get; set; }
    }
}
