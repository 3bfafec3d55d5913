/*
 * Work queue page view. On load it sets list mode as the default, the title and the common info
 * bar options, marks the content location as the WorkQueue grid, and creates WorkQueuePresenter
 * with the query string as form data. Ajax calls pair a fresh view with a presenter in Ajax mode.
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

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
	public class WorkQueue : ViewBase, WorkQueueView_I, IAllowGuestUserAccess
	{
		#region Event Handlers
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ContentContainer_DefaultContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.list;
			Toolbar_Title = Properties.Resources.md_ToolBar_Title_WorkQueue;

			InfoBar_SetCommonOptions();

			ContentContainer_RefreshContentOnBrowserBackButton = true;

            // ContentLocation is assigned before the presenter is created, so it is already set on
            // this view when the presenter's constructor runs.
            ContentLocation = GridColumn.TypeOfGrid.WorkQueue;

			_presenter = new WorkQueuePresenter(this, Request.QueryString);
		}

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
            var view = new WorkQueue();
            // This instance is not the page being processed; it only serves as the Ajax
            // presenter's view, with event validation turned off.
            view.EnableEventValidation = false;
			return new WorkQueuePresenter(view, formData, isAjax: true);
		}
		#endregion
	}
}
