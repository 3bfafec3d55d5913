/*
 * Builds and reads the URL-encoded form data that quick links use to open Document Detail,
 * covering an approval queue item id, an action URL to run and a close-window flag. Each value is
 * written and read through the same private key, so a writer and its matching reader must stay
 * paired; readers return null when the key is absent. It also builds the full Document Detail
 * redirect URL and maps the posted event type onto AjaxEventType.
 */
namespace Dravobex.ContentCentral.WebUI.DocumentDetail {

	#region Namespaces

	using BusinessObjects;
	using BusinessObjects.Web;
	using System;
	using System.Collections.Specialized;
	using System.Web;
	using WebUI.MaterialDesign.Base;

	#endregion

	public static class Utility {

		#region Constants

		/// <summary>
		/// These keys are the contract between the writers and readers below; changing one breaks
		/// links already generated with the old key.
		/// </summary>
		private const string Key_QuickLinkForApprovalQueueItem = "__ql_dd_aps";
		private const string Key_QuickLinkActionUrlToExecute = "__ql_dd_actionUrl";
		private const string Key_QuickLinkCloseWindowOnActionCompletion = "__ql_dd_closeWindowAfterAction";

		#endregion

		#region Public Methods

		public static string GetFormDataForApprovalQueueItemId(Guid apsId) {
			NameValueCollection formData = new NameValueCollection();
			formData.Add(Key_QuickLinkForApprovalQueueItem, apsId.ToString());

			return KeyValueUtility.GetUrlEncodedFormData(formData);
		}

		public static Guid? GetApprovalQueueItemIdFromCollection(NameValueCollection nvc) {
			return KeyValueUtility.GetGuidFromCollectionByKey(nvc, Key_QuickLinkForApprovalQueueItem);
		}

		private static string GetFormDataForActionUrlToExecute(string url) {
			NameValueCollection formData = new NameValueCollection();
			formData.Add(Key_QuickLinkActionUrlToExecute, url);

			return KeyValueUtility.GetUrlEncodedFormData(formData);
		}

		public static string GetActionUrlToExecuteFromCollection(NameValueCollection nvc) {
			return KeyValueUtility.GetStringFromCollectionByKey(nvc, Key_QuickLinkActionUrlToExecute);
		}

		private static string GetFormDataForCloseWindowOnActionCompletion() {
			NameValueCollection formData = new NameValueCollection();
			// The flag is stored as the text of true, which the matching bool reader parses back.
			formData.Add(Key_QuickLinkCloseWindowOnActionCompletion, true.ToString());

			return KeyValueUtility.GetUrlEncodedFormData(formData);
		}

		public static bool? GetCloseWindowOnActionCompletionFromCollection(NameValueCollection nvc) {
			return KeyValueUtility.GetBoolFromCollectionByKey(nvc, Key_QuickLinkCloseWindowOnActionCompletion);
		}

		public static string GetDocumentDetailRedirectLocationAndQuery(GridColumn.TypeOfGrid location, Guid contentItemId, Guid documentId, string actionUrlToExecute = null, string passThruFormData = null) {
			// Joins the absolute page path, the location and content item query string, and the
			// card data for the content item and document; the action URL and pass-through data
			// are appended with "&" only when they are not empty, so passThruFormData must already
			// be URL-encoded.
			return VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx") + KeyValueUtility.GetQueryStringForContentLocationAndContentItem(location, contentItemId) + "&" + ContentItemHelper.GetCardObjectFormDataforContentItemIdAndDocumentId(contentItemId, documentId) + (!string.IsNullOrEmpty(actionUrlToExecute) ? "&" + GetFormDataForActionUrlToExecute(actionUrlToExecute) : string.Empty) + (!string.IsNullOrEmpty(passThruFormData) ? "&" + passThruFormData : string.Empty);
		}

		/// <summary>
		/// Returns null when no event type was posted or when the text does not parse;
		/// Enum.TryParse here is case-sensitive and also accepts a numeric string.
		/// </summary>
		public static AjaxEventType? GetAjaxEventType(NameValueCollection formData) {
			string eventType = KeyValueUtility.GetEventTypeFromCollection(formData);

			if (string.IsNullOrEmpty(eventType)) {
				return null;
			}

			AjaxEventType aet;
			if (Enum.TryParse(eventType, out aet)) {
				return aet;
			}

			// fallback
			return null;
		}

		#endregion
	}

}
