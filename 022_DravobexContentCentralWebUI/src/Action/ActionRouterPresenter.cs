using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Reads the action from the __actionRouterAction value. When the documents demand a reason for
	/// access that was not given yet, the user is sent to the reason page with the same query;
	/// otherwise the document detail page is opened, or the action's user control is rendered.
	/// </summary>
	public class ActionRouterPresenter : LocalUserControlMaterialDesignPresenter
	{
		public const string ProvideReasonForAccessPageLocation = "~/FolderBrowser/ProvideReasonForAccess.aspx";

		private ActionRouterView_I _localView { get; set; }

		public ActionRouterPresenter(ActionRouterView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			if (!isAjax)
			{
				ActionRouterHelper.ActionRouterAction action = ActionRouterHelper.GetActionFromFormData(_formData);

				List<Guid> contentItemIds = ContentItemHelper.GetContentItemIdsFromFormData(_formData);
				Guid? contentItemId = _localView.ContentItemId ?? (contentItemIds.Count > 0 ? contentItemIds[0] : (Guid?)null);

				// The documents are named directly, or through the cards of the content items.
				List<Guid> documentIds = ActionRouterHelper.GetDocumentIdsFromFormData(_formData);
				foreach (Guid itemId in contentItemIds)
				{
					Guid? docId = ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(itemId, _formData);
					if (docId.HasValue && !documentIds.Contains(docId.Value))
					{
						documentIds.Add(docId.Value);
					}
				}

				bool reasonForAccessProvided = !string.IsNullOrEmpty(_localView.ReasonForAccess);

				if (ActionRouterHelper.IsReasonForAccessRequired(_localView.ContentLocation, action, documentIds, reasonForAccessProvided))
				{
					_localView.DestinationType = ActionRouterHelper.ActionRouterDestinationType.Page;
					_localView.PageRedirectScript = Core.Ajax_GetRedirectScript(ProvideReasonForAccessPageLocation + "?" + _formData.ToString());
				}
				else if (action == ActionRouterHelper.ActionRouterAction.documentdetail)
				{
					if (!contentItemId.HasValue || documentIds.Count == 0)
					{
						throw new Exception(Resources.exception_CannotDetermineDocument);
					}

					_localView.DestinationType = ActionRouterHelper.ActionRouterDestinationType.Page;
					_localView.PageRedirectScript = HtmlHelper.GetScriptElementAsString(
						ActionRouterHelper.GetPageRedirectScriptByFormData(_formData, contentItemId.Value, documentIds[0]));
				}
				else
				{
					_localView.DestinationType = ActionRouterHelper.ActionRouterDestinationType.UserControl;
					_localView.UserControlPath = GetUserControlPathForAction(action);
				}
			}
		}

		private static string GetUserControlPathForAction(ActionRouterHelper.ActionRouterAction action)
		{
			switch (action)
			{
				case ActionRouterHelper.ActionRouterAction.download:
					return "~/Action/Download.ascx";
				case ActionRouterHelper.ActionRouterAction.email:
					return "~/USERCONTROLS/Email.ascx";
				case ActionRouterHelper.ActionRouterAction.edit:
					return "~/Action/Edit.ascx";
				default:
					throw new NotSupportedException(action.ToString());
			}
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// The router only decides where to go on load; it has no ajax step.
			throw new NotSupportedException();
		}
	}
}
