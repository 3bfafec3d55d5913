/*
 * Admin list page that shows each QuickBooks Desktop integration as a card. OnLoad sets the card
 * layout, theme and title, then hands the query string to an IntegrationCollectionPresenter. The
 * presenter fills in the cards and the empty-list hint through ShowAddHint. Ajax requests get a
 * presenter built on a new view from the posted form data.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System.Collections.Specialized;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    public class IntegrationCollection : ViewBase, IntegrationCollectionView_I, IViewBase
    {
        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
                
            this.ContentContainer_ForcedContentMode = ContentModeType.cards;
            this.ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrationItems";
            Toolbar_Title = Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_QuickBooksDesktop;

            this.ContentContainer_RefreshContentOnBrowserBackButton = true; // Always refresh the QuickBooksDesktop integrations list, since it show extended detail/status

            // Created last, after layout, theme and title are in place; false as the isAjax flag
            // makes the presenter load the first page of cards and the counts.
            _presenter = new IntegrationCollectionPresenter(this, Request.QueryString, false);
        }

        #endregion

        /// <summary>
        /// Same admin and Integrations permission requirement as the single-integration page.
        /// </summary>
        protected IntegrationCollection()
        {
            RequireAdmin = true;
            AdminPermission = BusinessObjects.AdminPermission.PermissionType.Integrations;
        }

        /// <summary>
        /// A fresh IntegrationCollection serves as the view for Ajax calls, and true as the isAjax
        /// flag makes the presenter constructor skip the initial load.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            IntegrationCollectionPresenter presenter = new IntegrationCollectionPresenter(new IntegrationCollection(), formData, true);
            return presenter;
        }

        public bool ShowAddHint
        {
            set
            {
                // Set by the presenter to true only when the integration count is zero.
                this.div_noItemsHint.Visible = value;
            }
        }

        #region Protected Members

        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
        protected HtmlGenericControl div_noItemsHint;

        #endregion
    }
}
