namespace Dravobex.ContentCentral.WebUI.Home
{
	public class HomeBasePage : SecurityBasePage
	{
		#region Overridden Methods
		protected override void SetDefaultFramesetUrl()
		{
			// Home pages default to the classic home frameset.
			this._defaultFrameSetUrl = myUtil.AppPathToClientPath(this, @"Classic/Home/Home.aspx");
		}
		#endregion

		public HomeBasePage() : base()
		{
		}
	}
}
