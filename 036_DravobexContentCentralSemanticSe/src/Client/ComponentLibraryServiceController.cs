/*
 * Makes sure the Windows service named by ServiceName is running, starting it if it is stopped and
 * waiting up to a timeout that defaults to 15 seconds; every failure it handles comes back as
 * ComponentLibraryServiceException.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public static class ComponentLibraryServiceController
    {
        public const string ServiceName = "DravobexCCComponentSvc";

        public static void EnsureRunning(TimeSpan? timeout = null)
        {
            try
            {
                using (var controller = new ServiceController(ServiceName))
                {
                    // Refresh before reading Status so the value reflects the service now rather
                    // than cached state.
                    controller.Refresh();
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        return;
                    }
                    // A start already under way is waited on rather than started again.
                    if (controller.Status == ServiceControllerStatus.StartPending)
                    {
                        controller.WaitForStatus(
                            ServiceControllerStatus.Running,
                            timeout.HasValue ? timeout.Value : TimeSpan.FromSeconds(15));
                        return;
                    }
                    // States such as StopPending or Paused are rejected; this exception is caught
                    // below and wrapped like the other handled failures.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        throw new InvalidOperationException(
                            "The Component Library service is not ready to start.");
                    }
                    controller.Start();
                    controller.WaitForStatus(
                        ServiceControllerStatus.Running,
                        timeout.HasValue ? timeout.Value : TimeSpan.FromSeconds(15));
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException
                || ex is Win32Exception || ex is System.ServiceProcess.TimeoutException)
            {
                // A missing service, a Win32 start failure or WaitForStatus running out of time
                // all arrive here as the inner exception.
                throw new ComponentLibraryServiceException(
                    "The Component Library service could not be started.",
                    ex);
            }
        }
    }

    public sealed class ComponentLibraryServiceException : Exception
    {
        public ComponentLibraryServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
