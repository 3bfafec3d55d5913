/*
 * Address book page view. On load it sets the theme, list mode, title and a reduced info bar,
 * creates AddressBookPresenter with the query string as form data, and selects the action drawer
 * menu. Ajax calls instead get a fresh view paired with a new presenter in Ajax mode.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class AddressBook : ViewBase, AddressBookView_I
	{
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;

		#region Event Handlers
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            ContentContainer_CustomThemeCssPath = "~/css/md/theme/addressbook";
			ContentContainer_DefaultContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.list;
			Toolbar_Title = Properties.Resources.md_ToolBar_Title_AddressBook;

			InfoBar_SetCommonOptions();

			// These four switches come after InfoBar_SetCommonOptions, so they override anything
			// that call assigns to the same options.
			Infobar_EnableExportResults = false;
			Infobar_EnableDownload = false;
			Infobar_EnableFilter = false;
			Infobar_EnableSort = false;

			ContentContainer_RefreshContentOnBrowserBackButton = true;

			// Passing Request.QueryString makes the URL's query values the presenter's form data.
			_presenter = new AddressBookPresenter(this, Request.QueryString);
            ((Master)this.Master).ActionDrawer.MenuKey = "AddressBook";
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
            var view = new AddressBook();
            view.EnableEventValidation = false;
			return new AddressBookPresenter(view, formData, isAjax: true);
		}
		#endregion
	}
}
