/*
 * Restricts the page to admins holding the Integrations permission and lays it out as themed
 * cards. On each load it builds an AdminIntegrationsPresenter over the query string, while Ajax
 * requests get a separate presenter built from posted form data.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public partial class AdminIntegrations : ViewBase, AdminIntegrationsView_I
	{
		#region Initialization
		protected AdminIntegrations()
		{
			// enforce everybody is an admin; we'll enforce super users later on
			RequireAdmin = true;
			AdminPermission = PermissionType.Integrations;
		}
		#endregion

		#region Page Management
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ContentContainer_ForcedContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.cards;
			ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrations";
			Toolbar_Title = Resources.md_ToolBar_Title_Integrations;

			// The presenter's constructor fills this page with content cards, so it is created
			// after the layout properties above are set.
			_presenter = new AdminIntegrationsPresenter(this, Request.QueryString);
		}

		public override Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// A fresh AdminIntegrations serves as the view, so Ajax calls do not touch this page
			// instance. isAjax: true makes the presenter skip building the initial card
			// collection.
			AdminIntegrationsPresenter presenter = new AdminIntegrationsPresenter(new AdminIntegrations(), formData, isAjax: true);
			return presenter;
		}
		#endregion
	}
}
