/*
 * Sets up the power search results page. A normal page load gives the content container a card
 * view, sets the toolbar title, info bar options, Back-button refresh and the search grid
 * location, then creates a presenter from the request's query string. An AJAX request instead gets
 * a presenter built around a new page instance and the posted form data. The two paths differ in
 * their source of parameters and in the third argument passed to the presenter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.NewSearch;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.InfoBar;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

using static Dravobex.ContentCentral.BusinessObjects.DB;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.Security;
using Brettle.Web.NeatUpload;
using System.Security.Policy;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.ContentCardCollectionSearchDataSource;
using System.Web.UI.HtmlControls;



namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    public class PowerSearchResults : Base.ViewBase, PowerSearchResultsView_I
    {
        #region GUI Events

        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, and only then are this page's own view settings applied on
            // top of it.
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentContainer.ContentModeType.cards;
            Toolbar_Title = Properties.Resources.md_ToolBar_Title_PowerSearch;

            InfoBar_SetCommonOptions();

            ContentContainer_RefreshContentOnBrowserBackButton = true;

            ContentLocation = BusinessObjects.GridColumn.TypeOfGrid.Search;

            // The presenter is created after every view property above has been assigned, so it
            // starts with a fully configured view.
            _presenter = new PowerSearchResultsPresenter(this, Request.QueryString, false);

        }

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
            // A separate, newly constructed page serves as the view for the AJAX path rather than
            // the current instance, and its event validation is turned off before the presenter
            // receives it.
            PowerSearchResults newPowerSearchResults = new PowerSearchResults();
            newPowerSearchResults.EnableEventValidation = false;

            return new PowerSearchResultsPresenter(newPowerSearchResults, formData, true);
        }
        #endregion
    }
}
