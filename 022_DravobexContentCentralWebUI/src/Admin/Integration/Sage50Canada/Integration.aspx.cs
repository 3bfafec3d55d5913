/*
 * Code-behind for the Sage 50 Canada connection settings page, exposing its text boxes to a
 * presenter through IntegrationView_I. The constructor limits the page to admins holding the
 * Integrations permission. On a normal load OnLoad builds an IntegrationPresenter from the query
 * string; Ajax calls get a presenter built over a new page instance and the posted form data. Each
 * text property reads through ComponentHelper and writes straight to its control.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada {
  public class Integration: ViewBase,IntegrationView_I {

    #region Web Controls

    /// <summary>
    /// Panel for settings.
    /// </summary>
    protected HtmlGenericControl div_settings;

    /// <summary>
    /// Sage 50 Canada Company Name.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyName;

    /// <summary>
    /// Usernmae used to export to Sage 50 Canada.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyUserName;

    /// <summary>
    /// Passwrod used to export to Sage 50 Canada.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyPassword;

    /// <summary>
    /// SAI file path.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companySaiFilePath;

    /// <summary>
    /// Panel for remove connection.
    /// </summary>
    protected HtmlGenericControl div_remove;


    #endregion


    #region Constructors

    /// <summary>
    /// Sets the access requirement the base class reads: an admin who holds the Integrations
    /// permission.
    /// </summary>
    protected Integration() {
      RequireAdmin = true;
      AdminPermission = PermissionType.Integrations;
    }

    #endregion



    #region Methods

    protected override void OnLoad( EventArgs e ) {
      base.OnLoad( e );

      this.ContentContainer_ForcedContentMode = ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.evenpadding;
      // Created after base.OnLoad and the content mode are set; the presenter receives the query
      // string as its form data.
      this._presenter = new IntegrationPresenter(this, Request.QueryString);
    }

    /// <summary>
    /// Ajax entry point: a new page instance serves as the view, formData carries the posted
    /// values, and the true flag marks the call as Ajax.
    /// </summary>
    public override MaterialDesignPresenter Ajax_GetPresenter( NameValueCollection formData ) =>
      new IntegrationPresenter( new Integration(), formData, true );

    #endregion



    #region View Interface

    /// <summary>
    /// Getters pass ComponentHelper the posted form data, the control and an ID string equal to the
    /// control's field name; setters write the control directly.
    /// </summary>
    public string CompanyName {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_companyName, "textbox_companyName" );
      set => textbox_companyName.ValueAsString = value;
    }

    public string CompanyUserName {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_companyUserName, "textbox_companyUserName" );
      set => textbox_companyUserName.ValueAsString = value;
    }

    public string CompanyPassword {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_companyPassword, "textbox_companyPassword" );
      set => textbox_companyPassword.ValueAsString = value;
    }

    public string CompanySaiFilePath {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_companySaiFilePath, "textbox_companySaiFilePath" );
      set => textbox_companySaiFilePath.ValueAsString = value;
    }

    /// <summary>
    /// Write-only: the presenter can show or hide the remove-connection panel but never reads it
    /// back.
    /// </summary>
    public bool ShowRemovePane {
      set => div_remove.Visible = value;
    }

    #endregion
  }
}
