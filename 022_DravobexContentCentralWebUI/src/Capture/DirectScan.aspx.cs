/*
 * Builds the page that hosts the direct-scan applet. It first checks the scanId query value
 * against a stored DirectScan session and redirects to the capture intro page if it is invalid. It
 * then builds three absolute URLs: a test upload, the real upload target, and a success page. The
 * upload target carries scanId, the optional eod and bc flags, and a fresh NeatUpload_PostBackID.
 * All three go into DirectScanSettings, and the generated deploy script is placed in
 * phDirectScanApplet. When Java is reported unsupported, the title shows a localized message
 * instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.AppCode.JavaApplets;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using System.Web.Http.Routing;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class DirectScan : CaptureBasePage {

		protected HtmlGenericControl title1;
		protected HtmlForm form1;
		protected PlaceHolder phDirectScanApplet;

		Dravobex.ContentCentral.BusinessObjects.DirectScan _directScanSession = new Dravobex.ContentCentral.BusinessObjects.DirectScan();

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			Guid scanId = Guid.Empty;

			if (Request.QueryString["scanId"] != null){
				string reqScanId = Request.QueryString["scanId"].Trim();

				// A malformed scanId makes the Guid constructor throw, and a load that leaves Id
				// null throws on Value. Both are swallowed here, so scanId stays Guid.Empty and
				// the redirect below fires.
				try {
					_directScanSession.LoadByPrimaryKey(new Guid(reqScanId));
					scanId = _directScanSession.Id.Value;
				} catch {
				}
			}

			if (scanId == Guid.Empty) {
				Response.Redirect("~/Classic/Capture/CaptureIntro.aspx");
			}

			bool printEod = false;

			// Only the exact value "1" turns a flag on. The flags are copied onto the upload URL
			// so that DirectScanUpload receives them.
			if (Request.QueryString["eod"] != null && Request.QueryString["eod"] == "1"){
				printEod = true;
			}

			bool sendBarcode = false;

			if (Request.QueryString["bc"] != null && Request.QueryString["bc"] == "1"){
				sendBarcode = true;
			}

			string formTarget = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) + (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Classic/Capture/DirectScanUpload.aspx";
			UrlParams test = new UrlParams(formTarget);
			// DirectScanUpload returns at once when the test parameter is present, so this URL is
			// posted to without saving anything.
			test["test"] = "1";

			UrlParams formTargetUrlParams = new UrlParams(formTarget);
			formTargetUrlParams["scanId"] = _directScanSession.Id.Value.ToString("N");

			if (printEod) {
				formTargetUrlParams["eod"] = "1";
			}

			if (sendBarcode) {
				formTargetUrlParams["bc"] = "1";
			}

			// DirectScanUpload answers 400 when NeatUpload_PostBackID is missing, so this
			// parameter must be present, and a new value is made on each page load.
			formTargetUrlParams["NeatUpload_PostBackID"] = Guid.NewGuid().ToString("N");

			string download = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) + (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Classic/Capture/UploadSuccessful.aspx";
			UrlParams downloadUrlParams = new UrlParams(download);
			downloadUrlParams["makeFrames"] = "1";
			downloadUrlParams["scanId"] = _directScanSession.Id.Value.ToString("N");

			HtmlGenericControl applet = new HtmlGenericControl("div");

			DirectScanSettings directScanSettings = new DirectScanSettings(test.Url, formTargetUrlParams.Url, downloadUrlParams.Url, Resources.LocalizedResources.SR_Capture);

			applet.InnerHtml = Deployment.GetDirectScanDeployJavaScript(this, directScanSettings, out bool javaSupported);
			phDirectScanApplet.Controls.Add(applet);

			if (!javaSupported) {
				title1.InnerText = GetLocalResourceObject("SR_NonAppletMessage").ToString();
				title1.Attributes.Add("class", "labelLarge");
			}
		}
	}
}
