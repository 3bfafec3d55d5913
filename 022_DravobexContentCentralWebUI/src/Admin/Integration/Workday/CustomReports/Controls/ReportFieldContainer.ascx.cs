/*
 * Builds the editable list of report field rows and turns the posted form back into report field
 * arrays. On load, the control creates a presenter and adds one SingleReportField row per item in
 * ItemsDataSource. For each row, the presenter gives it a two-digit id suffix, a combo box of
 * input field names and an optional preselected input field. The field name lists travel to and
 * from the browser as JSON in hidden inputs. The static GetFieldsFromFormData reads those hidden
 * values and the posted combo box selections to rebuild the output and input field arrays.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls
{
    //============================================================================
    public class ReportFieldContainer : UserControlViewBase, ReportFieldContainerView_I
    {
        public ReportFieldContainer()
        {
        }
        public ReportFieldContainer(NameValueCollection formData_optional) : this()
        {
        }

        /// <summary>
        /// The presenter is built from the query string, so SetupExistingFields can only add rows
        /// for data that was set on the control before it loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new ReportFieldContainerPresenter(this, Request.QueryString);
            SetupExistingFields();
        }

        /// <summary>
        /// Adds one row per output field, numbering the rows 0, 1, 2 in the order of
        /// ItemsDataSource. If ItemsDataSource is null, no rows are added.
        /// </summary>
        private void SetupExistingFields()
        {
            HtmlGenericControl mainTable = HtmlHelper.GetGenericControlByClassName(this.Controls, "__reportFieldsTable");

            ReportFieldContainerPresenter presenter = (ReportFieldContainerPresenter)_presenter;

            int rowIndex = 0;
            var items = presenter.GetItemSelectionDataSource();

            if (items != null)
            {
                foreach (OutputReportField outputReportField in presenter.GetItemSelectionDataSource())
                {
                    // Each row is added to the fields table first and set up by the presenter
                    // afterwards.
                    SingleReportField singleReportFieldRow = (SingleReportField)LoadControl(@"~/Admin/Integration/Workday/CustomReports/Controls/SingleReportField.ascx");
                    mainTable.Controls.Add(singleReportFieldRow);

                    presenter.SetupNewSingleReportFieldRow(singleReportFieldRow, rowIndex++, outputReportField.Name, outputReportField.InputFieldName);
                }
            }
        }

        public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            return null;
        }

        public string[] InputFieldDataSource { get; set; }

        public OutputReportField[] ItemsDataSource { get; set; }

        /// <summary>
        /// The getters read the posted form data, while the setters write to the server-side
        /// controls. A value set in this request is therefore not returned by the getter until it
        /// has been posted back.
        /// </summary>
        public string OutputFieldNamesJson
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, null, "hidden_outputFieldNamesJson"); }
            set { ((HtmlInputHidden)FindControl("hidden_outputFieldNamesJson")).Value = value; }
        }
        public string OutputFieldNamesCsvSpecificJson
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, null, "hidden_outputFieldNamesCsvSpecificJson"); }
            set { ((HtmlInputHidden)FindControl("hidden_outputFieldNamesCsvSpecificJson")).Value = value; }
        }
        public string OutputFieldNamesCsvSpecific
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, null, "textbox_outputFieldNamesCsvSpecific", false); }
            set { ((TextBox)FindControl("textbox_outputFieldNamesCsvSpecific")).ValueAsString = value.ToString(); }
        }

        public string InputFieldNamesJson
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, null, "hidden_inputFieldNamesJson"); }
            set { ((HtmlInputHidden)FindControl("hidden_inputFieldNamesJson")).Value = value; }
        }
    }

    //============================================================================
    public class ReportFieldContainerPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Keeps the view under its specific interface, so that ItemsDataSource and
        /// InputFieldDataSource can be reached without a cast.
        /// </summary>
        public ReportFieldContainerPresenter(ReportFieldContainerView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
        }

        public OutputReportField[] GetItemSelectionDataSource()
        {
            return _localView.ItemsDataSource;
        }

        private static DataTable GetEmpty1dDataTable()
        {
            DataTable inputFieldsDataTable = new DataTable();
            inputFieldsDataTable.Columns.Add();

            return inputFieldsDataTable;
        }

        /// <summary>
        /// The row's ids are suffixed before its combo box is given a data source. The selected
        /// input field is only set when a name is given, so an empty or null name leaves the combo
        /// box unselected.
        /// </summary>
        public void SetupNewSingleReportFieldRow(SingleReportFieldView_I singleReportFieldView, int controlIndex, string outputFieldName, string inputFieldName)
        {
            singleReportFieldView.Initialize();
            // The index is formatted with "D2", so row 3 gets the suffix "03" and row 12 gets
            // "12".
            singleReportFieldView.SetControlIdsWithSuffixRecursive("singleReportFieldRowContainer", controlIndex.ToString("D2"));
            singleReportFieldView.InputFieldsDataSource = GetOnDemandComboBoxDataSource("odcb_inputField");
            singleReportFieldView.OutputField = outputFieldName;

            if (!string.IsNullOrEmpty(inputFieldName))
            {
                singleReportFieldView.SelectedInputField = new OnDemandComboBoxValue(inputFieldName, false);
            }
        }

        /// <summary>
        /// Each of the three hidden JSON arrays gives null when it is missing or empty. Otherwise
        /// it is mapped name by name into report field objects, and CSV-only outputs are flagged
        /// with IsCsvSpecificField. Regular output fields also take their InputFieldName from the
        /// posted combo box selections.
        /// </summary>
        public static OutputReportField[] GetFieldsFromFormData(NameValueCollection formData, out OutputReportField[] outputReportFieldsCsvSpecific, out InputReportField[] inputReportFields)
        {
            string inputFieldNamesJson = formData["hidden_inputFieldNamesJson"];
            if (string.IsNullOrEmpty(inputFieldNamesJson)) { inputReportFields = null; }
            else
            {
                inputReportFields = inputFieldNamesJson.ClientDataFromJson<string[]>().Select(x => new InputReportField() { Name = x }).ToArray();
            }

            #region Regular OuputReportFields
            string outputFieldNamesJson = formData["hidden_outputFieldNamesJson"];
            OutputReportField[] outputReportFields;

            if (string.IsNullOrEmpty(outputFieldNamesJson)) { outputReportFields = null; } 
            else
            {
                outputReportFields = outputFieldNamesJson.ClientDataFromJson<string[]>().Select(x => new OutputReportField() { Name = x }).ToArray();
              
                // The combo box ids are sorted by the numeric value of their suffix, not as text.
                // For example, suffixes "02", "10", "1" give the order 1, 2, 10. Match.Value
                // leaves out the "$_ODCB_DisplayInput" part, because the regex matches it only as
                // a lookahead.
                var odcbInputFields = formData.AllKeys
                      .Where(x => _odbcInputFieldDisplayInputRegex.IsMatch(x))
                      .OrderBy(x => Convert.ToInt32(_odbcInputFieldDisplayInputRegex.Match(x).Groups["Suffix"].Value))
                      .Select(x => _odbcInputFieldDisplayInputRegex.Match(x).Value).ToArray();
                // Output names are paired with combo boxes by position. This relies on there being
                // one combo box for each name in the hidden JSON, in the same order.
                for (int i = 0, l = outputReportFields.Length; i < l; i++)
                {
                    outputReportFields[i].InputFieldName = OnDemandComboBox.GetSelectedValueByFormDataAndId(formData, odcbInputFields[i]).Value;
                }
            }
            #endregion

            #region ONLY CSV Format Ouput Fields
            string outputFieldNamesCsvSpecificJson = formData["hidden_outputFieldNamesCsvSpecificJson"];

            if (string.IsNullOrEmpty(outputFieldNamesCsvSpecificJson)) { outputReportFieldsCsvSpecific = null; }
            else
            {
                outputReportFieldsCsvSpecific = outputFieldNamesCsvSpecificJson.ClientDataFromJson<string[]>().Select(x => new OutputReportField() { Name = x, IsCsvSpecificField = true }).ToArray();
            }
            #endregion
          
            return outputReportFields;
        }

        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            // The input field combo box lists InputFieldDataSource, or an empty list when that is
            // null. Any other id gets an empty one-column table.
            if (id == "odcb_inputField") { return new OnDemandComboBoxStringArrayDataSource(_localView.InputFieldDataSource ?? new string[0]); }

            return new OnDemandComboBox1dDataTableDataSource(GetEmpty1dDataTable());
        }

        private ReportFieldContainerView_I _localView { get; set; }

        /// <summary>
        /// Matches posted keys such as "odcb_inputField07$_ODCB_DisplayInput" and captures "07" as
        /// Suffix. The keys must end with that display-input part.
        /// </summary>
        private static Regex _odbcInputFieldDisplayInputRegex = new Regex(@"^(odcb_inputField)(?<Suffix>\d+)(?=\$_ODCB_DisplayInput$)");
    }
}
