namespace Dravobex.ContentCentral.WebUI.Search
{
	public class SearchBasePage : SecurityBasePage
	{
		#region Overridden Methods
		protected override void SetDefaultFramesetUrl()
		{
			// Search pages default to the classic search frameset.
			this._defaultFrameSetUrl = myUtil.AppPathToClientPath(this, @"Classic/Search/Search.aspx");
		}
		#endregion

		public SearchBasePage() : base()
		{
		}
	}
}
