/*
 * Backs the admin page that lists the custom reports of one Workday integration as cards, and
 * implements the view interface that CustomReportCollectionPresenter fills. OnLoad configures the
 * card layout and then creates the presenter. Ajax_GetPresenter serves later paging and create
 * requests with a fresh page instance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using ContentContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
	public partial class CustomReportCollection : ViewBase, CustomReportCollectionView_I
	{
		#region Constructors

		protected CustomReportCollection()
		{
			// The same Integrations admin permission as the single-report page. It also applies to
			// instances created for AJAX calls.
			this.RequireAdmin = true;
			this.AdminPermission = ContentCentral.BusinessObjects.AdminPermission.PermissionType.Integrations;
		}

		#endregion

		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.cards;
			this.ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrationItems";
			this.Toolbar_Title = WebUI.Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_Workday_CustomReports;
			// Makes the container refresh its content when the browser's back button is used, so a
			// report just added or edited elsewhere shows up in the list.
			this.ContentContainer_RefreshContentOnBrowserBackButton = true;

			this._presenter = new CustomReportCollectionPresenter(this, Request.QueryString);
		}

		#endregion

		#region Public Inherited Methods

		public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// The presenter is built over an unrendered page and the posted form data, with isAjax
			// set so the constructor skips loading the cards.
			var localPresenter = new CustomReportCollectionPresenter(new CustomReportCollection(), formData, isAjax: true);
			return localPresenter;
		}

		#endregion

		#region Public Methods

		public bool ShowAddHint
		{
			set
			{
				// The presenter sets this to true only when the data source reports zero items.
				this.div_noItemsHint.Visible = value;
			}
		}

		#endregion
	}
}
