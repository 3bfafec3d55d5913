namespace Dravobex.ContentCentral.WebUI.Folders
{
	public class FoldersBasePage : SecurityBasePage
	{
		#region Overridden Methods
		protected override void SetDefaultFramesetUrl()
		{
			// Folder pages default to the classic folders frameset.
			this._defaultFrameSetUrl = myUtil.AppPathToClientPath(this, @"Classic/Folders/Folders.aspx");
		}
		#endregion

		public FoldersBasePage() : base()
		{
		}
	}
}
