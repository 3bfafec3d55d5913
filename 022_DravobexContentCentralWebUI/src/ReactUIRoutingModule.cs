/*
 * Decides per request whether a URL gets the single-page app's index.html or is left to the legacy
 * ASP.NET pages, and redirects a "/ContentCentral" prefix with a 307 when the app is mounted at
 * the site root. HandleBeginRequest runs its checks in a fixed order: the mount redirect, the
 * static-file filter, signing entry points, excluded prefixes and handler extensions, content
 * pages, queue subfolders, admin pages, then the newui=false classic redirects; the first match
 * decides. ServeReactApp writes index.html with its placeholder swapped for a base tag and ends
 * the request, returning false when no file text can be loaded. That text is cached in static
 * fields guarded by _cacheLock and dropped when a FileSystemWatcher event or a newer write time
 * shows the file changed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI
{
    public static class ReactUIRoutingModule
    {
        /// <summary>
        /// Null means not yet loaded or invalidated, which makes the next GetCachedIndexHtml call
        /// reload from disk.
        /// </summary>
        private static string _cachedIndexHtml;
        private static string _indexFilePath;
        private static FileSystemWatcher _fileWatcher;
        /// <summary>
        /// Set once under _cacheLock after the path is mapped, even when no watcher could be
        /// created, so watcher setup is not attempted again.
        /// </summary>
        private static bool _watcherInitialized;

        /// <summary>
        /// Returning without writing lets the request continue to its normal handler; serving or
        /// redirecting ends it through CompleteRequest.
        /// </summary>
        public static void HandleBeginRequest(HttpContext context)
        {
            HttpRequest request = context.Request;

            // Runs before any other filtering, so even static files under the "/ContentCentral"
            // prefix are redirected.
            if (TryRedirectLegacyContentCentralMount(context))
                return;

            string appRelativeUrl = request.AppRelativeCurrentExecutionFilePath;
            // "~/search/x.aspx" becomes "/search/x.aspx"; the root "~/" becomes "/".
            string url = appRelativeUrl.StartsWith("~/") ? appRelativeUrl.Substring(1) : appRelativeUrl;
            string urlLower = url.ToLowerInvariant();

            // Files with any other extension, e.g. "/js/app.js" or "/logo.png", go to the normal
            // pipeline; only .aspx pages, the root and extensionless paths like "/dashboard"
            // continue.
            if (!urlLower.EndsWith(".aspx") && url != "/" && !string.IsNullOrEmpty(Path.GetExtension(url)))
                return;

            // An .aspx with extra path info after it, such as "/page.aspx/Method", is left to its
            // page.
            if (!string.IsNullOrEmpty(request.PathInfo) && urlLower.EndsWith(".aspx"))
                return;

            // The last two arguments say only whether the __sssId and entry query keys are
            // present, not their values.
            bool isPublicEntryNavigation = ExternalSigningPolicy.IsPublicEntryNavigation(
                request.HttpMethod,
                url,
                request.PathInfo,
                request.QueryString["__sssId"] != null,
                request.QueryString["entry"] != null);

            // Queue URLs qualify only with an id query key, e.g. "/signaturequeue?id=5" but not
            // "/signaturequeue".
            bool isQueueZxIdNavigation = (urlLower == "/signaturequeue" || urlLower == "/signaturequeue/" ||
                urlLower == "/signaturequeue.aspx" || urlLower == "/signaturequeue/default.aspx" ||
                urlLower == "/signaturequeue/signaturequeue.aspx") &&
                request.QueryString["id"] != null;

            // Checked before the exclusion lists and the classic-UI flag, so newui=false cannot
            // route these to legacy pages; if index.html cannot be loaded they get a plain-text
            // 503 instead of falling through.
            if (isPublicEntryNavigation || urlLower == "/externalsignature.aspx" ||
                isQueueZxIdNavigation || urlLower == "/signaturequeue/sign.aspx")
            {
                ApplySigningEntryHeaders(context.Response);
                if (!ServeReactApp(context))
                {
                    context.Response.StatusCode = 503;
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.Write("Signing is temporarily unavailable. Please try again.");
                    context.ApplicationInstance.CompleteRequest();
                }
                return;
            }

            // Contains matches a prefix anywhere in the path, so "/x/api/y" is excluded too.
            foreach (string excludedPrefix in ExcludedPrefixes)
            {
                if (urlLower.StartsWith(excludedPrefix) || urlLower.Contains(excludedPrefix))
                    return;
            }

            foreach (string passThroughExt in PassThroughExtensions)
            {
                if (urlLower.EndsWith(passThroughExt))
                    return;
            }

            // GUID-named view pages go to their legacy handler; other "/viewdocument/" URLs reach
            // the queue-subfolder branch below.
            if (ViewDocumentContentPattern.IsMatch(url))
                return;

            bool forceClassicUI = IsClassicUIEnabled(request);

            // EndsWith also catches these pages under a leading segment, e.g. "/x/sso.aspx".
            foreach (string contentPage in ContentServingPages)
            {
                if (urlLower.EndsWith(contentPage) || urlLower == contentPage)
                    return;
            }

            // Pages in React queue subfolders
            bool isQueueSubfolderPage = false;
            foreach (string queuePrefix in QueueSubfolderPrefixes)
            {
                if (urlLower.StartsWith(queuePrefix))
                {
                    isQueueSubfolderPage = true;
                    break;
                }
            }

            // In classic mode these URLs fall through to legacy pages with no redirect, unlike the
            // root-level pages handled further down.
            if (isQueueSubfolderPage)
            {
                if (forceClassicUI) return; // Serve legacy UI
                ServeReactApp(context);
                return;
            }

            if (urlLower.StartsWith("/admin/"))
            {
                // The theme details page goes to the app even in classic mode and ahead of the
                // legacy-only pattern, with a 503 if index.html is unavailable.
                if (urlLower.EndsWith("/adminthemev7details.aspx"))
                {
                    if (!ServeReactApp(context))
                    {
                        context.Response.StatusCode = 503;
                        context.Response.ContentType = "text/plain; charset=utf-8";
                        context.Response.Write("The theme editor is temporarily unavailable.");
                        context.ApplicationInstance.CompleteRequest();
                    }
                    return;
                }

                // Legacy-only admin pages pass through whatever newui says.
                if (AdminLegacyOnlyPattern.IsMatch(url))
                    return;

                // Classic mode redirects only the pages GetLegacyAdminRedirectPath knows, carrying
                // the query string over; every other admin page passes through.
                if (forceClassicUI)
                {
                    string legacyAdminPath = GetLegacyAdminRedirectPath(urlLower);
                    if (legacyAdminPath != null)
                    {
                        string adminQueryString = request.QueryString.ToString();
                        string adminRedirectUrl = legacyAdminPath + (string.IsNullOrEmpty(adminQueryString) ? "" : "?" + adminQueryString);
                        // Redirect with false does not abort the thread; CompleteRequest then
                        // skips the remaining pipeline events.
                        context.Response.Redirect(adminRedirectUrl, false);
                        context.ApplicationInstance.CompleteRequest();
                    }
                    return;
                }
                else
                {
                    ServeReactApp(context);
                    return;
                }
            }

            // Served by the app even when classic mode is requested.
            if (urlLower == "/aiconnections.aspx")
            {
                ServeReactApp(context);
                return;
            }

            // Classic mode: root-level names such as "/search.aspx" redirect to their legacy page
            // and everything else passes through, so this branch never serves the app.
            if (forceClassicUI)
            {
                Match rootMatch = RootLevelRedirectPattern.Match(url);
                if (rootMatch.Success)
                {
                    string pageName = rootMatch.Groups[1].Value;
                    string legacyPath = GetLegacyRedirectPath(pageName);
                    string queryString = request.QueryString.ToString();
                    string redirectUrl = legacyPath + (string.IsNullOrEmpty(queryString) ? "" : "?" + queryString);
                    context.Response.Redirect(redirectUrl, false);
                    context.ApplicationInstance.CompleteRequest();
                }
                return;
            }

            // Reached only outside classic mode; ServeReactApp's result is ignored, so if
            // index.html is missing the request continues to its normal handler.
            if (urlLower.EndsWith(".aspx") || url == "/" || string.IsNullOrEmpty(Path.GetExtension(url)))
            {
                ServeReactApp(context);
            }
        }

        /// <summary>
        /// Answers with 307 so the browser repeats the same method and body at the new path;
        /// no-cache and no-store keep the redirect from being remembered, and
        /// TrySkipIisCustomErrors keeps IIS from replacing the response.
        /// </summary>
        private static bool TryRedirectLegacyContentCentralMount(HttpContext context)
        {
            HttpRequest request = context.Request;
            string redirectPath = GetLegacyContentCentralRedirectLocation(
                request.ApplicationPath,
                request.Url.AbsolutePath,
                request.Url.Query);
            if (redirectPath == null)
                return false;

            HttpResponse response = context.Response;
            response.StatusCode = 307;
            response.StatusDescription = "Temporary Redirect";
            response.RedirectLocation = redirectPath;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Cache.SetNoStore();
            response.TrySkipIisCustomErrors = true;
            context.ApplicationInstance.CompleteRequest();
            return true;
        }

        // Containment check rejects encoded slashes/backslashes and //host (open-redirect shapes).
        private static string GetLegacyContentCentralRedirectLocation(string applicationPath, string absolutePath, string query)
        {
            // Under a virtual directory no redirect happens.
            if (!string.Equals(applicationPath, "/", StringComparison.Ordinal))
                return null;
            if (!string.Equals(absolutePath, "/ContentCentral", StringComparison.OrdinalIgnoreCase) &&
                !absolutePath.StartsWith("/ContentCentral/", StringComparison.OrdinalIgnoreCase))
                return null;

            // Traces: "/ContentCentral" leaves "" which becomes "/"; "/ContentCentral/Search" with
            // query "?q=1" gives "/Search?q=1"; "/ContentCentralX" already failed the prefix test.
            string path = absolutePath.Substring("/ContentCentral".Length);
            if (string.IsNullOrEmpty(path))
                path = "/";
            else if (path[0] != '/' || path.StartsWith("//", StringComparison.Ordinal) ||
                     path.IndexOf('\\') >= 0 ||
                     path.IndexOf("%2f", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     path.IndexOf("%5c", StringComparison.OrdinalIgnoreCase) >= 0)
                return null;

            // Uri.Query carries its leading "?" when not empty, so it is appended as is.
            return path + (query ?? string.Empty);
        }

        private static bool IsClassicUIEnabled(HttpRequest request)
        {
            // Ordinal comparison: "False" or a missing key (null) leaves the new UI on.
            return request.QueryString["newui"] == "false";
        }

        private static string GetLegacyRedirectPath(string pageName)
        {
            // Known names map to fixed legacy pages; any other name from RootLevelRedirectPattern
            // uses its original casing, e.g. "FolderBrowser" gives
            // "~/FolderBrowser/FolderBrowser.aspx".
            switch (pageName.ToLowerInvariant())
            {
                case "capture": return "~/Capture/CapturePage.aspx";
                case "search": return "~/Search/Search.aspx";
                case "powersearch": return "~/Search/PowerSearch.aspx";
                case "addressbook": return "~/User/AddressBook.aspx";
                case "downloads": return "~/User/Downloads.aspx";
                case "messages": return "~/User/Messages.aspx";
                case "eventviewer": return "~/User/EventViewer.aspx";
                case "defaultdoctypes": return "~/User/DefaultDocTypes.aspx";
                case "preferences": return "~/User/Options.aspx";
                default: return "~/" + pageName + "/" + pageName + ".aspx";
            }
        }

        /// <summary>
        /// Expects an already lowercased path; null tells the caller to let the request pass
        /// through.
        /// </summary>
        private static string GetLegacyAdminRedirectPath(string pathLower)
        {
            if (pathLower.EndsWith("/adminuserdetail.aspx"))
                return "~/Admin/AdminUserDetails.aspx";

            return null;
        }

        /// <summary>
        /// no-referrer keeps the page URL, including its query string, out of the Referer header of
        /// requests the page makes; no-store stops the response being cached.
        /// </summary>
        internal static void ApplySigningEntryHeaders(HttpResponse response)
        {
            response.AppendHeader("Referrer-Policy", "no-referrer");
            response.Cache.SetNoStore();
        }

        /// <summary>
        /// Returns false only when no index.html text is available. The trailing slash makes
        /// relative URLs resolve under the app, e.g. "/app" gives &lt;base href="/app/"&gt;; if the
        /// placeholder is absent the HTML is written unchanged.
        /// </summary>
        private static bool ServeReactApp(HttpContext context)
        {
            string indexHtml = GetCachedIndexHtml(context);
            if (indexHtml == null)
                return false;

            string appPath = context.Request.ApplicationPath;
            if (!appPath.EndsWith("/")) appPath += "/";
            string baseHref = "<base href=\"" + appPath + "\">";

            string modifiedHtml = indexHtml.Replace(
                "<!-- BASE_HREF_PLACEHOLDER - replaced by server with correct app path -->",
                baseHref);

            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.Write(modifiedHtml);
            context.ApplicationInstance.CompleteRequest();
            return true;
        }

        /// <summary>
        /// Three stages: one-time setup of the path and watcher with a double-checked lock, a
        /// write-time check that clears a stale cache, then a locked reload when the cache is
        /// empty; returns null if the file does not exist.
        /// </summary>
        private static string GetCachedIndexHtml(HttpContext context)
        {
            // Initialize watcher on first call
            if (!_watcherInitialized)
            {
                lock (_cacheLock)
                {
                    if (!_watcherInitialized)
                    {
                        _indexFilePath = context.Server.MapPath("~/index.html");
                        InitializeFileWatcher();
                        _watcherInitialized = true;
                    }
                }
            }

            // Fast timestamp check - avoids reading file content
            if (_cachedIndexHtml != null && File.Exists(_indexFilePath))
            {
                DateTime currentTimestamp = File.GetLastWriteTimeUtc(_indexFilePath);
                // If the file was deleted, File.Exists skips this check and the old cached text
                // keeps being served.
                if (currentTimestamp > _cachedIndexLastWriteUtc)
                {
                    lock (_cacheLock)
                    {
                        // Double-check after acquiring lock
                        if (_cachedIndexHtml != null)
                        {
                            // Only clears the cache; the reload happens in the next block.
                            _cachedIndexHtml = null; // Signal that cache needs refresh
                        }
                    }
                }
            }

            // Load from file if cache is empty
            if (_cachedIndexHtml == null)
            {
                lock (_cacheLock)
                {
                    if (_cachedIndexHtml == null)
                    {
                        LoadIndexHtml();
                    }
                }
            }

            return _cachedIndexHtml;
        }

        private static void LoadIndexHtml()
        {
            // With no file, cache and timestamp stay unchanged, so each later call tries again.
            if (File.Exists(_indexFilePath))
            {
                _cachedIndexHtml = File.ReadAllText(_indexFilePath);
                _cachedIndexLastWriteUtc = File.GetLastWriteTimeUtc(_indexFilePath);
            }
        }

        /// <summary>
        /// Without the directory no watcher exists, and only the write-time check in
        /// GetCachedIndexHtml notices changes; Deleted events are not subscribed.
        /// </summary>
        private static void InitializeFileWatcher()
        {
            string directory = Path.GetDirectoryName(_indexFilePath);
            string fileName = Path.GetFileName(_indexFilePath);

            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return;

            _fileWatcher = new FileSystemWatcher(directory, fileName)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size |
                               NotifyFilters.LastWrite | NotifyFilters.CreationTime
            };

            _fileWatcher.Changed += OnIndexFileChanged;
            _fileWatcher.Created += OnIndexFileChanged;
            _fileWatcher.Renamed += OnIndexFileChanged;

            _fileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread, so it takes the same lock as the reload code.
        /// </summary>
        private static void OnIndexFileChanged(object sender, FileSystemEventArgs e)
        {
            lock (_cacheLock)
            {
                _cachedIndexHtml = null;
                // MinValue makes any existing file count as newer until LoadIndexHtml records its
                // real write time.
                _cachedIndexLastWriteUtc = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Write time recorded at the last load, compared with the file's current write time on
        /// each request.
        /// </summary>
        private static DateTime _cachedIndexLastWriteUtc = DateTime.MinValue;
        /// <summary>
        /// One lock shared by setup, invalidation, reload and the watcher callback.
        /// </summary>
        private static readonly object _cacheLock = new object();

        /// <summary>
        /// Compared against the lowercased path, so entries must stay lowercase, as must those in
        /// QueueSubfolderPrefixes and ContentServingPages.
        /// </summary>
        private static readonly string[] ExcludedPrefixes = new string[]
        {
            "/classic/", "/c/", "/services/", "/keepalive", "/errors",
            "/api/", "/authservices/", "/downloadhandler", "/thumbnailhandler",
            "/viewqcardhandler", "/exportresultshandler",
            "/js/", "/css/", "/fonts/", "/images/", "/assets/"
        };

        // React queue subfolder pages — route to React index.html
        private static readonly string[] QueueSubfolderPrefixes = new string[]
        {
            "/capture/", "/search/", "/folderbrowser/", "/dashboard/",
            "/approvalqueue/", "/workqueue/", "/signaturequeue/", "/codingqueue/",
            "/favorites/", "/recent/", "/checkedout/", "/preferences/", "/signatures/",
            "/documentdetail/", "/viewdocument/"
        };

        /// <summary>
        /// Extensions that should pass through to the legacy handler.
        /// These are backend handlers, web services, or specialized resources.
        /// </summary>
        private static readonly string[] PassThroughExtensions = new string[]
        {
            ".ashx", // Generic handlers (DownloadHandler, ThumbnailHandler, etc.)
            ".axd",  // Web resource handlers (WebResource.axd, ScriptResource.axd)
            ".asmx", // ASP.NET web services
            ".svc",  // WCF services
            ".jnlp"  // Java Web Start files
        };

        // Admin pages that always stay on the legacy handler
        private static readonly Regex AdminLegacyOnlyPattern = new Regex(
            @"^/admin/(admindelete|adminnew|adminduplicate|adminsave|adminupdate|" +
            @"admingroup(addusers|removeuser|users|permissions|details)|" +
            @"adminuser(addcatalogs|addgroups|removecatalog|removegroup|catalogs|groups|details)|" +
            @"adminexternaldatasourcedetails|adminmessagetemplatedetails|" +
            @"adminmigratetonucleusone|adminsystemsettingsgmailoauth2|" +
            @"default)\.aspx$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Group 1 holds the page name passed to GetLegacyRedirectPath; only root-level pages
        /// match, e.g. "/search.aspx" but not "/search/search.aspx".
        /// </summary>
        private static readonly Regex RootLevelRedirectPattern = new Regex(
            @"^/(folderbrowser|search|powersearch|approvalqueue|workqueue|signaturequeue|codingqueue|" +
            @"favorites|recent|checkedout|capture|dashboard|" +
            @"addressbook|downloads|messages|eventviewer|defaultdoctypes|preferences)\.aspx$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Matches /ViewDocument/{GUID}.aspx content pages.
        /// </summary>
        private static readonly Regex ViewDocumentContentPattern = new Regex(
            @"^/viewdocument/[a-f0-9]{8}-?[a-f0-9]{4}-?[a-f0-9]{4}-?[a-f0-9]{4}-?[a-f0-9]{12}\.aspx$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Content-serving pages that should pass through to their legacy handler.
        /// Even queue-subfolder pages like /capture/DragDropUpload.aspx must pass through.
        /// Check this BEFORE QueueSubfolderPrefixes.
        /// </summary>
        private static readonly string[] ContentServingPages = new string[]
        {
            "/capture/dragdropupload.aspx",
            "/capture/pdfformshow.aspx",
            "/capture/captureformupload.aspx",
            "/capture/captureformuploadresponse.aspx",
            "/capture/captureformpdfjs.html",
            "/sso.aspx",
            "/loginwithssoidp.aspx",
            "/logout.aspx",
            "/oldlogout.aspx"
        };
    }
}
