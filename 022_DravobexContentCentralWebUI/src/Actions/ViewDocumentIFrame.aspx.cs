using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	/// <summary>
	/// Because NativeViewer uses: <iframe src="http....//ViewDocument/####.aspx"/>, we cannot allow any frame
	/// breaking tactics to work. Therefore we have to create a simple ASPX page without a frame and just use a
	/// Content iframe.
	/// </summary>
	public class ViewDocumentIFrame : SecurityBasePage
	{
		protected override void SetDefaultFramesetUrl()
		{
			_defaultFrameSetUrl = "";
		}
	}
}
