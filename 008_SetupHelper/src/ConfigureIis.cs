/*
 * Sets up IIS for the product. It enables the IIS features through dism, registers ASP.NET, and
 * creates or repoints the product's pool and application. Pool state is read by parsing appcmd's
 * XML listing into "R" (started), "S" (stopped) or "M" (missing); a transitional or cut-off
 * reading counts as severed and is retried rather than failed. TrySetPool issues appcmd requests,
 * then polls that reading until it matches, with every step drawing on one time budget.
 * PrepareContentCentralIisAuthoring writes a protected XML record of bindings, root folder and
 * redirect receipt before changes. The Restore methods read that record back,
 * CommitContentCentralRootLandingState moves it to the verified path after success, and
 * RemoveContentCentralRootLanding consumes both on removal. Most methods turn exceptions into
 * false.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Dravobex.ContentCentral.Installation;
using Microsoft.Web.Administration;

namespace SetupHelper
{
    /// <summary>
    /// IIS for Content Central: the Windows features, the application and its pool, and the
    /// ancillary site state (bindings, root folder, redirect) the installer records before it
    /// changes IIS and puts back on rollback. The pool is driven through appcmd.exe, each call
    /// bounded in time; sites are read and written through the administration API.
    /// </summary>
    internal static class ConfigureIis
    {
        private const string PoolName = ContentCentralIisSite.ApplicationPoolName;
        /// <summary>
        /// Only SetupIis sets this flag and nothing here clears it, so once set it stays set for
        /// the rest of the process.
        /// </summary>
        private static bool rebootRequired;

        /// <summary>
        /// Set when enabling the IIS features asked for a restart (Windows code 3010).
        /// </summary>
        public static bool RebootRequired
        {
            get { return rebootRequired; }
        }

        /// <summary>
        /// What the installer recorded before its IIS changes; it owns the rollback.
        /// </summary>
        internal static string AncillaryStatePath
        {
            // The pending record: written by PrepareContentCentralIisAuthoring and read by the
            // Restore methods, commit and removal.
            get { return Path.Combine(Program.InstallerStateFolder, "AncillaryIisState.pending"); }
        }

        /// <summary>
        /// The record kept after a committed installation, for the root-landing cleanup on removal.
        /// </summary>
        internal static string VerifiedAncillaryStatePath
        {
            get { return Path.Combine(Program.InstallerStateFolder, "AncillaryIisState.verified"); }
        }

        public static bool SetupIis()
        {
            try
            {
                // /NoRestart keeps dism from restarting the machine, so a needed restart comes
                // back as exit code 3010. /All also enables each feature's parent features; all
                // features go into one dism run.
                StringBuilder arguments = new StringBuilder("/Online /NoRestart /Enable-Feature /All");
                foreach (string feature in new[] {
                    "IIS-WebServerRole", "IIS-WebServer", "IIS-CommonHttpFeatures", "IIS-DefaultDocument",
                    "IIS-StaticContent", "IIS-HttpErrors", "IIS-HttpRedirect", "IIS-ApplicationDevelopment",
                    "IIS-NetFxExtensibility45", "IIS-ISAPIExtensions", "IIS-ISAPIFilter", "IIS-ASPNET45",
                    "IIS-Security", "IIS-RequestFiltering", "IIS-WindowsAuthentication",
                    "IIS-ManagementConsole", "IIS-ManagementScriptingTools", "WCF-HTTP-Activation45" })
                    arguments.Append(" /FeatureName:").Append(feature);
                BoundedProcessRunner.Result result = BoundedProcessRunner.Run(
                    new ProcessStartInfo(Program.GetTrustedSystemExecutable("dism.exe"), arguments.ToString())
                    {
                        CreateNoWindow = true,
                        ErrorDialog = false,
                        UseShellExecute = false
                    },
                    TimeSpan.FromMinutes(30),
                    TimeSpan.FromSeconds(15));
                // A run that did not start, timed out, was cancelled or left its process tree
                // unreaped fails whatever its exit code.
                if (!result.Started || result.TimedOut || result.Cancelled || !result.TreeReaped)
                    return false;
                if (result.ExitCode == 3010)
                    rebootRequired = true;
                // Exit code 0 and exit code 3010 (restart pending) both count as success.
                return result.ExitCode == 0 || result.ExitCode == 3010;
            }
            catch
            {
                return false;
            }
        }

        public static bool AspNet40RegIisIr()
        {
            try
            {
                // Picks the Framework64 or Framework folder of .NET 4.0.30319 by the OS bitness,
                // so the aspnet_regiis that runs matches the machine.
                string exe = Path.Combine(Program.GetWindowsFolder(), "Microsoft.NET",
                    Environment.Is64BitOperatingSystem ? "Framework64" : "Framework",
                    "v4.0.30319", "aspnet_regiis.exe");
                return BoundedProcessRunner.Run(
                    new ProcessStartInfo(exe, "-ir")
                    {
                        CreateNoWindow = true,
                        ErrorDialog = false,
                        UseShellExecute = false
                    },
                    TimeSpan.FromMinutes(10),
                    TimeSpan.FromSeconds(10)).Succeeded;
            }
            catch
            {
                return false;
            }
        }

        public static bool SetAppPool32Bit(string applicationPoolName)
        {
            return SetAppPoolBitness(applicationPoolName, true);
        }

        public static bool SetAppPool64Bit(string applicationPoolName)
        {
            return SetAppPoolBitness(applicationPoolName, false);
        }

        internal static bool SetContentCentralAppPoolBitness(bool enable32Bit)
        {
            return SetAppPoolBitness(PoolName, enable32Bit);
        }

        private static bool SetAppPoolBitness(string applicationPoolName, bool enable32Bit)
        {
            try
            {
                // The name is checked first because it is placed inside double quotes in the
                // appcmd arguments; a quote or padding in it would change the command.
                return IsSafeName(applicationPoolName) && RunAppCmd(
                    "set apppool /apppool.name:\"" + applicationPoolName + "\" /enable32BitAppOnWin64:" +
                    (enable32Bit ? "true" : "false"), TimeSpan.FromSeconds(30)).Succeeded;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the pool and turns its auto-start off, so nothing serves the product while files
        /// and the database change. A missing pool has nothing to stop and counts as prepared.
        /// </summary>
        internal static bool PrepareContentCentralAppPoolForInstall()
        {
            return PrepareContentCentralAppPoolForInstall(TimeSpan.FromSeconds(45));
        }

        internal static bool PrepareContentCentralAppPoolForInstall(TimeSpan timeout)
        {
            // Wants the pool stopped with auto-start off, and treats a missing pool as success.
            return TrySetPool(false, false, true, timeout);
        }

        internal static bool QuiesceContentCentralAppPool(TimeSpan timeout)
        {
            // Quiescing is the same operation as preparing: stop the pool, turn auto-start off,
            // accept a missing pool.
            return PrepareContentCentralAppPoolForInstall(timeout);
        }

        /// <summary>
        /// Starting also turns auto-start back on; stopping leaves it as it is.
        /// </summary>
        internal static bool SetContentCentralAppPoolRunning(bool running)
        {
            return SetContentCentralAppPoolRunning(running, TimeSpan.FromSeconds(30));
        }

        internal static bool SetContentCentralAppPoolRunning(bool running, TimeSpan timeout)
        {
            // Starting sets and checks auto-start true. Stopping passes null, so auto-start is
            // neither written nor checked. In both cases a missing pool gives false.
            return TrySetPool(running, running ? (bool?)true : null, false, timeout);
        }

        /// <summary>
        /// Puts back a captured pool state: "R" running or "S" stopped, with its auto-start. A pool
        /// that was missing ("M") is left stopped and not starting by itself.
        /// </summary>
        internal static bool SetContentCentralAppPoolRuntimeState(string state, bool autoStart)
        {
            // A pool recorded as missing is put back by preparing. That succeeds if the pool is
            // still missing, or leaves a pool created since then stopped with auto-start off.
            if (state == "M")
                return PrepareContentCentralAppPoolForInstall();
            // Any other state code is rejected without touching IIS.
            if (state != "R" && state != "S")
                return false;
            return TrySetPool(state == "R", autoStart, false, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// The request's own result is not trusted: success means the pool was observed in the
        /// wanted state (and auto-start) within the timeout.
        /// </summary>
        private static bool TrySetPool(bool running, bool? autoStart, bool missingIsStopped, TimeSpan timeout)
        {
            // One clock serves the whole call: every appcmd run and every poll gets only what is
            // left of the timeout.
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                string state;
                if (!TryGetContentCentralAppPoolRuntimeState(timeout, out state))
                    return false;
                // A missing pool succeeds only when the caller accepts missing as stopped and
                // wants it stopped.
                if (state == "M")
                    return missingIsStopped && !running;
                // Auto-start is written before the pool is started or stopped; if that write
                // fails, the call returns with the pool's runtime state untouched.
                if (autoStart.HasValue && !RunAppCmd("set apppool /apppool.name:\"" + PoolName + "\" /autoStart:" +
                        (autoStart.Value ? "true" : "false"), Remaining(timeout, clock)).Succeeded)
                    return false;
                string wanted = running ? "R" : "S";
                // The start or stop is sent only when the state differs, and its result is not
                // checked; the polling below decides the outcome.
                if (state != wanted)
                    RunAppCmd((running ? "start" : "stop") + " apppool /apppool.name:\"" + PoolName + "\"",
                        Remaining(timeout, clock));
                while (true)
                {
                    // Polls every 250 ms. With a 30 s timeout and 29.8 s used, the remaining 0.2 s
                    // is at most 250 ms, so the call returns false instead of sleeping past the
                    // budget.
                    if (TryGetContentCentralAppPoolRuntimeState(Remaining(timeout, clock), out state) && state == wanted)
                        break;
                    if (Remaining(timeout, clock) <= TimeSpan.FromMilliseconds(250))
                        return false;
                    Thread.Sleep(250);
                }
                bool observedAutoStart;
                // With no auto-start wanted, reaching the state is enough. Otherwise auto-start is
                // read back and must equal the wanted value.
                return !autoStart.HasValue ||
                    (TryGetContentCentralAppPoolAutoStart(Remaining(timeout, clock), out observedAutoStart) &&
                     observedAutoStart == autoStart.Value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retries while the pool is between states or the query was cut off, until the timeout.
        /// </summary>
        internal static bool TryGetContentCentralAppPoolRuntimeState(TimeSpan timeout, out string state)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
            {
                bool severed;
                // A hard failure returns false at once. A severed reading waits 100 ms and retries
                // while time remains.
                if (!TryGetContentCentralAppPoolRuntimeStateOnce(Remaining(timeout, clock), out state, out severed))
                    return false;
                if (!severed)
                    return true;
                Thread.Sleep(100);
            } while (clock.Elapsed < timeout);
            // The budget ran out while every reading was severed, so no state is reported.
            state = null;
            return false;
        }

        /// <summary>
        /// "R" started, "S" stopped, "M" missing. A pool starting or stopping, or a query that ran
        /// out of time, is severed: not yet observable rather than failed.
        /// </summary>
        internal static bool TryGetContentCentralAppPoolRuntimeStateOnce(TimeSpan timeout,
            out string state, out bool severed)
        {
            state = null;
            XmlElement pool;
            // A false result is a hard failure; a severed observation returns true with a null
            // state.
            if (!TryObservePool(timeout, out pool, out severed))
                return false;
            if (severed)
                return true;
            if (pool == null)
            {
                // No pool of the product's name exists.
                state = "M";
                return true;
            }
            // Only Started and Stopped map to codes. Starting and Stopping are severed, and any
            // other value is a failure.
            string value = pool.GetAttribute("state");
            if (value == "Started")
                state = "R";
            else if (value == "Stopped")
                state = "S";
            else if (value == "Starting" || value == "Stopping")
                severed = true;
            else
                return false;
            return true;
        }

        internal static bool TryGetContentCentralAppPoolAutoStart(TimeSpan timeout, out bool autoStart)
        {
            // IIS omits an attribute that holds its default: auto-start is on by default.
            return TryGetPoolSetting(timeout, "autoStart", true, out autoStart);
        }

        internal static bool TryGetContentCentralAppPoolBitness(TimeSpan timeout, out bool enable32Bit)
        {
            return TryGetPoolSetting(timeout, "enable32BitAppOnWin64", false, out enable32Bit);
        }

        private static bool TryGetPoolSetting(TimeSpan timeout, string attribute, bool defaultValue, out bool value)
        {
            // Preset to the default, so every false return and an absent attribute both leave the
            // default. For example, an add element with no autoStart attribute returns true with
            // autoStart true.
            value = defaultValue;
            XmlElement pool;
            bool severed;
            if (!TryObservePool(timeout, out pool, out severed) || severed || pool == null)
                return false;
            // The pool's settings are read from its first add child element; without one, the
            // setting cannot be read.
            XmlElement settings = pool.SelectSingleNode("add") as XmlElement;
            if (settings == null)
                return false;
            try
            {
                if (settings.HasAttribute(attribute))
                    value = XmlConvert.ToBoolean(settings.GetAttribute(attribute).ToLowerInvariant());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// One "appcmd list apppool /config /xml" run. pool is null when no pool has the product's
        /// name; two pools with that name make the answer unknowable.
        /// </summary>
        private static bool TryObservePool(TimeSpan timeout, out XmlElement pool, out bool severed)
        {
            pool = null;
            severed = false;
            try
            {
                // A spent budget fails without running appcmd, which also ends the retry loops
                // above once time is used up.
                if (timeout <= TimeSpan.Zero)
                    return false;
                BoundedProcessRunner.Result result = RunAppCmd("list apppool /config /xml", timeout);
                if (!result.Started)
                    return false;
                // An interrupted run says nothing about the pool, so it is reported as severed
                // rather than failed.
                if (result.TimedOut || result.Cancelled || !result.TreeReaped)
                {
                    severed = true;
                    return true;
                }
                if (result.ExitCode != 0)
                    return false;
                // Caps appcmd's output at 4L * 1024 * 1024 = 4,194,304 characters before parsing.
                XmlDocument document = LoadBoundedXml(result.StandardOutput, 4L * 1024 * 1024);
                foreach (XmlElement candidate in document.SelectNodes("/appcmd/APPPOOL"))
                {
                    // Names are compared ignoring case; a second match makes the result false
                    // rather than picking one.
                    if (!string.Equals(candidate.GetAttribute("APPPOOL.NAME"), PoolName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (pool != null)
                        return false;
                    pool = candidate;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static BoundedProcessRunner.Result RunAppCmd(string arguments, TimeSpan timeout)
        {
            // appcmd.exe is taken from the system's inetsrv folder. A negative timeout is clamped
            // to zero before it is handed to the runner.
            return BoundedProcessRunner.Run(
                new ProcessStartInfo(Program.GetTrustedSystemExecutable("inetsrv", "appcmd.exe"), arguments)
                {
                    CreateNoWindow = true,
                    ErrorDialog = false,
                    UseShellExecute = false
                },
                timeout > TimeSpan.Zero ? timeout : TimeSpan.Zero,
                TimeSpan.FromSeconds(2));
        }

        private static TimeSpan Remaining(TimeSpan timeout, Stopwatch clock)
        {
            // Never negative: for example, with a 30 s timeout and 31 s elapsed, the result is
            // zero.
            TimeSpan remaining = timeout - clock.Elapsed;
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }

        private static bool IsSafeName(string name)
        {
            // Rejects null, empty or whitespace-only names, any double quote, and leading or
            // trailing whitespace; for example, " Pool" fails.
            return !string.IsNullOrWhiteSpace(name) && name.IndexOf('"') < 0 && name.Trim().Length == name.Length;
        }

        /// <summary>
        /// "Site Name/ContentCentral" on a site name the installer can target.
        /// </summary>
        internal static bool IsValidApplicationPath(string applicationPath)
        {
            string siteName;
            // Only whether a site name can be taken from the path matters; the name itself is
            // discarded.
            return ContentCentralIisSite.TryGetSiteName(applicationPath, out siteName);
        }

        internal static XmlDocument LoadBoundedXml(string value, long maximumCharacters)
        {
            // The length is checked before any parsing. A null input throws the same exception as
            // an oversized one.
            if (value == null || value.Length > maximumCharacters)
                throw new InvalidDataException("XML input exceeds the safe installer limit.");
            // DTDs are prohibited and no resolver is set, so no entity or external resource is
            // processed. The reader enforces the same character cap.
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                MaxCharactersInDocument = maximumCharacters
            };
            XmlDocument document = new XmlDocument { XmlResolver = null };
            using (StringReader reader = new StringReader(value))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                document.Load(xmlReader);
            }
            return document;
        }

        /// <summary>
        /// Creates the pool (.NET 4, integrated) and the /ContentCentral application on the site
        /// that hosts the product when they are missing, and points them at the given pool and
        /// folder.
        /// </summary>
        internal static bool ConfigureContentCentralApplication(string applicationPoolName, string physicalPath)
        {
            try
            {
                // Both values end up inside quoted appcmd arguments, so any double quote is
                // refused. The folder must be rooted and already exist.
                if (!IsSafeName(applicationPoolName) || string.IsNullOrWhiteSpace(physicalPath) ||
                    !Path.IsPathRooted(physicalPath) || physicalPath.IndexOf('"') >= 0 ||
                    !Directory.Exists(physicalPath))
                {
                    Report("Content Central IIS configuration failed: the application pool name or folder is invalid.");
                    return false;
                }
                string siteName, reason;
                if (!ContentCentralIisSite.TryResolveInstalled(out siteName, out reason))
                {
                    Report("Content Central IIS configuration failed: " + reason + ".");
                    return false;
                }
                // Normalises the path and trims trailing backslashes; for example, C:\Web\CC\
                // becomes C:\Web\CC, so the quoted argument never ends with a backslash right
                // before its closing quote.
                string folder = Path.GetFullPath(physicalPath).TrimEnd('\\');
                string application = ContentCentralIisSite.GetApplicationPath(siteName);
                TimeSpan step = TimeSpan.FromSeconds(60);
                BoundedProcessRunner.Result pools = RunAppCmd("list apppool /name:\"" + applicationPoolName + "\"", step);
                // A failed listing and an empty one both lead to an add attempt; only a failed add
                // stops the configuration.
                if (!pools.Succeeded || pools.StandardOutput.Trim().Length == 0)
                {
                    if (!RunAppCmd("add apppool /name:\"" + applicationPoolName +
                        "\" /managedRuntimeVersion:v4.0 /managedPipelineMode:Integrated", step).Succeeded)
                    {
                        Report("Content Central IIS configuration failed: application pool '" + applicationPoolName + "' could not be created.");
                        return false;
                    }
                }
                bool exists;
                // Existence is read through ServerManager, which is disposed before appcmd changes
                // anything.
                using (ServerManager manager = new ServerManager())
                {
                    Site site = manager.Sites[siteName];
                    exists = site != null && site.Applications["/" + ContentCentralIisSite.ApplicationName] != null;
                }
                // An existing application is repointed in two steps, its pool and then its root
                // virtual directory's folder. Otherwise one add creates the application with both.
                bool configured = exists
                    ? RunAppCmd("set app \"" + application + "\" /applicationPool:\"" + applicationPoolName + "\"", step).Succeeded &&
                      RunAppCmd("set vdir \"" + application + "/\" /physicalPath:\"" + folder + "\"", step).Succeeded
                    : RunAppCmd("add app /site.name:\"" + siteName + "\" /path:/" + ContentCentralIisSite.ApplicationName +
                      " /physicalPath:\"" + folder + "\" /applicationPool:\"" + applicationPoolName + "\"", step).Succeeded;
                if (!configured)
                    Report("Content Central IIS configuration failed: application '" + application + "' could not be configured.");
                return configured;
            }
            catch (Exception error)
            {
                Report(FormatFailure("Content Central IIS configuration", error));
                return false;
            }
        }

        /// <summary>
        /// The target site already has the /ContentCentral application, or, on Default Web Site,
        /// serves the product root from a folder no other site shares, so recreating the
        /// application there keeps the URL users reach.
        /// </summary>
        internal static bool HasInstalledApplicationOnTarget(string applicationPath)
        {
            try
            {
                string siteName;
                if (!ContentCentralIisSite.TryGetSiteName(applicationPath, out siteName))
                    return false;
                using (ServerManager manager = new ServerManager())
                {
                    Site site = manager.Sites[siteName];
                    if (site == null)
                        return false;
                    // The product application itself is the first proof of an installation on the
                    // target.
                    if (site.Applications["/" + ContentCentralIisSite.ApplicationName] != null)
                        return true;
                    VirtualDirectory root = GetRootDirectory(site);
                    // Without the application, only Default Web Site qualifies, and only when its
                    // root folder is the product's or its landing folder and that root is recorded
                    // as installed and unshared.
                    return ContentCentralIisSite.IsDefaultSite(siteName) && root != null &&
                        ContentCentralIisSite.IsProductOrLandingDirectory(root.PhysicalPath) &&
                        ContentCentralIisSite.IsDefaultSiteRootUnsharedInstalled();
                }
            }
            catch
            {
                return false;
            }
        }

        internal static bool PreflightContentCentralIis(string applicationPath, string predecessorVersion)
        {
            return PreflightContentCentralIis(applicationPath, predecessorVersion, false, false);
        }

        internal static bool PreflightContentCentralIis(string applicationPath, string predecessorVersion,
            bool unconfigured)
        {
            return PreflightContentCentralIis(applicationPath, predecessorVersion, unconfigured, false);
        }

        /// <summary>
        /// Records the ancillary IIS state, then admits the mutation: a configured installation
        /// being replaced moves its runtime snapshot forward, any other run only stops the pool.
        /// </summary>
        internal static bool PreflightContentCentralIis(string applicationPath, string predecessorVersion,
            bool unconfigured, bool replacing)
        {
            // The state is recorded before anything is stopped; if recording fails, the runtime is
            // left alone.
            if (!PrepareContentCentralIisAuthoring(applicationPath))
                return false;
            // The predecessor version is passed only when a configured installation is being
            // replaced; every other run passes null.
            if (!Program.MarkContentCentralRuntimeMutationStarted(
                replacing && !unconfigured ? predecessorVersion : null))
            {
                Report("The Content Central application pool and runtime could not be stopped before setup changes IIS.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records what the installer's IIS authoring may change: the site's bindings and root
        /// folder, the application's redirect declaration and its SSO configuration. A record an
        /// unfinished attempt left is kept, since it holds the state from before any change.
        /// </summary>
        internal static bool PrepareContentCentralIisAuthoring(string applicationPath)
        {
            try
            {
                string siteName, reason;
                // The target must be confirmed before anything is recorded about it.
                if (!ContentCentralIisSite.TryConfirmTarget(applicationPath, out siteName, out reason))
                {
                    Report("The IIS site that hosts Content Central could not be confirmed; see CC_IIS_SiteResolution.log.");
                    return false;
                }
                XmlElement existing;
                // An existing pending record is only validated, never rewritten, so the snapshot
                // from before the first attempt survives a retry. A file that cannot be read as a
                // well-formed record fails.
                if (File.Exists(AncillaryStatePath))
                    return TryReadAncillaryState(AncillaryStatePath, out existing) && existing != null;
                XmlDocument record = new XmlDocument();
                XmlElement root = record.CreateElement("ancillaryIisState");
                record.AppendChild(root);
                // Format "1" and the application attribute are what TryReadAncillaryState checks
                // when the record is read back.
                root.SetAttribute("format", "1");
                root.SetAttribute("site", siteName);
                root.SetAttribute("application", applicationPath);
                using (ServerManager manager = new ServerManager())
                {
                    Site site = manager.Sites[siteName];
                    if (site == null)
                    {
                        Report("IIS site '" + siteName + "' was not found, so its bindings and root folder could not be recorded.");
                        return false;
                    }
                    // Each binding keeps its protocol and binding information, the two values
                    // RestoreSiteBindings passes back to Bindings.Add.
                    foreach (Binding binding in site.Bindings)
                    {
                        XmlElement element = record.CreateElement("binding");
                        element.SetAttribute("protocol", binding.Protocol);
                        element.SetAttribute("bindingInformation", binding.BindingInformation);
                        root.AppendChild(element);
                    }
                    VirtualDirectory rootDirectory = GetRootDirectory(site);
                    if (rootDirectory != null)
                    {
                        XmlElement element = record.CreateElement("rootPhysicalPath");
                        element.SetAttribute("value", rootDirectory.PhysicalPath);
                        root.AppendChild(element);
                    }
                }
                bool replay;
                // The application's redirect location is captured from the applicationHost.config
                // text. It is turned into a receipt, parsed under the receipt limit and imported
                // as a child of the record.
                string location = IisApplicationRedirectState.CaptureLocation(
                    File.ReadAllText(ContentCentralIisSite.GetApplicationHostPath()), applicationPath);
                root.AppendChild(record.ImportNode(LoadBoundedXml(IisApplicationRedirectState.CreateReceipt(
                    applicationPath, Program.GetIisRecoveryContext(out replay), Program.IisRecoveryHelperVersion,
                    location), IisApplicationRedirectState.MaximumReceiptCharacters).DocumentElement, true));
                SsoUpgradeState.Capture(SsoUpgradeState.GetInstalledWebRoot());
                // The record is written last, so it exists only once every part has been
                // collected.
                if (!Program.TryWriteProtectedInstallerStateFile(AncillaryStatePath, record.OuterXml))
                {
                    Report("The IIS state from before setup could not be recorded.");
                    return false;
                }
                return true;
            }
            catch (Exception error)
            {
                Report(FormatFailure("IIS authoring preparation", error));
                return false;
            }
        }

        internal static bool RestoreSiteBindings()
        {
            try
            {
                XmlElement record;
                // Reading fails on an unsafe or malformed record; a missing record means nothing
                // was recorded, so there is nothing to restore.
                if (!TryReadAncillaryState(AncillaryStatePath, out record))
                    return false;
                if (record == null)
                    return true;
                using (ServerManager manager = new ServerManager())
                {
                    Site site = manager.Sites[record.GetAttribute("site")];
                    if (site == null)
                        return false;
                    // The site's bindings are replaced wholesale by the recorded list and
                    // committed once. A record with no bindings leaves the site with none.
                    site.Bindings.Clear();
                    foreach (XmlElement binding in record.SelectNodes("binding"))
                        site.Bindings.Add(binding.GetAttribute("bindingInformation"), binding.GetAttribute("protocol"));
                    manager.CommitChanges();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static bool RestoreSiteRootPhysicalPath()
        {
            try
            {
                XmlElement record;
                if (!TryReadAncillaryState(AncillaryStatePath, out record))
                    return false;
                // With no record, there is nothing to put back, which counts as success.
                return record == null || SetRootPhysicalPath(record);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Puts the recorded redirect declaration back; when none was recorded, one added since is
        /// removed.
        /// </summary>
        internal static bool RestoreApplicationHttpRedirectState()
        {
            try
            {
                XmlElement record;
                if (!TryReadAncillaryState(AncillaryStatePath, out record))
                    return false;
                XmlElement receipt = record == null ? null : record.SelectSingleNode("applicationRedirectRecovery") as XmlElement;
                // With no record or no receipt in it, the redirect is left as it is.
                if (receipt == null)
                    return true;
                bool replay;
                string applicationPath = record.GetAttribute("application");
                string location = IisApplicationRedirectState.ReadLocation(receipt.OuterXml, applicationPath,
                    Program.GetIisRecoveryContext(out replay), Program.IisRecoveryHelperVersion);
                string applicationHostPath = ContentCentralIisSite.GetApplicationHostPath();
                // A recorded location is written back as it was.
                if (location != null)
                {
                    IisApplicationRedirectState.RestoreLocation(applicationHostPath, applicationPath, location);
                    return true;
                }
                // Nothing was recorded, so any redirect section now present for the application
                // was added since, and it is deleted.
                if (IisApplicationRedirectState.CaptureLocation(File.ReadAllText(applicationHostPath), applicationPath) != null)
                {
                    using (ServerManager manager = new ServerManager(applicationHostPath))
                    {
                        manager.GetApplicationHostConfiguration()
                            .GetSection("system.webServer/httpRedirect", applicationPath).Delete();
                        manager.CommitChanges();
                    }
                }
                // Success is decided by re-reading the file: no redirect location may remain for
                // the application.
                return IisApplicationRedirectState.CaptureLocation(File.ReadAllText(applicationHostPath), applicationPath) == null;
            }
            catch (Exception error)
            {
                Report(FormatFailure("IIS redirect recovery", error));
                return false;
            }
        }

        /// <summary>
        /// After a committed installation the record is kept as verified, for the root-landing
        /// cleanup when the product is removed.
        /// </summary>
        internal static bool CommitContentCentralRootLandingState()
        {
            string pending, verified;
            // Both records are read under twice the receipt limit; either read failing stops the
            // commit before anything changes.
            if (!Program.TryReadProtectedInstallerStateFile(AncillaryStatePath, IisApplicationRedirectState.MaximumReceiptCharacters * 2L, out pending) ||
                !Program.TryReadProtectedInstallerStateFile(VerifiedAncillaryStatePath, IisApplicationRedirectState.MaximumReceiptCharacters * 2L, out verified))
                return false;
            // With no pending record, there is nothing to commit.
            if (pending == null)
                return true;
            // A new verified record is written; an existing one is replaced, with the text just
            // read passed alongside.
            bool retained = verified == null
                ? Program.TryWriteProtectedInstallerStateFile(VerifiedAncillaryStatePath, pending)
                : Program.TryReplaceProtectedInstallerStateFile(VerifiedAncillaryStatePath, verified, pending);
            // The pending record is removed only after the verified one is in place, passing the
            // text that was read from it.
            return retained && Program.TryRemoveProtectedInstallerStateFile(AncillaryStatePath, pending);
        }

        /// <summary>
        /// On removal, a site root still serving the product's landing folder goes back to the
        /// folder recorded before the installation, and the records are dropped.
        /// </summary>
        internal static bool RemoveContentCentralRootLanding()
        {
            try
            {
                // The verified record is handled before the pending one. Each is used to restore
                // the root folder and is then deleted.
                foreach (string path in new[] { VerifiedAncillaryStatePath, AncillaryStatePath })
                {
                    XmlElement record;
                    if (!TryReadAncillaryState(path, out record))
                        return false;
                    if (record == null)
                        continue;
                    using (ServerManager manager = new ServerManager())
                    {
                        Site site = manager.Sites[record.GetAttribute("site")];
                        VirtualDirectory root = site == null ? null : GetRootDirectory(site);
                        // The root is moved back only while it still serves the product or its
                        // landing folder; a root the user has since pointed elsewhere is kept.
                        if (root != null && ContentCentralIisSite.IsProductOrLandingDirectory(root.PhysicalPath) &&
                            !SetRootPhysicalPath(record))
                            return false;
                    }
                    string text;
                    // The file is re-read so its current text can be handed to the removal; a
                    // failed read or removal stops at this record.
                    if (!Program.TryReadProtectedInstallerStateFile(path, IisApplicationRedirectState.MaximumReceiptCharacters * 2L, out text) ||
                        !Program.TryRemoveProtectedInstallerStateFile(path, text))
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool SetRootPhysicalPath(XmlElement record)
        {
            // A record without a root folder has nothing to restore, which counts as success.
            XmlElement recorded = record.SelectSingleNode("rootPhysicalPath") as XmlElement;
            if (recorded == null)
                return true;
            // Opens its own ServerManager, separate from any the caller holds, and commits the
            // change by itself.
            using (ServerManager manager = new ServerManager())
            {
                Site site = manager.Sites[record.GetAttribute("site")];
                VirtualDirectory root = site == null ? null : GetRootDirectory(site);
                if (root == null)
                    return false;
                root.PhysicalPath = recorded.GetAttribute("value");
                manager.CommitChanges();
                return true;
            }
        }

        private static VirtualDirectory GetRootDirectory(Site site)
        {
            // The root virtual directory of the site's root application; null when either is
            // absent.
            Application rootApplication = site.Applications["/"];
            return rootApplication == null ? null : rootApplication.VirtualDirectories["/"];
        }

        /// <summary>
        /// A missing record gives true with null; an unsafe or malformed one gives false.
        /// </summary>
        internal static bool TryReadAncillaryState(string path, out XmlElement record)
        {
            record = null;
            string text;
            // A failed read means the file is present but cannot be used; a null text means no
            // file exists.
            if (!Program.TryReadProtectedInstallerStateFile(path, IisApplicationRedirectState.MaximumReceiptCharacters * 2L, out text))
                return false;
            if (text == null)
                return true;
            try
            {
                XmlElement root = LoadBoundedXml(text, IisApplicationRedirectState.MaximumReceiptCharacters * 2L).DocumentElement;
                // The record must be named ancillaryIisState, carry format "1" and name an
                // application path the installer can target.
                if (root == null || root.Name != "ancillaryIisState" || root.GetAttribute("format") != "1" ||
                    !IsValidApplicationPath(root.GetAttribute("application")))
                    return false;
                record = root;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string FormatFailure(string operation, Exception error)
        {
            // Only the exception type and HRESULT are reported. The cast to uint prints negative
            // values as eight hex digits; for example, an HResult of -2147024891 prints as
            // 0x80070005.
            return string.Format(CultureInfo.InvariantCulture, "{0} failed ({1}, HRESULT 0x{2:X8}).",
                operation, error.GetType().Name, (uint)error.HResult);
        }

        /// <summary>
        /// Each sink is tried on its own, so a closed console never hides the trace.
        /// </summary>
        private static void Report(string message)
        {
            // Each sink has its own try, so a failure in one does not keep the message from the
            // other.
            try { Console.Error.WriteLine(message); } catch { }
            try
            {
                Trace.TraceError(message);
                Trace.Flush();
            }
            catch { }
        }
    }
}
