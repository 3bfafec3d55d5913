/*
 * An admin page listing the Epicor integrations as cards. Access requires an admin with the
 * Integrations permission. OnLoad sets a card layout, the theme CSS, the toolbar title and a
 * content refresh on browser back. It then creates IntegrationCollectionPresenter, which adds the
 * cards, the total and the "no items" hint. Ajax_GetPresenter serves later requests such as paging
 * and create-new with the posted form data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Web;
using EntitySpaces.Core;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using ContentContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class IntegrationCollection : ViewBase, IntegrationCollectionView_I
	{
		#region Controls
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
		protected HtmlGenericControl div_noItemsHint;
		#endregion Controls

		#region Initialize
		protected IntegrationCollection()
			: base()
		{
			RequireAdmin = true;
			AdminPermission = BusinessObjects.AdminPermission.PermissionType.Integrations;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.cards;
			ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrationItems";
			Toolbar_Title = Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_Epicor;
			// Refreshes on browser back so a list changed by create or remove is reloaded rather
			// than shown from cache.
			ContentContainer_RefreshContentOnBrowserBackButton = true;

			// Non-Ajax construction makes the presenter load the first page of cards right away.
			_presenter = new IntegrationCollectionPresenter(this, Request.QueryString, false);
		}

		#endregion

		#region Ajax handle
		//  Ajax handle
		//
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// isAjax true skips the initial card load; only Ajax_GetNextPage or Ajax_GetContent
			// run for this presenter.
			IntegrationCollectionPresenter presenter =
				new IntegrationCollectionPresenter(new IntegrationCollection(), formData, true);

			return presenter;
		}
		#endregion Ajax handle

		#region IntegrationCollectionView_I implementation
		//IntegrationCollectionView_I implementation
		//
		public bool ShowAddHint
		{
			// Set by the presenter to true only when the total count is 0.
			set { this.div_noItemsHint.Visible = value; }
		}
		#endregion IntegrationCollectionView_I implementation
	}
}
