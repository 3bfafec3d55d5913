/*
 * Code-behind for the Sage X3 integration list page, shown as cards with the integration-items
 * theme. It requires an admin with the Integrations permission and passes the query string to an
 * IntegrationCollectionPresenter; Ajax calls get a presenter over a new page instance and the
 * posted form data.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {
  public class IntegrationCollection: ViewBase,IntegrationCollectionView_I {

    #region Web Controls

    protected ContentAddButton contentaddbutton;
    protected HtmlGenericControl div_noItemsHint;
    #endregion

    #region Constructors

    /// <summary>
    /// Admin-only, and only with the Integrations permission.
    /// </summary>
    protected IntegrationCollection() {
      RequireAdmin = true;
      AdminPermission = PermissionType.Integrations;
    }

    #endregion

    #region Methods

    protected override void OnLoad( EventArgs e ) {
      base.OnLoad( e );

      ContentContainer_ForcedContentMode = ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.cards;
      ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrationItems";
      this.Toolbar_Title = Dravobex.ContentCentral.WebUI.Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_SageX3;
      
      // Makes the container reload the cards when the page is reached through the browser back
      // button.
      this.ContentContainer_RefreshContentOnBrowserBackButton = true;


      this._presenter = new IntegrationCollectionPresenter(
       this,
       Request.QueryString);
    }


    public override MaterialDesignPresenter Ajax_GetPresenter( NameValueCollection formData ) =>
      new IntegrationCollectionPresenter( new IntegrationCollection(), formData, true );

    #endregion


    #region View Interface  

    /// <summary>
    /// Write-only; the presenter sets it from whether the total count is zero.
    /// </summary>
    public bool ShowAddHint {
      set => div_noItemsHint.Visible = value;
    }

    #endregion
  }
}
