/*
 * Presenter for the single report field control; it passes the view, form data and Ajax flag to
 * the base class and keeps the view in _view.
 */
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls {
  public class SingleReportFieldPresenter: LocalUserControlMaterialDesignPresenter {

    #region Constructors

    public SingleReportFieldPresenter(SingleReportFieldView_I view,NameValueCollection formData = null,bool isAjax = false): base(view,formData,isAjax) {
      this._view = view;
    }

    #endregion
  }
}
