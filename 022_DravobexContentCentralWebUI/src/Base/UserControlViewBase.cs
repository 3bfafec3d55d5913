/*
 * Base class for user controls that checks the login on init unless the hosting page does that
 * itself, and exposes the current user, the session and posted action values. Form-derived
 * properties such as ContentItemId read from _formData, which must be assigned before they are
 * read. During Render, the content item Guid, the content-card flag and the reason for access are
 * written back as hidden inputs. Each input is paired with a script that sets any element with
 * that id to the same value. On unload it calls Authentication.SetLoginSessionIsNotProcessingPage,
 * again only when the page does not handle authentication.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Base
{
	public class UserControlViewBase : MaterialDesignUserControl, IUserControlViewBase
	{
		public static string LoginPageRelativeLocation = "~/Login.aspx";

		public bool RequireAdmin;
		public bool SkipVerifyLogin;

		public Guid? AuthenticatedUser_Id
		{
			get { return Authentication.GetAuthenticatedUser_Id(Context); }
		}

		public string AuthenticatedUser_DomainUserName
		{
			get
			{
				// Null when the session has no entry under this key; otherwise the stored value is
				// cast to string.
				return Context.Session[WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string] !=
					null
						? (string) Context.Session[
							WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string]
						: null;
			}
		}

		public string AuthenticatedUser_IpAddress
		{
			get
			{
				return Context.Session[WebSessionKeys.WebSession_IpAddress_string] != null
					? (string) Context.Session[WebSessionKeys.WebSession_IpAddress_string]
					: null;
			}
		}

		public string SessionId
		{
			get { return Context.Session.SessionID; }
		}

		public TypeOfGrid? ContentLocation
		{
			// Every form-derived getter delegates to a helper on _formData, so each one needs
			// _formData set before first access.
			get { return _formData.GetContentLocationFromCollection(); }
		}

		public Guid? ActionItemId
		{
			get { return _formData.GetActionItemGuidFromCollection(); }
			// Each assignment adds another hidden input with this ID instead of updating an
			// existing one. A null value renders as an empty string, since a null Nullable's
			// ToString returns "".
			set
			{
				var hidden = new HtmlInputHidden { ID = "__actionItemGuid", Value = value.ToString() };
				AddControl(hidden);
			}
		}

		public Guid? NextActionItemId
		{
			get { return _formData.GetNextActionItemGuidFromCollection(); }
			set
			{
				var hidden = new HtmlInputHidden { ID = "__nextActionItemGuid", Value = value.ToString() };
				AddControl(hidden);
			}
		}

		public Guid? SkippedActionItemId
		{
			get { return _formData.GetSkippedActionItemGuidFromCollection(); }
			set
			{
				var hidden = new HtmlInputHidden { ID = "__skippedActionItemGuid", Value = value.ToString() };
				AddControl(hidden);
			}
		}

		public Guid? ContentItemId
		{
			get { return _formData.GetContentItemGuidFromCollection(); }
		}

		public bool? IsContentCardAction
		{
			get { return _formData.GetIsContentCardActionFromCollection(); }
		}

		public string ReasonForAccess
		{
			get { return _formData.GetReasonForAccessFromCollection(); }
		}

		/// <summary>
		/// Starts as null (no specific admin permission); passed with RequireAdmin to Common.VerifyLogin.
		/// </summary>
		public PermissionType? AdminPermission = null;

		private LoginSession _loginSession { get; set; }

		/// <summary>
		/// Guard flags so each hidden input and its script are added at most once per control
		/// instance.
		/// </summary>
		private Boolean _contentItemIdAddedForAjax;
		private Boolean _isContentCardActionForAjax;
		private Boolean _reasonForAccessAddedForAjax;

		public NameValueCollection _formData { get; set; }

		/// <summary>
		/// True when the hosting page itself implements IUserControlViewBase. The control then
		/// skips its own login check and its unload cleanup, leaving both to the page.
		/// </summary>
		private bool ContainingPageWillHandleAuthentication
		{
			get { return Page != null && Page is IUserControlViewBase; }
		}

		#region System.Web.UI.Control Overrides

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			_loginSession = new LoginSession();

			// Short-circuiting means VerifyLogin runs only when neither the page nor
			// SkipVerifyLogin takes over. RequireAdmin and AdminPermission must already be set at
			// this point, for example from markup.
			if (!ContainingPageWillHandleAuthentication &&
					!SkipVerifyLogin &&
					!VerifyLogin())
			{
				throw new MaterialDesignLoginSessionException("UserControlViewBase: Login session invalid");
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// The posted values are echoed back before base.Render, so the controls added here are
			// included in this render's output.
			if (!_contentItemIdAddedForAjax)
			{
				Guid? contentItemId = ContentItemId;
				if (contentItemId != null)
					SetContentItemIdForAjax((Guid)contentItemId);
			}

			if (!_isContentCardActionForAjax)
			{
				bool? isContentCardAction = IsContentCardAction;
				// A false flag is still written, as "False"; only null is skipped.
				if (isContentCardAction != null)
					SetIsContentCardActionForAjax(isContentCardAction);
			}

			if (!_reasonForAccessAddedForAjax)
			{
				string reasonForAccess = ReasonForAccess;
				// An empty reason is treated like a missing one and is not echoed.
				if (!String.IsNullOrEmpty(reasonForAccess))
					SetReasonForAccessForAjax(reasonForAccess);
			}

			base.Render(writer);
		}

		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);

			if (!ContainingPageWillHandleAuthentication)
				Authentication.SetLoginSessionIsNotProcessingPage();
		}

		#endregion // System.Web.UI.Control Overrides

		private void SetContentItemIdForAjax(Guid contentItemId)
		{
			if (!_contentItemIdAddedForAjax)
			{
				var hidden = new HtmlInputHidden { ID = "__contentItemGuid", Value = contentItemId.ToString() };
				AddControl(hidden);
				// The script sets the value of whatever element already has this id in the
				// document, in addition to rendering the new input.
				AddControl(GetScriptControlForReplacingHiddenInputValue(hidden.ID, hidden.Value));
				_contentItemIdAddedForAjax = true;
			}
		}

		private void SetIsContentCardActionForAjax(bool? isContentCardAction)
		{
			if (!_isContentCardActionForAjax)
			{
				var hidden = new HtmlInputHidden { ID = "__isContentCardAction", Value = isContentCardAction.ToString() };
				AddControl(hidden);
				AddControl(GetScriptControlForReplacingHiddenInputValue(hidden.ID, hidden.Value));
				_isContentCardActionForAjax = true;
			}
		}

		private void SetReasonForAccessForAjax(string reasonForAccess)
		{
			if (!_reasonForAccessAddedForAjax)
			{
				var hidden = new HtmlInputHidden { ID = "__reasonForAccess", Value = reasonForAccess };
				AddControl(hidden);
				AddControl(GetScriptControlForReplacingHiddenInputValue(hidden.ID, hidden.Value));
				_reasonForAccessAddedForAjax = true;
			}
		}

		private Control GetScriptControlForReplacingHiddenInputValue(string inputId, string value)
		{
			// The id and the value are both JavaScript-string encoded before being placed inside
			// single quotes, so a quote in the reason is escaped and cannot end the literal.
			return HtmlHelper.GetScriptAsControl(
				String.Format(
					"var hiddenInput = document.getElementById('{0}'); if (hiddenInput) hiddenInput.value = '{1}';",
					HttpUtility.JavaScriptStringEncode(inputId),
					HttpUtility.JavaScriptStringEncode(value)),
				null);
		}

		public bool VerifyLogin()
		{
			return Utility.Common.VerifyLogin(AuthenticatedUser_Id, Context.Session, Context.Request, RequireAdmin, AdminPermission);
		}

		public void AddControl(Control control)
		{
			Controls.Add(control);
		}

		/// <summary>
		/// Logs the exception, then rethrows it so the caller still sees the failure.
		/// </summary>
		public void LogAndShowException(Exception ex)
		{
			Utility.Utility.LogException(ex);

			throw ex;
		}

		public HttpSessionState GetSessionState()
		{
			return Context.Session;
		}

		/// <summary>
		/// Gives the base control the same logger that LogAndShowException uses.
		/// </summary>
		public override Action<Exception> GetExceptionLoggingAction()
		{
			return Utility.Utility.LogException;
		}

		public override String GetLoginPageRelativeLocation()
		{
			return LoginPageRelativeLocation;
		}
	}
}
