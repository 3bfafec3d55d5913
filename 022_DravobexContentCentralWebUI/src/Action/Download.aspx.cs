/*
 * Turns a download request into either a browser script that starts the download or error text for
 * the view, all within the presenter's constructor. It reads the content location from the posted
 * form data and stops if there is none. It then collects item ids, either the single item on the
 * view or every selected card, and hands them to DownloadHelper.PrepareDownload. On success it
 * builds the absolute DownloadHandler URL and emits a script that navigates there. On failure it
 * fills the view's error message and file list.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System.Collections.Specialized;
using TypeOfGrid = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class DownloadPresenter : LocalUserControlMaterialDesignPresenter {

		// Fields ///////////////////////////////////////////////////////////
		private DownloadView_I _localView { get; set; }


		// Constructor ////////////////////////////////////////////////////////
		public DownloadPresenter(DownloadView_I view, 
			NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData: formData, isAjax: isAjax) {

			_localView = view;

			// Get Content Location:
			TypeOfGrid? contentLocation
				= KeyValueUtility.GetContentLocationFromCollection(formData);
			// Without a content location nothing is set on the view, so neither a download script
			// nor an error is produced.
			if(contentLocation == null) {
				return;
			}

			// Prepare Download //////////////////////////////////////////////
			System.Web.SessionState.HttpSessionState session = _localView.GetSessionState();

			// Get Guids:			
			List<Guid> guids;
			// A single content item on the view takes precedence over any card selection.
			if (_localView.ContentItemId.HasValue) {
				guids = new List<Guid>(1) { _localView.ContentItemId.Value };
			}
			else {
				// Each selected card id is turned into an action item guid, in selection order. An
				// empty selection leaves an empty list, and that list is still passed to
				// PrepareDownload.
				IEnumerable<string> cardIds = GetSelectedCardIds();
				int numGuids = cardIds.Count();
				var guidAccumulator = new List<Guid>(numGuids);

				if(cardIds != null && numGuids > 0) {
					foreach(string cardId in cardIds) {
						guidAccumulator.Add(GetActionItemGuidFromCardId(cardId));
					}
				}

				guids = guidAccumulator;
			}

			string queryString;
			string errorText;
			string[] errors;
			// PrepareDownload reports success through its return value and delivers the query
			// string, the error text and the per-file errors through out parameters.
			bool success = DownloadHelper.PrepareDownload((TypeOfGrid)contentLocation,
				guids, _currentUser, _localView.GetSessionState(), _formData,
				out queryString, out errorText, out errors);

			if (success) {
				string handlerQueryString = KeyValueUtility.GetQueryStringForDownloadHandler(queryString);
				// The reason for access is joined onto the handler query string as one more "&"
				// parameter, and only when it is non-empty.
				if (!string.IsNullOrEmpty(_localView.ReasonForAccess)) {
					handlerQueryString += "&" + KeyValueUtility.GetFormDataForReasonForAccess(_localView.ReasonForAccess);
				}

				string downloadUrl = System.Web.VirtualPathUtility.ToAbsolute(
					"~/DownloadHandler" + handlerQueryString);
				// The script navigates to the handler URL and then raises a
				// 'downloadInitiationComplete' event carrying that URL as its detail, so client
				// code can react to the start.
				_localView.DownloadReadyScript = HtmlHelper.GetScriptElementAsString(
					string.Format("window.location = '{0}';", downloadUrl) +
					string.Format("window.dispatchEvent(new CustomEvent('downloadInitiationComplete', {{ detail: '{0}' }}));", downloadUrl));
			}
			else {
				// Error handling:
				_localView.ErrorOccurredNeedsToRender = true;

				_localView.ErrorMessage = errorText;

				// Per-file errors are joined with <br /> for HTML display. A null array gives an
				// empty string.
				_localView.ErroredFileList = (errors==null) ? ""
					: string.Join("<br />", errors);
			}
		}

		/// <summary>
		/// This action has no Ajax content, so the method returns null.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional) {
			return null;
		}
	}
}
