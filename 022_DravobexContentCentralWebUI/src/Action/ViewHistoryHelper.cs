using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
	/// <summary>
	/// Adds the "view history" action to a card; it opens the ViewHistory action for the card's
	/// content item, which redirects to the document history.
	/// </summary>
	public static class ViewHistoryHelper
	{
		public static void AddViewHistoryDynamicActionToCard(ContentCard contentCard, Guid contentItemId)
		{
			string onClickScript = Core.Ajax_GetLoadActionBoxUserControlString("~/Action/ViewHistory.ascx", KeyValueUtility.GetFormDataForContentItemId(contentItemId));
			contentCard.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_history.svg", Properties.Resources.md_ContentCard_Action_ViewHistory, onClickScript));
		}
	}
}
