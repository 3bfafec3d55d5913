using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain
{
    /// <summary>
    /// Keeps track of the web origins (scheme/host/port of the HTTP(S) URL a browser page
    /// is served from) that are authorized to use the DirectScan agent. The agent
    /// listens on localhost, and any web page the user happens to visit can therefore issue
    /// requests; without this check a malicious page could make localhost "go do scans".
    /// Callers from origins that are not authorized are rejected.
    /// Authorized origins come from agent-side sources only (never from anything the
    /// calling page supplies in a request, which a malicious page could spoof):
    ///   1. Origins listed in a provisioned trusted origins source:
    ///      - HKLM\Software\Dravobex\ContentCentralDirectScanAgent, value
    ///        "TrustedOrigins" (a semicolon-separated list of URLs), which an
    ///        administrator can set, or
    ///      - the same value under HKCU\Software\Dravobex\ContentCentralDirectScanAgent,
    ///        or
    ///      - the "TrustedOrigins" element of ApplicationSettings.xml.
    ///   2. While no origins are provisioned, an origin the local user explicitly approves
    ///      through the confirmation handler. On approval the origin is added to
    ///      ApplicationSettings.xml and written to the agent log.
    /// </summary>
    internal static class TrustedOriginRegistry
    {
        /// <summary>
        /// CheckOrigin itself never returns LearnedNow. Learning happens later on the confirmation
        /// thread and is reported through NotificationHandler.
        /// </summary>
        public enum OriginCheckResult
        {
            /// <summary>The origin was already authorized.</summary>
            Trusted,
            /// <summary>The origin was just authorized (trust-on-first-use).</summary>
            LearnedNow,
            /// <summary>The origin is not authorized.</summary>
            Blocked
        }

        private const string AgentRegistryKey = "Software\\Dravobex\\ContentCentralDirectScanAgent";
        private const string TrustedOriginsRegistryValue = "TrustedOrigins";

        /// <summary>
        /// Lock order is _confirmSync first, then _sync, as in ConfirmUnconfiguredOrigin and the
        /// confirmation thread; taking them the other way round risks deadlock.
        /// </summary>
        private static readonly object _sync = new object();
        private static readonly object _confirmSync = new object();
        /// <summary>
        /// Guarded by _confirmSync. Entries persist for the process lifetime, so a denied origin is
        /// never prompted again until restart.
        /// </summary>
        private static readonly HashSet<string> _deniedOrigins =
            new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Guarded by _confirmSync. It holds at most one entry per comparable origin while its
        /// prompt is open.
        /// </summary>
        private static readonly HashSet<string> _promptsInFlight =
            new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Keeps each rejected origin logged and notified once per process, ignoring case.
        /// </summary>
        private static readonly HashSet<string> _reportedBlockedOrigins =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Raised when an origin has been learned or blocked.
        /// </summary>
        public static Action<OriginCheckResult, string> NotificationHandler
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit local operator confirmation for the first request from an origin not in a provisioned
        /// trusted-origin source. Return true only if the operator intentionally authorized the displayed server.
        /// </summary>
        public static Func<string, bool> ConfirmationHandler
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether a request originating from the specified Origin (or Referer)
        /// URL may be served: if origins are provisioned, only those listed origins are
        /// trusted; otherwise the local user is asked to confirm the origin and the
        /// request is rejected meanwhile.
        /// </summary>
        public static OriginCheckResult CheckOrigin(string originUrl)
        {
            // Unparseable, empty or non-HTTP(S) values are blocked before any lookup.
            string comparable = GetComparableOrigin(originUrl);
            if (comparable == null)
            {
                ReportBlocked(String.IsNullOrEmpty(originUrl) ? "(unknown)" : originUrl.Trim());
                return OriginCheckResult.Blocked;
            }
            string display = GetDisplayOrigin(originUrl);

            // The settings and registry are reread on every call, so provisioning changes apply
            // without restart.
            lock (_sync)
            {
                HashSet<string> configured = GetConfiguredOrigins();
                if (configured.Contains(comparable)) return OriginCheckResult.Trusted;
                // Once any origin is provisioned, trust-on-first-use is off and unknown origins
                // are rejected.
                if (configured.Count > 0)
                {
                    ReportBlocked(display);
                    return OriginCheckResult.Blocked;
                }
            }
            // Called after releasing _sync, because taking _confirmSync while holding _sync would
            // invert the lock order.
            return ConfirmUnconfiguredOrigin(comparable, display);
        }

        // Loopback alone is not the identity boundary for a public web page. An unconfigured
        // origin is learned only after the local Windows user confirms it interactively.
        private static OriginCheckResult ConfirmUnconfiguredOrigin(
            string comparable, string display)
        {
            lock (_confirmSync)
            {
                Func<string, bool> confirm;
                lock (_sync)
                {
                    // Rechecked under _confirmSync because provisioning or a completed approval
                    // may have changed the list since the first check.
                    HashSet<string> configured = GetConfiguredOrigins();
                    if (configured.Contains(comparable)) return OriginCheckResult.Trusted;
                    if (configured.Count > 0)
                    {
                        ReportBlocked(display);
                        return OriginCheckResult.Blocked;
                    }
                }

                // Repeated requests from a denied origin are blocked silently; the first denial
                // was already reported.
                if (_deniedOrigins.Contains(comparable)) return OriginCheckResult.Blocked;

                confirm = ConfirmationHandler;
                if (confirm == null)
                {
                    ReportBlocked(display);
                    return OriginCheckResult.Blocked;
                }
                // Add returns false while a prompt for this origin is open, so concurrent requests
                // share one dialog. Every request is rejected meanwhile, and the page must retry
                // after approval.
                if (_promptsInFlight.Add(comparable)) BeginConfirmation(confirm, comparable, display);
                return OriginCheckResult.Blocked;
            }
        }

        private static void BeginConfirmation(
            Func<string, bool> confirm, string comparable, string display)
        {
            // The prompt runs on its own thread so the WCF request returns immediately instead of
            // waiting on the dialog.
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
                {
                    // A throwing handler counts as a denial.
                    bool approved = false;
                    try { approved = confirm(display); }
                    catch (Exception ex) { Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Warning); }

                    Action<OriginCheckResult, string> notify;
                    // A denial or approval is recorded under the same lock that
                    // ConfirmUnconfiguredOrigin checks, so a new request sees either the open
                    // prompt or its outcome.
                    lock (_confirmSync)
                    {
                        _promptsInFlight.Remove(comparable);
                        if (!approved)
                        {
                            _deniedOrigins.Add(comparable);
                            ReportBlocked(display);
                            return;
                        }
                        lock (_sync)
                        {
                            // If provisioning changed while the prompt was open, provisioned origins win.
                            HashSet<string> configured = GetConfiguredOrigins();
                            if (configured.Count > 0 && !configured.Contains(comparable))
                            {
                                ReportBlocked(display);
                                return;
                            }
                        }
                        // The display form is stored; GetConfiguredOrigins reduces it back to the
                        // comparable form when reading.
                        PersistTrustedOrigin(display);
                    }
                    notify = NotificationHandler;
                    if (notify != null)
                    {
                        try { notify(OriginCheckResult.LearnedNow, display); }
                        catch (Exception ex) { Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Warning); }
                    }
                });
            thread.IsBackground = true;
            // Windows Forms dialogs shown by the confirmation handler require an STA thread.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Reduces an Origin/Referer URL to its canonical comparable form: scheme, host and
        /// the effective port (80 or 443 when the URL uses the default port), without any
        /// userinfo and path.
        /// </summary>
        private static string GetComparableOrigin(string url)
        {
            Uri parsed = TryParseHttpUri(url);
            if (parsed == null) return null;
            return parsed.Scheme + "://" + parsed.Host + ":" + parsed.Port.ToString("D");
        }

        /// <summary>
        /// Reduces an Origin/Referer URL to the origin exactly as a CORS
        /// Access-Control-Allow-Origin response header must spell it: scheme, host and port
        /// with the port omitted when it is the scheme's default one, no path.
        /// </summary>
        private static string GetDisplayOrigin(string url)
        {
            Uri parsed = TryParseHttpUri(url);
            if (parsed == null) return null;
            return parsed.Scheme + "://" + parsed.Host + (parsed.IsDefaultPort ? "" : ":" + parsed.Port.ToString("D"));
        }

        private static Uri TryParseHttpUri(string url)
        {
            if (String.IsNullOrEmpty(url)) return null;
            Uri parsed;
            // Trimming tolerates spaces around entries in semicolon-separated lists.
            if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out parsed)) return null;
            // Only http and https are accepted; file:, data: and other schemes return null and are
            // blocked.
            if (parsed.Scheme != Uri.UriSchemeHttp && parsed.Scheme != Uri.UriSchemeHttps) return null;
            return parsed;
        }

        /// <summary>
        /// All currently authorized origins in their display form (scheme/host/port without
        /// default port, path or userinfo), duplicates removed: the origins stored in the
        /// application settings plus those provisioned in the registry. Intended for
        /// troubleshooting output.
        /// </summary>
        public static string[] GetApprovedOriginsForDisplay()
        {
            lock (_sync)
            {
                // Entries differing only in case or path collapse into one display line.
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                List<string> display = new List<string>();
                Action<IEnumerable<string>> add = delegate (IEnumerable<string> raw)
                    {
                        foreach (string url in raw)
                        {
                            string value = GetDisplayOrigin(url);
                            if (value != null && seen.Add(value)) display.Add(value);
                        }
                    };
                ApplicationSettings settings = Program.Settings;
                if (settings != null) add(settings.TrustedOrigins);
                add(ReadRegistryOrigins(RegistryHive.CurrentUser, RegistryView.Default));
                // Both registry views are read, so a value written by a 32-bit or 64-bit tool is
                // found whatever the agent's bitness.
                add(ReadRegistryOrigins(RegistryHive.LocalMachine, RegistryView.Registry32));
                add(ReadRegistryOrigins(RegistryHive.LocalMachine, RegistryView.Registry64));
                display.Sort(StringComparer.OrdinalIgnoreCase);
                return display.ToArray();
            }
        }

        private static HashSet<string> GetConfiguredOrigins()
        {
            // Settings, HKCU and both HKLM views are merged; an entry in any of them counts as
            // provisioned.
            HashSet<string> origins = new HashSet<string>(StringComparer.Ordinal);

            ApplicationSettings settings = Program.Settings;
            if (settings != null) AddComparableOrigins(origins, settings.TrustedOrigins);

            AddComparableOrigins(origins,
                ReadRegistryOrigins(RegistryHive.CurrentUser, RegistryView.Default));
            AddComparableOrigins(origins,
                ReadRegistryOrigins(RegistryHive.LocalMachine, RegistryView.Registry32));
            AddComparableOrigins(origins,
                ReadRegistryOrigins(RegistryHive.LocalMachine, RegistryView.Registry64));

            return origins;
        }

        private static void AddComparableOrigins(HashSet<string> origins, IEnumerable<string> urls)
        {
            foreach (string url in urls)
            {
                string comparable = GetComparableOrigin(url);
                if (comparable != null) origins.Add(comparable);
            }
        }

        /// <summary>
        /// Gathers the registered TrustedOrigins value from one registry location, treating
        /// each non-empty value as a semicolon- or comma-separated list of URLs.
        /// </summary>
        private static IEnumerable<string> ReadRegistryOrigins(RegistryHive hive, RegistryView view)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey key = baseKey.OpenSubKey(AgentRegistryKey, false))
                {
                    if (key == null) return new string[0];
                    // A value that is not a string reads as null and is treated as an empty list.
                    string raw = key.GetValue(TrustedOriginsRegistryValue, "") as string;
                    if (String.IsNullOrEmpty(raw)) return new string[0];
                    // Commas are accepted as separators as well as semicolons; empty entries are
                    // dropped.
                    return raw.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                // A read failure is logged and contributes no origins; it does not abort the
                // check.
                Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Warning);
                return new string[0];
            }
        }

        private static void PersistTrustedOrigin(string displayOrigin)
        {
            ApplicationSettings settings = Program.Settings;
            if (settings == null) return;

            // Saved under _sync so the list is not modified while GetConfiguredOrigins enumerates
            // it.
            lock (_sync)
            {
                if (!settings.TrustedOrigins.Contains(displayOrigin))
                    settings.TrustedOrigins.Add(displayOrigin);
                // A failed save is only logged. The origin stays trusted in memory until restart
                // but is not kept on disk.
                try { new ApplicationSettingsXmlFilePersistor(Program.ApplicationSettingsFilePath).Save(settings); }
                catch (Exception ex) { Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Warning); }
            }

            Program.WriteLogEntry("DirectScanAgent: The local user authorized the Content Central server at " +
                displayOrigin + " to use DirectScan. Scan requests from any other web origin will be rejected. " +
                "Additional server origins can be provisioned (semicolon-separated) in the \"" +
                TrustedOriginsRegistryValue + "\" value under HKLM\\" + AgentRegistryKey +
                " or in the \"TrustedOrigins\" element of ApplicationSettings.xml.",
                System.Diagnostics.EventLogEntryType.Information);

            RaiseNotification(OriginCheckResult.LearnedNow, displayOrigin);
        }

        private static void ReportBlocked(string origin)
        {
            lock (_reportedBlockedOrigins)
            {
                // Only the first rejection of each origin is logged and notified.
                if (!_reportedBlockedOrigins.Add(origin)) return;
            }

            Program.WriteLogEntry("DirectScanAgent: Rejected a scan request from the untrusted web origin " +
                origin + ". Only the configured Content Central server origin(s) may use DirectScan. " +
                "To allow an additional server, add its address (semicolon-separated) to the \"" +
                TrustedOriginsRegistryValue + "\" value under HKLM\\" + AgentRegistryKey +
                " or to the \"TrustedOrigins\" element of ApplicationSettings.xml.",
                System.Diagnostics.EventLogEntryType.Warning);

            RaiseNotification(OriginCheckResult.Blocked, origin);
        }

        private static void RaiseNotification(OriginCheckResult result, string origin)
        {
            // The handler is copied once so a concurrent reassignment to null cannot fail between
            // the check and the call.
            Action<OriginCheckResult, string> notify = NotificationHandler;
            if (notify == null) return;
            try { notify(result, origin); }
            catch (Exception ex) { Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Warning); }
        }
    }
}
