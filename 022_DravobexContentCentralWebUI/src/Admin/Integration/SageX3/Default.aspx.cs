/*
 * Redirects a request for this folder's default page to the Sage X3 integration list, appending
 * the incoming query string when it has any keys.
 */
using System;
using System.Web;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {
  public class Default: System.Web.UI.Page {

    #region Methods

    protected override void OnLoad( EventArgs e ) {
      base.OnLoad( e );

      string location =
        "~/Admin/Integration/SageX3/IntegrationCollection.aspx" +
          ( Request.QueryString.Count > 0 ? "?" + Request.QueryString?.ToString() : "" );

      Response.Redirect( location );
    }

    #endregion
  }
}
