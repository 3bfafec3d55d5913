/*
 * Runs the database step of setup and then brings up the runtime services and the IIS application
 * pool, all under one shared deadline. The entry method checks the configuration-manager
 * executable, then either provisions a fresh database or updates an existing one. Along the way it
 * passes a SHA-256 of the open connection file to the database commands and finishes with a
 * compatibility check. Strict activation sets five services to delayed start, starts them with
 * readiness waiters, and checks readiness, process identity, stability and the IIS pool, stopping
 * everything on any failure. A looser recovery follows when that fails. The remaining helpers read
 * the SQL target from ConnectionInfo.xml, confirm it is the local named instance with no port and
 * no client alias, and then adjust SQL startup mode and authentication.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using Dravobex.ContentCentral.Installation;
using Dravobex.NetExt;

namespace SetupHelper
{
    internal static partial class Program
    {
        /// <summary>
        /// Returns 1 when any check or configuration-manager run fails or an exception escapes.
        /// Once the database work and its checks succeed, it hands off to the activation wrapper,
        /// which always returns 0. The fresh-provisioning branch always returns from inside itself
        /// and never falls through to the update path. Both branches end by hashing the reopened
        /// connection file and passing that hash to the next command, so each command is tied to
        /// the file content seen just before it ran.
        /// </summary>
        private static int CompleteDatabaseCompatibilityBoundary(string executablePath, bool provisionFreshDatabase, string documentsPath)
        {
            // A single 120-minute budget is shared by every configuration-manager run and by
            // runtime activation. Later stages ask it for the time remaining after a reserve, so a
            // slow database step shortens the time left for starting services.
            InstallerOperationDeadline operationDeadline = new InstallerOperationDeadline(TimeSpan.FromMinutes(120));
            try
            {
                // Relative paths are rejected before GetFullPath, so the resolved executable never
                // depends on the current working directory.
                if (string.IsNullOrWhiteSpace(executablePath) || !Path.IsPathRooted(executablePath))
                {
                    ReportInstallerDiagnostic("Post-Search database update failed: Configuration Manager path is invalid.");
                    return 1;
                }

                string cmPath = Path.GetFullPath(executablePath);
                FileInfo configurationManager = new FileInfo(cmPath);
                // The executable must exist and must not be a directory or a reparse point such as
                // a symlink or junction. Its file name must also match the expected executable
                // name, ignoring case; any other name is refused even if the file exists.
                if (!configurationManager.Exists ||
                    (configurationManager.Attributes & (FileAttributes.Directory |
                    FileAttributes.ReparsePoint)) != 0 ||
                    !string.Equals(
                    configurationManager.Name,
                    "Dravobex.ContentCentral.ConfigurationManager.exe",
                    StringComparison.OrdinalIgnoreCase))
                {
                    ReportInstallerDiagnostic("Post-Search database update failed: Configuration Manager executable is missing or unsafe.");
                    return 1;
                }

                // Fresh provisioning runs database generation, user creation and completion, each
                // step guarded by a retry-authorization marker. The update path below runs only
                // when this flag is false.
                if (provisionFreshDatabase)
                {
                    // Failure here only produces a warning. The compatibility and readiness checks
                    // that come later decide the final result.
                    if (!ConfigureIis.PrepareContentCentralAppPoolForInstall())
                    {
                        ReportInstallerWarning(
                            "The Content Central application pool could not be confirmed stopped before database provisioning. " +
                            "Provisioning will continue and the final compatibility check remains authoritative.");
                    }

                    // Failure only produces a warning. Provisioning still depends on opening and
                    // validating the configuration just below.
                    if (!ProtectSqlAdminCredentialAndSealConnectionInfo(configurationManager, operationDeadline))
                    {
                        ReportInstallerWarning(
                            "SQL credential protection or ConnectionInfo.xml permission normalization could not be completed before database provisioning. " +
                            "Existing connection settings will be preserved and provisioning will continue.");
                    }

                    FileInfo freshConnectionInfo;
                    FileStream freshConnectionLock;
                    // Opens the persisted connection configuration and returns it as a FileInfo
                    // and an open stream. The using block below owns and disposes that stream.
                    if (!TryOpenProvisioningConfiguration(configurationManager, out freshConnectionInfo, out freshConnectionLock))
                    {
                        ReportInstallerDiagnostic("Post-Search fresh provisioning failed: the persisted SQL configuration is missing or unsafe.");
                        return 1;
                    }

                    string freshMarkerId;
                    string freshConnectionHash;
                    using (freshConnectionLock)
                    {
                        // The hash is taken from the same open stream that the marker check reads.
                        // The -GenerateDb run below is then bound to exactly these bytes.
                        freshConnectionHash = ComputeSha256(freshConnectionLock);
                        // The marker id is kept so that, after generation, the code can require
                        // the same marker to still be present.
                        if (!TryValidateFreshProvisioningMarker(configurationManager, freshConnectionInfo, freshConnectionLock, out freshMarkerId))
                        {
                            ReportInstallerDiagnostic("Post-Search fresh provisioning failed: the exact retry authorization marker is absent or invalid.");
                            return 1;
                        }
                    }

                    // The documents path is placed inside double quotes in the completion command.
                    // A path containing a quote would end that argument early, so such paths are
                    // rejected, along with empty and relative ones.
                    if (string.IsNullOrWhiteSpace(documentsPath) ||
                        !Path.IsPathRooted(documentsPath) ||
                        documentsPath.IndexOf('"') >= 0)
                    {
                        ReportInstallerDiagnostic("Post-Search fresh provisioning failed: documents path is invalid.");
                        return 1;
                    }

                    string documentsRoot = Path.GetFullPath(documentsPath);
                    if (RunConfigurationManager(configurationManager,
                        "-GenerateDb -ExpectedConnectionInfoSha256 \"" + freshConnectionHash + "\"",
                        operationDeadline) != 0)
                    {
                        ReportInstallerDiagnostic("Post-Search fresh provisioning failed with a checked nonzero result.");
                        return 1;
                    }

                    // The configuration is opened again after -GenerateDb, because generation may
                    // have changed the file. Completion must use a hash of the resulting content,
                    // not the earlier one.
                    if (!TryOpenProvisioningConfiguration(configurationManager, out freshConnectionInfo, out freshConnectionLock))
                    {
                        ReportInstallerDiagnostic("Post-Search fresh provisioning failed: the resulting SQL configuration is missing or unsafe.");
                        return 1;
                    }

                    string freshResultMarkerId;
                    using (freshConnectionLock)
                    {
                        string freshResultHash = ComputeSha256(freshConnectionLock);
                        // The conditions short-circuit in order: the marker must still validate
                        // and carry the same id as before generation, then -GenerateUser must
                        // return 0, then completion must return 0 with the documents root and the
                        // fresh hash. The first step that fails returns 1 without running the
                        // rest.
                        if (!TryValidateFreshProvisioningMarker(configurationManager, freshConnectionInfo, freshConnectionLock, out freshResultMarkerId) ||
                            !string.Equals(freshResultMarkerId, freshMarkerId, StringComparison.Ordinal) ||
                            RunConfigurationManager(configurationManager, "-GenerateUser", operationDeadline) != 0 ||
                            RunConfigurationManager(
                            configurationManager,
                            "-CompleteFreshProvisioningBound -documents \"" + documentsRoot + "\" -ExpectedConnectionInfoSha256 \"" + freshResultHash + "\"",
                            operationDeadline) != 0)
                        {
                            ReportInstallerDiagnostic("Post-Search fresh provisioning failed with a checked nonzero result.");
                            return 1;
                        }

                        // A marker that cannot be removed is reported only as a warning.
                        // Provisioning has already completed, so activation still runs.
                        if (!TryRemoveFreshProvisioningMarker(freshMarkerId))
                        {
                            ReportInstallerWarning(
                                "Fresh database provisioning completed, but its retry marker could not be removed. " +
                                "The installed runtime will still be activated.");
                        }

                        // This returns inside the using block, so the reopened configuration
                        // stream stays open until activation finishes.
                        return CompleteContentCentralRuntimeActivation(operationDeadline);
                    }
                }

                // The update path adjusts local SQL authentication first. A false result only
                // warns, and the update proceeds against the configuration as it stands.
                if (!TryEnsureConfiguredLocalSqlAuthentication(configurationManager))
                {
                    ReportInstallerWarning(
                        "The configured local SQL authentication mode could not be normalized. " +
                        "The database update will continue against the preserved customer configuration.");
                }

                if (!ConfigureIis.PrepareContentCentralAppPoolForInstall())
                {
                    ReportInstallerWarning(
                        "The Content Central application pool could not be confirmed stopped before the database update. " +
                        "The update will continue and the final compatibility check remains authoritative.");
                }

                if (!ProtectSqlAdminCredentialAndSealConnectionInfo(configurationManager, operationDeadline))
                {
                    ReportInstallerWarning(
                        "SQL credential protection or ConnectionInfo.xml permission normalization could not be completed. " +
                        "Existing connection settings will be preserved and the database update will continue.");
                }

                // From here the update path mirrors the fresh one: open, hash, run, reopen, hash
                // and verify.
                FileInfo connectionInfo;
                FileStream connectionLock;
                if (!TryOpenProvisioningConfiguration(configurationManager, out connectionInfo, out connectionLock))
                {
                    ReportInstallerDiagnostic("Post-Search database update failed: the persisted SQL configuration is missing or unsafe.");
                    return 1;
                }

                string expectedConfigurationHash;
                // Unlike the fresh path, the stream is disposed right after hashing, so it is not
                // held open while -UpdateDb runs.
                using (connectionLock)
                {
                    expectedConfigurationHash = ComputeSha256(connectionLock);
                }

                // The retry helper receives a delegate that runs -UpdateDb with the pre-update
                // hash and passes back the completed flag from the overload with an out parameter.
                // How many attempts are made, and when to stop, is decided by that helper. Any
                // nonzero overall result returns 1.
                if (RunDatabaseUpdateWithRetry(
                    delegate (out bool completed) { return RunConfigurationManager(configurationManager,
                        "-UpdateDb -ExpectedConnectionInfoSha256 \"" + expectedConfigurationHash + "\"", operationDeadline, out completed); },
                    ReportInstallerWarning) != 0)
                {
                    ReportInstallerDiagnostic(
                        "Post-Search database update did not complete. Review the database update result in the installation log before retrying.");
                    return 1;
                }

                FileInfo resultingConnectionInfo;
                FileStream resultingConnectionLock;
                // The configuration is opened again after the update so the compatibility check is
                // bound to the file as it is now, not as it was before the update.
                if (!TryOpenProvisioningConfiguration(configurationManager, out resultingConnectionInfo, out resultingConnectionLock))
                {
                    ReportInstallerDiagnostic("Post-Search database update failed: the resulting SQL configuration is missing or unsafe.");
                    return 1;
                }

                using (resultingConnectionLock)
                {
                    string resultingHash = ComputeSha256(resultingConnectionLock);
                    // A nonzero result from the compatibility verification fails the whole step,
                    // even though the update itself succeeded.
                    if (RunConfigurationManager(configurationManager,
                        "-VerifyDatabaseCompatibility -ExpectedConnectionInfoSha256 \"" + resultingHash + "\"",
                        operationDeadline) != 0)
                    {
                        ReportInstallerDiagnostic("Post-Search database update failed: the resulting SQL target is not compatible.");
                        return 1;
                    }

                    return CompleteContentCentralRuntimeActivation(operationDeadline);
                }
            }
            catch (Exception ex)
            {
                // Repeats the application-pool preparation with its result ignored. The report
                // then gives only the exception type name and its HRESULT as eight uppercase hex
                // digits, not the exception message.
                ConfigureIis.PrepareContentCentralAppPoolForInstall();
                ReportInstallerDiagnostic(string.Format(
                    CultureInfo.InvariantCulture,
                    "Post-database installer operation failed ({0}, HRESULT 0x{1:X8}).",
                    ex.GetType().Name,
                    ex.HResult));
                return 1;
            }
        }

        /// <summary>
        /// Returns false for null arguments or when -ProtectSqlAdminCredential exits nonzero; in
        /// those cases permissions are not touched. Only a zero exit goes on to set permissions on
        /// the connection file.
        /// </summary>
        private static bool ProtectSqlAdminCredentialAndSealConnectionInfo(
            FileInfo configurationManager,
            InstallerOperationDeadline operationDeadline)
        {
            if (configurationManager == null || operationDeadline == null ||
                RunConfigurationManager(configurationManager, "-ProtectSqlAdminCredential", operationDeadline) != 0)
                return false;

            // The connection file path is fixed under CommonApplicationData. It is not derived
            // from where the configuration-manager executable is located.
            string connectionFile = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Dravobex", "Content Central", "ConnectionInfo.xml");
            return new FolderPermissions().SetConnectionInfoFilePermissions(connectionFile);
        }

        /// <summary>
        /// Returns 0 only when every stage passes: start modes, starts, readiness, stability dwell,
        /// process identity, application-pool start and post-IIS validation. Any failed stage or
        /// exception first calls QuiesceContentCentralRuntime. Its boolean result only chooses
        /// which diagnostic is written, and 1 is returned either way.
        /// </summary>
        private static int ActivateContentCentralRuntime(InstallerOperationDeadline operationDeadline)
        {
            // This fixed list of five services is the one strict activation uses. Recovery
            // iterates RuntimeServiceNames instead.
            string[] services =
            {
                "AdmCCCaptureSvc",
                "AdmCCCatalogSvc",
                "AdmCCWorkflowSvc",
                "AdmCCIntegrationSvc",
                "AdmCCHealthSvc"
            };
            // The reserves add up step by step. Residual is 4:00 + 0:05 = 4:05. Dwell continuation
            // is 4:05 + 0:30 = 4:35. Runtime activation is 4:35 + 0:11 = 4:46. Early stages pass
            // the largest reserve and later stages smaller ones, so time stays set aside for the
            // stages still to come.
            TimeSpan serviceReadinessTimeout = TimeSpan.FromMinutes(4);
            TimeSpan runtimeStabilityDwell = TimeSpan.FromSeconds(11);
            TimeSpan iisValidationBudget = TimeSpan.FromSeconds(30);
            TimeSpan sentinelLifecycleReserve = TimeSpan.FromSeconds(5);
            TimeSpan residualReadinessReserve = serviceReadinessTimeout + sentinelLifecycleReserve;
            TimeSpan dwellContinuationReserve = residualReadinessReserve + iisValidationBudget;
            TimeSpan runtimeActivationReserve = dwellContinuationReserve + runtimeStabilityDwell;
            // There is one waiter per service. A slot stays null if a failure happens before
            // waiters are created, which is why the finally block checks for null.
            ServiceBootstrapReadiness[] readinessSignals = new ServiceBootstrapReadiness[services.Length];
            // The process id recorded at start is compared again later. A service that restarted
            // under a new process fails those checks even if it is running.
            int[] startedProcessIds = new int[services.Length];
            try
            {
                // A repair can leave an older Automatic service running. Force the
                // complete service set through Delayed Start, verify the exact installed
                // configuration, and only then request one bounded start for each service.
                for (int i = 0; i < services.Length; i++)
                {
                    // The deadline is checked before every service. A null deadline is treated the
                    // same as one that has run out.
                    TimeSpan activationRemaining;
                    if (operationDeadline == null ||
                        !operationDeadline.TryGetRemaining(
                            runtimeActivationReserve,
                            out activationRemaining))
                    {
                        bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                        ReportInstallerDiagnostic(quiescenceProven
                            ? "Post-Search service activation exceeded the aggregate deadline; exact stopped/demand runtime state was restored."
                            : "Post-Search service activation exceeded the aggregate deadline and exact runtime compensation could not be proven.");
                        return 1;
                    }

                    if (!MyServiceController.TrySetServiceToDelayedStart(services[i]))
                    {
                        bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                        ReportInstallerDiagnostic(quiescenceProven
                            ? "Post-Search service activation failed while applying checked start modes; exact stopped/demand runtime state was restored."
                            : "Post-Search service activation failed and exact stopped/demand runtime compensation could not be proven.");
                        return 1;
                    }
                }

                // Waiters are created only after all five start modes have been applied. An
                // exception while creating one reaches the catch, which stops the runtime.
                for (int i = 0; i < services.Length; i++)
                    readinessSignals[i] = ServiceBootstrapReadiness.CreateInstallerWaiter(services[i]);

                for (int i = 0; i < services.Length; i++)
                {
                    TimeSpan startRemaining;
                    // The condition is positive, and success ends with continue. A null deadline,
                    // too little time, a failed start or a missing process id all fall through to
                    // the failure block.
                    if (operationDeadline != null &&
                        operationDeadline.TryGetRemaining(
                            runtimeActivationReserve,
                            out startRemaining))
                    {
                        // Each start gets the smaller of the remaining time and 30 seconds. For
                        // example, 12 seconds left gives 12; 3 minutes left gives 30.
                        TimeSpan serviceStartBudget = startRemaining < TimeSpan.FromSeconds(30)
                            ? startRemaining
                            : TimeSpan.FromSeconds(30);
                        // The start arguments are built from this service's waiter. The start only
                        // counts when the service then reports a running process id, which is
                        // stored for the later identity checks.
                        if (MyServiceController.StartService(
                                services[i],
                                serviceStartBudget,
                                ServiceBootstrapReadiness.CreateStartArguments(readinessSignals[i])) &&
                            MyServiceController.TryGetServiceRunningProcessId(
                                services[i],
                                out startedProcessIds[i]))
                        {
                            continue;
                        }
                    }

                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-Search service activation failed after a successful database update; exact stopped/demand runtime state was restored."
                        : "Post-Search service activation failed and exact stopped/demand runtime compensation could not be proven.");
                    return 1;
                }

                TimeSpan readinessRemaining;
                if (operationDeadline == null ||
                    !operationDeadline.TryGetRemaining(
                        runtimeActivationReserve,
                        out readinessRemaining))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-Search service readiness proof exceeded the aggregate deadline; exact stopped/demand runtime state was restored."
                        : "Post-Search service readiness proof exceeded the aggregate deadline and exact runtime compensation could not be proven.");
                    return 1;
                }

                // The readiness wait is capped by whichever is smaller: the time remaining after
                // the activation reserve, or the waiter type's aggregate timeout.
                TimeSpan readinessTimeout = ServiceBootstrapReadiness.InstallerAggregateReadinessTimeout;
                TimeSpan boundedReadinessTimeout =
                    readinessRemaining < readinessTimeout
                    ? readinessRemaining
                    : readinessTimeout;
                // The gate receives the service count and two checks per index. One check is the
                // waiter's ready state; the other is that the service still runs under the process
                // id recorded at start.
                if (!RuntimeActivationGate.WaitForAll(services.Length, boundedReadinessTimeout,
                    index => readinessSignals[index].IsReady(),
                    index =>
                    {
                        int runningProcessId;
                        return MyServiceController.TryGetServiceRunningProcessId(
                                   services[index],
                                   out runningProcessId) &&
                               runningProcessId == startedProcessIds[index];
                    }))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-Search service bootstrap readiness was not proven; exact stopped/demand runtime state was restored."
                        : "Post-Search service bootstrap readiness was not proven and exact runtime compensation could not be proven.");
                    return 1;
                }

                TimeSpan stabilityRemaining;
                // The stability dwell lasts 11 seconds and uses the same process-identity check.
                // Its continuation callback tests the deadline against the smaller
                // dwell-continuation reserve. The lambda is only built once the deadline is known
                // to be non-null.
                if (operationDeadline == null ||
                    !operationDeadline.TryGetRemaining(
                        runtimeActivationReserve,
                        out stabilityRemaining) ||
                    !RuntimeActivationGate.WaitForStable(services.Length, runtimeStabilityDwell,
                        index =>
                        {
                            int runningProcessId;
                            return MyServiceController.TryGetServiceRunningProcessId(
                                       services[index],
                                       out runningProcessId) &&
                                   runningProcessId == startedProcessIds[index];
                        },
                        () =>
                        {
                            TimeSpan continuationRemaining;
                            return operationDeadline.TryGetRemaining(
                                dwellContinuationReserve,
                                out continuationRemaining);
                        }))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-Search service stability dwell was not proven; exact stopped/demand runtime state was restored."
                        : "Post-Search service stability dwell was not proven and exact runtime compensation could not be proven.");
                    return 1;
                }

                // After the dwell, each service is checked again one at a time for the same
                // process id. A replacement during the dwell's final moments is still caught here.
                for (int i = 0; i < services.Length; i++)
                {
                    int runningProcessId;
                    TimeSpan continuationRemaining;
                    if (operationDeadline == null ||
                        !operationDeadline.TryGetRemaining(
                            dwellContinuationReserve,
                            out continuationRemaining) ||
                        !MyServiceController.TryGetServiceRunningProcessId(
                            services[i],
                            out runningProcessId) ||
                        runningProcessId != startedProcessIds[i])
                    {
                        bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                        ReportInstallerDiagnostic(quiescenceProven
                            ? "Post-Search service process identity changed; exact stopped/demand runtime state was restored."
                            : "Post-Search service process identity changed and exact runtime compensation could not be proven.");
                        return 1;
                    }
                }

                TimeSpan appPoolRemaining;
                // The IIS pool is started only after all services have proven stable, using the
                // residual reserve. Its timeout is the smaller of the remaining time and 30
                // seconds.
                if (operationDeadline == null ||
                    !operationDeadline.TryGetRemaining(
                        residualReadinessReserve,
                        out appPoolRemaining) ||
                    !ConfigureIis.SetContentCentralAppPoolRunning(
                        true,
                        appPoolRemaining < TimeSpan.FromSeconds(30)
                        ? appPoolRemaining
                        : TimeSpan.FromSeconds(30)))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-Search application-pool activation failed; exact stopped/demand runtime state was restored."
                        : "Post-Search application-pool activation failed and exact stopped/demand runtime compensation could not be proven.");
                    return 1;
                }

                TimeSpan validationRemaining;
                // At least the 4-minute readiness reserve must be available here. Otherwise the
                // post-IIS check is not attempted, and the runtime is stopped.
                if (operationDeadline == null ||
                    !operationDeadline.TryGetRemaining(
                        serviceReadinessTimeout,
                        out validationRemaining))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "Post-IIS service validation exceeded the aggregate deadline; exact stopped/demand runtime state was restored."
                        : "Post-IIS service validation exceeded the aggregate deadline and exact runtime compensation could not be proven.");
                    return 1;
                }

                // After the pool starts, a short wait of at most 5 seconds confirms that every
                // service is still ready and has the same process id.
                TimeSpan postIisValidationTimeout = sentinelLifecycleReserve;
                TimeSpan boundedValidationTimeout =
                    validationRemaining < postIisValidationTimeout
                    ? validationRemaining
                    : postIisValidationTimeout;
                if (!RuntimeActivationGate.WaitForAll(services.Length, boundedValidationTimeout,
                    index => readinessSignals[index].IsReady(),
                    index =>
                    {
                        int runningProcessId;
                        return MyServiceController.TryGetServiceRunningProcessId(
                                   services[index],
                                   out runningProcessId) &&
                               runningProcessId == startedProcessIds[index];
                    }))
                {
                    bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                    ReportInstallerDiagnostic(quiescenceProven
                        ? "A Content Central service changed during IIS activation; exact stopped/demand runtime state was restored."
                        : "A Content Central service changed during IIS activation and exact runtime compensation could not be proven.");
                    return 1;
                }

                // A failed SQL startup adjustment is traced only. Unlike the report helpers, it
                // reaches neither stderr nor the log file, and activation still returns 0.
                if (!TryNormalizeConfiguredLocalSqlStartup())
                {
                    Trace.TraceWarning(
                        "The configured local SQL startup mode could not be normalized; the installed runtime remains active, but the next cold start may take longer.");
                }

                return 0;
            }
            catch
            {
                bool quiescenceProven = QuiesceContentCentralRuntime(services, operationDeadline);
                ReportInstallerDiagnostic(quiescenceProven
                    ? "Post-Search database update failed with a sanitized installer error; exact stopped/demand runtime state was restored."
                    : "Post-Search database update failed and exact stopped/demand runtime compensation could not be proven.");
                return 1;
            }
            finally
            {
                // Every waiter that was created is disposed, on success, on failure and on
                // exception alike.
                foreach (ServiceBootstrapReadiness readinessSignal in readinessSignals)
                {
                    if (readinessSignal != null)
                        readinessSignal.Dispose();
                }
            }
        }

        /// <summary>
        /// Always returns 0. Strict activation runs first; if it fails, a looser recovery runs. A
        /// failed recovery is still logged as a warning rather than failing setup, so the installed
        /// files and the database are kept.
        /// </summary>
        private static int CompleteContentCentralRuntimeActivation(InstallerOperationDeadline operationDeadline)
        {
            if (ActivateContentCentralRuntime(operationDeadline) == 0)
                return 0;

            ReportInstallerWarning(
                "Strict post-database runtime readiness was not proven. " +
                "Attempting compatible service and IIS activation recovery.");
            bool committedRuntimeRecovered = TryRecoverCommittedContentCentralRuntime(operationDeadline);
            ReportInstallerWarning(committedRuntimeRecovered
                ? "Content Central runtime activation recovery completed successfully."
                : "Content Central runtime activation recovery failed. Review the preceding service-specific diagnostics.");

            if (!committedRuntimeRecovered)
            {
                // Failure to supply one additional bounded recovery attempt is not
                // evidence that the committed product files are invalid.
                ReportInstallerWarning(
                    "Content Central was installed with a compatible database, but one or more services or the IIS application pool could not be started. " +
                    "Installation will complete so the runtime can be repaired without reinstalling or rolling back working product files.");
            }

            return 0;
        }

        /// <summary>
        /// Recovery skips the readiness waiters and process-id checks. It sets each service to
        /// delayed start and starts it, keeps going after individual failures, and then starts the
        /// pool. A short running-state stability check follows only when every step succeeded. It
        /// returns false at once if the deadline cannot cover a 35-second reserve before some
        /// service.
        /// </summary>
        private static bool TryRecoverCommittedContentCentralRuntime(
            InstallerOperationDeadline operationDeadline)
        {
            bool recoveryComplete = true;
            foreach (string serviceName in RuntimeServiceNames)
            {
                TimeSpan remainingRecoveryTime;
                if (operationDeadline == null ||
                    !operationDeadline.TryGetRemaining(
                        TimeSpan.FromSeconds(35),
                        out remainingRecoveryTime))
                {
                    ReportInstallerDiagnostic(
                        "Runtime recovery ran out of time before service " + serviceName + ".");
                    return false;
                }

                // A service whose start mode cannot be set is not started. It marks recovery
                // incomplete, and the loop moves on to the next service.
                if (!MyServiceController.TrySetServiceToDelayedStart(serviceName))
                {
                    ReportInstallerDiagnostic(
                        "Runtime recovery could not set service " + serviceName + " to automatic delayed start.");
                    recoveryComplete = false;
                    continue;
                }

                // Each start gets at most 60 seconds. For example, 45 seconds remaining gives 45;
                // 90 seconds remaining gives 60.
                TimeSpan startBudget = remainingRecoveryTime < TimeSpan.FromSeconds(60)
                    ? remainingRecoveryTime
                    : TimeSpan.FromSeconds(60);
                if (!MyServiceController.StartService(serviceName, startBudget))
                {
                    ReportInstallerDiagnostic(
                        "Runtime recovery could not start service " + serviceName + ".");
                    recoveryComplete = false;
                }
            }

            TimeSpan appPoolRemaining;
            if (operationDeadline == null ||
                !operationDeadline.TryGetRemaining(TimeSpan.FromSeconds(10), out appPoolRemaining) ||
                !ConfigureIis.SetContentCentralAppPoolRunning(
                    true,
                    appPoolRemaining < TimeSpan.FromSeconds(30)
                    ? appPoolRemaining
                    : TimeSpan.FromSeconds(30)))
            {
                ReportInstallerDiagnostic("Runtime recovery could not start the Content Central application pool.");
                recoveryComplete = false;
            }

            // The stability wait runs only after every service and the pool were started.
            // Otherwise the method returns false without waiting.
            if (!recoveryComplete)
                return false;

            // Every service must report running throughout a 5-second window. This overload is
            // given no deadline-continuation check.
            bool runningState = RuntimeActivationGate.WaitForStable(
                RuntimeServiceNames.Length,
                TimeSpan.FromSeconds(5),
                index =>
                {
                    bool isRunning;
                    return MyServiceController.TryGetServiceRunning(
                               RuntimeServiceNames[index],
                               out isRunning) &&
                           isRunning;
                });

            if (!runningState)
            {
                ReportInstallerDiagnostic(
                    "Runtime recovery started the services, but one did not remain running for five seconds.");
            }

            return runningState;
        }

        /// <summary>
        /// Writes one error line to three places: stderr, Trace, and a UTF-8 log file without a BOM
        /// under CommonApplicationData. Each write has its own empty catch, so a failure in one
        /// place does not stop the others, and logging never throws. CR and LF become spaces so
        /// each message stays on one line. An empty or whitespace message is replaced with a fixed
        /// text.
        /// </summary>
        private static void ReportInstallerDiagnostic(string message)
        {
            string safeMessage = string.IsNullOrWhiteSpace(message)
                ? "Content Central installer operation failed without a diagnostic."
                : message.Replace('\r', ' ').Replace('\n', ' ');

            try { Console.Error.WriteLine(safeMessage); }
            catch { }

            try
            {
                Trace.TraceError(safeMessage);
                Trace.Flush();
            }
            catch { }

            try
            {
                string installerLogDirectory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex",
                    "Content Central",
                    "Logs");
                Directory.CreateDirectory(installerLogDirectory);
                // Each log line starts with a UTC round-trip timestamp. For example,
                // "2000-01-01T00:00:00.0000000Z failed..." when read with the invariant culture.
                File.AppendAllText(
                    Path.Combine(installerLogDirectory, "Installer-SetupHelper.log"),
                    DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) + " " + safeMessage +
                    Environment.NewLine,
                    new System.Text.UTF8Encoding(false));
            }
            catch { }
        }

        /// <summary>
        /// Works the same way as the diagnostic writer. It adds a "WARNING" prefix on stderr and in
        /// the log file, uses Trace.TraceWarning, and has its own fixed text for empty messages.
        /// </summary>
        private static void ReportInstallerWarning(string message)
        {
            string safeMessage = string.IsNullOrWhiteSpace(message)
                ? "Content Central installer operation completed with a warning."
                : message.Replace('\r', ' ').Replace('\n', ' ');

            try { Console.Error.WriteLine("WARNING: " + safeMessage); }
            catch { }

            try
            {
                Trace.TraceWarning(safeMessage);
                Trace.Flush();
            }
            catch { }

            try
            {
                string installerLogDirectory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex",
                    "Content Central",
                    "Logs");
                Directory.CreateDirectory(installerLogDirectory);
                File.AppendAllText(
                    Path.Combine(installerLogDirectory, "Installer-SetupHelper.log"),
                    DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) + " WARNING " + safeMessage +
                    Environment.NewLine,
                    new System.Text.UTF8Encoding(false));
            }
            catch { }
        }

        /// <summary>
        /// Changes MSSQL$DRAVOBEX from start mode "L" to "A" only when the configured target is
        /// this machine's DRAVOBEX instance with no port and no client alias. Any read or
        /// validation failure returns false and makes no change.
        /// </summary>
        private static bool TryNormalizeConfiguredLocalSqlStartup()
        {
            try
            {
                // Trailing separators are trimmed so the later equality and StartsWith comparisons
                // in the path check match the directory form exactly.
                string programData = Path.GetFullPath(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData))
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                FileInfo connectionInfo = new FileInfo(Path.Combine(
                    programData, "Dravobex", "Content Central", "ConnectionInfo.xml"));
                // The path is checked before the file is opened and again after Refresh once it is
                // open. The file actually opened must pass the same checks. FileShare.Read lets
                // other processes read the file while it is open, but not write it.
                if (!HasSafeConnectionInfoPath(connectionInfo, programData))
                    return false;

                using (FileStream lockedConnectionInfo = new FileStream(
                           connectionInfo.FullName,
                           FileMode.Open,
                           FileAccess.Read,
                           FileShare.Read))
                {
                    connectionInfo.Refresh();
                    if (!HasSafeConnectionInfoPath(connectionInfo, programData))
                        return false;

                    string serverName;
                    int port;
                    if (!TryReadConfiguredSqlTarget(lockedConnectionInfo, out serverName, out port))
                        return false;

                    string startMode;
                    if (!MyServiceController.TryGetServiceStartMode("MSSQL$DRAVOBEX", out startMode))
                        return false;
                    bool hasClientAlias;
                    if (!TryHasConfiguredSqlClientAlias(serverName, out hasClientAlias))
                        return false;
                    // Returning true here means no change was needed, not that a change was made.
                    // False is kept for read or validation failures.
                    if (!ShouldPromoteConfiguredLocalSqlStartup(serverName, port, hasClientAlias, startMode))
                        return true;

                    return MyServiceController.SetServiceStartMode("MSSQL$DRAVOBEX", "A");
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Turns on SQL authentication for the DRAVOBEX instance only for a local, portless,
        /// unaliased target configured with "SQL" auth. The changedMode and reason results are not
        /// used.
        /// </summary>
        private static bool TryEnsureConfiguredLocalSqlAuthentication(FileInfo executable)
        {
            try
            {
                FileInfo connectionInfo; FileStream lockedConnectionInfo;
                // Reuses the provisioning opener instead of its own path checks. Both readers
                // below rewind the same stream and restore its position, so they can share it.
                if (!TryOpenProvisioningConfiguration(executable, out connectionInfo, out lockedConnectionInfo)) return false;
                using (lockedConnectionInfo)
                {
                    string serverName, userAuthenticationType;
                    int port;
                    if (!TryReadConfiguredSqlTarget(lockedConnectionInfo, out serverName, out port) ||
                        !TryReadConfiguredSqlUserAuthenticationType(lockedConnectionInfo, out userAuthenticationType)) return false;
                    bool hasClientAlias;
                    if (!TryHasConfiguredSqlClientAlias(serverName, out hasClientAlias)) return false;
                    // True means no change was needed. Only a local, portless, unaliased target
                    // using "SQL" authentication reaches the enable call.
                    if (!ShouldEnsureConfiguredLocalSqlAuthentication(serverName, port, hasClientAlias, userAuthenticationType)) return true;
                    bool changedMode; string reason;
                    return ConfigureSqlAuthentication.EnsureEnabledForApplicationLogin("DRAVOBEX", out changedMode, out reason);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Requires an existing file that is not a directory or reparse point and whose full path
        /// equals the expected connection-file path, ignoring case. It then walks parent
        /// directories up to programData. For example, &lt;ProgramData&gt;\A\B\ConnectionInfo.xml
        /// checks B, then A, then ProgramData, returning true at ProgramData. Every directory on
        /// the way, programData included, must exist and must not be a reparse point. Any exception
        /// returns false.
        /// </summary>
        private static bool HasSafeConnectionInfoPath(FileInfo configuration, string programData)
        {
            try
            {
                if (configuration == null || !configuration.Exists ||
                    (configuration.Attributes &
                     (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                    return false;

                string expectedFile = Path.Combine(
                    programData, "Dravobex", "Content Central", "ConnectionInfo.xml");
                if (!string.Equals(
                        Path.GetFullPath(configuration.FullName),
                        Path.GetFullPath(expectedFile),
                        StringComparison.OrdinalIgnoreCase))
                    return false;

                for (DirectoryInfo directory = configuration.Directory;
                     directory != null;
                     directory = directory.Parent)
                {
                    string fullPath = Path.GetFullPath(directory.FullName).TrimEnd(
                        Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (!directory.Exists ||
                        (directory.Attributes & FileAttributes.ReparsePoint) != 0)
                        return false;

                    if (string.Equals(fullPath, programData, StringComparison.OrdinalIgnoreCase))
                        return true;
                    // Any directory outside programData ends the walk with false. So does running
                    // past the drive root without a match.
                    if (!fullPath.StartsWith(
                        programData + Path.DirectorySeparatorChar,
                        StringComparison.OrdinalIgnoreCase))
                        return false;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the XML document from the start of the stream and always restores the caller's
        /// position. DTD processing is prohibited and no resolver is set. The XPath uses
        /// local-name(), so namespaces on the elements do not matter. Exactly one ServerName key is
        /// required; the Port key may be absent or appear once.
        /// </summary>
        private static bool TryReadConfiguredSqlTarget(
            Stream lockedConnectionInfo, out string serverName, out int port)
        {
            serverName = null;
            port = 0;
            if (lockedConnectionInfo == null ||
                !lockedConnectionInfo.CanRead || !lockedConnectionInfo.CanSeek)
                return false;

            long originalPosition = lockedConnectionInfo.Position;
            try
            {
                lockedConnectionInfo.Position = 0;

                // Read the single already-locked provisioning descriptor exactly once.
                // Selecting SQL Key elements makes the effective target independent of
                // same-section ordering without follow-up path opening or a second read.
                global::System.Xml.XmlDocument document = new global::System.Xml.XmlDocument
                { PreserveWhitespace = false, XmlResolver = null };
                global::System.Xml.XmlReaderSettings readerSettings = new global::System.Xml.XmlReaderSettings
                {
                    DtdProcessing = global::System.Xml.DtdProcessing.Prohibit,
                    XmlResolver = null,
                    CloseInput = false
                };
                // CloseInput is false, so disposing the reader leaves the shared stream open for
                // the caller and for the second reader.
                using (global::System.Xml.XmlReader reader = global::System.Xml.XmlReader.Create(lockedConnectionInfo, readerSettings))
                    document.Load(reader);

                global::System.Xml.XmlNodeList serverNodes = document.SelectNodes(
                    "//*[local-name()='Section' and @Name='SQL']/*[local-name()='Key' and @Name='ServerName']");
                if (serverNodes == null || serverNodes.Count != 1)
                    return false;

                global::System.Xml.XmlElement serverElement = serverNodes[0] as global::System.Xml.XmlElement;
                if (serverElement == null || !serverElement.HasAttribute("Value"))
                    return false;

                string configuredServer = serverElement.GetAttribute("Value");
                if (string.IsNullOrWhiteSpace(configuredServer))
                    return false;
                // The stored name is trimmed; for example, a Value of " host\X " yields "host\X".
                serverName = configuredServer.Trim();

                global::System.Xml.XmlNodeList portNodes = document.SelectNodes(
                    "//*[local-name()='Section' and @Name='SQL']/*[local-name()='Key' and @Name='Port']");
                if (portNodes == null || portNodes.Count > 1)
                    return false;

                // A missing Port key leaves port at 0, and an explicit "0" gives the same result.
                // The callers treat 0 as having no port. Values outside 0–65535 or that do not
                // parse return false.
                if (portNodes.Count == 1)
                {
                    global::System.Xml.XmlElement portElement = portNodes[0] as global::System.Xml.XmlElement;
                    int parsedPort;
                    if (portElement == null || !portElement.HasAttribute("Value") ||
                        !int.TryParse(portElement.GetAttribute("Value"), out parsedPort) ||
                        parsedPort < 0 || parsedPort > 65535)
                        return false;
                    port = parsedPort;
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Restoring the position runs after success, failure and exceptions alike.
                lockedConnectionInfo.Position = originalPosition;
            }
        }

        /// <summary>
        /// Returns "Windows" when the key is absent and an empty string when the key has no Value
        /// attribute. Returns false when there is more than one key or the XML cannot be read. The
        /// stream position is always restored.
        /// </summary>
        private static bool TryReadConfiguredSqlUserAuthenticationType(
            Stream lockedConnectionInfo, out string authenticationType)
        {
            authenticationType = null;
            if (lockedConnectionInfo == null || !lockedConnectionInfo.CanRead || !lockedConnectionInfo.CanSeek) return false;
            long originalPosition = lockedConnectionInfo.Position;
            try
            {
                lockedConnectionInfo.Position = 0;
                global::System.Xml.XmlDocument document = new global::System.Xml.XmlDocument { PreserveWhitespace = false, XmlResolver = null };
                global::System.Xml.XmlReaderSettings readerSettings = new global::System.Xml.XmlReaderSettings
                { DtdProcessing = global::System.Xml.DtdProcessing.Prohibit, XmlResolver = null, CloseInput = false };
                using (global::System.Xml.XmlReader reader = global::System.Xml.XmlReader.Create(lockedConnectionInfo, readerSettings))
                    document.Load(reader);
                global::System.Xml.XmlNodeList nodes = document.SelectNodes("//*[local-name()='Section' and @Name='SQL']/*[local-name()='Key' and @Name='UserAuthType']");
                if (nodes == null || nodes.Count > 1) return false;
                if (nodes.Count == 0) { authenticationType = "Windows"; return true; }
                global::System.Xml.XmlElement element = nodes[0] as global::System.Xml.XmlElement;
                if (element == null) return false;
                authenticationType = element.HasAttribute("Value") ? element.GetAttribute("Value") : "";
                return true;
            }
            catch { return false; }
            finally { lockedConnectionInfo.Position = originalPosition; }
        }

        /// <summary>
        /// Accepts only "host\DRAVOBEX" where host is ".", "(local)", "localhost" or this machine's
        /// name, all compared without case. Any comma or colon marks a port or protocol prefix and
        /// rejects the name, for example "tcp:.\DRAVOBEX" or ".\DRAVOBEX,1433".
        /// </summary>
        private static bool IsConfiguredLocalDravobexSqlServerName(string serverName)
        {
            if (string.IsNullOrWhiteSpace(serverName))
                return false;

            string target = serverName.Trim();

            if (target.IndexOf(',') >= 0 || target.IndexOf(':') >= 0)
                return false;

            // LastIndexOf splits at the final backslash. A value of 0 rejects an empty host such
            // as "\X". A separator in the last position rejects a trailing backslash. A host that
            // itself contains a backslash matches none of the accepted names.
            int instanceSeparator = target.LastIndexOf('\\');
            if (instanceSeparator <= 0 || instanceSeparator == target.Length - 1 ||
                !string.Equals(
                    target.Substring(instanceSeparator + 1),
                    "DRAVOBEX",
                    StringComparison.OrdinalIgnoreCase))
                return false;

            string hostName = target.Substring(0, instanceSeparator).Trim();
            return string.Equals(hostName, ".", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(hostName, "(local)", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(hostName, "localhost", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(
                       hostName,
                       Environment.MachineName,
                       StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The start mode is compared to "L" with exact, case-sensitive equality. For example, port
        /// 0, no alias, mode "L" and ".\" plus the instance name gives true; mode "A" gives false
        /// because there is nothing to change.
        /// </summary>
        private static bool ShouldPromoteConfiguredLocalSqlStartup(
            string serverName,
            int port,
            bool hasClientAlias,
            string currentMode)
        {
            return port == 0 && !hasClientAlias && currentMode == "L" &&
                IsConfiguredLocalDravobexSqlServerName(serverName);
        }

        /// <summary>
        /// The authentication type must equal "SQL" exactly, so "sql" or "Windows" leaves
        /// authentication unchanged.
        /// </summary>
        private static bool ShouldEnsureConfiguredLocalSqlAuthentication(
            string serverName,
            int port,
            bool hasClientAlias,
            string userAuthenticationType)
        {
            return port == 0 && !hasClientAlias &&
                string.Equals(userAuthenticationType, "SQL", StringComparison.Ordinal) &&
                IsConfiguredLocalDravobexSqlServerName(serverName);
        }

        /// <summary>
        /// Looks in every registry view and every alias path for a value named exactly as the
        /// server name, with environment names left unexpanded. The first match returns true with
        /// hasAlias true. Missing keys are skipped, and finding no match returns true with hasAlias
        /// false. An empty name or any exception returns false, which makes both callers stop
        /// without a change.
        /// </summary>
        private static bool TryHasConfiguredSqlClientAlias(string serverName, out bool hasAlias)
        {
            hasAlias = false;
            if (string.IsNullOrWhiteSpace(serverName))
                return false;

            try
            {
                string[] registryPaths = GetSqlClientAliasRegistryPaths();
                foreach (Microsoft.Win32.RegistryView registryView in GetSqlClientAliasRegistryViews())
                {
                    using (Microsoft.Win32.RegistryKey localMachine =
                        Microsoft.Win32.RegistryKey.OpenBaseKey(
                            Microsoft.Win32.RegistryHive.LocalMachine,
                            registryView))
                    {
                        foreach (string path in registryPaths)
                        {
                            using (Microsoft.Win32.RegistryKey aliases = localMachine.OpenSubKey(path, false))
                            {
                                if (aliases != null &&
                                    aliases.GetValue(
                                        serverName,
                                        null,
                                        Microsoft.Win32.RegistryValueOptions.DoNotExpandEnvironmentNames) != null)
                                {
                                    hasAlias = true;
                                    return true;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                hasAlias = false;
                return false;
            }
        }
    }
}
