/*
 * Code-behind for a user control that shows one report field row: an on-demand combo box for the
 * input field and a label for the output field. OnLoad first locates the row container by its CSS
 * class, then creates the presenter and binds the combo box to the data source set through the
 * view interface. Controls inside the row are found by ID prefix because
 * SetControlIdsWithSuffixRecursive can add a suffix to their IDs.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls {
  public class SingleReportField: UserControlViewBase, SingleReportFieldView_I {

    #region Properties

    private OnDemandComboBoxStringArrayDataSource _inputFieldDataSource;
    private OnDemandComboBoxValue _selectedInputField;

    private HtmlGenericControl _singleReportFieldContainer;

    #endregion


    #region Methods

    protected override void OnLoad( EventArgs e ) {
      // Initialize must run before the setters and ConfigureOnDemandComboBoxes, which all search
      // inside the container it finds.
      Initialize();
      base.OnLoad( e );

      this._presenter = new SingleReportFieldPresenter(this,Request.QueryString);
      

      // Binds with _inputFieldDataSource, which stays null unless InputFieldsDataSource was set
      // earlier.
      ConfigureOnDemandComboBoxes();
    }

    public void Initialize() {
      // Guarded so repeated calls keep the container found the first time.
      if (this._singleReportFieldContainer == null) {
        this._singleReportFieldContainer = 
          Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetGenericControlByClassName(this.Controls, "__reportFieldsTableRow",null);
      }
    }

    
    public void ConfigureOnDemandComboBoxes() {

      OnDemandComboBox odcbInputField = GetOnDemandComboBoxByIdStart(_singleReportFieldContainer.Controls, "odcb_inputField");      
      odcbInputField.DataSource = _inputFieldDataSource;
      odcbInputField.DataBind();
    }




    #endregion






    #region View Interface

    public IOnDemandComboBoxDataSource InputFieldsDataSource {
      set {
        // Exact type match: a subclass of OnDemandComboBoxStringArrayDataSource is rejected too.
        if (value.GetType() != typeof(OnDemandComboBoxStringArrayDataSource)) {
          throw new Exception("InputFieldsDataSource must be of type "+typeof(OnDemandComboBoxStringArrayDataSource).Name);
        }
        this._inputFieldDataSource = (OnDemandComboBoxStringArrayDataSource)value;
      }
    }

    /// <summary>
    /// Stores the value and selects it in the combo box at once, so the container must already have
    /// been found.
    /// </summary>
    public OnDemandComboBoxValue SelectedInputField {
      set {
        this._selectedInputField = value;
        (GetOnDemandComboBoxByIdStart(_singleReportFieldContainer.Controls, "odcb_inputField") as OnDemandComboBox).SetSelectedValue(value);
      }
    }


    public string OutputField {
      set {
        Label label_outputField = FindControlByIdStart<Label>(this._singleReportFieldContainer.Controls, "label_outputField") as Label;
        if (label_outputField!=null) {
          label_outputField.Text = value;
        }
      }
    }

    /// <summary>
    /// After suffixing, the exact IDs change, which is why the lookups in this class match by ID
    /// prefix.
    /// </summary>
    public void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix) {
      HtmlHelper.SetControlIdsWithSuffixRecursive(this,mainId,idSuffix);
    }
    #endregion






    #region Helpers

    private OnDemandComboBox GetOnDemandComboBoxByIdStart(ControlCollection controls,string id) {
      return FindControlByIdStart<OnDemandComboBox>(controls,id);                   
    }


    /// <summary>
    /// Finds the first contol of type T in controls of type System.Web.UI.Control and with ID starting with provided id string.
    /// </summary>
    /// <typeparam name="T">Type to search for.</typeparam>
    /// <param name="controls">Control collection to search.</param>
    /// <param name="id">ID beginning string.</param>
    /// <returns>Control of type T with ID beginning with provided id string.</returns>
    private T FindControlByIdStart<T>(ControlCollection controls,string id) where T:Control {
      // Searches only the direct children in controls, not nested ones; First throws
      // InvalidOperationException when nothing matches.
      return (T)controls
        .Cast<Control>()
        .First(x => (x is T) && x.ID!=null && x.ID.StartsWith(id));
    }


    #endregion
  }
}
