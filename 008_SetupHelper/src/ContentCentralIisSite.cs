/*
 * Decides which IIS site hosts the product's web application and records that decision in the
 * registry for the installer. TryRunCommand is the entry point. It calls
 * TryResolveInstalledWithRecordedSite, which reads either applicationHost.config or, when
 * configuration redirection is enabled, the live server configuration through
 * Microsoft.Web.Administration, and passes the result as an XmlDocument to
 * TryResolveWithRecordedSite, where every site-selection rule lives. On maintenance runs the site
 * read by ReadRecordedSite can settle ambiguity, and DecideRecord refuses a fall-back to Default
 * Web Site. TryRecord stores either the detected site or a sanitized failure note, then reads the
 * stored values back to verify them. Unreadable or ambiguous configuration yields a failure with a
 * reason instead of a guessed site.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace SetupHelper
{
	/// <summary>
	/// Maintenance upgrades must stay on the IIS site that already serves the
	/// product.  A fresh install always uses Default Web Site.
	/// </summary>
	internal static class ContentCentralIisSite
	{
		internal const string DefaultSiteName = "Default Web Site";
		internal const string ApplicationName = "ContentCentral";
		internal const string ApplicationPoolName = "ContentCentralApplicationPool";
		/// <summary>
		/// Subkey under HKLM; TryRunCommand writes it in the 64-bit view and then the 32-bit view
		/// on 64-bit Windows, and ReadRecordedSite reads both views.
		/// </summary>
		internal const string RegistryPath = @"SOFTWARE\Dravobex\Content Central Installer State";
		/// <summary>
		/// ReadRecordedSite reads this value as the site chosen by an earlier installation;
		/// TryRecord never writes it.
		/// </summary>
		internal const string RegistryValueName = "ContentCentralIisSite";
		/// <summary>
		/// Written by TryRecord on success; it is deleted whenever a failure note is stored, so at
		/// most one of the two values remains.
		/// </summary>
		internal const string DetectedRegistryValueName = "ContentCentralIisDetectedSite";
		internal const string UnresolvedRegistryValueName = "ContentCentralIisDetectedFailure";
		/// <summary>
		/// KeepsRecordedSite compares reasons against this exact text, so the wording must stay
		/// identical in both places.
		/// </summary>
		internal const string NoApplicationReason =
			"no IIS site has a Content Central application";
		private const int MaximumSiteNameCharacters = 255;
		/// <summary>
		/// Used both for the up-front length check and as the reader's MaxCharactersInDocument in
		/// LoadBoundedXml (32 MiB of characters).
		/// </summary>
		private const long MaximumApplicationHostCharacters = 32L * 1024L * 1024L;
		/// <summary>
		/// Characters IsValidSiteName rejects anywhere in a name, together with every control
		/// character.
		/// </summary>
		private const string ForbiddenSiteNameCharacters = "\\/?;:@&=+$,|\"<>*[]{}";

		/// <summary>
		/// "Default Web Site" becomes "Default Web Site/ContentCentral"; TryGetSiteName performs
		/// the reverse split.
		/// </summary>
		internal static string GetApplicationPath(string siteName)
		{
			return siteName + "/" + ApplicationName;
		}

		internal static bool IsDefaultSite(string siteName)
		{
			// Case-insensitive, so "default web site" also matches; null returns false.
			return string.Equals(siteName, DefaultSiteName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Rejects null or empty names, names over 255 characters, leading or trailing whitespace,
		/// and a leading '#' or '-'. For example, " Site" fails because trimming changes its
		/// length.
		/// </summary>
		internal static bool IsValidSiteName(string siteName)
		{
			if(string.IsNullOrEmpty(siteName) || siteName.Length > MaximumSiteNameCharacters
				|| siteName.Trim().Length != siteName.Length || siteName[0] == '#' || siteName[0] == '-')
			{
				return false;
			}
			foreach(char character in siteName)
			{
				if(char.IsControl(character) || ForbiddenSiteNameCharacters.IndexOf(character) >= 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// "Intranet/ContentCentral" yields "Intranet". The suffix match ignores case. A bare
		/// "/ContentCentral" leaves an empty candidate, which validation rejects, and siteName
		/// stays null on every failure.
		/// </summary>
		internal static bool TryGetSiteName(string applicationPath, out string siteName)
		{
			siteName = null;
			string suffix = "/" + ApplicationName;
			if(string.IsNullOrEmpty(applicationPath) ||
				!applicationPath.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			string candidate = applicationPath.Substring(0, applicationPath.Length - suffix.Length);
			if(!IsValidSiteName(candidate))
				return false;
			siteName = candidate;
			return true;
		}

		/// <summary>
		/// With no recorded site, finding the product application in ApplicationPoolName on more
		/// than one site always fails.
		/// </summary>
		internal static bool TryResolve(XmlDocument applicationHost, out string siteName,
			out string reason)
		{
			return TryResolveWithRecordedSite(applicationHost, null, out siteName, out reason);
		}

		/// <summary>
		/// Sorts each site into canonical (a /ContentCentral application in ApplicationPoolName),
		/// conventional (a /ContentCentral application in another pool) or traced (another
		/// application in the pool, a /ContentCentral virtual directory, or a root folder named
		/// like the product). The checks then run in a fixed order: recorded site among several
		/// canonical ones, a single canonical site, conventional sites, Default Web Site traces,
		/// other traces, and finally the default site.
		/// </summary>
		internal static bool TryResolveWithRecordedSite(XmlDocument applicationHost,
			string recordedSite, out string siteName, out string reason)
		{
			siteName = null;
			reason = null;
			// The document must have a root element named configuration; anything else is treated
			// as unreadable, not as "no sites".
			if(applicationHost == null || applicationHost.DocumentElement == null ||
				applicationHost.DocumentElement.LocalName != "configuration")
			{
				reason = "applicationHost.config could not be read";
				return false;
			}
			// Location sections may repeat system.applicationHost/sites.  A false
			// absence positive could install a second product on the wrong site,
			// so require exactly one declaration regardless of where it appears.
			XmlNodeList siteLists = applicationHost.SelectNodes(
				"/*[local-name()='configuration']" +
				"/*[local-name()='system.applicationHost']" +
				"/*[local-name()='sites'] | " +
				"/*[local-name()='configuration']/*[local-name()='location'" +
				" and (not(@path) or @path='' or @path='.')]" +
				"/*[local-name()='system.applicationHost']/*[local-name()='sites']");
			// The XPath union matches both a direct sites element and one wrapped in a root-scoped
			// location, so one declaration of each kind also counts as two.
			if(siteLists.Count > 1)
			{
				reason = "the IIS site list is declared more than once";
				return false;
			}
			if(siteLists.Count == 0)
			{
				// Standalone Windows installations legitimately omit sites.  This
				// omission is not configRedirection and must not break a first
				// installation on a machine without any IIS sites.
				siteName = DefaultSiteName;
				reason = "no IIS sites are configured";
				return true;
			}
			XmlElement sites = (XmlElement)siteLists[0];
			// With configSource the sites live in a separate file that this method never reads, so
			// any answer would rest on an empty list.
			if(sites.HasAttribute("configSource"))
			{
				reason = "the IIS site list is stored outside applicationHost.config";
				return false;
			}
			// Pool from the sites-level applicationDefaults; it applies when neither the site nor
			// the application names one.
			string inheritedPool = GetDefaultApplicationPool(sites);
			// Case-insensitive, matching how IIS treats site names. Two sites with no name
			// attribute both read as an empty string and also collide.
			HashSet<string> siteNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<string> canonicalSites = new List<string>();
			List<string> conventionalSites = new List<string>();
			// Non-default sites that show a trace; Default Web Site traces are tracked by the flag
			// below instead.
			List<string> unmarkedTraces = new List<string>();
			bool defaultWebSiteHasUnmarkedTrace = false;
			// Physical path of each site's "/" virtual directory. The later entry wins if a site
			// declares more than one.
			Dictionary<string, string> rootFolders = new Dictionary<string, string>(
				StringComparer.OrdinalIgnoreCase);
			// Root physical path of each site's /ContentCentral application, stored whatever its
			// pool is. A null path still creates a key.
			Dictionary<string, string> canonicalFolders = new Dictionary<string, string>(
				StringComparer.OrdinalIgnoreCase);
			foreach(XmlNode siteNode in sites.ChildNodes)
			{
				XmlElement site = siteNode as XmlElement;
				if(site == null || site.LocalName != "site")
					continue;
				string currentSite = site.GetAttribute("name");
				if(!siteNames.Add(currentSite))
				{
					reason = "two IIS sites share the name '" + currentSite + "'";
					return false;
				}
				// A site-level applicationDefaults overrides the sites-level one; both may be
				// missing, which leaves null.
				string siteDefaultPool = GetDefaultApplicationPool(site) ?? inheritedPool;
				bool hasConventionalDirectory = false;
				foreach(XmlNode applicationNode in site.ChildNodes)
				{
					XmlElement application = applicationNode as XmlElement;
					if(application == null || application.LocalName != "application")
						continue;
					string path = application.GetAttribute("path");
					// An explicit applicationPool attribute wins even when it is empty; only a
					// missing attribute falls back to the default.
					string pool = application.HasAttribute("applicationPool") ?
						application.GetAttribute("applicationPool") : siteDefaultPool;
					if(pool == null)
						pool = String.Empty;
					// Trimmed and case-insensitive, so " contentcentralapplicationpool " counts as
					// the product pool.
					bool canonicalPool = String.Equals(pool.Trim(), ApplicationPoolName,
						StringComparison.OrdinalIgnoreCase);
					if(IsContentCentralApplicationPath(path))
					{
						// canonicalFolders gets a key for every product application, so a second
						// /ContentCentral application on the same site is caught here whatever its
						// pool is.
						if(canonicalFolders.ContainsKey(currentSite))
						{
							reason = "the /" + ApplicationName + " application is declared more than once on IIS site '" +
								currentSite + "'";
							return false;
						}
						if(canonicalPool)
							canonicalSites.Add(currentSite);
						else
							conventionalSites.Add(currentSite);
						canonicalFolders[currentSite] = GetRootPhysicalPath(application);
					}
					else
					{
						// Any other application running in the product pool marks the site as a
						// trace.
						if(canonicalPool)
							hasConventionalDirectory = true;
						foreach(XmlNode directoryNode in application.ChildNodes)
						{
							XmlElement directory = directoryNode as XmlElement;
							if(directory == null || directory.LocalName != "virtualDirectory")
								continue;
							// Application "/" with directory "ContentCentral" gives
							// "/ContentCentral"; application "/apps" with directory "/" gives
							// "/apps".
							string directoryPath = CombineVirtualPath(
								path, directory.GetAttribute("path"));
							if(directoryPath == "/")
								rootFolders[currentSite] = directory.GetAttribute("physicalPath");
							// A root directory whose folder leaf is ContentCentral or
							// ContentCentralRoot is a trace even without an application.
							if(IsContentCentralApplicationPath(directoryPath) ||
								(directoryPath == "/" && IsProductOrLandingDirectory(
									directory.GetAttribute("physicalPath"))))
							{
								hasConventionalDirectory = true;
							}
						}
					}
				}
				if(hasConventionalDirectory && IsDefaultSite(currentSite))
					defaultWebSiteHasUnmarkedTrace = true;
				else if(hasConventionalDirectory)
					unmarkedTraces.Add(currentSite);
			}
			// A prior command record proves which site is the installed target.
			// Decide that provenance before generic duplicate detection so same-named
			// installations on Default Web Site and another site are both recognized.
			if(canonicalSites.Count > 1)
			{
				// The recorded name is checked before use, and Find returns the spelling found in
				// the configuration rather than the registry's.
				string recorded = IsValidSiteName(recordedSite) ?
					canonicalSites.Find(name => String.Equals(name, recordedSite,
						StringComparison.OrdinalIgnoreCase)) : null;
				if(recorded != null)
				{
					string rootFolder, productFolder;
					// The shared root/product layout is refused on a recorded non-default site,
					// just as in the single-site case below.
					if(!IsDefaultSite(recorded) && rootFolders.TryGetValue(recorded, out rootFolder) &&
						canonicalFolders.TryGetValue(recorded, out productFolder) &&
						SameFolder(rootFolder, productFolder))
					{
						reason = "IIS site '" + recorded + "' serves its root and /" +
							ApplicationName + " from the product folder; setup repairs that layout only on " +
							DefaultSiteName;
						return false;
					}
					siteName = recorded;
					reason = "the previously installed IIS site still has the /" +
						ApplicationName + " application in " + ApplicationPoolName;
					return true;
				}
				reason = "the /" + ApplicationName + " application in " + ApplicationPoolName +
					" exists on more than one IIS site (" + Quote(canonicalSites) +
					"); keep the copy users reach, remove the others, then run setup again";
				return false;
			}
			// A single canonical Default Web Site wins. Traces on other sites only add a note to
			// the reason.
			if(canonicalSites.Count == 1 && IsDefaultSite(canonicalSites[0]))
			{
				siteName = DefaultSiteName;
				reason = DefaultSiteName + " has the /" + ApplicationName +
					" application in " + ApplicationPoolName +
					IgnoredTraces(unmarkedTraces);
				return true;
			}
			// Conventional applications on Default Web Site are handled in the next block, so only
			// other non-default sites conflict here.
			if(canonicalSites.Count == 1)
			{
				string currentSite = canonicalSites[0];
				string rootFolder, productFolder;
				foreach(string conventionalSite in conventionalSites)
				{
					if(!String.Equals(conventionalSite, currentSite, StringComparison.OrdinalIgnoreCase) &&
						!IsDefaultSite(conventionalSite))
					{
						reason = "IIS sites '" + currentSite + "' and '" + conventionalSite +
							"' both have a /" + ApplicationName +
							" application, so setup cannot tell which one to upgrade";
						return false;
					}
				}
				// Both folders must exist and normalize to the same non-empty path; for example,
				// root "C:\Web\ContentCentral" and product "C:\Web\ContentCentral\" match.
				if(rootFolders.TryGetValue(currentSite, out rootFolder) &&
					canonicalFolders.TryGetValue(currentSite, out productFolder) &&
					SameFolder(rootFolder, productFolder))
				{
					// A product publication at the site root is repaired only
					// on Default Web Site.
					reason = "IIS site '" + currentSite + "' serves its root and /" + ApplicationName +
						" from the product folder; setup repairs that layout only on " +
						DefaultSiteName;
					return false;
				}
			}
			// Same condition as above, so control reaches here only when the non-default canonical
			// site passed the checks before it.
			if(canonicalSites.Count == 1)
			{
				if(defaultWebSiteHasUnmarkedTrace || conventionalSites.Exists(IsDefaultSite))
				{
					reason = "Content Central appears both on IIS site '" + canonicalSites[0] +
						"' and on " + DefaultSiteName + " (an application in " + ApplicationPoolName +
						" or a /" + ApplicationName + " virtual directory), so setup cannot tell which one to upgrade";
					return false;
				}
				foreach(string conventionalSite in unmarkedTraces)
				{
					if(!String.Equals(conventionalSite, canonicalSites[0],
						StringComparison.OrdinalIgnoreCase))
					{
						reason = "Content Central appears on IIS sites '" + canonicalSites[0] +
							"' and '" + conventionalSite + "', so setup cannot tell which one to upgrade";
						return false;
					}
				}
				// Names are not validated while collecting, so the chosen site is checked only
				// after every conflict test has passed.
				if(!IsValidSiteName(canonicalSites[0]))
				{
					reason = "the IIS site that hosts Content Central has a name the installer cannot target safely";
					return false;
				}
				siteName = canonicalSites[0];
				reason = "its /" + ApplicationName + " application uses " + ApplicationPoolName;
				return true;
			}
			// From here on no canonical site exists.
			foreach(string conventionalSite in conventionalSites)
			{
				// The site name is the only signal that Default Web Site was in
				// use.  A custom site which differs only by case is not proof;
				// injecting an application into its identically named virtual
				// directory would be destructive.
				if(!IsDefaultSite(conventionalSite))
				{
					reason = "the /" + ApplicationName + " application on IIS site '" + conventionalSite +
						"' does not use " + ApplicationPoolName +
						", so setup cannot prove which site hosts Content Central";
					return false;
				}
			}
			// Reached only when every conventional application is on Default Web Site; a root or
			// pool trace there picks that site.
			if(defaultWebSiteHasUnmarkedTrace)
			{
				siteName = DefaultSiteName;
				reason = DefaultSiteName + " shows Content Central at its root or in " +
					ApplicationPoolName + IgnoredTraces(unmarkedTraces);
				return true;
			}
			// No canonical or default-site evidence remains, but another site shows the product,
			// so setup stops instead of defaulting.
			if(unmarkedTraces.Count > 0)
			{
				// Mention a non-Default-Web-Site trace so the operator can see why
				// the installer stopped instead of guessing.
				reason = "Content Central appears on IIS site '" + unmarkedTraces[0] +
					"' (an application in " + ApplicationPoolName +
					" or a /" + ApplicationName + " virtual directory) but not as the /" +
					ApplicationName + " application setup can upgrade in place";
				return false;
			}
			// Reached with no traces at all. Only when no /ContentCentral application exists
			// anywhere does the reason equal NoApplicationReason, which KeepsRecordedSite checks
			// for.
			siteName = DefaultSiteName;
			reason = conventionalSites.Count == 0 ? NoApplicationReason :
				"the " + DefaultSiteName + " /" + ApplicationName + " application is the only candidate";
			return true;
		}

		/// <summary>
		/// Returns false only when it proves that Default Web Site has a non-empty root folder that
		/// no other site's root application uses. A null document, zero or several site lists, a
		/// duplicate default site or a missing root all return true.
		/// </summary>
		internal static bool IsDefaultSiteRootShared(XmlDocument applicationHost)
		{
			if(applicationHost == null)
			{
				return true; // uncertainty must never authorize shortening the path
			}
			XmlNodeList siteLists = applicationHost.SelectNodes(
				"/*[local-name()='configuration']" +
				"/*[local-name()='system.applicationHost']" +
				"/*[local-name()='sites'] | " +
				"/*[local-name()='configuration']/*[local-name()='location'" +
				" and (not(@path) or @path='' or @path='.')]" +
				"/*[local-name()='system.applicationHost']/*[local-name()='sites']");
			if(siteLists.Count != 1)
			{
				return true;
			}
			string defaultRoot = null;
			List<string> otherRoots = new List<string>();
			foreach(XmlNode siteNode in siteLists[0].ChildNodes)
			{
				XmlElement site = siteNode as XmlElement;
				if(site == null || site.LocalName != "site")
					continue;
				string rootFolder = null;
				foreach(XmlNode applicationNode in site.ChildNodes)
				{
					XmlElement application = applicationNode as XmlElement;
					if(application == null || application.LocalName != "application")
						continue;
					// The combined path is "/" only for an application path of "", "/" or
					// whitespace, which picks out the root application.
					if(CombineVirtualPath(application.GetAttribute("path"), "/") == "/")
						rootFolder = GetRootPhysicalPath(application);
				}
				if(IsDefaultSite(site.GetAttribute("name")))
				{
					if(defaultRoot != null)
						return true; // an unparseable duplicate must disable the shorter path
					// A default site with no root application stores an empty string, which the
					// blank check below treats as shared.
					defaultRoot = rootFolder ?? String.Empty;
				}
				else if(rootFolder != null)
				{
					otherRoots.Add(rootFolder);
				}
			}
			if(String.IsNullOrWhiteSpace(defaultRoot))
				return true;
			foreach(string root in otherRoots)
			{
				if(SameFolder(defaultRoot, root))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the same source choice as resolution and returns true only when every read succeeds
		/// and the default root is proven unshared.
		/// </summary>
		internal static bool IsDefaultSiteRootUnsharedInstalled()
		{
			try
			{
				string path = GetApplicationHostPath();
				bool sharedEnabled;
				if(!TryReadSharedConfigurationEnabled(out sharedEnabled))
					return false;
				// A missing applicationHost.config gives a null document and so a false result.
				XmlDocument document = sharedEnabled ? ReadEffectiveIisSites() :
					(File.Exists(path) ? LoadBoundedXml(ReadAllTextWithRetry(path)) : null);
				return document != null && !IsDefaultSiteRootShared(document);
			}
			catch
			{
				return false; // an uncertain IIS topology cannot authorize migration
			}
		}

		/// <summary>
		/// Only a resolved maintenance run is checked against the recorded site. Otherwise the
		/// resolution result passes through unchanged, and on rejection the reason is replaced.
		/// </summary>
		internal static bool DecideRecord(bool productInstalled, string previousSite,
			bool resolved, string siteName, ref string reason)
		{
			string failure;
			if(resolved && productInstalled &&
				!KeepsRecordedSite(previousSite, siteName, reason, out failure))
			{
				reason = failure;
				return false;
			}
			return resolved;
		}

		/// <summary>
		/// Fails only when the previous site is a valid non-default name and resolution fell back
		/// to Default Web Site because no product application exists anywhere. For example,
		/// previous "Intranet" with resolved "Default Web Site" and NoApplicationReason returns
		/// false.
		/// </summary>
		internal static bool KeepsRecordedSite(string previousSite, string siteName, string reason,
			out string failure)
		{
			failure = null;
			if(!IsValidSiteName(previousSite) || IsDefaultSite(previousSite) ||
				!IsDefaultSite(siteName) || reason != NoApplicationReason)
			{
				return true;
			}
			failure = "Content Central was last installed on IIS site '" + previousSite +
				"', which no longer has its /" + ApplicationName + " application; " +
				"restore it there before running setup again";
			return false;
		}

		/// <summary>
		/// Compares only the last path segment after trimming slashes: "C:\inetpub\ContentCentral\"
		/// gives "ContentCentral", and null gives an empty leaf that matches neither name.
		/// </summary>
		internal static bool IsProductOrLandingDirectory(string physicalPath)
		{
			string path = (physicalPath ?? String.Empty).Trim().TrimEnd('\\', '/');
			int slash = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
			string leaf = slash >= 0 ? path.Substring(slash + 1) : path;
			return String.Equals(leaf, ApplicationName, StringComparison.OrdinalIgnoreCase) ||
				String.Equals(leaf, "ContentCentralRoot", StringComparison.OrdinalIgnoreCase);
		}

		private static bool SameFolder(string first, string second)
		{
			string a = NormalizeFolder(first);
			string b = NormalizeFolder(second);
			// Two missing or blank folders normalize to empty and never count as the same.
			return a.Length > 0 && String.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		private static string NormalizeFolder(string value)
		{
			// Environment variables are expanded and forward slashes become backslashes before
			// comparison.
			string folder = Environment.ExpandEnvironmentVariables(
				(value ?? String.Empty).Trim()).Replace('/', '\\');
			try
			{
				// Only rooted paths go through GetFullPath, which resolves segments such as "..".
				// Relative paths are compared as typed.
				if(folder.Length > 0 && Path.IsPathRooted(folder))
					folder = Path.GetFullPath(folder);
			}
			catch
			{
				// Fall through to a non-lossy comparison for a malformed path.
			}
			// Trailing backslashes are removed, so "C:\a\" equals "C:\a"; "C:\" becomes "C:".
			return folder.TrimEnd('\\');
		}

		private static string GetRootPhysicalPath(XmlElement application)
		{
			// A virtual directory with path "", "/" or only whitespace is the application's root
			// directory; the first one found wins.
			foreach(XmlNode directoryNode in application.ChildNodes)
			{
				XmlElement directory = directoryNode as XmlElement;
				if(directory != null && directory.LocalName == "virtualDirectory" &&
					CombineVirtualPath("/", directory.GetAttribute("path")) == "/")
				{
					return directory.GetAttribute("physicalPath");
				}
			}
			return null;
		}

		private static string Quote(List<string> names)
		{
			List<string> quoted = new List<string>();
			foreach(string name in names)
				quoted.Add("'" + name + "'");
			// Produces "'A', 'B'" for the names A and B, or an empty string for an empty list.
			return String.Join(", ", quoted.ToArray());
		}

		private static string IgnoredTraces(List<string> otherTraces)
		{
			// Suffix appended to a success reason; it is empty when there are no other traces.
			return otherTraces.Count == 0 ? String.Empty :
				"; Content Central traces on " + Quote(otherTraces) +
				" are left unchanged";
		}

		/// <summary>
		/// Trailing slashes of the parent are dropped and a missing leading slash on the child is
		/// added: ("/a/", "b") gives "/a/b", and ("", "/") gives "/".
		/// </summary>
		private static string CombineVirtualPath(string applicationPath, string directoryPath)
		{
			string parent = (applicationPath ?? String.Empty).Trim().TrimEnd('/');
			string child = (directoryPath ?? String.Empty).Trim();
			if(child.Length == 0 || child == "/")
				return parent.Length == 0 ? "/" : parent;
			return parent + (child.StartsWith("/", StringComparison.Ordinal) ? child : "/" + child);
		}

		internal static bool TryResolveInstalled(out string siteName, out string reason)
		{
			return TryResolveInstalledWithRecordedSite(ReadRecordedSite(), out siteName, out reason);
		}

		/// <summary>
		/// Picks the configuration source. A redirection.config that cannot be read stops
		/// resolution rather than falling back to the local file.
		/// </summary>
		private static bool TryResolveInstalledWithRecordedSite(string recordedSite,
			out string siteName, out string reason)
		{
			bool sharedEnabled;
			if(!TryReadSharedConfigurationEnabled(out sharedEnabled))
			{
				siteName = null;
				reason = "IIS redirection.config could not be read";
				return false;
			}
			// When configRedirection is enabled, IIS reads every site and
			// application from the shared store, so read it through the public
			// API.  Parsing only local files can miss a valid installation and
			// silently create Default Web Site.
			if(sharedEnabled)
			{
				try
				{
					return TryResolveWithRecordedSite(ReadEffectiveIisSites(), recordedSite,
						out siteName, out reason);
				}
				catch(Exception ex)
				{
					siteName = null;
					reason = "the effective IIS shared configuration could not be read (" +
						ex.GetType().Name + ")";
					return false;
				}
			}
			return TryResolveFile(GetApplicationHostPath(), recordedSite, out siteName,
				out reason);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static XmlDocument ReadEffectiveIisSites()
		{
			// Rebuilds only the elements and attributes the resolver reads. Because no
			// applicationDefaults are emitted, each application carries its own pool attribute.
			XmlDocument document = new XmlDocument { XmlResolver = null };
			// Keep a site-collection element for the existing resolver contract.
			// Redirected site bindings/encoding must not break site enumeration;
			// application owner and physical path are enough to choose a target.
			document.LoadXml("<configuration><system.applicationHost><sites /></system.applicationHost></configuration>");
			XmlElement sites = (XmlElement)document.SelectSingleNode(
				"configuration/system.applicationHost/sites");
			// ServerManager is disposed after enumeration; exceptions propagate to the callers,
			// which turn them into failures.
			using(Microsoft.Web.Administration.ServerManager manager =
				new Microsoft.Web.Administration.ServerManager())
			{
				foreach(Microsoft.Web.Administration.Site site in manager.Sites)
				{
					XmlElement siteElement = document.CreateElement("site");
					siteElement.SetAttribute("name", site.Name);
					sites.AppendChild(siteElement);
					foreach(Microsoft.Web.Administration.Application application in site.Applications)
					{
						XmlElement applicationElement = document.CreateElement("application");
						applicationElement.SetAttribute("path", application.Path);
						applicationElement.SetAttribute("applicationPool",
							application.ApplicationPoolName);
						siteElement.AppendChild(applicationElement);
						foreach(Microsoft.Web.Administration.VirtualDirectory virtualDirectory in
							application.VirtualDirectories)
						{
							XmlElement directoryElement = document.CreateElement("virtualDirectory");
							directoryElement.SetAttribute("path", virtualDirectory.Path);
							directoryElement.SetAttribute("physicalPath",
								virtualDirectory.PhysicalPath);
							applicationElement.AppendChild(directoryElement);
						}
					}
				}
			}
			return document;
		}

		/// <summary>
		/// Splits the installer-supplied application path, resolves the site again and fails, with
		/// a log entry, unless the resolved site is that target.
		/// </summary>
		internal static bool TryConfirmTarget(string applicationPath, out string siteName,
			out string reason)
		{
			if(!TryGetSiteName(applicationPath, out siteName))
			{
				reason = "the Content Central IIS application path is invalid";
				return false;
			}
			string resolvedSite, resolution;
			// Pass the recorded site only when it matches the target, so it can
			// settle a same-named duplicate ambiguity.
			string recordedSite = ReadRecordedSite();
			// The recorded site is passed only when it equals the target, so it can resolve a
			// duplicate only in favour of that target.
			bool resolved = TryResolveInstalledWithRecordedSite(
				String.Equals(siteName, recordedSite, StringComparison.OrdinalIgnoreCase) ?
				recordedSite : null, out resolvedSite, out resolution);
			if(!IsConfirmedTarget(siteName, resolved, resolvedSite, resolution, out reason))
			{
				Log(SiteResolutionLogPath, "ERROR: " + reason + ".");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both conditions must hold: resolution succeeded and the resolved site equals a valid
		/// target, ignoring case. reason starts as the resolution text.
		/// </summary>
		internal static bool IsConfirmedTarget(string targetSite, bool resolved,
			string resolvedSite, string resolution, out string reason)
		{
			reason = resolution;
			if(!resolved)
			{
				reason = "the IIS site that hosts Content Central could not be determined: " +
					resolution;
				return false;
			}
			if(!IsValidSiteName(targetSite) ||
				!string.Equals(resolvedSite, targetSite, StringComparison.OrdinalIgnoreCase))
			{
				reason = "setup targeted IIS site '" + targetSite + "' but Content Central is hosted on '" +
					resolvedSite + "' (" + resolution + ")";
				return false;
			}
			return true;
		}

		private static string SiteResolutionLogPath
		{
			get
			{
				// %windir%\Temp\CC_IIS_SiteResolution.log. If windir is unset, the path becomes
				// relative to the working directory.
				return Path.Combine(
					Environment.GetEnvironmentVariable("windir") ?? String.Empty,
					"Temp", "CC_IIS_SiteResolution.log");
			}
		}

		/// <summary>
		/// Returns false only when reading or parsing throws. A missing redirection.config counts
		/// as redirection disabled.
		/// </summary>
		private static bool TryReadSharedConfigurationEnabled(out bool enabled)
		{
			enabled = false;
			try
			{
				string path = Path.Combine(Path.GetDirectoryName(GetApplicationHostPath()),
					"redirection.config");
				if(!File.Exists(path))
					return true;
				enabled = IsSharedConfigurationEnabled(
					LoadBoundedXml(File.ReadAllText(path)));
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Anything uncertain counts as enabled so the stricter API path is taken. Only a single
		/// configurationRedirection element with a blank or false enabled attribute, or no such
		/// element, yields false.
		/// </summary>
		internal static bool IsSharedConfigurationEnabled(XmlDocument redirection)
		{
			if(redirection == null || redirection.DocumentElement == null ||
				redirection.DocumentElement.LocalName != "configuration")
			{
				return true;
			}
			XmlNodeList elements = redirection.SelectNodes(
				"/*[local-name()='configuration']" +
				"/*[local-name()='configurationRedirection']");
			if(elements.Count == 0)
				return false;
			if(elements.Count != 1)
				return true; // ambiguity must use the strict inspection path
			string value = ((XmlElement)elements[0]).GetAttribute("enabled");
			if(string.IsNullOrWhiteSpace(value))
				return false;
			try
			{
				// XmlConvert.ToBoolean accepts only lowercase true/false or 1/0, so "True" is
				// lowercased first; any other text throws and counts as enabled.
				return XmlConvert.ToBoolean(value.Trim().ToLowerInvariant());
			}
			catch(FormatException)
			{
				return true;
			}
		}

		private static bool TryResolveFile(string applicationHostPath, string recordedSite,
			out string siteName, out string reason)
		{
			siteName = null;
			reason = null;
			try
			{
				if(!File.Exists(applicationHostPath))
				{
					// A machine without IIS configuration is a valid standalone first
					// installation; do not invent a redirected maintenance target or
					// block setup.
					siteName = DefaultSiteName;
					reason = "IIS configuration is not present";
					return true;
				}
				// XML that is too large or malformed throws inside the try and becomes a failure
				// with the exception type name in the reason.
				string content = ReadAllTextWithRetry(applicationHostPath);
				return TryResolveWithRecordedSite(LoadBoundedXml(content), recordedSite,
					out siteName, out reason);
			}
			catch(Exception ex)
			{
				// Never convert an unreadable or redirected configuration into a
				// fresh Default Web Site destination; that invents a false-success
				// install while the product still lives elsewhere.
				siteName = null;
				reason = "applicationHost.config could not be read (" +
					ex.GetType().Name + ")";
				return false;
			}
		}

		/// <summary>
		/// Up to five attempts with 200 ms pauses, so about 800 ms of waiting at most. It rethrows
		/// at once if the file has disappeared, and only IOException is retried.
		/// </summary>
		private static string ReadAllTextWithRetry(string path)
		{
			// IIS may rewrite applicationHost.config while recycling application
			// pools, so retry a few times with a short pause.
			for(int attempt = 1; ; attempt++)
			{
				try
				{
					return File.ReadAllText(path);
				}
				catch(IOException)
				{
					if(attempt >= 5 || !File.Exists(path))
						throw;
					System.Threading.Thread.Sleep(200);
				}
			}
		}

		private static string GetDefaultApplicationPool(XmlElement parent)
		{
			// The first applicationDefaults child with an applicationPool attribute wins; null
			// means nothing is declared at this level.
			foreach(XmlNode childNode in parent.ChildNodes)
			{
				XmlElement child = childNode as XmlElement;
				if(child != null && child.LocalName == "applicationDefaults" &&
					child.HasAttribute("applicationPool"))
				{
					return child.GetAttribute("applicationPool");
				}
			}
			return null;
		}

		/// <summary>
		/// Whitespace and trailing slashes are trimmed, but a lone "/" is kept, so
		/// "/ContentCentral/" matches and "/ContentCentral/sub" does not.
		/// </summary>
		private static bool IsContentCentralApplicationPath(string path)
		{
			string candidate = (path ?? String.Empty).Trim();
			if(candidate.Length > 1)
				candidate = candidate.TrimEnd('/');
			return String.Equals(candidate, "/" + ApplicationName, StringComparison.OrdinalIgnoreCase);
		}

		internal static string GetApplicationHostPath()
		{
			string windows = Environment.GetEnvironmentVariable("windir") ?? String.Empty;
			// The Sysnative alias exists only for a 32-bit process on 64-bit Windows; it reaches
			// the real System32 instead of the redirected folder.
			string sysnative = Path.Combine(windows, "Sysnative\\inetsrv\\config\\applicationHost.config");
			if(File.Exists(sysnative))
				return sysnative;
			return Path.Combine(windows, "System32\\inetsrv\\config\\applicationHost.config");
		}

		private static XmlDocument LoadBoundedXml(string value)
		{
			// The character count is checked before parsing; DTDs are prohibited and no resolver
			// is set, so external entities are not loaded.
			if(value == null || value.Length > MaximumApplicationHostCharacters)
				throw new InvalidDataException("XML input exceeds the safe installer limit.");
			XmlReaderSettings settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Prohibit,
				XmlResolver = null,
				MaxCharactersInDocument = MaximumApplicationHostCharacters
			};
			XmlDocument document = new XmlDocument { XmlResolver = null };
			using(StringReader reader = new StringReader(value))
			using(XmlReader xmlReader = XmlReader.Create(reader, settings))
			{
				document.Load(xmlReader);
			}
			return document;
		}

		/// <summary>
		/// Returns false when args[0] is not one of the two commands, so the caller can handle
		/// other commands. Otherwise it returns true and reports the outcome in exitCode, which
		/// stays 1 unless a branch sets 0.
		/// </summary>
		internal static bool TryRunCommand(string[] args, out int exitCode)
		{
			exitCode = 1;
			if(args == null || args.Length == 0 || string.IsNullOrEmpty(args[0]))
				return false;
			// Leading dashes and slashes are stripped, so "--ResolveContentCentralIisSite" and
			// "/RecordContentCentralIisSite" are both accepted.
			string command = args[0].TrimStart('-', '/');
			bool record = string.Equals(command, "RecordContentCentralIisSite",
				StringComparison.OrdinalIgnoreCase);
			bool resolveOnly = string.Equals(command, "ResolveContentCentralIisSite",
				StringComparison.OrdinalIgnoreCase);
			if(!record && !resolveOnly)
				return false;

			string siteName, reason, logFile;
			bool success;
			if(resolveOnly)
			{
				// Too many arguments: the command is recognized but nothing is printed and
				// exitCode stays 1.
				if(args.Length > 2)
					return true;
				bool resolved;
				if(args.Length == 2 && !File.Exists(args[1]))
				{
					siteName = null;
					reason = "the configuration file does not exist";
					resolved = false;
				}
				else
				{
					// With a path argument, that file is resolved with no recorded site; otherwise
					// the machine's own configuration is used.
					resolved = args.Length == 2 ?
						TryResolveFile(args[1], null, out siteName, out reason) :
						TryResolveInstalled(out siteName, out reason);
				}
				// On success only the site name goes to standard output; a failure goes to
				// standard error with an ERROR prefix.
				WriteConsole(resolved ? Console.Out : Console.Error,
					resolved ? siteName : "ERROR: " + reason);
				exitCode = resolved ? 0 : 1;
				return true;
			}
			// The second argument must be exactly "x64" or "x86" (case-sensitive); it is not used
			// further.
			if(args.Length < 2 || args.Length > 3 || (args[1] != "x64" && args[1] != "x86"))
				return true;

			// A fresh install always targets Default Web Site.  On maintenance and
			// reinstall, re-use only the site this installer recorded earlier.
			bool productInstalled = args.Length == 3 && !string.IsNullOrWhiteSpace(args[2]);
			logFile = SiteResolutionLogPath;
			string recordedSite = productInstalled ? ReadRecordedSite() : null;
			success = TryResolveInstalledWithRecordedSite(recordedSite, out siteName, out reason);
			success = DecideRecord(productInstalled, recordedSite, success, siteName,
				ref reason);
			Log(logFile, success ?
				"Content Central IIS site: '" + siteName + "' (" + reason + ")." :
				"ERROR: the IIS site that hosts Content Central could not be determined: " + reason);

			try
			{
				// On 64-bit Windows both views are written. A failed verification in the second
				// view returns after the first has already been written.
				foreach(RegistryView view in Environment.Is64BitOperatingSystem ?
					new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 } :
					new RegistryView[] { RegistryView.Registry32 })
				{
					using(RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
					using(RegistryKey state = root.CreateSubKey(RegistryPath,
						RegistryKeyPermissionCheck.ReadWriteSubTree))
					{
						// A failed resolution is recorded as a null site plus its reason, so the
						// installer can read why.
						if(!TryRecord(state, success ? siteName : null, reason))
						{
							Log(logFile, "ERROR: the IIS site resolution could not be recorded.");
							return true;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Log(logFile, "ERROR: the IIS site resolution could not be recorded: " + ex.GetType().Name);
				return true;
			}
			// Exit code 0 means the outcome was written and verified, even when that outcome is a
			// failure note.
			exitCode = 0;
			return true;
		}

		/// <summary>
		/// Reads the recorded site from every registry view, skipping missing or invalid values.
		/// Two different valid values, or any exception, give null.
		/// </summary>
		private static string ReadRecordedSite()
		{
			try
			{
				RegistryView[] views = Environment.Is64BitOperatingSystem ?
					new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 } :
					new RegistryView[] { RegistryView.Registry32 };
				string recorded = null;
				foreach(RegistryView view in views)
				{
					using(RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
					using(RegistryKey state = root.OpenSubKey(RegistryPath, false))
					{
						string value = state == null ? null : state.GetValue(RegistryValueName, null,
							RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
						if(!IsValidSiteName(value))
							continue;
						if(recorded != null && !String.Equals(recorded, value,
							StringComparison.OrdinalIgnoreCase))
						{
							return null; // conflicting records are not trusted
						}
						recorded = value;
					}
				}
				return recorded;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// On success it stores the validated site and deletes the failure note. Otherwise it
		/// stores a sanitized note and deletes the site. It returns true only when the read-back
		/// values match what was written.
		/// </summary>
		internal static bool TryRecord(RegistryKey state, string siteName, string reason)
		{
			if(state == null)
				return false;
			bool resolved = siteName != null;
			if(resolved)
			{
				if(!IsValidSiteName(siteName))
					return false;
				state.SetValue(DetectedRegistryValueName, siteName, RegistryValueKind.String);
				state.DeleteValue(UnresolvedRegistryValueName, false);
			}
			else
			{
				string note = string.IsNullOrWhiteSpace(reason) ?
					"the IIS configuration could not be interpreted" : reason.Trim();
				StringBuilder safe = new StringBuilder();
				foreach(char value in note)
				{
					// Control characters and square or curly brackets become spaces, so "a\r\nb"
					// is stored as "a  b".
					safe.Append(char.IsControl(value) || value == '[' || value == ']' ||
						value == '{' || value == '}' ? ' ' : value);
				}
				// Notes are cut to 512 characters; the read-back compares against this truncated
				// text.
				note = safe.Length > 512 ? safe.ToString(0, 512) : safe.ToString();
				state.SetValue(UnresolvedRegistryValueName, note, RegistryValueKind.String);
				state.DeleteValue(DetectedRegistryValueName, false);
				siteName = null;
				reason = note;
			}
			// Flush, then re-read the exact values the Installer uses.
			state.Flush();
			string recordedSite = state.GetValue(DetectedRegistryValueName, null,
				RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
			string failure = state.GetValue(UnresolvedRegistryValueName, null,
				RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
			if(!resolved)
				return string.Equals(failure, reason, StringComparison.Ordinal);
			// A successful record also requires the failure value to be absent after the delete.
			return string.Equals(recordedSite, siteName, StringComparison.Ordinal) && failure == null;
		}

		private static void WriteConsole(TextWriter writer, string message)
		{
			try
			{
				// Console write errors are swallowed so they cannot change the command's exit
				// code.
				writer.WriteLine(message);
				writer.Flush();
			}
			catch
			{
			}
		}

		private static void Log(string logFile, string message)
		{
			try
			{
				// Each line is prefixed with the local time as HH:mm:ss.fff and appended as UTF-8;
				// any error is ignored.
				File.AppendAllText(logFile, DateTime.Now.ToString("HH:mm:ss.fff") +
					" " + message + Environment.NewLine, Encoding.UTF8);
			}
			catch
			{
			}
		}
	}
}
