/*
 * Code-behind for the Sage X3 connection settings page, exposing its text boxes and check boxes
 * through IntegrationView_I so IntegrationPresenter can fill and read them. The constructor limits
 * the page to admins holding the Integrations permission. On a normal load OnLoad creates the
 * presenter from the query string, and the presenter copies the saved settings into the controls.
 * Ajax calls instead get a presenter over a new page instance and the posted form data, and the
 * values are read back through the getters.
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

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {
  public class Integration: ViewBase,IntegrationView_I {

    #region Web Controls

    /// <summary>
    /// Panel for settings.
    /// </summary>
    protected HtmlGenericControl div_settings;

    /// <summary>
    /// The panel content.
    /// </summary>
    protected Panel panelContent;

    /// <summary>
    /// Display name for connection.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_connectionName;

    /// <summary>
    /// Usernmae used to login to Sage X3.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_userName;

    /// <summary>
    /// Passwrod used to logint o Sage X3.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_password;

    /// <summary>
    /// Checkbox to use a secure connection.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_useSecureConnection;

    /// <summary>
    /// Server name.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_serverName;

    /// <summary>
    /// Port number.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_port;

    /// <summary>
    /// Alias.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_webServicePoolAlias;

    /// <summary>
    /// Checkbox to enable logging.
    /// </summary>
    protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_enableLogging;

    /// <summary>
    /// Panel for remove connection.
    /// </summary>
    protected HtmlGenericControl div_remove;

    #endregion


    #region Constructors

    /// <summary>
    /// Admin-only, and only with the Integrations permission.
    /// </summary>
    protected Integration() {
      RequireAdmin = true;
      AdminPermission = PermissionType.Integrations;
    }

    #endregion



    #region Methods

    /// <summary>
    /// base.OnLoad runs first; the presenter is created last because its constructor immediately
    /// writes settings into these controls.
    /// </summary>
    protected override void OnLoad( EventArgs e ) {
      base.OnLoad( e );

      this.ContentContainer_ForcedContentMode = ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.evenpadding;
      this._presenter = new IntegrationPresenter(this, Request.QueryString);
    }

    /// <summary>
    /// Because isAjax is true the presenter skips Initialize, so this new instance's controls are
    /// never filled; Ajax_GetContent reads values through the getters, which receive formData.
    /// </summary>
    public override MaterialDesignPresenter Ajax_GetPresenter( NameValueCollection formData ) =>
      new IntegrationPresenter( new Integration(), formData, true );

    #endregion



    #region View Interface

    /// <summary>
    /// Each getter passes ComponentHelper the form data, the control and an ID string equal to the
    /// control's field name; each setter writes the control directly.
    /// </summary>
    public string ConnectionName {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_connectionName, "textbox_connectionName" );
      set => textbox_connectionName.ValueAsString = value;
    }

    public string UserName {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_userName, "textbox_userName" );
      set => textbox_userName.ValueAsString = value;
    }

    public string Password {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_password, "textbox_password" );
      set => textbox_password.ValueAsString = value;
    }

    /// <summary>
    /// Maps to the secure-connection check box and is read through GetCheckBoxValue rather than the
    /// text box helper.
    /// </summary>
    public bool UseHttps {
      get => ComponentHelper.GetCheckBoxValue( this._formData, checkbox_useSecureConnection, "checkbox_useSecureConnection" );
      set => checkbox_useSecureConnection.Checked = value;
    }

    public string ServerName {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_serverName, "textbox_serverName" );
      set => textbox_serverName.ValueAsString = value;
    }

    /// <summary>
    /// Kept as text; the presenter trims it before storing it in the settings.
    /// </summary>
    public string Port {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_port, "textbox_port" );
      set => textbox_port.ValueAsString = value;
    }

    public string WebServicePoolAlias {
      get => ComponentHelper.GetTextBoxValue( this._formData, textbox_webServicePoolAlias, "textbox_webServicePoolAlias" );
      set => textbox_webServicePoolAlias.ValueAsString = value;
    }

    public bool EnableLogging {
      get => ComponentHelper.GetCheckBoxValue( this._formData, checkbox_enableLogging, "checkbox_enableLogging" );
      set => checkbox_enableLogging.Checked = value;
    }

    /// <summary>
    /// Write-only; Initialize sets it to true once the integration id is found.
    /// </summary>
    public bool ShowRemovePane {
      set => div_remove.Visible = value;
    }

    #endregion
  }
}
