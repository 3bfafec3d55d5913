/*
 * Streams the document bytes stored on a MakeSearchable record back to the browser as a file,
 * picking the record by the msId query value. If msId is missing or no record matches, it
 * redirects to the capture intro page instead. Response.End closes the response once the file has
 * been written.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class CaptureMakeSearchableIFrame : CaptureBasePage {
		MakeSearchable _makeSearchable = new MakeSearchable();

		protected override void OnLoad(EventArgs e){
			base.OnLoad(e);

			// Response.Redirect(string) ends the request by aborting the thread, so the Guid parse
			// below is never reached when msId is absent.
			if (Request.QueryString["msId"] == null) {
				Response.Redirect("~/Classic/Capture/CaptureIntro.aspx");
			}

			Guid msId = new Guid(Request.QueryString["msId"]);

			if (!_makeSearchable.LoadByPrimaryKey(msId)) {
				Response.Redirect("~/Classic/Capture/CaptureIntro.aspx");
			}

			// The stream wraps the stored byte array as read-only, and the content type is chosen
			// from the stored document name.
			using (MemoryStream ms = new MemoryStream(_makeSearchable.ElectronicCaptureDocument, false)) {
				myUtil.TransmitFile(Context, ms, _makeSearchable.ElectronicCaptureDocumentName, MimeType.GetMIMEType(_makeSearchable.ElectronicCaptureDocumentName), false, false);
			}

			Response.Flush();
			Response.End();
		}
	}
}
