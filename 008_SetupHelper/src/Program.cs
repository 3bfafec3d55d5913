/*
 * Routes the setup helper's command line to exactly one handler and turns that handler's outcome
 * into a process exit code. Main offers the raw arguments to a chain of specialized handlers in a
 * fixed order, and the first one that claims them supplies the exit code. Arguments that no
 * handler claims reach RunInteractiveCommand, which reads only the first switch pair into flags
 * and arguments and then runs the action those flags select. Most actions report failure as 1, and
 * IIS setup that needs a restart reports 3010. RunBoundConfigurationManagerMutation checks the
 * path of the configuration manager executable, hashes the persisted SQL configuration, and passes
 * that digest to the executable together with a database switch.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using Dravobex.NetExt.Text;

namespace SetupHelper
{
    static partial class Program
    {
        /// <summary>
        /// Fixed header text that names the runtime-state snapshot format. The version suffix is
        /// part of the literal, so changing the suffix changes the exact text that is produced.
        /// </summary>
        const string RuntimeStateSnapshotHeader = "Dravobex.ContentCentral.InstallerRuntimeState/v5";
        /// <summary>
        /// Single-letter phase tags, one for each stage the constant names: captured, mutation
        /// started, base package proven, packages proven and successor committed. Each tag is a
        /// distinct one-character string.
        /// </summary>
        const string RuntimePhaseCaptured = "C";
        const string RuntimePhaseMutationStarted = "M";
        const string RuntimePhaseBasePackageProven = "B";
        const string RuntimePhasePackagesProven = "P";
        const string RuntimePhaseSuccessorCommitted = "S";
        /// <summary>
        /// Capture status markers all begin with '!'. The stable marker is a prefix, so it is
        /// followed by further text rather than used as a whole value like the fatal and pending
        /// markers.
        /// </summary>
        const string RuntimeCaptureFatal = "!fatal";
        const string RuntimeCapturePending = "!pending";
        const string RuntimeCaptureStablePrefix = "!stable:";
        static bool transactionalRuntimeCapture;
        /// <summary>
        /// Windows Installer upgrade codes in the braced GUID form that the MsiEnumRelatedProducts
        /// import below takes as its first argument. Two are internal so other types in the
        /// assembly can reach them, and the diagnostics code stays private to this class.
        /// </summary>
        internal const string ContentCentralUpgradeCode = "{1D2DEF28-BED2-454D-A2BC-98668C779065}";
        internal const string SmartSearchUpgradeCode = "{7E7EB8E6-1F7C-47F3-A673-96BFE8ED48CF}";
        const string DiagnosticsUpgradeCode = "{A52C11CC-AD39-4EAD-9105-8C90296EF86F}";
        /// <summary>
        /// Registry subkey path for installer state. It is internal, so other types in the assembly
        /// share the same location.
        /// </summary>
        internal const string BundleMsiAuthorizationRegistryPath = "SOFTWARE\\Dravobex\\Content Central Installer State";
        /// <summary>
        /// Versioned header text for the bundle MSI authorization record.
        /// </summary>
        internal const string BundleMsiAuthorizationHeader = "Dravobex.ContentCentral.BundleMsiAuthorization/v2";
        /// <summary>
        /// Versioned header text for the fresh database provisioning marker.
        /// </summary>
        const string FreshProvisioningMarkerHeader = "Dravobex.ContentCentral.InstallerFreshProvisioning/v2";
        /// <summary>
        /// Current (v2) and legacy (v1) headers for the configured-IIS activation record, kept as
        /// two separate literals.
        /// </summary>
        const string ConfiguredIisActivationHeader = "Dravobex.ContentCentral.ConfiguredIisActivation/v2";
        const string LegacyConfiguredIisActivationHeader = "Dravobex.ContentCentral.ConfiguredIisActivation/v1";
        /// <summary>
        /// The three state names for the configured-IIS activation record: awaiting database
        /// completion, database complete, and IIS activated.
        /// </summary>
        const string ConfiguredIisAwaitingDatabase = "AwaitingDatabaseCompletion";
        const string ConfiguredIisDatabaseComplete = "DatabaseComplete";
        const string ConfiguredIisActivated = "IisActivated";

        /// <summary>
        /// Lists products that share an upgrade code. productIndex starts at zero and grows by one
        /// on each call, productCode receives one product code per call, and reserved is passed as
        /// zero. CharSet.Unicode binds the wide-character export.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msi.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern int MsiEnumRelatedProducts(string upgradeCode, int reserved,
            int productIndex, StringBuilder productCode);

        /// <summary>
        /// Reads one named property of an installed product into value. valueLength is passed by
        /// reference because it carries the buffer capacity in and the copied length back out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msi.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern int MsiGetProductInfo(string productCode, string property,
            StringBuilder value, ref int valueLength);

        /// <summary>
        /// Native process query that fills the ProcessBasicInformation struct.
        /// processInformationLength must match that struct's marshaled size, and returnLength
        /// reports how many bytes were written.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ntdll.dll")]
        static extern int NtQueryInformationProcess(IntPtr processHandle,
            int processInformationClass, ref ProcessBasicInformation processInformation,
            int processInformationLength, out int returnLength);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            int diagnosticExitCode;
            // The handlers are tried in a fixed order, and the first one that recognizes the
            // arguments owns the whole run. If two handlers could accept the same arguments,
            // reordering them changes which one wins.
            if (InstallerDiagnosticHandoff.TryRun(args, out diagnosticExitCode))
            {
                return diagnosticExitCode;
            }
            int boundedExitCode;
            // Next, the bounded process runner checks whether this process was started as its
            // proxy.
            if (Dravobex.ContentCentral.Installation.BoundedProcessRunner
                .TryRunProxy(args, out boundedExitCode))
            {
                return boundedExitCode;
            }
            int authorizationExitCode;
            // Bundle MSI authorization commands are recognized before the IIS site and product
            // commands.
            if (TryRunBundleMsiAuthorizationCommand(args,
                out authorizationExitCode))
            {
                return authorizationExitCode;
            }
            int iisSiteExitCode;
            // Commands for the IIS site helper.
            if (ContentCentralIisSite.TryRunCommand(args, out iisSiteExitCode))
            {
                return iisSiteExitCode;
            }
            int productCommandExitCode;
            // Transactional product commands are the last specialized handler before the general
            // switch parser.
            if (TryRunTransactionalProductCommand(args, out productCommandExitCode))
            {
                return productCommandExitCode;
            }
            // Only arguments that every handler above declined reach the switch parser. An empty
            // argument list also ends up here.
            return RunInteractiveCommand(args);
        }

        /// <summary>
        /// Parses the first switch pair into flags and then runs the selected action. It returns 0
        /// on success and 1 on most failures. It returns 3010 after IIS setup that succeeded but
        /// needs a restart. The database and marker helpers return their own values unchanged.
        /// </summary>
        static int RunInteractiveCommand(string[] args)
        {
            // Visual styles and text rendering must be set before any dialog or form is created.
            // SetCompatibleTextRenderingDefault throws if a window already exists, so these two
            // calls have to stay first.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            // CLPairs holds switch and parameter pairs. Only element 0 is examined below, so any
            // later switch on the same command line is ignored.
            CommandLineParser commandLine = new CommandLineParser(args);
            string strServiceName = "";
            bool bStartService = false;
            bool bStopService = false;
            bool bSetServiceToDelayedStart = false;
            string strShortcutFilespec = "";
            bool bLoginSC = false;
            string strWebFolder = "";
            bool bSetCcWebPerms = false;
            string strDataFolder = "";
            bool bSetDataPerms = false;
            string strConnectionInfoFile = "";
            bool bSealConnectionInfo = false;
            bool bSetupIIS = false;
            bool bAspNet40RegIisIr = false;
            bool bServiceModelRegI = false;
            bool bShowTester = false;
            bool bCreateEventLogSources = false;
            bool bMigrateOdbcDsns = false;
            bool bWhatIf = false;
            bool bEnable_NetFX45 = false;
            bool bEnable_WindowsIdentityFoundation35 = false;
            bool bSetAppPool32Bit = false;
            bool bSetAppPool64Bit = false;
            bool bStopContentCentralAppPool = false;
            bool bPrepareContentCentralAppPoolForInstall = false;
            bool bStartContentCentralAppPool = false;
            bool bRestoreContentCentralRuntime = false;
            bool bRestoreRuntimeAndIisState = false;
            bool bRestoreAncillaryIisState = false;
            bool bCaptureRuntime = false;
            bool bCommitRuntime = false;
            bool bProvePackages = false;
            bool bUnproveProofs = false;
            bool bProveBasePackage = false;
            bool bUnproveBaseProof = false;
            bool bCleanupRuntime = false;
            bool bNoOp = false;
            bool bFailIfInstallFolderCannotBeResolved = false;
            bool bConfigureIis = false;
            bool bConfigureSqlAuthentication = false;
            bool bPreflightIis = false;
            bool bPreflightUnconfiguredIis = false;
            bool bPrepareContentCentralIisAuthoring = false;
            string strIisApplicationPath = "";
            string strApplicationPoolName = "";
            string strPhysicalPath = "";
            string strPriorBehavior = "";
            string strTargetBehavior = "";
            // Null rather than empty. Null means no app-pool mode was supplied, and it selects the
            // shorter preflight overload later.
            string strAppPoolMode = null;
            bool bRestoreSsoUpgradeState = false;
            bool bRestoreLegacySsoHardenTarget = false;
            bool bCleanupSsoUpgradeState = false;
            bool bCommitRootLandingState = false;
            bool bRemoveRootLanding = false;
            bool bRestoreSiteBindings = false;
            bool bUpdateDatabaseAndStartServices = false;
            bool bProvisionDatabaseAndStartServices = false;
            bool bGenerateDatabaseBound = false;
            bool bUpdateDatabaseBound = false;
            bool bPrepareFreshDatabaseProvisioning = false;
            bool bRemoveFreshDatabaseProvisioningMarker = false;
            bool bPrepareConfiguredIisActivation = false;
            bool bPrepareConfiguredIisActivationForUnconfiguredMaintenance = false;
            bool bPrepareConfigurationManagerDatabaseCompletion = false;
            bool bRemoveConfiguredIisActivation = false;
            bool bCompleteConfiguredIisActivation = false;
            // These three strings are shared by many switches. The runtime-state, proof, database
            // and marker switches all fill them from their positional parameters.
            string strExecutablePath = string.Empty;
            string strStateFolder = string.Empty;
            string strConnectionInfoSha256 = string.Empty;
            string strLoginName = "";
            string strOrphanWebsiteFolder = "";
            bool bDeleteOrphanWebsiteFiles = false;

            // Every comparison ignores case, so "startservice" matches StartService. Every switch
            // name is distinct and only CLPairs[0] is tested, so at most one action is selected
            // per run. Each prove/unprove pair sets exactly one of its two flags.
            if (commandLine.CLPairs.Length > 0)
            {
                // A switch whose required parameter is missing is ignored without any message. For
                // example, StartService with no service name leaves every flag false, and the run
                // returns 0 without doing anything.
                if (string.Compare("StartService", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strServiceName = commandLine.CLPairs[0].parameters[0];
                    bStartService = true;
                }

                if (string.Compare("StopService", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strServiceName = commandLine.CLPairs[0].parameters[0];
                    bStopService = true;
                }

                // Delayed start needs the service name as its only parameter.
                if (string.Compare("SetServiceToDelayedStart",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strServiceName = commandLine.CLPairs[0].parameters[0];
                    bSetServiceToDelayedStart = true;
                }

                // Shortcut creation needs the shortcut file specification as its first parameter.
                if (string.Compare("LoginSC", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strShortcutFilespec = commandLine.CLPairs[0].parameters[0];
                    bLoginSC = true;
                }

                if (string.Compare("SetCcWebPerms", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strWebFolder = commandLine.CLPairs[0].parameters[0];
                    bSetCcWebPerms = true;
                }

                if (string.Compare("SetDataPerms", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strDataFolder = commandLine.CLPairs[0].parameters[0];
                    bSetDataPerms = true;
                }

                // The file to seal comes from the first parameter. The connection-info path used
                // by activation completion further down is built separately.
                if (string.Compare("SealConnectionInfoPerms", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strConnectionInfoFile = commandLine.CLPairs[0].parameters[0];
                    bSealConnectionInfo = true;
                }

                if (string.Compare("DeleteOrphanWebsiteFiles",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strOrphanWebsiteFolder = commandLine.CLPairs[0].parameters[0];
                    bDeleteOrphanWebsiteFiles = true;
                }

                // Switches without parameters set their flag whenever the name matches, and any
                // extra parameters are ignored.
                if (string.Compare("SetupIIS", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bSetupIIS = true;
                }

                if (string.Compare("Enable_NetFX45", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bEnable_NetFX45 = true;
                }

                if (string.Compare("ASPNET40_REGIIS_IR", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bAspNet40RegIisIr = true;
                }

                if (string.Compare("ServiceModelReg_I",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bServiceModelRegI = true;
                }

                if (string.Compare("ShowTester", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bShowTester = true;
                }

                if (string.Compare("CreateEventLogSources",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bCreateEventLogSources = true;
                }

                if (string.Compare("MigrateOdbcDsns", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bMigrateOdbcDsns = true;
                    // The dry-run flag is true only when the first parameter is WhatIf, compared
                    // without case. Any other parameter, or none, gives false.
                    bWhatIf = commandLine.CLPairs[0].parameters.Length > 0
                        && string.Compare("WhatIf", commandLine.CLPairs[0].parameters[0], true) == 0;
                }

                if (string.Compare("Enable_WindowsIdentityFoundation35", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bEnable_WindowsIdentityFoundation35 = true;
                }

                // Both bitness switches write the pool name into the same variable. Only one of
                // them can match, because only the first switch is read.
                if (string.Compare("SetAppPool32Bit", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strApplicationPoolName = commandLine.CLPairs[0].parameters[0];
                    bSetAppPool32Bit = true;
                }

                if (string.Compare("SetAppPool64Bit", commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strApplicationPoolName = commandLine.CLPairs[0].parameters[0];
                    bSetAppPool64Bit = true;
                }

                if (string.Compare("StopContentCentralAppPool",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bStopContentCentralAppPool = true;
                }

                if (string.Compare("PrepareContentCentralAppPoolForInstall",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bPrepareContentCentralAppPoolForInstall = true;
                }

                if (string.Compare("StartContentCentralAppPool",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bStartContentCentralAppPool = true;
                }

                // Restore needs at least the executable path and the state folder. If there is no
                // third parameter, the hash argument falls back to the state folder string: for
                // example, [exe, C:\State] gives strConnectionInfoSha256 = "C:\State".
                if (string.Compare("RestoreContentCentralRuntime",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    bRestoreContentCentralRuntime = true;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters.Length > 2
                        ? commandLine.CLPairs[0].parameters[2]
                        : strStateFolder;
                }

                // Same parameter rules and the same two-parameter fallback as the plain runtime
                // restore.
                if (string.Compare("RestoreContentCentralRuntimeAndIisState",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    bRestoreRuntimeAndIisState = true;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters.Length > 2
                        ? commandLine.CLPairs[0].parameters[2]
                        : strStateFolder;
                }

                // Accepted only with no parameters. Supplying any parameter leaves the flag unset,
                // and nothing runs.
                if (string.Compare("RestoreUnconfiguredContentCentralAncillaryIisState",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length == 0)
                {
                    bRestoreAncillaryIisState = true;
                }

                // Capture uses the same fallback: with two parameters, the state folder string is
                // also passed as the hash argument.
                if (string.Compare("CaptureContentCentralRuntimeState",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    bCaptureRuntime = true;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters.Length > 2
                        ? commandLine.CLPairs[0].parameters[2]
                        : strStateFolder;
                }

                // Cleanup reads only two parameters, so strConnectionInfoSha256 stays empty.
                if (string.Compare("CleanupContentCentralRuntimeState",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    bCleanupRuntime = true;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                }

                // Commit has no fallback. The hash must be the third parameter, and with fewer
                // than three parameters the switch is ignored.
                if (string.Compare("CommitContentCentralRuntimeState",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 2)
                {
                    bCommitRuntime = true;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters[2];
                }

                // One block handles both verbs. bProvePackages records which name matched, and
                // bUnproveProofs is its negation, so exactly one of the two is true.
                if ((string.Compare("ProveContentCentralRuntimePackages",
                        commandLine.CLPairs[0].sSwitch, true) == 0
                     || string.Compare("UnproveContentCentralRuntimePackages",
                        commandLine.CLPairs[0].sSwitch, true) == 0)
                    && commandLine.CLPairs[0].parameters.Length > 2)
                {
                    bProvePackages = string.Compare("ProveContentCentralRuntimePackages",
                        commandLine.CLPairs[0].sSwitch, true) == 0;
                    bUnproveProofs = !bProvePackages;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters[2];
                }

                // Same structure for the base package: three parameters are required, and the
                // matched verb picks prove or unprove.
                if ((string.Compare("ProveContentCentralBasePackage",
                        commandLine.CLPairs[0].sSwitch, true) == 0
                     || string.Compare("UnproveContentCentralBasePackage",
                        commandLine.CLPairs[0].sSwitch, true) == 0)
                    && commandLine.CLPairs[0].parameters.Length > 2)
                {
                    bProveBasePackage = string.Compare("ProveContentCentralBasePackage",
                        commandLine.CLPairs[0].sSwitch, true) == 0;
                    bUnproveBaseProof = !bProveBasePackage;
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    strConnectionInfoSha256 = commandLine.CLPairs[0].parameters[2];
                }

                // NoOp takes no parameters and only marks that an action was requested.
                if (string.Compare("NoOp", commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bNoOp = true;
                }

                if (string.Compare("FailUnresolvedInstallFolder",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bFailIfInstallFolderCannotBeResolved = true;
                }

                // IIS configuration needs both the pool name and the physical path. With only one
                // parameter the switch is ignored.
                if (string.Compare("ConfigureContentCentralIis",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    strApplicationPoolName = commandLine.CLPairs[0].parameters[0];
                    strPhysicalPath = commandLine.CLPairs[0].parameters[1];
                    bConfigureIis = true;
                }

                // Only the pool name is required here. A missing prior behavior becomes empty, and
                // a missing mode stays null.
                if (string.Compare("PreflightContentCentralIis",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strApplicationPoolName = commandLine.CLPairs[0].parameters[0];
                    strPriorBehavior = commandLine.CLPairs[0].parameters.Length > 1
                        ? commandLine.CLPairs[0].parameters[1]
                        : string.Empty;
                    strAppPoolMode = commandLine.CLPairs[0].parameters.Length > 2
                        ? commandLine.CLPairs[0].parameters[2]
                        : null;
                    bPreflightIis = true;
                }

                // Unlike the configured preflight, the unconfigured variant requires the prior
                // behavior as its second parameter.
                if (string.Compare("PreflightUnconfiguredContentCentralIis",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    strApplicationPoolName = commandLine.CLPairs[0].parameters[0];
                    strPriorBehavior = commandLine.CLPairs[0].parameters[1];
                    strAppPoolMode = commandLine.CLPairs[0].parameters.Length > 2
                        ? commandLine.CLPairs[0].parameters[2]
                        : null;
                    bPreflightUnconfiguredIis = true;
                }

                if (string.Compare("PrepareContentCentralIisAuthoring",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    // With no parameter, the application path is looked up for the site named
                    // Default Web Site while the arguments are being parsed, before any action
                    // runs.
                    strIisApplicationPath = commandLine.CLPairs[0].parameters.Length > 0
                        ? commandLine.CLPairs[0].parameters[0]
                        : ContentCentralIisSite.GetApplicationPath("Default Web Site");
                    bPrepareContentCentralIisAuthoring = true;
                }

                if (string.Compare("RestoreSsoUpgradeState",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    // With no parameter, the run uses the legacy hardening target and reads the
                    // installed web root as the target behavior. With one parameter, that value is
                    // used directly, and the legacy flag stays false.
                    bRestoreLegacySsoHardenTarget = commandLine.CLPairs[0].parameters.Length == 0;
                    strTargetBehavior = commandLine.CLPairs[0].parameters.Length > 0
                        ? commandLine.CLPairs[0].parameters[0]
                        : SsoUpgradeState.GetInstalledWebRoot();
                    bRestoreSsoUpgradeState = true;
                }

                if (string.Compare("CleanupSsoUpgradeState",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bCleanupSsoUpgradeState = true;
                }

                if (string.Compare("CommitContentCentralRootLandingState",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bCommitRootLandingState = true;
                }

                if (string.Compare("RestoreSiteBindings",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bRestoreSiteBindings = true;
                }

                if (string.Compare("ConfigureSqlAuthentication",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strLoginName = commandLine.CLPairs[0].parameters[0];
                    bConfigureSqlAuthentication = true;
                }

                // Update needs only the executable path. Provisioning below also needs the state
                // folder as its second parameter.
                if (string.Compare("UpdateDatabaseAndStartServices",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    bUpdateDatabaseAndStartServices = true;
                }

                if (string.Compare("ProvisionDatabaseAndStartServices",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 1)
                {
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    strStateFolder = commandLine.CLPairs[0].parameters[1];
                    bProvisionDatabaseAndStartServices = true;
                }

                // Both bound database switches take the executable path as their only required
                // parameter.
                if (string.Compare("GenerateDatabaseBound",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    bGenerateDatabaseBound = true;
                }

                if (string.Compare("UpdateDatabaseBound",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strExecutablePath = commandLine.CLPairs[0].parameters[0];
                    bUpdateDatabaseBound = true;
                }

                // Each marker and activation switch takes the state folder as its first parameter.
                if (string.Compare("PrepareFreshDatabaseProvisioning",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bPrepareFreshDatabaseProvisioning = true;
                }

                if (string.Compare("RemoveFreshDatabaseProvisioningMarker",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bRemoveFreshDatabaseProvisioningMarker = true;
                }

                if (string.Compare("PrepareConfiguredIisActivation",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bPrepareConfiguredIisActivation = true;
                }

                if (string.Compare("PrepareConfiguredIisActivationForUnconfiguredMaintenance",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bPrepareConfiguredIisActivationForUnconfiguredMaintenance = true;
                }

                if (string.Compare("PrepareConfigurationManagerDatabaseCompletion",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bPrepareConfigurationManagerDatabaseCompletion = true;
                }

                if (string.Compare("RemoveConfiguredIisActivation",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bRemoveConfiguredIisActivation = true;
                }

                if (string.Compare("RemoveContentCentralRootLanding",
                    commandLine.CLPairs[0].sSwitch, true) == 0)
                {
                    bRemoveRootLanding = true;
                }

                if (string.Compare("CompleteConfiguredIisActivation",
                    commandLine.CLPairs[0].sSwitch, true) == 0
                    && commandLine.CLPairs[0].parameters.Length > 0)
                {
                    strStateFolder = commandLine.CLPairs[0].parameters[0];
                    bCompleteConfiguredIisActivation = true;
                }
            }

            // The result starts as success, and each later step can only set it to failure or to
            // its own result.
            int iReturnValue = 0;
            // Progress dialogs are shown only when the session is interactive and standard input
            // is not redirected. Runs driven by the installer take the silent branches.
            bool runningInteractively = Environment.UserInteractive && !Console.IsInputRedirected;

            // Every action flag must appear in this condition, or its handler below never runs and
            // the process returns 0. NoOp is listed so that it returns 0 here instead of reaching
            // the tester, event-log or ODBC branches.
            if (bStartService || bStopService || bSetServiceToDelayedStart
                || bLoginSC || bSetCcWebPerms || bSetDataPerms
                || bSealConnectionInfo || bSetupIIS
                || bAspNet40RegIisIr || bServiceModelRegI
                || bEnable_NetFX45 || bDeleteOrphanWebsiteFiles
                || bEnable_WindowsIdentityFoundation35
                || bSetAppPool32Bit || bSetAppPool64Bit
                || bStopContentCentralAppPool || bPrepareContentCentralAppPoolForInstall
                || bStartContentCentralAppPool
                || bRestoreContentCentralRuntime || bRestoreRuntimeAndIisState
                || bRestoreAncillaryIisState
                || bCaptureRuntime || bCommitRuntime
                || bProvePackages || bUnproveProofs
                || bProveBasePackage || bUnproveBaseProof
                || bCleanupRuntime || bNoOp || bFailIfInstallFolderCannotBeResolved
                || bConfigureIis || bPreflightIis
                || bPreflightUnconfiguredIis || bPrepareContentCentralIisAuthoring
                || bRestoreSsoUpgradeState || bCleanupSsoUpgradeState || bCommitRootLandingState
                || bRestoreSiteBindings
                || bConfigureSqlAuthentication
                || bUpdateDatabaseAndStartServices || bProvisionDatabaseAndStartServices
                || bGenerateDatabaseBound || bUpdateDatabaseBound
                || bPrepareFreshDatabaseProvisioning || bRemoveFreshDatabaseProvisioningMarker
                || bPrepareConfiguredIisActivation
                || bPrepareConfiguredIisActivationForUnconfiguredMaintenance
                || bPrepareConfigurationManagerDatabaseCompletion
                || bRemoveConfiguredIisActivation || bCompleteConfiguredIisActivation
                || bRemoveRootLanding)
            {
                if (bConfigureSqlAuthentication)
                {
                    string sqlOutcome;
                    // The outcome text from the SQL helper is written to the trace before the run
                    // fails with 1.
                    if (!ConfigureSqlAuthentication.EnableForApplicationLogin(strLoginName, out sqlOutcome))
                    {
                        Trace.TraceError(
                            "SQL Server authentication configuration failed: {0}",
                            sqlOutcome);
                        iReturnValue = 1;
                    }
                }

                if (bUpdateDatabaseAndStartServices)
                {
                    // Update mode passes false and no state folder, while provisioning below
                    // passes true and the state folder. In both cases the helper's return value
                    // becomes the exit code directly.
                    iReturnValue = CompleteDatabaseCompatibilityBoundary(
                        strExecutablePath, false, null);
                }

                if (bProvisionDatabaseAndStartServices)
                {
                    iReturnValue = CompleteDatabaseCompatibilityBoundary(
                        strExecutablePath, true, strStateFolder);
                }

                if (bGenerateDatabaseBound)
                {
                    // Only the two literal switches "-GenerateDb" and "-UpdateDb" pass the check
                    // inside RunBoundConfigurationManagerMutation.
                    iReturnValue = RunBoundConfigurationManagerMutation(
                        strExecutablePath, "-GenerateDb");
                }

                if (bUpdateDatabaseBound)
                {
                    iReturnValue = RunBoundConfigurationManagerMutation(
                        strExecutablePath, "-UpdateDb");
                }

                if (bPrepareFreshDatabaseProvisioning)
                {
                    // The marker and activation helpers below each return an exit code, which
                    // replaces iReturnValue unchanged.
                    iReturnValue = PrepareFreshDatabaseProvisioning(strStateFolder);
                }

                if (bRemoveFreshDatabaseProvisioningMarker)
                {
                    iReturnValue = RemoveFreshDatabaseProvisioningMarker(strStateFolder);
                }

                if (bPrepareConfiguredIisActivation)
                {
                    iReturnValue = PrepareConfiguredIisActivation(strStateFolder);
                }

                if (bPrepareConfiguredIisActivationForUnconfiguredMaintenance)
                {
                    iReturnValue = PrepareConfiguredIisActivationForUnconfiguredMaintenance(
                        strStateFolder);
                }

                if (bPrepareConfigurationManagerDatabaseCompletion)
                {
                    iReturnValue = PrepareConfigurationManagerDatabaseCompletion(strStateFolder);
                }

                if (bRemoveConfiguredIisActivation)
                {
                    iReturnValue = RemoveConfiguredIisActivation(strStateFolder);
                }

                // Removing the root landing fails the run only when the call returns false.
                if (bRemoveRootLanding && !ConfigureIis.RemoveContentCentralRootLanding())
                {
                    iReturnValue = 1;
                }

                if (bCompleteConfiguredIisActivation)
                {
                    // Fixed connection-info path under the common application data folder, for
                    // example C:\ProgramData, followed by the two fixed vendor and product folder
                    // names and ConnectionInfo.xml.
                    string connectionInfoPath = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Dravobex",
                        "Content Central",
                        "ConnectionInfo.xml");
                    // Activation completes only after this file's permissions have been set. If
                    // setting them fails, the completion step is skipped and the run returns 1.
                    iReturnValue = new FolderPermissions()
                            .SetConnectionInfoFilePermissions(connectionInfoPath)
                        ? CompleteConfiguredIisActivation(strStateFolder)
                        : 1;
                }

                if (bStartService == true)
                {
                    // A service that fails to start makes the run return 1.
                    if (MyServiceController.StartService(strServiceName) == false)
                        iReturnValue = 1;
                }

                // This switch exists only to fail the run. It writes the trace message and returns
                // 1 without changing anything.
                if (bFailIfInstallFolderCannotBeResolved)
                {
                    Trace.TraceError("The registered Content Central installation directory could not be resolved. Setup stopped without making changes.");
                    iReturnValue = 1;
                }

                if (bStopService == true)
                {
                    // Stopping a service, setting delayed start, creating the login shortcut and
                    // deleting orphan website files do not change the exit code here.
                    MyServiceController.StopService(strServiceName);
                }

                if (bSetServiceToDelayedStart == true)
                {
                    MyServiceController.SetServiceToDelayedStart(strServiceName);
                }

                if (bLoginSC == true)
                {
                    LoginShortcut.LoginSC(strShortcutFilespec);
                }

                if (bDeleteOrphanWebsiteFiles == true)
                {
                    FileDeletion.DeleteOrphanWebsiteFiles(strOrphanWebsiteFolder);
                }

                if (bSetCcWebPerms == true)
                {
                    // Each permission step below returns false on failure, and that maps to exit
                    // code 1.
                    if (new FolderPermissions().SetCcWebFolderPermissions(strWebFolder) == false)
                        iReturnValue = 1;
                }

                if (bSetDataPerms == true)
                {
                    if (new FolderPermissions().SetDataFolderPermissions(strDataFolder) == false)
                        iReturnValue = 1;
                }

                if (bSealConnectionInfo == true)
                {
                    if (new FolderPermissions()
                            .SetConnectionInfoFilePermissions(strConnectionInfoFile) == false)
                        iReturnValue = 1;
                }

                if (bSetupIIS == true)
                {
                    // Interactive runs wrap the action in a modal ProgressDialog and read its
                    // Result once the dialog closes. Silent runs call the same action directly.
                    if (runningInteractively)
                    {
                        ProgressDialog pd = new ProgressDialog(
                            "Please wait while Internet Information Services is configured.",
                            new SetupAction(ConfigureIis.SetupIis));
                        pd.ShowDialog();
                        if (!pd.Result)
                            iReturnValue = 1;
                    }
                    else if (ConfigureIis.SetupIis() == false)
                    {
                        iReturnValue = 1;
                    }

                    // 3010 is the usual Windows code for success that needs a restart. It replaces
                    // 0 only when IIS setup succeeded and ConfigureIis.RebootRequired is true, so
                    // an earlier failure value of 1 is kept.
                    if (iReturnValue == 0 && ConfigureIis.RebootRequired)
                        iReturnValue = 3010;
                }

                // Interactive .NET configuration uses the same dialog pattern, and the dialog's
                // Result decides whether the run returns 1.
                if (bEnable_NetFX45 == true)
                {
                    if (runningInteractively)
                    {
                        ProgressDialog pd = new ProgressDialog(
                            "Please wait while .NET Framework 4.5 is configured.",
                            new SetupAction(ConfigureNetFx.EnableNetFx45));
                        pd.ShowDialog();
                        if (!pd.Result)
                            iReturnValue = 1;
                    }
                    else
                        ConfigureNetFx.EnableNetFx45();
                }

                // ASP.NET registration fails the run through either the dialog's Result or the
                // direct call's return value.
                if (bAspNet40RegIisIr == true)
                {
                    if (runningInteractively)
                    {
                        ProgressDialog pd = new ProgressDialog(
                            "Please wait while ASP.NET is configured.",
                            new SetupAction(ConfigureIis.AspNet40RegIisIr));
                        pd.ShowDialog();
                        if (!pd.Result)
                            iReturnValue = 1;
                    }
                    else if (ConfigureIis.AspNet40RegIisIr() == false)
                    {
                        iReturnValue = 1;
                    }
                }

                // WCF registration follows the same interactive and silent split.
                if (bServiceModelRegI == true)
                {
                    if (runningInteractively)
                    {
                        ProgressDialog pd = new ProgressDialog(
                            "Please wait while WCF is configured.",
                            new SetupAction(ConfigureNetFx.ServiceModelRegI));
                        pd.ShowDialog();
                        if (!pd.Result)
                            iReturnValue = 1;
                    }
                    else if (ConfigureNetFx.ServiceModelRegI() == false)
                    {
                        iReturnValue = 1;
                    }
                }

                // Windows Identity Foundation setup follows the same split, and either path can
                // set exit code 1.
                if (bEnable_WindowsIdentityFoundation35 == true)
                {
                    if (runningInteractively)
                    {
                        ProgressDialog pd = new ProgressDialog(
                           "Please wait while Windows Identity Foundation is configured.",
                           new SetupAction(ConfigureWindowsIdentityFoundation.EnableWif35));
                        pd.ShowDialog();
                        if (!pd.Result)
                            iReturnValue = 1;
                    }
                    else if (ConfigureWindowsIdentityFoundation.EnableWif35() == false)
                    {
                        iReturnValue = 1;
                    }
                }

                if (bSetAppPool32Bit == true)
                {
                    // Sets the named pool's bitness. The pool name comes from the first parameter
                    // of the matching switch.
                    if (ConfigureIis.SetAppPool32Bit(strApplicationPoolName) == false)
                        iReturnValue = 1;
                }

                if (bSetAppPool64Bit == true)
                {
                    if (ConfigureIis.SetAppPool64Bit(strApplicationPoolName) == false)
                        iReturnValue = 1;
                }

                // Preparing, stopping and starting the application pool each map a false result to
                // 1. SetContentCentralAppPoolRunning(false) stops the pool and
                // SetContentCentralAppPoolRunning(true) starts it.
                if (bPrepareContentCentralAppPoolForInstall
                    && !ConfigureIis.PrepareContentCentralAppPoolForInstall())
                    iReturnValue = 1;

                if (bStopContentCentralAppPool
                    && !ConfigureIis.SetContentCentralAppPoolRunning(false))
                    iReturnValue = 1;

                if (bStartContentCentralAppPool
                    && !ConfigureIis.SetContentCentralAppPoolRunning(true))
                    iReturnValue = 1;

                // Plain runtime restore fails with 1 and prints no extra warning.
                if (bRestoreContentCentralRuntime
                    && !RestoreContentCentralRuntime(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                    iReturnValue = 1;

                // Restore, ancillary restore, capture and cleanup failures print a best-effort
                // warning that names the stage, then return 1.
                if (bRestoreRuntimeAndIisState
                    && !RestoreCapturedRuntimeAndIis(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                {
                    ReportBestEffortRuntimeStateWarning("restore");
                    iReturnValue = 1;
                }

                if (bRestoreAncillaryIisState
                    && !RestoreContentCentralAncillaryIisState())
                {
                    ReportBestEffortRuntimeStateWarning("ancillary IIS restore");
                    iReturnValue = 1;
                }

                if (bCaptureRuntime
                    && !CaptureContentCentralRuntimeState(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                {
                    ReportBestEffortRuntimeStateWarning("capture");
                    iReturnValue = 1;
                }

                // Commit and proof failures report an installer diagnostic instead of a
                // best-effort warning. The two unprove paths return 1 with no message.
                if (bCommitRuntime
                    && !CommitContentCentralRuntimeState(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                {
                    ReportInstallerDiagnostic(
                        "The installer could not commit candidate runtime ownership before the database phase.");
                    iReturnValue = 1;
                }

                if (bProvePackages
                    && !ProveContentCentralRuntimePackages(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                {
                    ReportInstallerDiagnostic(
                        "The installer could not verify completion of all candidate packages.");
                    iReturnValue = 1;
                }

                if (bUnproveProofs
                    && !UnproveContentCentralRuntimePackages(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                    iReturnValue = 1;

                if (bProveBasePackage
                    && !ProveContentCentralBasePackage(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                {
                    ReportInstallerDiagnostic(
                        "The installer could not verify completion of the Content Central base package.");
                    iReturnValue = 1;
                }

                if (bUnproveBaseProof
                    && !UnproveContentCentralBasePackage(
                        strExecutablePath, strStateFolder, strConnectionInfoSha256))
                    iReturnValue = 1;

                if (bCleanupRuntime && !CleanupContentCentralRuntimeState(
                    strExecutablePath, strStateFolder))
                {
                    ReportBestEffortRuntimeStateWarning("cleanup");
                    iReturnValue = 1;
                }

                // Configuring the IIS application uses the pool name and physical path from the
                // two parameters.
                if (bConfigureIis
                    && !ConfigureIis.ConfigureContentCentralApplication(
                        strApplicationPoolName, strPhysicalPath))
                    iReturnValue = 1;

                if (bPreflightIis)
                {
                    // A null mode calls the two-argument overload. Otherwise the longer overload
                    // receives false, then true only when the mode is exactly "5" by ordinal
                    // comparison: "5" gives true, while "05" or " 5" gives false.
                    if (!(strAppPoolMode == null
                        ? ConfigureIis.PreflightContentCentralIis(
                            strApplicationPoolName, strPriorBehavior)
                        : ConfigureIis.PreflightContentCentralIis(
                            strApplicationPoolName, strPriorBehavior, false,
                            string.Equals(strAppPoolMode, "5",
                                StringComparison.Ordinal))))
                        iReturnValue = 1;
                }

                if (bPreflightUnconfiguredIis)
                {
                    // Same mode handling as the configured preflight, but true is passed to mark
                    // the unconfigured case.
                    if (!(strAppPoolMode == null
                        ? ConfigureIis.PreflightContentCentralIis(
                            strApplicationPoolName, strPriorBehavior, true)
                        : ConfigureIis.PreflightContentCentralIis(
                            strApplicationPoolName, strPriorBehavior, true,
                            string.Equals(strAppPoolMode, "5",
                                StringComparison.Ordinal))))
                        iReturnValue = 1;
                }

                // The authoring path is either the parameter or the looked-up Default Web Site
                // application path.
                if (bPrepareContentCentralIisAuthoring
                    && !ConfigureIis.PrepareContentCentralIisAuthoring(
                        strIisApplicationPath))
                    iReturnValue = 1;

                if (bRestoreSsoUpgradeState)
                {
                    // A restore failure arrives as an exception. The message goes to standard
                    // error and to the trace, each write in its own try block so a failed write
                    // neither hides the other nor escapes, and Flush makes sure the trace entry is
                    // written before exit.
                    try
                    {
                        SsoUpgradeState.RestoreConfiguration(
                            strTargetBehavior, bRestoreLegacySsoHardenTarget);
                    }
                    catch (Exception ex)
                    {
                        string message = FormatSsoRestoreFailure(ex);
                        try { Console.Error.WriteLine(message); } catch { }
                        try
                        {
                            Trace.TraceError(message);
                            Trace.Flush();
                        }
                        catch { }
                        iReturnValue = 1;
                    }
                }

                if (bCleanupSsoUpgradeState)
                {
                    // Cleanup of the SSO upgrade state does not change the exit code.
                    SsoUpgradeState.Cleanup();
                }

                // If the root-landing receipt cannot be kept, the run reports a diagnostic and
                // fails with 1.
                if (bCommitRootLandingState
                    && !ConfigureIis.CommitContentCentralRootLandingState())
                {
                    ReportInstallerDiagnostic(
                        "The installer could not retain the optional IIS root-landing cleanup receipt.");
                    iReturnValue = 1;
                }

                // Restoring site bindings fails the run only when the call returns false.
                if (bRestoreSiteBindings && !ConfigureIis.RestoreSiteBindings())
                    iReturnValue = 1;
            }
            else if (bShowTester)
            {
                // Runs the Tester form as the message loop and blocks until the form closes. The
                // run then returns 0.
                System.Windows.Forms.Application.Run(new Tester());
            }
            else if (bCreateEventLogSources)
            {
                // Service sources are registered under a dedicated custom event log, while the
                // last two sources below are registered under Application.
                string[] contentCentralSources = new string[]
                {
                    "AdmCCCaptureSvc",
                    "AdmCCCatalogSvc",
                    "AdmCCContentDirector",
                    "AdmCCDataSourceLookup",
                    "AdmCCTransferWebSvc",
                    "AdmCCWebsite",
                    "AdmCCWebSvc",
                    "AdmCCIntegrationSvc",
                    "AdmCCWorkflowSvc",
                    "AdmCCHealthSvc"
                };
                foreach (string source in contentCentralSources)
                {
                    // Each source is handled separately through TryCreateEventLogSource, and none
                    // of the results affects the exit code.
                    TryCreateEventLogSource(source, "ContentCentral");
                }
                TryCreateEventLogSource("Dravobex Content Central Search", "Application");
                TryCreateEventLogSource("Dravobex Content Central Component Library", "Application");
            }
            else if (bMigrateOdbcDsns)
            {
                // The ODBC migration reports on its own, and the process still returns 0.
                MigrateOdbcDsns.RunAndReport(bWhatIf);
            }

            return iReturnValue;
        }

        /// <summary>
        /// Runs one database mutation, -GenerateDb or -UpdateDb, through the configuration manager
        /// executable and binds it to the SHA-256 of the persisted SQL configuration. Returns 0
        /// only when the executable exits with 0.
        /// </summary>
        static int RunBoundConfigurationManagerMutation(
            string executablePath,
            string mutationSwitch)
        {
            try
            {
                // Rejects empty paths, relative paths and any switch other than the two literals
                // before touching the file system. For example, a relative path such as
                // tools\x.exe fails here.
                if (string.IsNullOrWhiteSpace(executablePath)
                    || !System.IO.Path.IsPathRooted(executablePath)
                    || (mutationSwitch != "-GenerateDb"
                        && mutationSwitch != "-UpdateDb"))
                {
                    Trace.TraceError(
                        "Bound database operation failed: its installer arguments are invalid.");
                    return 1;
                }

                // GetFullPath resolves segments such as "..", so the name check below sees the
                // final file name.
                System.IO.FileInfo executable = new System.IO.FileInfo(
                    System.IO.Path.GetFullPath(executablePath));
                // The file must exist, must be neither a directory nor a reparse point such as a
                // symbolic link, and must have the exact executable file name, compared without
                // case.
                if (!executable.Exists
                    || (executable.Attributes & (
                        System.IO.FileAttributes.Directory
                        | System.IO.FileAttributes.ReparsePoint)) != 0
                    || !string.Equals(
                        executable.Name,
                        "Dravobex.ContentCentral.ConfigurationManager.exe",
                        StringComparison.OrdinalIgnoreCase))
                {
                    Trace.TraceError(
                        "Bound database operation failed: Configuration Manager is missing or unsafe.");
                    return 1;
                }

                System.IO.FileInfo configuration;
                System.IO.FileStream configurationStream;
                // TryOpenProvisioningConfiguration locates and opens the persisted configuration
                // from the executable. If it fails, the run stops before any database work.
                if (!TryOpenProvisioningConfiguration(
                        executable, out configuration, out configurationStream))
                {
                    Trace.TraceError(
                        "Bound database operation failed: persisted SQL configuration is missing or unsafe.");
                    return 1;
                }

                string expectedConnectionInfoSha256;
                // The digest is taken from the same stream that was opened and checked. The using
                // block closes that stream before the executable runs.
                using (configurationStream)
                {
                    expectedConnectionInfoSha256 = ComputeSha256(configurationStream);
                }

                // The arguments are the mutation switch followed by -ExpectedConnectionInfoSha256
                // and the quoted digest, so the executable receives the hash of the bytes read
                // here.
                int exitCode = RunConfigurationManager(
                    executable,
                    mutationSwitch
                    + " -ExpectedConnectionInfoSha256 \""
                    + expectedConnectionInfoSha256
                    + "\"");
                if (exitCode != 0)
                {
                    Trace.TraceError(
                        "Bound database operation failed with a checked nonzero result.");
                }

                // Any nonzero exit code from the executable becomes 1. For example, both 2 and
                // 3010 return 1.
                return exitCode == 0 ? 0 : 1;
            }
            catch (Exception ex)
            {
                // Any exception returns 1. The trace records only the exception type name and the
                // HResult as eight hex digits; for example, an HResult of -1 prints as 0xFFFFFFFF.
                Trace.TraceError(
                    "Bound database operation failed safely ({0}, 0x{1:X8}).",
                    ex.GetType().Name,
                    ex.HResult);
                return 1;
            }
        }
    }
}
