/*
 * Sets up the card-based search page: a normal load configures the shared layout, copies any
 * search value from the query string into the master toolbar, and builds a presenter from the
 * query string, while Ajax calls build a presenter from posted form data.
 */
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Base;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.InfoBar;



using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    public class Search : ViewBase, SearchView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentModeType.cards;

            Toolbar_Title = Properties.Resources.md_ToolBar_Title_Search;

            InfoBar_SetCommonOptions();

            this.ContentContainer_RefreshContentOnBrowserBackButton = true;

            this.ContentLocation = TypeOfGrid.Searchv7;

            // The toolbar value is set only when the key is present and the master page is of the
            // Master type; otherwise the toolbar is left unchanged.
            if (this.Request.QueryString[ToolBar.SearchValueKey] != null && this.Master is Master)
                ((Master)this.Master).ToolBar.SearchValue = this.Request.QueryString[ToolBar.SearchValueKey];

            this._presenter = new SearchPresenter(this, this.Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // A new Search instance serves as the view, and this code does not call its OnLoad, so
            // none of the layout settings above apply to it.
            var view = new Search();
            view.EnableEventValidation = false;
            return new SearchPresenter(view, formData, isAjax: true);
        }
    }


}
