/*
 * Switches a named local SQL Server instance to mixed-mode authentication with the sa login
 * disabled, and reports failure as a message rather than an exception. The instance name is
 * validated and its Windows service is made to run first. The code then connects to master with
 * Windows integrated security and checks that the server reports the expected instance name and
 * that the caller is sysadmin, all before any setting is changed. It then disables sa, writes the
 * login mode, restarts the service and reconnects to check the result. Service waits and
 * connection retries each use a 120-second limit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;

namespace SetupHelper
{
    internal static class ConfigureSqlAuthentication
    {
        /// <summary>
        /// Upper bound for each service state wait: the polling loop as a whole, and each
        /// WaitForStatus call during the restart.
        /// </summary>
        private const int ServiceTransitionTimeoutSeconds = 120;
        /// <summary>
        /// How long OpenConnectionWithRetry keeps trying before it gives up.
        /// </summary>
        private const int ConnectionRetryTimeoutSeconds = 120;

        /// <summary>
        /// Returns true only when every step succeeded, including the check after the restart.
        /// Otherwise it returns false with the exception message in errorMessage. Validation and
        /// the identity and sysadmin check come first, so nothing is written to a wrong or
        /// unauthorised instance. The restart must come before verification, because a changed
        /// login mode is reported by the server only after the service restarts.
        /// </summary>
        internal static bool EnableForApplicationLogin(string instanceName, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                ValidateInstanceName(instanceName);
                ValidateSelectedLocalInstance(instanceName);
                using (var connection = OpenConnectionWithRetry(instanceName))
                using (var command = connection.CreateCommand())
                {
                    command.CommandTimeout = 30;
                    // sa is disabled only if that login exists. LoginMode 2, written to the
                    // instance's registry key, selects mixed authentication. Both statements go to
                    // the server as one batch.
                    command.CommandText = @"
IF EXISTS (SELECT 1 FROM sys.server_principals WHERE name = N'sa')
    ALTER LOGIN [sa] DISABLE;

EXEC master.dbo.xp_instance_regwrite
    N'HKEY_LOCAL_MACHINE',
    N'Software\Microsoft\MSSQLServer\MSSQLServer',
    N'LoginMode',
    REG_DWORD,
    2;";
                    command.ExecuteNonQuery();
                }

                RestartSqlService(instanceName);
                VerifyConfiguration(instanceName);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure ends here, whether a timeout, an identity mismatch or a failed
                // verification. Steps already done, such as the registry write, are not undone.
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Re-checks the selected local instance and enables mixed authentication only when it
        /// still reports integrated security only. No-op when mixed authentication is already active.
        /// </summary>
        internal static bool EnsureEnabledForApplicationLogin(
            string instanceName,
            out bool changed,
            out string errorMessage)
        {
            changed = false;
            errorMessage = string.Empty;
            try
            {
                ValidateInstanceName(instanceName);

                // Unlike EnableForApplicationLogin, a missing service is not reworded here; the
                // readiness loop runs directly and whatever message it throws is returned as is.
                string serviceName = "MSSQL$" + instanceName;
                using (var service = new ServiceController(serviceName))
                {
                    EnsureSelectedLocalInstanceServiceRunning(service, instanceName, serviceName);
                }

                bool integratedSecurityOnly;
                using (var connection = OpenConnectionWithRetry(instanceName))
                using (var command = connection.CreateCommand())
                {
                    command.CommandTimeout = 30;
                    command.CommandText = @"
SELECT
    CONVERT(nvarchar(128), SERVERPROPERTY('InstanceName')),
    CONVERT(int, SERVERPROPERTY('IsIntegratedSecurityOnly'));";
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (!reader.Read())
                        {
                            throw new InvalidOperationException(
                                "The selected local SQL Server target did not return its authentication mode.");
                        }
                        string connectedInstance = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
                        if (!string.Equals(
                            connectedInstance,
                            instanceName,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidOperationException(
                                "The selected local SQL Server target identity did not match.");
                        }
                        // Any value other than 1 means mixed mode is already on, and the method
                        // returns true with changed still false.
                        integratedSecurityOnly = reader.GetInt32(1) == 1;
                    }
                }
                if (!integratedSecurityOnly)
                {
                    return true;
                }

                // The full enable path runs validation again, including the sysadmin check, so a
                // caller without sysadmin gets false here even though the read above succeeded.
                if (!EnableForApplicationLogin(instanceName, out errorMessage))
                {
                    return false;
                }
                changed = true;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        private static void ValidateInstanceName(string instanceName)
        {
            // Accepts 1 to 16 ASCII letters, digits or underscores. For example, 'SQLEXPRESS'
            // passes, while 'MY-SQL' or an empty name throws. The name is later joined into the
            // service name and data source without escaping, so only this character set reaches
            // them.
            if (string.IsNullOrWhiteSpace(instanceName) ||
                !Regex.IsMatch(instanceName, @"^[A-Za-z0-9_]{1,16}$"))
            {
                throw new ArgumentException("The SQL Server instance name is invalid.", "instanceName");
            }
        }

        private static void ValidateSelectedLocalInstance(string instanceName)
        {
            // A named instance's service name takes the form MSSQL$ plus the instance name, e.g.
            // 'SQLEXPRESS' maps to 'MSSQL$SQLEXPRESS'.
            string serviceName = "MSSQL$" + instanceName;
            try
            {
                using (var service = new ServiceController(serviceName))
                {
                    EnsureSelectedLocalInstanceServiceRunning(service, instanceName, serviceName);
                }
            }
            catch (InvalidOperationException ex)
            {
                // Errors from the readiness loop already contain the 'selected local SQL Server
                // target' wording and are rethrown unchanged. Any other InvalidOperationException
                // is reported as an uninstalled service, such as the one ServiceController raises
                // for a service name that does not exist.
                if (ex.Message.IndexOf(
                    "selected local SQL Server target",
                    StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    throw;
                }
                throw new InvalidOperationException(string.Format(
                    "The selected local SQL Server target '{0}' is invalid because service '{1}' is not "
                    + "installed. Remove the stale SQL instance registration or clear InstallSqlServer "
                    + "when Content Central uses a remote SQL Server.",
                    instanceName,
                    serviceName), ex);
            }

            using (var connection = OpenConnectionWithRetry(instanceName))
            using (var command = connection.CreateCommand())
            {
                command.CommandTimeout = 30;
                command.CommandText = @"
SELECT
    CONVERT(nvarchar(128), SERVERPROPERTY('InstanceName')),
    ISNULL(IS_SRVROLEMEMBER(N'sysadmin'), 0);";
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (!reader.Read())
                    {
                        throw new InvalidOperationException(
                            "The selected local SQL Server target did not return its identity.");
                    }
                    string connectedInstance = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
                    // IS_SRVROLEMEMBER gives NULL when it cannot answer, which ISNULL turns into
                    // 0, so only an explicit 1 passes the check below.
                    int isAdministrator = reader.GetInt32(1);
                    if (!string.Equals(
                        connectedInstance,
                        instanceName,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException(string.Format(
                            "The selected local SQL Server target is '{0}', but the connected instance "
                            + "reported '{1}'. No SQL Server settings were changed.",
                            instanceName,
                            connectedInstance));
                    }
                    if (isAdministrator != 1)
                    {
                        throw new InvalidOperationException(string.Format(
                            "The installer does not have sysadmin permission on the selected local "
                            + "SQL Server target '{0}'. No SQL Server settings were changed.",
                            instanceName));
                    }
                }
            }
        }

        /// <summary>
        /// Polls the service every 250 ms until it reports Running or 120 seconds pass, which
        /// allows at most about 480 polls. Start and Continue are each sent at most once. A service
        /// that falls back to Stopped after a start attempt is therefore just waited on until the
        /// timeout. Pending states are simply waited out, and any state outside the handled ones
        /// throws at once.
        /// </summary>
        private static void EnsureSelectedLocalInstanceServiceRunning(
            ServiceController service,
            string instanceName,
            string serviceName)
        {
            var timeout = TimeSpan.FromSeconds(ServiceTransitionTimeoutSeconds);
            var stopwatch = Stopwatch.StartNew();
            bool startRequested = false;
            bool continueRequested = false;

            while (stopwatch.Elapsed < timeout)
            {
                service.Refresh();
                switch (service.Status)
                {
                    case ServiceControllerStatus.Running:
                        return;

                    case ServiceControllerStatus.Stopped:
                        if (!startRequested)
                        {
                            service.Start();
                            startRequested = true;
                        }
                        break;

                    case ServiceControllerStatus.Paused:
                        if (!continueRequested)
                        {
                            service.Continue();
                            continueRequested = true;
                        }
                        break;

                    case ServiceControllerStatus.StartPending:
                    case ServiceControllerStatus.StopPending:
                    case ServiceControllerStatus.ContinuePending:
                    case ServiceControllerStatus.PausePending:
                        break;

                    default:
                        throw new InvalidOperationException(string.Format(
                            "The selected local SQL Server target '{0}' is not ready: service '{1}' "
                            + "reported unsupported state {2}.",
                            instanceName,
                            serviceName,
                            service.Status));
                }
                Thread.Sleep(250);
            }

            // Refreshing once more lets the timeout message report the latest state rather than
            // the one seen on the last poll.
            service.Refresh();
            throw new InvalidOperationException(string.Format(
                "The selected local SQL Server target '{0}' is not ready: service '{1}' did not reach "
                + "Running within {2} seconds (final state {3}). Repair that selected instance, or "
                + "clear InstallSqlServer when Content Central uses a remote SQL Server.",
                instanceName,
                serviceName,
                ServiceTransitionTimeoutSeconds,
                service.Status));
        }

        /// <summary>
        /// Opens a connection to master. It tries at least once and retries only on SqlException,
        /// one second apart, until 120 seconds pass. With the 5-second connect timeout, each failed
        /// try takes roughly 6 seconds, so about 20 tries fit. Failed connections are disposed
        /// here, and the caller owns and must dispose the returned open one. After the deadline,
        /// the last SqlException becomes the inner exception.
        /// </summary>
        private static SqlConnection OpenConnectionWithRetry(string instanceName)
        {
            var deadline = DateTime.UtcNow.AddSeconds(ConnectionRetryTimeoutSeconds);
            Exception lastError = null;
            do
            {
                var connection = new SqlConnection(BuildConnectionString(instanceName));
                try
                {
                    connection.Open();
                    return connection;
                }
                catch (SqlException ex)
                {
                    lastError = ex;
                    connection.Dispose();
                }
                Thread.Sleep(1000);
            }
            while (DateTime.UtcNow < deadline);

            throw new InvalidOperationException(
                "The local SQL Server instance did not become available in time.",
                lastError);
        }

        private static string BuildConnectionString(string instanceName)
        {
            // '(local)\' plus the instance name targets the named instance on this machine.
            // Integrated security makes the installer's own Windows account the identity checked
            // for sysadmin. Encryption is off and the server certificate is not validated.
            return new SqlConnectionStringBuilder
            {
                DataSource = "(local)\\" + instanceName,
                InitialCatalog = "master",
                IntegratedSecurity = true,
                ConnectTimeout = 5,
                Encrypt = false,
                TrustServerCertificate = true,
                ApplicationName = "Dravobex Content Central Setup"
            }.ConnectionString;
        }

        /// <summary>
        /// Brings the service to Stopped from any state, then starts it and waits for Running. A
        /// stop already in progress is just awaited; a start in progress is allowed to finish
        /// before Stop is sent. Each WaitForStatus uses the 120-second limit and throws
        /// System.ServiceProcess.TimeoutException when it runs out, which the public methods turn
        /// into false.
        /// </summary>
        private static void RestartSqlService(string instanceName)
        {
            string serviceName = "MSSQL$" + instanceName;
            var timeout = TimeSpan.FromSeconds(ServiceTransitionTimeoutSeconds);
            using (var service = new ServiceController(serviceName))
            {
                service.Refresh();
                if (service.Status == ServiceControllerStatus.StopPending)
                {
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
                else if (service.Status != ServiceControllerStatus.Stopped)
                {
                    if (service.Status == ServiceControllerStatus.StartPending)
                    {
                        service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    }
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
        }

        /// <summary>
        /// Passes only when the server reports IsIntegratedSecurityOnly 0 and sa is_disabled 1. The
        /// query reads the sa row, so a server with no sa login returns no row and fails here with
        /// the 'did not report' error.
        /// </summary>
        private static void VerifyConfiguration(string instanceName)
        {
            using (var connection = OpenConnectionWithRetry(instanceName))
            using (var command = connection.CreateCommand())
            {
                command.CommandTimeout = 30;
                command.CommandText = @"
SELECT
    CONVERT(int, SERVERPROPERTY('IsIntegratedSecurityOnly')),
    CONVERT(int, is_disabled)
FROM sys.server_principals
WHERE name = N'sa';";
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (!reader.Read())
                    {
                        throw new InvalidOperationException(
                            "SQL Server did not report the sa login state.");
                    }
                    int integratedSecurityOnly = reader.GetInt32(0);
                    int saDisabled = reader.GetInt32(1);
                    if (integratedSecurityOnly != 0 || saDisabled != 1)
                    {
                        throw new InvalidOperationException(
                            "SQL Server authentication was not configured in the required secure state.");
                    }
                }
            }
        }
    }
}
