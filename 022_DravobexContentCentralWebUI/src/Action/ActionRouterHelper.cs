using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
	/// <summary>
	/// The ActionRouter user control opens a document action (detail, download, email, edit) on
	/// behalf of a content card. The action travels in the query/form data under
	/// Key_ActionRouterAction; when the documents' types demand a reason for access, the user is
	/// asked for it first (FolderBrowser/ProvideReasonForAccess) and then sent on with
	/// GetPageRedirectScriptByFormData.
	/// </summary>
	public static class ActionRouterHelper
	{
		public const string Key_ActionRouterAction = "__actionRouterAction";

		public const string ActionRouterUserControlPath = "~/Action/ActionRouter.ascx";

		/// <summary>
		/// Names are written into query strings as they are (lower case).
		/// </summary>
		public enum ActionRouterAction
		{
			documentdetail,
			download,
			email,
			edit
		}

		/// <summary>
		/// Whether the router renders a user control or a script that redirects to a page.
		/// </summary>
		public enum ActionRouterDestinationType
		{
			UserControl,
			Page
		}

		/// <summary>
		/// The locations where document types can demand a reason for access (their setting
		/// RequireReasonForAccessInSearchAndFolderBrowser): the searches and the catalog browser.
		/// </summary>
		private static readonly HashSet<GridColumn.TypeOfGrid> ReasonForAccessLocations = new HashSet<GridColumn.TypeOfGrid>
		{
			GridColumn.TypeOfGrid.Search,
			GridColumn.TypeOfGrid.Searchv7,
			GridColumn.TypeOfGrid.PacketSearch,
			GridColumn.TypeOfGrid.FieldOnlySearch,
			GridColumn.TypeOfGrid.BrowseCatalog
		};

		/// <summary>
		/// "?__actionRouterAction=action" followed by the extra parameters (values URL-encoded).
		/// </summary>
		public static string GetQueryStringForActionRouterAction(ActionRouterAction action, IEnumerable<KeyValuePair<string, string>> extraParameters = null)
		{
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add(Key_ActionRouterAction, action.ToString());
			if (extraParameters != null)
			{
				foreach (KeyValuePair<string, string> pair in extraParameters)
				{
					nvc.Add(pair.Key, pair.Value);
				}
			}

			return KeyValueUtility.GetUrlEncodedQueryString(nvc);
		}

		/// <summary>
		/// Throws when the data names no action or an unknown one.
		/// </summary>
		public static ActionRouterAction GetActionFromFormData(NameValueCollection formData)
		{
			string value = KeyValueUtility.GetStringFromCollectionByKey(formData, Key_ActionRouterAction);
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("The action router action is missing.");
			}

			return (ActionRouterAction)Enum.Parse(typeof(ActionRouterAction), value, true);
		}

		/// <summary>
		/// The documents the data names directly (not through content items); empty when none.
		/// </summary>
		public static List<Guid> GetDocumentIdsFromFormData(NameValueCollection formData)
		{
			List<Guid> documentIds = new List<Guid>();
			Guid? documentId = KeyValueUtility.GetDocumentGuidFromCollection(formData);
			if (documentId.HasValue)
			{
				documentIds.Add(documentId.Value);
			}

			return documentIds;
		}

		/// <summary>
		/// True when a document action opened from a search or the catalog browser touches a
		/// document whose type requires a reason for access, and no reason was given yet.
		/// </summary>
		public static bool IsReasonForAccessRequired(GridColumn.TypeOfGrid? contentLocation, ActionRouterAction action, List<Guid> documentIds, bool reasonForAccessProvided)
		{
			if (reasonForAccessProvided
				|| documentIds == null || documentIds.Count == 0
				|| !contentLocation.HasValue || !ReasonForAccessLocations.Contains(contentLocation.Value))
			{
				return false;
			}

			// Without any document type demanding a reason the per-document query is skipped.
			if (DocType.GetTotalDocTypesRequiringReasonForAccess() == 0)
			{
				return false;
			}

			return DocType.GetRequireReasonForAccessInSearchAndFolderBrowserCountByDocumentIds(documentIds.Distinct().ToList()) > 0;
		}

		/// <summary>
		/// The script that carries on with the routed action once the reason for access is in the
		/// form data: the document detail page is opened directly; the other actions go back
		/// through the action router in the action box, which then finds the reason given.
		/// </summary>
		public static string GetPageRedirectScriptByFormData(NameValueCollection formData, Guid contentItemId, Guid? documentId)
		{
			ActionRouterAction action = GetActionFromFormData(formData);

			NameValueCollection passThru = new NameValueCollection(formData);
			passThru.Remove(Key_ActionRouterAction);
			string passThruFormData = KeyValueUtility.GetUrlEncodedFormData(passThru);

			if (action == ActionRouterAction.documentdetail && documentId.HasValue)
			{
				GridColumn.TypeOfGrid location = KeyValueUtility.GetContentLocationFromCollection(formData) ?? GridColumn.TypeOfGrid.Search;
				return Core.Ajax_GetRedirectFunctionString(
					DocumentDetail.Utility.GetDocumentDetailRedirectLocationAndQuery(location, contentItemId, documentId.Value, null, passThruFormData));
			}

			return Core.Ajax_GetLoadActionBoxUserControlString(ActionRouterUserControlPath + GetQueryStringForActionRouterAction(action), passThruFormData);
		}
	}
}
