/*
 * Coordinates a machine-wide, manual-reset named event between an installer and the Windows
 * service it starts, and holds the timeouts the installer waits with. The installer calls
 * CreateInstallerWaiter, passes the event name to the service through CreateStartArguments, and
 * polls IsReady. The service calls CaptureRequestedEventName on its start arguments, opens the
 * event with OpenServicePublisher, and calls SignalReady once it is up. TryRunBounded lets service
 * startup run a step under a deadline without blocking forever.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dravobex.ContentCentral.Installation {
    public sealed class ServiceBootstrapReadiness : IDisposable {
        private const string ArgumentPrefix = "--cc-bootstrap-ready-event=";
        /// <summary>
        /// The Global\ prefix puts the event in the global kernel namespace, so a service in
        /// session 0 and an installer in a user session both see it.
        /// </summary>
        private const string EventPrefix = @"Global\Dravobex.ContentCentral.BootstrapReady.";
        private readonly EventWaitHandle readyEvent;

        public const int RuntimeInitializationMaxAttempts = 3;
        public static TimeSpan RuntimeInitializationRetryDelay {
            get { return TimeSpan.FromSeconds(2); }
        }
        public static TimeSpan InstallerRuntimeInitializationTimeout {
            get { return TimeSpan.FromSeconds(120); }
        }
        public static TimeSpan InstallerDatabaseReadinessTimeout {
            get { return TimeSpan.FromSeconds(15); }
        }
        public static TimeSpan InstallerAggregateReadinessMargin {
            get { return TimeSpan.FromSeconds(15); }
        }
        /// <summary>
        /// Budget for three initialization attempts, the two retry delays between them, the
        /// database check and a margin: 3×120 + 2×2 + 15 + 15 = 394 seconds. The multipliers 3 and
        /// 2 are literals, so changing RuntimeInitializationMaxAttempts does not change this sum.
        /// </summary>
        public static TimeSpan InstallerAggregateReadinessTimeout {
            get {
                return TimeSpan.FromTicks(
                    InstallerRuntimeInitializationTimeout.Ticks * 3L +
                    RuntimeInitializationRetryDelay.Ticks * 2L +
                    InstallerDatabaseReadinessTimeout.Ticks +
                    InstallerAggregateReadinessMargin.Ticks);
            }
        }

        private ServiceBootstrapReadiness(string eventName, EventWaitHandle handle) {
            EventName = eventName;
            readyEvent = handle;
        }

        public string EventName { get; private set; }

        /// <summary>
        /// Builds a name such as prefix + "MySvc." + 32 hex digits and creates the event
        /// unsignaled, using the ACL from CreateSecurity. If the name already exists, the handle is
        /// released and the call throws, so the waiter only ever uses an event it created itself.
        /// </summary>
        public static ServiceBootstrapReadiness CreateInstallerWaiter(
            string serviceName) {
            ValidateServiceName(serviceName);
            string name = EventPrefix + serviceName + "." +
                Guid.NewGuid().ToString("N");
            bool created;
            EventWaitHandleSecurity security = CreateSecurity();
            EventWaitHandle handle = new EventWaitHandle(
                false, EventResetMode.ManualReset, name, out created, security);
            if (!created) {
                handle.Dispose();
                throw new InvalidOperationException(
                    "A unique service readiness event already exists.");
            }

            return new ServiceBootstrapReadiness(name, handle);
        }

        /// <summary>
        /// The single argument carries the full event name, in exactly the form
        /// CaptureRequestedEventName expects.
        /// </summary>
        public static string[] CreateStartArguments(ServiceBootstrapReadiness waiter) {
            if (waiter == null || string.IsNullOrWhiteSpace(waiter.EventName)) {
                throw new ArgumentNullException("waiter");
            }
            return new[] { ArgumentPrefix + waiter.EventName };
        }

        /// <summary>
        /// Returns the event name from the first argument that starts with ArgumentPrefix, or null
        /// when args is null or has no such argument. A matching argument that is malformed throws
        /// instead of being skipped, and any later matching argument is never examined.
        /// </summary>
        public static string CaptureRequestedEventName(
            string[] args, string serviceName) {
            ValidateServiceName(serviceName);
            if (args == null) return null;
            string requiredPrefix = EventPrefix + serviceName + ".";
            for (int index = 0; index < args.Length; index++) {
                string arg = args[index];
                if (string.IsNullOrWhiteSpace(arg) ||
                    !arg.StartsWith(ArgumentPrefix, StringComparison.Ordinal)) {
                    continue;
                }

                string name = arg.Substring(ArgumentPrefix.Length);
                // The name must embed this same service name, so an event meant for another
                // service is rejected.
                if (!name.StartsWith(requiredPrefix, StringComparison.Ordinal)) {
                    throw new ArgumentException(
                        "The service readiness event name is invalid.");
                }
                string token = name.Substring(requiredPrefix.Length);
                Guid parsed;
                // Together these checks require exactly 32 hex digits with no hyphens or braces,
                // the same "N" form that CreateInstallerWaiter generates.
                if (token.Length != 32 || !Guid.TryParseExact(
                        token, "N", out parsed)) {
                    throw new ArgumentException(
                        "The service readiness event token is invalid.");
                }
                return name;
            }
            return null;
        }

        /// <summary>
        /// A blank name returns null, so a service started without the argument just has nothing to
        /// signal. OpenExisting throws if the event is missing or access is denied. Modify and
        /// Synchronize are enough to set the event.
        /// </summary>
        public static ServiceBootstrapReadiness OpenServicePublisher(string eventName) {
            if (string.IsNullOrWhiteSpace(eventName)) return null;
            EventWaitHandle handle = EventWaitHandle.OpenExisting(
                eventName,
                EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize);
            return new ServiceBootstrapReadiness(eventName, handle);
        }

        public void SignalReady() {
            // Because the event is manual-reset, it stays signaled after Set, so an IsReady poll
            // that comes later still sees it.
            if (!readyEvent.Set()) {
                throw new InvalidOperationException(
                    "The service readiness event could not be signaled.");
            }
        }

        public bool IsReady() {
            // A zero timeout turns WaitOne into a non-blocking check of the current state.
            return readyEvent.WaitOne(TimeSpan.Zero);
        }

        // Runs the operation on a background thread that is abandoned when
        // the caller's deadline expires, so service OnStart cannot wait forever.
        public static bool TryRunBounded(
            Action operation, TimeSpan timeout, out string failureType) {
            // Throws on a null operation or a timeout of zero or less. The result is true only if
            // the operation finished within the timeout without throwing, and failureType reports
            // only the exception type's full name.
            if (operation == null) throw new ArgumentNullException("operation");
            if (timeout <= TimeSpan.Zero) {
                throw new ArgumentOutOfRangeException("timeout");
            }

            // The worker writes this captured variable, and it is read only after the completed
            // event has been observed set.
            Exception liveFailure = null;
            using (ManualResetEvent completed = new ManualResetEvent(false)) {
                Thread worker = new Thread(new ThreadStart(delegate {
                    try {
                        operation();
                    } catch (Exception ex) {
                        liveFailure = ex;
                    } finally {
                        // After a timeout, the using block disposes completed while the worker may
                        // still be running, so a late Set must tolerate ObjectDisposedException.
                        try { completed.Set(); } catch (ObjectDisposedException) { }
                    }
                }));
                // As a background thread, an abandoned worker does not keep the process alive.
                worker.IsBackground = true;
                worker.Start();

                // On timeout the worker is not stopped; it keeps running, and any exception it
                // throws later is never reported.
                if (!completed.WaitOne(timeout)) {
                    failureType = typeof(TimeoutException).FullName;
                    return false;
                }
            }

            if (liveFailure != null) {
                failureType = liveFailure.GetType().FullName;
                return false;
            }

            failureType = null;
            return true;
        }

        public void Dispose() {
            readyEvent.Dispose();
        }

        private static EventWaitHandleSecurity CreateSecurity() {
            SecurityIdentifier service = new SecurityIdentifier(
                WellKnownSidType.LocalSystemSid, null);
            SecurityIdentifier administrators = new SecurityIdentifier(
                WellKnownSidType.BuiltinAdministratorsSid, null);
            EventWaitHandleSecurity security = new EventWaitHandleSecurity();
            // Drops inherited rules and blocks new inheritance, so LocalSystem and Administrators
            // are the only principals with any access to the event.
            security.SetAccessRuleProtection(true, false);
            security.AddAccessRule(new EventWaitHandleAccessRule(
                service, EventWaitHandleRights.FullControl, AccessControlType.Allow));
            security.AddAccessRule(new EventWaitHandleAccessRule(
                administrators, EventWaitHandleRights.FullControl,
                AccessControlType.Allow));
            return security;
        }

        /// <summary>
        /// Allows only letters, digits and underscore, so a service name cannot contain the '.' or
        /// '\' that separate parts of the event name. char.IsLetterOrDigit also accepts non-ASCII
        /// letters.
        /// </summary>
        private static void ValidateServiceName(string serviceName) {
            if (string.IsNullOrWhiteSpace(serviceName)) {
                throw new ArgumentNullException("serviceName");
            }

            string value = serviceName;
            for (int index = 0; index < value.Length; index++) {
                char character = value[index];
                if (!char.IsLetterOrDigit(character) && character != '_') {
                    throw new ArgumentException("The service name is invalid.");
                }
            }
        }
    }
}
