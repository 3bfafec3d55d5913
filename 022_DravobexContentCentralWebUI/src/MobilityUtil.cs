using System.Data.SqlClient;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI
{
	/// <summary>
	/// Request-wide values for code that has no page at hand (API controllers and services).
	/// </summary>
	public static class MobilityUtil
	{
		/// <summary>
		/// The user logged in on the current request's session, or null.
		/// </summary>
		public static User CurrentUser
		{
			get { return Authentication.GetAuthenticatedUser(HttpContext.Current); }
		}

		/// <summary>
		/// The name of the content database the results come from (its initial catalog).
		/// </summary>
		public static string GetDatabaseLabel()
		{
			return new SqlConnectionStringBuilder(DB.EsDefaultConnectionString).InitialCatalog;
		}
	}
}
