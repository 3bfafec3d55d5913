using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
	/// <summary>
	/// Path predicates deciding which requests bypass the license gate
	/// and the register redirect.
	/// </summary>
	public static class LicenseGateBypass
	{
		/// <summary>
		/// Static assets always bypass — images, css, js, fonts, .axd.
		/// Returns false for null/empty.
		/// </summary>
		public static bool IsStaticAssetPath(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath)) return false;
			if (absolutePath.EndsWith(".axd", StringComparison.OrdinalIgnoreCase)) return true;
			// These are substring matches, so a page path containing any of these folder segments
			// anywhere also bypasses the gate.
			return absolutePath.IndexOf("/Content/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/Scripts/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/js/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/css/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/img/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/Images/", StringComparison.OrdinalIgnoreCase) >= 0
				|| absolutePath.IndexOf("/fonts/", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// <c>/Login.aspx</c>, <c>/OldLogin.aspx</c> and
		/// <c>/LoginWithSsoIdp.aspx</c> stay reachable. Case-insensitive,
		/// matches any leading subfolder.
		/// </summary>
		public static bool IsLoginPagePath(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath)) return false;
			return PathIsOrIsUnder(absolutePath, "/Login.aspx")
				|| PathIsOrIsUnder(absolutePath, "/OldLogin.aspx")
				|| PathIsOrIsUnder(absolutePath, "/LoginWithSsoIdp.aspx");
		}

		private static bool PathIsOrIsUnder(string absolutePath, string page)
		{
			// For example, "/app/Login.aspx" and "/Login.aspx/x" match, and so does
			// "/MyLogin.aspx", because EndsWith has no segment boundary.
			if (absolutePath.EndsWith(page, StringComparison.OrdinalIgnoreCase)) return true;
			// Accept any trailing path component after the page as well.
			int idx = absolutePath.IndexOf(page + "/", StringComparison.OrdinalIgnoreCase);
			return idx >= 0;
		}

		/// <summary>
		/// <c>/Register.aspx</c> is the registration wizard and must stay
		/// reachable. Matches the page at the end of the path or followed
		/// by a sub-path (same shape as <see cref="IsLoginPagePath"/>).
		/// </summary>
		public static bool IsRegisterPagePath(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath)) return false;
			return PathIsOrIsUnder(absolutePath, "/Register.aspx");
		}

		/// <summary>
		/// <c>/api/react/</c> is the API surface used by the React pages
		/// and is not gated. Case-insensitive substring match.
		/// </summary>
		public static bool IsReactApiPath(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath)) return false;
			return absolutePath.IndexOf("/api/react/", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Gate-bypass predicate for the register redirect. Excludes:
		///
		/// <list type="bullet">
		///   <item>static asset paths (css/js/images/fonts)</item>
		///   <item>register page (the recovery page itself)</item>
		///   <item>react api prefix</item>
		/// </list>
		///
		/// The login pages are not excluded here.
		/// </summary>
		public static bool ShouldBypassRegisterRedirect(string absolutePath)
		{
			// The login pages are deliberately left out, so an unregistered install is redirected
			// even from login; the license gate in ShouldBypass still lets them through.
			return IsStaticAssetPath(absolutePath)
				|| IsRegisterPagePath(absolutePath)
				|| IsReactApiPath(absolutePath);
		}

		/// <summary>
		/// True if a request for the supplied path bypasses the license
		/// gate.
		/// </summary>
		public static bool ShouldBypass(string absolutePath)
		{
			return IsStaticAssetPath(absolutePath)
				|| IsLoginPagePath(absolutePath)
				|| IsRegisterPagePath(absolutePath)
				|| IsReactApiPath(absolutePath);
		}
	}
}
