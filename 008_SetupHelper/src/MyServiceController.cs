/*
 * Queries and changes Windows services through ServiceController and direct advapi32 calls, using
 * one-letter codes for runtime state ("R" running, "S" stopped, "M" missing) and start mode ("A",
 * "L", "D", "X", "M"). Public setters are built on the getters: each one acts, then polls or
 * re-reads until the result can be confirmed, so a true return means the new state was seen. Start
 * and stop calls poll every 100 ms or less until a deadline, which is 30 seconds by default.
 * Native handles come from OpenSCManager and OpenService and are closed in finally blocks, with
 * the manager handle always outliving the service handle opened from it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

namespace SetupHelper {
    class MyServiceController {
        /// <summary>
        /// Access rights passed to OpenSCManager and OpenService; two are OR-ed together when a
        /// config is both read and changed.
        /// </summary>
        const Int32 SC_MANAGER_CONNECT = 1;
        const Int32 SERVICE_QUERY_CONFIG = 1;
        const Int32 SERVICE_CHANGE_CONFIG = 2;
        const Int32 SERVICE_QUERY_STATUS = 4;
        const Int32 DELETE = 65536;
        /// <summary>
        /// Passed to ChangeServiceConfig for the service type and error control so that only the
        /// start type is rewritten.
        /// </summary>
        const Int32 SERVICE_NO_CHANGE = -1;
        const Int32 SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 3;
        /// <summary>
        /// Info level for QueryServiceStatusEx that fills SERVICE_STATUS_PROCESS; SERVICE_RUNNING
        /// is compared against its CurrentState field.
        /// </summary>
        const Int32 StatusProcessInfo = 0;
        const Int32 SERVICE_RUNNING = 4;
        const Int32 ERROR_INSUFFICIENT_BUFFER = 122;
        const Int32 ERROR_SERVICE_DOES_NOT_EXIST = 1060;
        const Int32 ERROR_SERVICE_MARKED_FOR_DELETE = 1072;

        /// <summary>
        /// Start-mode codes used by the start-mode getters and setters; StartMissing has the same
        /// value as the runtime "M", which lets SetServiceStartMode compare a runtime state against
        /// it.
        /// </summary>
        const string StartAutomatic = "A";
        const string StartDelayed = "L";
        const string StartDemand = "D";
        const string StartDisabled = "X";
        const string StartMissing = "M";

        /// <summary>
        /// Reports a stable state only: true with running set for Running, true with running false
        /// for Stopped, and false for any pending or paused state or for any exception, such as the
        /// one raised when the service does not exist.
        /// </summary>
        public static bool TryGetServiceRunning(string serviceName, out Boolean running) {
            running = false;
            using (ServiceController svc = new ServiceController(serviceName)) {
                try {
                    svc.Refresh();
                    return TryInterpretStableServiceState(svc.Status, out running);
                } catch { return false; }
            }
        }

        /// <summary>
        /// Folds the transient flag into the result, so a service in a pending state gives false
        /// with a null state; RemoveService depends on this and refuses to act mid-transition.
        /// </summary>
        public static bool TryGetServiceRuntimeState(string serviceName, out string state) {
            Boolean transient;
            return TryGetServiceRuntimeStateOnce(serviceName, out state, out transient)
                && !transient;
        }

        /// <summary>
        /// On success state is "R", "S" or "M", or it is null with transient true for a pending
        /// state; Paused matches no case and gives false.
        /// </summary>
        public static bool TryGetServiceRuntimeStateOnce(string serviceName,
            out string state, out Boolean transient)
        {
            state = null;
            transient = false;
            using (ServiceController svc = new ServiceController(serviceName)) {
                try {
                    svc.Refresh();
                    return TryInterpretRuntimeServiceStatus(svc.Status,
                        out state, out transient);
                } catch (InvalidOperationException ex) {
                    Win32Exception win32 = ex.InnerException
                        as Win32Exception;
                    if (win32 != null
                        && win32.NativeErrorCode == ERROR_SERVICE_DOES_NOT_EXIST)
                    {
                        state = "M";
                        return true;
                    }
                    return false;
                } catch (Win32Exception ex) {
                    if (ex.NativeErrorCode
                        == ERROR_SERVICE_DOES_NOT_EXIST)
                    {
                        state = "M";
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Start, stop, continue and pause pending all count as transient and return true with
        /// state left null, so callers can tell "wait and retry" apart from a state that cannot be
        /// interpreted.
        /// </summary>
        static bool TryInterpretRuntimeServiceStatus(
            ServiceControllerStatus status,
            out string state, out Boolean transient)
        {
            state = null;
            transient = false;
            if (status == ServiceControllerStatus.Running) {
                state = "R";
                return true;
            }
            if (status == ServiceControllerStatus.Stopped) {
                state = "S";
                return true;
            }
            if (status == ServiceControllerStatus.StartPending
                || status == ServiceControllerStatus.StopPending
                || status == ServiceControllerStatus.ContinuePending
                || status == ServiceControllerStatus.PausePending)
            {
                transient = true;
                return true;
            }
            return false;
        }

        static bool TryInterpretStableServiceState(
            ServiceControllerStatus status, out Boolean running)
        {
            // running is set before the return value is computed, so a Paused service yields false
            // with running false.
            running = status == ServiceControllerStatus.Running;
            return running || status == ServiceControllerStatus.Stopped;
        }


        public static bool SetServiceRunning(string serviceName, bool running) {
            return running ? StartService(serviceName)
                : StopService(serviceName);
        }

        /// <summary>
        /// "M" means the target is for the service not to exist, so it is reached by removing the
        /// service; any code other than "R", "S" or "M" returns false without touching the service.
        /// </summary>
        public static bool SetServiceRuntimeState(string serviceName,
            string state)
        {
            if (state == "R")
                return StartService(serviceName);
            if (state == "S")
                return StopService(serviceName);
            return state == "M" && RemoveService(serviceName);
        }

        /// <summary>
        /// Succeeds at once if the service is already missing, and fails if its state is transient
        /// or cannot be read; otherwise it stops the service first and gives up if that stop is not
        /// confirmed.
        /// </summary>
        static Boolean RemoveService(string serviceName) {
            string state;
            if (!TryGetServiceRuntimeState(serviceName, out state))
                return false;
            if (state == "M")
                return true;
            if (!StopService(serviceName)) return false;

            IntPtr manager = OpenSCManager(null, null, SC_MANAGER_CONNECT);
            if (manager == IntPtr.Zero) return false;
            try {
                IntPtr service = OpenService(manager, serviceName, DELETE);
                // The service vanishing between the state check and this open still counts as a
                // successful removal.
                if (service == IntPtr.Zero)
                    return Marshal.GetLastWin32Error()
                        == ERROR_SERVICE_DOES_NOT_EXIST;
                try {
                    if (!DeleteService(service)) return false;
                } finally { CloseServiceHandle(service); }
            } finally { CloseServiceHandle(manager); }

            // DeleteService only marks the service for deletion, so this loop reopens it every 100
            // ms for up to 30 seconds. ERROR_SERVICE_DOES_NOT_EXIST means it is gone, giving true.
            // ERROR_SERVICE_MARKED_FOR_DELETE or a successful open means it is still pending, so
            // the loop keeps waiting. Any other error ends with false.
            Stopwatch deadline = Stopwatch.StartNew();
            while (deadline.Elapsed < TimeSpan.FromSeconds(30)) {
                IntPtr currentManager = OpenSCManager(null, null,
                    SC_MANAGER_CONNECT);
                if (currentManager == IntPtr.Zero) return false;
                try {
                    IntPtr current = OpenService(currentManager, serviceName,
                        SERVICE_QUERY_STATUS);
                    if (current == IntPtr.Zero) {
                        int last = Marshal.GetLastWin32Error();
                        if (last == ERROR_SERVICE_DOES_NOT_EXIST)
                            return true;
                        if (last != ERROR_SERVICE_MARKED_FOR_DELETE)
                            return false;
                    } else {
                        CloseServiceHandle(current);
                    }
                } finally { CloseServiceHandle(currentManager); }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Reads the service's process id through QueryServiceStatusEx on the handle held by
        /// ServiceController; true only when the service is running and the id is positive, and
        /// processId keeps whatever was read even when the result is false.
        /// </summary>
        public static bool TryGetServiceRunningProcessId(string serviceName,
            out Int32 processId) {
            processId = 0;
            using (ServiceController svc = new ServiceController(serviceName)) {
                try {
                    SERVICE_STATUS_PROCESS status;
                    Int32 bytesNeeded;
                    if (!QueryServiceStatusEx(svc.ServiceHandle.DangerousGetHandle(),
                            StatusProcessInfo, out status,
                            Marshal.SizeOf(typeof(SERVICE_STATUS_PROCESS)),
                            out bytesNeeded))
                        return false;
                    processId = status.ProcessId;
                    return status.CurrentState == SERVICE_RUNNING && processId > 0;
                } catch { return false; }
            }
        }

        public static bool StartService(string serviceName) {
            return StartService(serviceName, TimeSpan.FromSeconds(30), null);
        }

        public static bool StartService(string serviceName, TimeSpan timeout) {
            return StartService(serviceName, timeout, null);
        }

        /// <summary>
        /// A timeout of zero or less returns false without contacting the service. The loop sends
        /// at most one start or continue and then keeps polling; if the service falls back to
        /// Stopped after the start was sent, no second start is tried and the call fails at the
        /// deadline.
        /// </summary>
        public static bool StartService(string serviceName, TimeSpan timeout,
            string[] startArguments) {
            if (timeout <= TimeSpan.Zero) return false;
            using (ServiceController svc = new ServiceController(serviceName)) {
                try {
                    Stopwatch deadline = Stopwatch.StartNew();
                    Boolean startSent = false;
                    while (deadline.Elapsed < timeout) {
                        svc.Refresh();
                        // If the service was already running and start arguments were supplied,
                        // the arguments were never delivered, so the result is false; without
                        // arguments, an already running service counts as success.
                        if (svc.Status == ServiceControllerStatus.Running)
                            return startSent || startArguments == null
                                || startArguments.Length == 0;
                        if (!startSent && svc.Status
                            == ServiceControllerStatus.Stopped) {
                            if (startArguments == null
                                || startArguments.Length == 0)
                            {
                                svc.Start();
                            } else {
                                svc.Start(startArguments);
                            }
                            startSent = true;
                        } else if (!startSent && svc.Status
                            == ServiceControllerStatus.Paused) {
                            // Continue takes no arguments, so a paused service cannot receive them
                            // and the call fails rather than resume it without them.
                            if (startArguments != null
                                && startArguments.Length > 0)
                                return false;
                            svc.Continue();
                            startSent = true;
                        }
                        // The sleep is capped by the time left, so the last poll lands near the
                        // deadline; e.g. with 40 ms remaining it sleeps 40 ms rather than 100.
                        TimeSpan remaining = timeout - deadline.Elapsed;
                        if (remaining > TimeSpan.Zero)
                            Thread.Sleep((Int32)Math.Min(100,
                                remaining.TotalMilliseconds));
                    }
                    return false;
                } catch { return false; }
            }
        }

        public static bool StopService(string serviceName) {
            return StopService(serviceName, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Sends Stop only once, and only from Running or Paused when CanStop is true; in pending
        /// states, or when the service cannot be stopped, it only polls, so the call succeeds only
        /// if the service reaches Stopped before the timeout.
        /// </summary>
        public static bool StopService(string serviceName, TimeSpan timeout) {
            if (timeout <= TimeSpan.Zero) return false;
            using (ServiceController svc = new ServiceController(serviceName))
            {
                try {
                    Stopwatch deadline = Stopwatch.StartNew();
                    Boolean stopSent = false;
                    while (deadline.Elapsed < timeout) {
                        svc.Refresh();
                        if (svc.Status == ServiceControllerStatus.Stopped)
                            return true;
                        if (!stopSent
                            && (svc.Status == ServiceControllerStatus.Running
                                || svc.Status == ServiceControllerStatus.Paused)
                            && svc.CanStop) {
                            svc.Stop();
                            stopSent = true;
                        }
                        TimeSpan remaining = timeout - deadline.Elapsed;
                        if (remaining > TimeSpan.Zero)
                            Thread.Sleep((Int32)Math.Min(100,
                                remaining.TotalMilliseconds));
                    }
                    return false;
                } catch { return false; }
            }
        }

        /// <summary>
        /// Throwing counterpart of TrySetServiceToDelayedStart for callers that treat failure as
        /// fatal.
        /// </summary>
        public static void SetServiceToDelayedStart(string serviceName)
        {
            if (!TrySetServiceToDelayedStart(serviceName))
                throw new InvalidOperationException(
                    "The service start mode could not be updated.");
        }

        public static bool TrySetServiceToDelayedStart(string serviceName)
        {
            return SetServiceStartMode(serviceName, StartDelayed);
        }

        public static bool SetServiceToDemandStart(string serviceName) {
            return SetServiceStartMode(serviceName, StartDemand);
        }

        /// <summary>
        /// A missing service gives false rather than demandStart false, so callers can tell "not
        /// demand start" apart from "no service".
        /// </summary>
        public static bool TryGetServiceDemandStart(string serviceName,
            out Boolean demandStart)
        {
            demandStart = false;
            string mode;
            if (!TryGetServiceStartMode(serviceName, out mode)
                || mode == StartMissing)
                return false;
            demandStart = mode == StartDemand;
            return true;
        }

        /// <summary>
        /// Produces "M" when the service does not exist and otherwise decodes the stored start type
        /// and delayed flag; a start type with no code gives false.
        /// </summary>
        public static bool TryGetServiceStartMode(string serviceName,
            out string mode)
        {
            mode = null;
            Int32 startType;
            Boolean delayed, missing;
            if (!TryQueryServiceStartConfiguration(serviceName, out startType,
                out delayed, out missing))
                return false;
            if (missing) {
                mode = StartMissing;
                return true;
            }
            return TryDecodeServiceStartMode(startType, delayed, out mode);
        }

        /// <summary>
        /// Asking for "M" cannot create that state; it succeeds only if the service is already
        /// missing.
        /// </summary>
        public static bool SetServiceStartMode(string serviceName, string mode) {
            Int32 startType;
            Boolean delayed;
            if (mode == StartMissing) {
                string state;
                return TryGetServiceRuntimeState(serviceName, out state)
                    && state == StartMissing;
            }
            if (!TryEncodeServiceStartMode(mode, out startType, out delayed))
                return false;
            IntPtr manager = OpenSCManager(null, null, SC_MANAGER_CONNECT);
            if (manager == IntPtr.Zero) return false;
            try {
                IntPtr service = OpenService(manager, serviceName,
                    SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG);
                if (service == IntPtr.Zero) return false;
                try {
                    // The null strings and IntPtr.Zero tag leave the path, group, dependencies,
                    // account, password and display name as they are, so only the start type
                    // changes.
                    if (!ChangeServiceConfig(service, SERVICE_NO_CHANGE,
                        startType, SERVICE_NO_CHANGE, null, null,
                        IntPtr.Zero, null, null, null, null)) return false;
                    // The delayed flag is always written, which also clears it when switching from
                    // "L" to "A"; otherwise a delayed service would still read back as "L".
                    SERVICE_DELAYED_AUTO_START_INFO autoStartInfo =
                        new SERVICE_DELAYED_AUTO_START_INFO();
                    autoStartInfo.DelayedAutoStart = delayed ? 1 : 0;
                    if (!ChangeServiceConfig2(service,
                        SERVICE_CONFIG_DELAYED_AUTO_START_INFO,
                        ref autoStartInfo)) return false;
                } finally { CloseServiceHandle(service); }
            } finally { CloseServiceHandle(manager); }
            // The mode is re-read and compared ordinally to confirm the change took effect. For
            // example, "L" is encoded as start type 2 with delayed true, written, read back as 2
            // with delayed true, decoded to "L", and matches.
            string confirmedMode;
            return TryGetServiceStartMode(serviceName, out confirmedMode)
                && String.Equals(confirmedMode, mode, StringComparison.Ordinal);
        }

        /// <summary>
        /// Inverse of TryDecodeServiceStartMode: "A" and "L" both map to start type 2 and differ
        /// only in the delayed flag, "D" maps to 3 and "X" to 4; "M" or any other code gives false.
        /// </summary>
        static Boolean TryEncodeServiceStartMode(string mode,
            out Int32 startType, out Boolean delayed)
        {
            startType = 0;
            delayed = false;
            if (mode == StartAutomatic) {
                startType = 2;
                return true;
            }
            if (mode == StartDelayed) {
                startType = 2;
                delayed = true;
                return true;
            }
            if (mode == StartDemand) {
                startType = 3;
                return true;
            }
            if (mode == StartDisabled) {
                startType = 4;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The delayed flag matters only for start type 2; any value other than 2, 3 or 4, such as
        /// 0 or 1, has no code and gives false.
        /// </summary>
        static Boolean TryDecodeServiceStartMode(Int32 startType,
            Boolean delayed, out string mode)
        {
            mode = null;
            if (startType == 2) {
                mode = delayed ? StartDelayed : StartAutomatic;
                return true;
            }
            if (startType == 3) {
                mode = StartDemand;
                return true;
            }
            if (startType == 4) {
                mode = StartDisabled;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true with missing set when the service does not exist, leaving startType and
        /// delayed at their defaults; otherwise it reads both through the two-call size-then-fill
        /// pattern.
        /// </summary>
        static Boolean TryQueryServiceStartConfiguration(string serviceName,
            out Int32 startType, out Boolean delayed, out Boolean missing)
        {
            startType = 0;
            delayed = false;
            missing = false;
            IntPtr manager = OpenSCManager(null, null, SC_MANAGER_CONNECT);
            if (manager == IntPtr.Zero) return false;
            try {
                IntPtr service = OpenService(manager, serviceName,
                    SERVICE_QUERY_CONFIG);
                if (service == IntPtr.Zero) {
                    if (Marshal.GetLastWin32Error()
                        == ERROR_SERVICE_DOES_NOT_EXIST) {
                        missing = true;
                        return true;
                    }
                    return false;
                }
                try {
                    Int32 needed;
                    // This first call passes a zero-length buffer only to learn the needed size;
                    // it is expected to fail with ERROR_INSUFFICIENT_BUFFER, so any other outcome,
                    // or a non-positive size, is treated as failure.
                    QueryServiceConfig(service, IntPtr.Zero, 0, out needed);
                    if (needed <= 0
                        || Marshal.GetLastWin32Error()
                            != ERROR_INSUFFICIENT_BUFFER) return false;
                    IntPtr configBuffer = Marshal.AllocHGlobal(needed);
                    try {
                        if (!QueryServiceConfig(service, configBuffer,
                            needed, out needed)) return false;
                        // The struct's string fields point into configBuffer and become invalid
                        // once it is freed, so only StartType is copied out inside the try block.
                        QUERY_SERVICE_CONFIG config =
                            (QUERY_SERVICE_CONFIG)Marshal.PtrToStructure(
                                configBuffer, typeof(QUERY_SERVICE_CONFIG));
                        startType = config.StartType;
                    } finally { Marshal.FreeHGlobal(configBuffer); }

                    // Same size-probe pattern as above for the delayed-start flag; needed is
                    // reused for this second query.
                    QueryServiceConfig2(service,
                        SERVICE_CONFIG_DELAYED_AUTO_START_INFO, IntPtr.Zero,
                        0, out needed);
                    if (needed <= 0
                        || Marshal.GetLastWin32Error()
                            != ERROR_INSUFFICIENT_BUFFER) return false;
                    IntPtr delayedBuffer = Marshal.AllocHGlobal(needed);
                    try {
                        if (!QueryServiceConfig2(service,
                            SERVICE_CONFIG_DELAYED_AUTO_START_INFO,
                            delayedBuffer, needed, out needed))
                            return false;
                        SERVICE_DELAYED_AUTO_START_INFO info =
                            (SERVICE_DELAYED_AUTO_START_INFO)Marshal.PtrToStructure(
                                delayedBuffer,
                                typeof(SERVICE_DELAYED_AUTO_START_INFO));
                        delayed = info.DelayedAutoStart != 0;
                    } finally { Marshal.FreeHGlobal(delayedBuffer); }
                    return true;
                } finally { CloseServiceHandle(service); }
            } finally { CloseServiceHandle(manager); }
        }

        /// <summary>
        /// Sequential layout matches the native record field by field; the string fields are kept
        /// as raw pointers because they point into the caller's buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct QUERY_SERVICE_CONFIG {
            public Int32 ServiceType;
            public Int32 StartType;
            public Int32 ErrorControl;
            public IntPtr BinaryPathName;
            public IntPtr LoadOrderGroup;
            public Int32 TagId;
            public IntPtr Dependencies;
            public IntPtr ServiceStartName;
            public IntPtr DisplayName;
        }

        /// <summary>
        /// Nine Int32 fields in order, sized with Marshal.SizeOf and filled directly by
        /// QueryServiceStatusEx.
        /// </summary>
        struct SERVICE_STATUS_PROCESS {
            public Int32 ServiceType;
            public Int32 CurrentState;
            public Int32 ControlsAccepted;
            public Int32 Win32ExitCode;
            public Int32 ServiceSpecificExitCode;
            public Int32 CheckPoint;
            public Int32 WaitHint;
            public Int32 ProcessId;
            public Int32 ServiceFlags;
        }

        /// <summary>
        /// Holds a Win32 BOOL: nonzero is read as delayed, and 1 or 0 is written.
        /// </summary>
        struct SERVICE_DELAYED_AUTO_START_INFO {
            public Int32 DelayedAutoStart;
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error be read right after a failed call, which the
        /// callers use to recognize ERROR_SERVICE_DOES_NOT_EXIST and
        /// ERROR_SERVICE_MARKED_FOR_DELETE.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr OpenSCManager(string machineName,
            string databaseName, Int32 desiredAccess);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr OpenService(IntPtr manager, string serviceName,
            Int32 desiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern Boolean DeleteService(IntPtr service);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern Boolean QueryServiceConfig(IntPtr service,
            IntPtr config, Int32 bufferSize, out Int32 bytesNeeded);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern Boolean QueryServiceConfig2(IntPtr service,
            Int32 infoLevel, IntPtr buffer, Int32 bufferSize,
            out Int32 bytesNeeded);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern Boolean QueryServiceStatusEx(IntPtr service,
            Int32 infoLevel, out SERVICE_STATUS_PROCESS status,
            Int32 bufferSize, out Int32 bytesNeeded);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern Boolean ChangeServiceConfig(IntPtr service,
            Int32 serviceType, Int32 startType, Int32 errorControl,
            string binaryPathName, string loadOrderGroup, IntPtr tagId,
            string dependencies, string serviceStartName, string password,
            string displayName);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern Boolean ChangeServiceConfig2(IntPtr service,
            Int32 infoLevel, ref SERVICE_DELAYED_AUTO_START_INFO info);

        /// <summary>
        /// Used for both manager and service handles; its result is ignored by every caller.
        /// </summary>
        [DllImport("advapi32.dll")]
        static extern Boolean CloseServiceHandle(IntPtr handle);
    }
}
