namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	public partial class PdfFormShow : CaptureBasePage
	{
	}
}
