/*
 * Provides the edit action control and a helper that adds an Edit entry to content cards. On load
 * the control creates an EditPresenter from the query string, and the presenter hands back a
 * launch script. Render writes that script in place of the control's own markup. EditHelper builds
 * an Ajax command that loads the action router with the edit action and the item's form data.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Action
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class Edit : WebUI.Base.UserControlViewBase, EditView_I
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_presenter = new EditPresenter(this, Request.QueryString, isAjax: false);
		}

		string _launchContentDirectorScript;

		/// <summary>
		/// Replaces rendering entirely: only the script is written, and nothing at all when no
		/// script was set.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(_launchContentDirectorScript))
				writer.Write(_launchContentDirectorScript);
		}

		public string LaunchContentDirectorScript
		{
			set { _launchContentDirectorScript = value; }
		}
	}

	static class EditHelper
	{
		public static void AddEditDynamicActionToCard(
			ContentCard contentCard, Guid contentItemId)
		{
			var formData = KeyValueUtility.GetFormDataForContentItemId(contentItemId);

			// The URL carries __actionRouterAction=edit directly, followed by whatever query
			// string ActionRouterHelper adds for the edit action.
			var ajaxCommand = Core.Ajax_GetLoadActionBoxUserControlString(
				"~/Action/ActionRouter.ascx?__actionRouterAction=edit" + ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.edit),
				formData);

			contentCard.AddDynamicAction(
				new ContentCardAction(
					"~/images/md/icons/action_edit.svg", Resources.md_ContentCard_Action_Edit, ajaxCommand));
		}
	}
}
