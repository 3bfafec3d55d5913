using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Small helpers shared by the admin pages.
	/// </summary>
	public static class AdminUtil
	{
		/// <summary>
		/// The admin permission settings as currently stored; a new instance is read on every call.
		/// </summary>
		public static XmlKeyedSection.AdminPermissionSettings PermissionSettings()
		{
			return new XmlKeyedSection.AdminPermissionSettings();
		}
	}
}
