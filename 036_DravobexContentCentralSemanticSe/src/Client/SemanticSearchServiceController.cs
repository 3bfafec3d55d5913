/*
 * Makes sure a named Windows service is running before requests are sent, starting it only when it
 * is stopped. A process-wide lock serializes callers, so concurrent requests in one process issue
 * at most one start at a time and the others then see it running or pending. Waits are bounded by
 * the given timeout, 30 seconds by default, and failures are wrapped in
 * SemanticSearchServiceException, which SemanticSearchClient reports as "unreachable".
 */
#nullable enable
using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public static class SemanticSearchServiceController
    {
        public const string ServiceName = "DravobexCCSemantic";
        private static readonly object StartGate = new object();

        public static void EnsureRunning(TimeSpan? timeout = null)
        {
            lock (StartGate)
            {
                try
                {
                    using var controller = new ServiceController(ServiceName);
                    // Status is cached by ServiceController, so it is refreshed before the first
                    // read.
                    controller.Refresh();
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        return;
                    }
                    if (controller.Status == ServiceControllerStatus.StartPending)
                    {
                        // Another process may already be starting the service; waiting here avoids
                        // calling Start on a service that is not stopped.
                        controller.WaitForStatus(ServiceControllerStatus.Running, timeout ?? TimeSpan.FromSeconds(30));
                        return;
                    }
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        // States such as StopPending or Paused are refused rather than waited on.
                        throw new InvalidOperationException("The Search service is not ready to start.");
                    }
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, timeout ?? TimeSpan.FromSeconds(30));
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is Win32Exception || ex is System.ServiceProcess.TimeoutException)
                {
                    throw new SemanticSearchServiceException("The Search service could not be started.", ex);
                }
            }
        }
    }

    public sealed class SemanticSearchServiceException : Exception
    {
        public SemanticSearchServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
