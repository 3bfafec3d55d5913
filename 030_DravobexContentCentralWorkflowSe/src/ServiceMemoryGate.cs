using System;
using System.Configuration;
using System.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

// Memory-pressure gate for the service.
//
// When process private bytes cross a pause threshold the service stops taking
// NEW work while in-flight work keeps draining. Intake resumes once memory
// falls below a lower resume threshold (no rapid flap at the pause boundary).
// A warn threshold is logged before intake is actually paused.
//
// App.config keys override the compiled-in defaults:
// MemoryPressureWarnThresholdMB (1200), MemoryPressurePauseThresholdMB (1500),
// MemoryPressureResumeThresholdMB (800), MemoryStatusLogIntervalMinutes (5).
namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// Hysteresis state machine. Normal moves to Warned at the warn threshold and to Paused at the
    /// pause threshold, while Warned and Paused return to Normal only below the resume threshold.
    /// With defaults, 1300 MB warns, 1500 MB pauses, 1000 MB stays paused and 799 MB resumes.
    /// </summary>
    internal sealed class ServiceMemoryGate
    {
        // Compiled-in fallback thresholds used when App.config values are
        // absent or invalid. Private-bytes (commit) figures.
        private const int DefaultWarnThresholdMB = 1200;
        private const int DefaultPauseThresholdMB = 1500;
        private const int DefaultResumeThresholdMB = 800;
        private const int DefaultStatusLogIntervalMinutes = 5;

        // App.config keys.
        public const string WarnThresholdAppSettingKey = "MemoryPressureWarnThresholdMB";
        public const string PauseThresholdAppSettingKey = "MemoryPressurePauseThresholdMB";
        public const string ResumeThresholdAppSettingKey = "MemoryPressureResumeThresholdMB";
        public const string StatusLogIntervalAppSettingKey = "MemoryStatusLogIntervalMinutes";

        private readonly string _serviceName;
        private readonly Action<string, string> _log;
        private readonly object _lock = new object();

        private PressureState _state = PressureState.Normal;
        private DateTime _lastSampleUtc = DateTime.MinValue;
        private DateTime _lastPausedCollectUtc = DateTime.MinValue;

        private static readonly TimeSpan SampleRateLimit = TimeSpan.FromSeconds(2);
        // How recent a cached sample must be for ShouldTakeNewWork to trust it
        // rather than force a fresh read.
        private static readonly TimeSpan StaleSampleLimit = TimeSpan.FromSeconds(30);

        // While intake is paused, a garbage collection is forced at most once
        // per this interval so memory released by draining work is reclaimed.
        private static readonly TimeSpan PausedCollectInterval = TimeSpan.FromSeconds(60);

        private enum PressureState { Normal, Warned, Paused }

        public int WarnThresholdMB { get; private set; }
        public int PauseThresholdMB { get; private set; }
        public int ResumeThresholdMB { get; private set; }
        public int StatusLogIntervalMinutes { get; private set; }

        // Reads the four thresholds from App.config, falling back to the
        // compiled-in defaults when a value is absent or invalid and enforcing
        // the required ordering 0 < resume < warn <= pause.
        public ServiceMemoryGate(string serviceName, Action<string, string> log = null)
        {
            if (string.IsNullOrEmpty(serviceName))
                throw new ArgumentException("serviceName is required", "serviceName");
            _serviceName = serviceName;
            _log = log;

            WarnThresholdMB = ReadAppSetting(WarnThresholdAppSettingKey, DefaultWarnThresholdMB);
            PauseThresholdMB = ReadAppSetting(PauseThresholdAppSettingKey, DefaultPauseThresholdMB);
            ResumeThresholdMB = ReadAppSetting(ResumeThresholdAppSettingKey, DefaultResumeThresholdMB);
            // The status-log interval is read here but takes no part in the ordering check below.
            StatusLogIntervalMinutes = ReadAppSetting(StatusLogIntervalAppSettingKey, DefaultStatusLogIntervalMinutes);

            // One bad value resets all three thresholds together, so a partial override cannot
            // combine with defaults into a broken order. For example, resume 1300 with the default
            // warn 1200 reverts to 1200/1500/800. Negative input is caught too, since resume > 0
            // and resume < warn <= pause forces all three positive. Warn equal to pause is
            // allowed, and because the pause test runs first, Normal then goes straight to Paused.
            if (ResumeThresholdMB <= 0
                || ResumeThresholdMB >= WarnThresholdMB
                || WarnThresholdMB > PauseThresholdMB)
            {
                Log("warn", string.Format(
                    "{0}: invalid memory-pressure thresholds in appSettings (warn {1} MB; pause {2} MB; resume {3} MB); using defaults (warn {4} MB; pause {5} MB; resume {6} MB). Required ordering: 0 < resume < warn <= pause.",
                    _serviceName, WarnThresholdMB, PauseThresholdMB, ResumeThresholdMB,
                    DefaultWarnThresholdMB, DefaultPauseThresholdMB, DefaultResumeThresholdMB));
                WarnThresholdMB = DefaultWarnThresholdMB;
                PauseThresholdMB = DefaultPauseThresholdMB;
                ResumeThresholdMB = DefaultResumeThresholdMB;
            }
        }

        // Called at the top of a polling loop before taking fresh work. Returns
        // false while in pressure; the caller skips the iteration without
        // reading anything new.
        public bool ShouldTakeNewWork()
        {
            lock (_lock)
            {
                // The gate rereads only when the cached sample is older than 30 seconds, bypassing
                // the 2-second rate limit, so callers may act on state up to 30 seconds old. The
                // MinValue start makes the first call always sample.
                if (DateTime.UtcNow - _lastSampleUtc > StaleSampleLimit)
                    SampleLocked();
                return _state != PressureState.Paused;
            }
        }

        public bool IsPaused
        {
            get
            {
                lock (_lock)
                {
                    return _state == PressureState.Paused;
                }
            }
        }

        public string StateDescription
        {
            get
            {
                lock (_lock)
                {
                    switch (_state)
                    {
                        case PressureState.Warned:
                            return string.Format("Running (memory above the {0} MB warn threshold)", WarnThresholdMB);
                        case PressureState.Paused:
                            return string.Format("Paused (memory pressure; resumes below {0} MB)", ResumeThresholdMB);
                        default:
                            return "Running";
                    }
                }
            }
        }

        // Takes a fresh sample, rate-limited to one read per SampleRateLimit.
        public void Sample()
        {
            lock (_lock)
            {
                if (DateTime.UtcNow - _lastSampleUtc < SampleRateLimit)
                    return;
                SampleLocked();
            }
        }

        // Runs from a paused loop. Forces a collection so memory released by
        // in-flight work is reclaimed during a paused stretch. No-op when not
        // paused and throttled to one collect per PausedCollectInterval.
        public void MaintainWhilePaused()
        {
            lock (_lock)
            {
                if (_state != PressureState.Paused)
                    return;
                if (DateTime.UtcNow - _lastPausedCollectUtc < PausedCollectInterval)
                    return;
                // The timestamp is claimed inside the lock so concurrent callers skip. The
                // collection runs outside the lock, so IsPaused and ShouldTakeNewWork are not
                // blocked during a full collection.
                _lastPausedCollectUtc = DateTime.UtcNow;
            }
            try
            {
                // Two passes with a finalizer wait between so objects released
                // by finalizers clear in the second pass.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }
            catch
            {
                // Best-effort: a failed collect must never throw out of the
                // polling loop.
            }
        }

        private void SampleLocked()
        {
            // This is stamped before the read, so a failed read still counts as a sample and is
            // not retried until the rate or stale limit passes.
            _lastSampleUtc = DateTime.UtcNow;

            long privateBytesMB;
            try
            {
                using (Process self = Process.GetCurrentProcess())
                {
                    // Integer division truncates, so 1,599,999,999 bytes gives 1525 MB.
                    privateBytesMB = self.PrivateMemorySize64 / (1024 * 1024);
                }
            }
            catch
            {
                // A read failure must never take intake down: stay in the
                // current state and let the next sample try again.
                return;
            }

            // Pause uses >= and resume uses strict <, so with defaults exactly 800 MB stays
            // paused. Paused ignores the warn threshold and holds until memory is below resume.
            switch (_state)
            {
                case PressureState.Normal:
                    if (privateBytesMB >= PauseThresholdMB)
                        EnterPausedLocked(privateBytesMB);
                    else if (privateBytesMB >= WarnThresholdMB)
                        EnterWarnedLocked(privateBytesMB);
                    break;
                case PressureState.Warned:
                    if (privateBytesMB >= PauseThresholdMB)
                        EnterPausedLocked(privateBytesMB);
                    else if (privateBytesMB < ResumeThresholdMB)
                        EnterNormalLocked(privateBytesMB, wasPaused: false);
                    break;
                case PressureState.Paused:
                    if (privateBytesMB < ResumeThresholdMB)
                        EnterNormalLocked(privateBytesMB, wasPaused: true);
                    break;
            }
        }

        private void EnterWarnedLocked(long privateBytesMB)
        {
            _state = PressureState.Warned;
            Log("warn", string.Format(
                "{0}: process memory is elevated: private bytes {1} MB reached the {2} MB warn threshold. New-work intake continues; intake pauses at {3} MB.",
                _serviceName, privateBytesMB, WarnThresholdMB, PauseThresholdMB));
        }

        private void EnterPausedLocked(long privateBytesMB)
        {
            _state = PressureState.Paused;
            // Reset so the first paused collect runs immediately.
            _lastPausedCollectUtc = DateTime.MinValue;
            Log("warn", string.Format(
                "{0}: memory pressure: private bytes {1} MB reached the {2} MB pause threshold; pausing new-work intake and letting in-flight work drain. Intake resumes below {3} MB. Garbage collection is forced periodically while paused. The OutOfMemoryException restart handlers remain the final backstop.",
                _serviceName, privateBytesMB, PauseThresholdMB, ResumeThresholdMB));
        }

        private void EnterNormalLocked(long privateBytesMB, bool wasPaused)
        {
            _state = PressureState.Normal;
            if (wasPaused)
            {
                Log("info", string.Format(
                    "{0}: memory pressure relieved: private bytes {1} MB is below the {2} MB resume threshold; resuming new-work intake.",
                    _serviceName, privateBytesMB, ResumeThresholdMB));
            }
            else
            {
                Log("info", string.Format(
                    "{0}: process memory returned to normal: private bytes {1} MB is below the {2} MB resume threshold.",
                    _serviceName, privateBytesMB, ResumeThresholdMB));
            }
        }

        private void Log(string level, string message)
        {
            if (_log == null)
                return;
            try
            {
                _log(level, message);
            }
            catch
            {
                // A logging failure must never break intake.
            }
        }

        private static int ReadAppSetting(string key, int defaultValue)
        {
            try
            {
                string raw = ConfigurationManager.AppSettings[key];
                int value;
                // Non-numeric text falls back to the default, while zero and negative values parse
                // and are left to the ordering check.
                if (!string.IsNullOrEmpty(raw) && int.TryParse(raw, out value))
                    return value;
            }
            catch
            {
                // Fall through to the compiled-in default.
            }
            return defaultValue;
        }
    }
}
