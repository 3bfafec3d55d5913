/*
 * Sets up capture-form uploads from the mobile document view. GetNewCaptureFormSession saves a
 * QCard for the current user, document type and document, then saves a CaptureFormSession linked
 * to that card with its creation time and expiration. GetCaptureFormUrlParams turns a session id
 * into the absolute upload-page URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.NetExt;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Classic;

namespace Dravobex.ContentCentral.WebUI.Mobile
{
	public class ViewDocument : MobileSecurityBasePage
	{
		
		#region CapureForm functions

		protected CaptureFormSession GetNewCaptureFormSession(Guid docId, Guid docTypeId,
			DocTypeCaptureForm.ExpirationIntervalType expirationInterval, int expirationMultiplier) {
			QCard qCard = new QCard();
			qCard.SetReplaceAtomic(myUtil.GetUserId(Context.Session), docTypeId, docId, false);
			// The card must be saved first so its Id has a value to store in the session.
			qCard.Save();

			CaptureFormSession session = new CaptureFormSession();
			session.AddNew();
			session.QCardId = qCard.Id.Value;
			// One timestamp serves as both the creation time and the base for the expiration, so
			// the two always agree.
			DateTime currentTime = DateTime.UtcNow;
			session.CreatedUtc = currentTime;
			session.SetExpiration(currentTime, expirationMultiplier, expirationInterval);
			session.Save();

			return session;
		}

		protected UrlParams GetCaptureFormUrlParams(Guid captureFormSessionId) {
			string url = Context.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) +
				(Context.Request.ApplicationPath.Length > 1 ? Context.Request.ApplicationPath : "") +
				"/Classic/Capture/CaptureFormUpload.aspx";
			UrlParams prms = new UrlParams(url);
			prms["id"] = captureFormSessionId.ToString("N");
			return prms;
		}
		#endregion

	}
}
