/*
 * View for the View Packet action, which injects a client-side redirect script to Packet.aspx. The
 * presenter supplies the document id and, when found, a packet template id.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class ViewPacket : UserControlViewBase, ViewPacketView_I {

		protected PlaceHolder redirectScriptPlaceHolder;


		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e); 
			
			base._presenter = new ViewPacketPresenter(this, Request.QueryString);
		}

		public void RedirectToPacket(Guid documentId, Guid? packetTemplateId) {
            string redirectUrl = string.Empty;

            // With a template id the query string names both the template and the document.
            // Without one only the document id is sent.
            if (packetTemplateId.HasValue)
            {
                redirectUrl = WebUI.PacketList.PacketHelper.GetQueryStringForPacketTemplateAndPacketDocumentId(
                     packetTemplateId.Value, documentId);
            }
            else
            {
                redirectUrl = WebUI.PacketList.PacketHelper.GetQueryStringForPacketDocumentId(documentId);
            }
            
			redirectScriptPlaceHolder.Controls.Add(
				HtmlHelper.GetScriptAsControl(
					Core.Ajax_GetRedirectFunctionString(
					"~/Packet/Packet.aspx" + redirectUrl,
					hideDrawerBackingAnimation: false)));
		}
	}
}
