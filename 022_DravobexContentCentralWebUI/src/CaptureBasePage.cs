/*
 * A security page base whose default frameset URL points at the classic capture page, converted to
 * a client path.
 */
namespace Dravobex.ContentCentral.WebUI
{
	public class CaptureBasePage : SecurityBasePage
	{
        #region Overridden Methods
        protected override void SetDefaultFramesetUrl()
		{
			this._defaultFrameSetUrl = myUtil.AppPathToClientPath(this, @"Classic/Capture/Capture.aspx");
		}
		#endregion

		public CaptureBasePage() : base()
		{
		}
	}
}
