using System;
using System.Reflection;
using System.Threading;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Base.Utility
{
	/// <summary>
	/// System.Web members that came with .NET Framework 4.5-4.7.2 and that Mono's System.Web lacks
	/// (HttpCookie.SameSite, HttpResponse.HeadersWritten and ClientDisconnectedToken). A method that
	/// names a missing member cannot run on Mono at all, so callers reach them through here: where
	/// the framework has the member it is used; on Mono the nearest equivalent is.
	/// </summary>
	public static class SystemWebCompatibility
	{
		private static readonly PropertyInfo SameSiteProperty = typeof(HttpCookie).GetProperty("SameSite");
		private static readonly PropertyInfo HeadersWrittenProperty = typeof(HttpResponse).GetProperty("HeadersWritten")
			?? typeof(HttpResponse).GetProperty("HeadersSent", BindingFlags.Instance | BindingFlags.NonPublic);
		private static readonly PropertyInfo ClientDisconnectedTokenProperty = typeof(HttpResponse).GetProperty("ClientDisconnectedToken");

		/// <summary>
		/// Sets SameSite=Lax on the cookie. Returns false where HttpCookie has no SameSite (Mono):
		/// there Global.Application_EndRequest gives the cookie SameSite=Lax through its path.
		/// </summary>
		public static bool SetSameSiteLax(this HttpCookie cookie)
		{
			if (SameSiteProperty == null)
			{
				return false;
			}

			SameSiteProperty.SetValue(cookie, Enum.Parse(SameSiteProperty.PropertyType, "Lax"));
			return true;
		}

		/// <summary>
		/// HttpResponse.HeadersWritten (on Mono its internal HeadersSent).
		/// </summary>
		public static bool AreHeadersWritten(this HttpResponse response)
		{
			return HeadersWrittenProperty != null && (bool)HeadersWrittenProperty.GetValue(response);
		}

		/// <summary>
		/// HttpResponse.ClientDisconnectedToken; throws PlatformNotSupportedException where the host
		/// cannot supply one (as IIS classic mode does, and Mono, which has no such member).
		/// </summary>
		public static CancellationToken GetClientDisconnectedToken(this HttpResponse response)
		{
			if (ClientDisconnectedTokenProperty == null)
			{
				throw new PlatformNotSupportedException();
			}

			try
			{
				return (CancellationToken)ClientDisconnectedTokenProperty.GetValue(response);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}
	}
}
