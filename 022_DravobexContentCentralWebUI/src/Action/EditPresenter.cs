/*
 * Serves the non-Ajax edit action. Its constructor resolves the current action item, loads the
 * document, gives the view a script that launches the content director for that document, and
 * records a CheckOut log entry. Loading failures throw before any script or log entry is produced.
 * In Ajax mode the constructor does nothing beyond the base class, and Ajax_GetContent returns
 * null.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using EntitySpaces.Core;
using System;
using System.Collections.Specialized;
using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class EditPresenter : MaterialDesign.Base.LocalUserControlMaterialDesignPresenter
	{
		/// <summary>
		/// Marker passed as the message to the message-box script generator, so that its quoted
		/// form can later be swapped for a JavaScript variable.
		/// </summary>
		const string MessagePlaceholderGuid = "72CDE49C-310B-450F-81A4-8B2ABC969656";
		EditView_I _localView { get; set; }

		public EditPresenter(EditView_I view,
			NameValueCollection formData = null,
			bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			if (!isAjax)
			{
				var contentItemId = GetCurrentActionItemId();
				if (contentItemId == null)
					throw new Exception(WebUI.Properties.Resources.exception_CannotLoadDocument);

				var doc = GetDocumentFromIdByContentLocation(contentItemId);
				// A document object that loaded no row counts as missing too.
				if (doc == null || !doc.es.HasData)
					throw new Exception(WebUI.Properties.Resources.exception_CannotLoadDocument);

				var callCcadmWebServiceScriptContent = Core.Ajax_GetShowExceptionMessageBoxScriptContent(MessagePlaceholderGuid, "");
				// Builds a JavaScript callback. The script is generated with the marker as its
				// message, then the quoted marker is replaced by the errorMessage parameter, so
				// the box shows the error passed in at run time. The doubled braces are format
				// escapes for literal braces.
				var jsOnExceptionFunction = string.Format("function(errorMessage) {{{0}}}", callCcadmWebServiceScriptContent.Replace("'" + MessagePlaceholderGuid + "'", "errorMessage"));

				// The document id goes in as a quoted string argument, and the callback as the
				// second argument.
				_localView.LaunchContentDirectorScript = HtmlHelper.GetScriptElementAsString($"ccweb_documents_launchContentDirector('{doc.Id.Value.ToString()}', {jsOnExceptionFunction});", null);

				var logEntry = new LogEntry();
				logEntry.AddNew();

				logEntry.UserId = _currentUser.Id.Value;
				logEntry.DomainUserName = _currentUser.DomainUserName;
				logEntry.IPAddress = _localView.AuthenticatedUser_IpAddress;
				// Logged as CheckOut, with the IP address and reason for access taken from the
				// view.
				logEntry.Action = LogEntry.ActionType.CheckOut.ToString();
				logEntry.DocumentPath = doc.CurrentVersionMajor.GetDocPath();
				logEntry.ReasonForAccess = _localView.ReasonForAccess;

				try
				{
					logEntry.Save();
				}
				catch (Exception)
				{
					// We want to make the log a suggestion only -- ignore any errors in the log, so the operation can succeed
				}
			}
		}

		public override string Ajax_GetContent(string targetTypeOptional) => null;
	}
}
