using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Defines the view for filtering a set of API data: one SingleFilter row per filter already
    /// applied to the list (an empty row when none is), new rows on request, and Apply.
    /// </summary>
    public class Filter : FilterSortBase, FilterView_I
    {
        #region Constructors

        public Filter() : base()
        {
        }

        public Filter(NameValueCollection formData_optional) : base(formData_optional)
        {
        }

        #endregion

        #region Methods | ASPX Page Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            FilterPresenter presenter = new FilterPresenter(this, Request.QueryString);
            _presenter = presenter;

            // The row script needs the match types of each data type and the restrictions of each
            // column.
            AddControl(HtmlHelper.GetScriptAsControl(presenter.Build_singlefilter_getMatchTypeDataSourceFromSelectionOrDataType_JavaScriptDeclarations()));

            ColumnFilters2 filters = presenter.GetItemSelectionDataSource();
            if (filters != null)
            {
                int controlIndex = 0;
                foreach (ColumnFilter2 columnFilter in filters)
                {
                    SingleFilter singleFilter = (SingleFilter)LoadControl("~/MaterialDesign/Controls/SingleFilter.ascx");
                    presenter.SetupNewSingleFilterRow(singleFilter, controlIndex++, columnFilter);
                    singleFilter.ConfigureOnDemandComboBoxes();
                    AddFilterRow(singleFilter);
                }
            }
        }

        #endregion

        #region Implementation of FilterView_I

        public void AddFilterRow(Control singleFilter)
        {
            // Rows go into the element with class "filterRows"; without it they follow the panel.
            HtmlGenericControl rows = HtmlHelper.GetGenericControlByClassName(Controls, "filterRows");
            if (rows != null) rows.Controls.Add(singleFilter);
            else AddControl(singleFilter);
        }

        /// <summary>
        /// Where to redirect after successfully applying the filter.
        /// </summary>
        public string OnApplyRedirectUrl
        {
            set
            {
                Button btn = (Button)Dravobex.ContentCentral.WebUI.Base.Utility.Utility.FindControlRecursive(this, "__actionbox_button_go");
                btn.ClientEvents_OnClick = "filterandsort_applyFilter('" + value + "');";
            }
        }

        #endregion

        #region AJAX Request Handling

        /// <summary>
        /// Answers a request for a new filter row (with its restrictions) or applies the posted
        /// filter (_FAS_SelectedFilter); returns null when the request names neither.
        /// </summary>
        public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            _FAS_RequestType request;
            Enum.TryParse(formData[Constants._FAS_FormKey_Request], out request);

            if (request == _FAS_RequestType.GetNewFilterRow)
            {
                return new FilterPresenter(this, formData, true).Ajax_GetNewFilterRow(true);
            }
            if (formData[Constants._FAS_FormKey_Type] == null)
            {
                return null;
            }
            return new FilterPresenter(new Filter(), formData, true).Ajax_ApplyFilter();
        }

        #endregion
    }
}
