using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
	/// <summary>
	/// The service-owned, signaled, non-abandoned readiness endpoint. The installer retains
	/// its single destructor; no token or handle is stored in SCM/registry, derived by a
	/// public algorithm, passed to cmd/sc, or disclosed through logs/output/files.
	/// </summary>
	public sealed class ServiceBootstrapReadiness : IDisposable
	{
		private const string ArgumentPrefix = "--cc-bootstrap-ready-event=";
		private const string EventPrefix = @"Global\Dravobex.ContentCentral.BootstrapReady.";
		private readonly EventWaitHandle readyEvent;

		/// <summary>Current-contract semantic attempt budget. Historical data keeps its authored bounds.</summary>
		public const int RuntimeInitializationMaxAttempts = 3;

		/// <summary>Current-contract retry delay. Historical data keeps its authored delay.</summary>
		public static TimeSpan RuntimeInitializationRetryDelay
		{ get { return TimeSpan.FromSeconds(2); } }

		/// <summary>Current-contract wall-clock cap per runtime-initialization attempt.</summary>
		public static TimeSpan InstallerRuntimeInitializationTimeout
		{ get { return TimeSpan.FromSeconds(120); } }

		/// <summary>Current-contract installer database-readiness cap.</summary>
		public static TimeSpan InstallerDatabaseReadinessTimeout
		{ get { return TimeSpan.FromSeconds(15); } }

		/// <summary>Fixed listener finalization and synchronous handoff margin.</summary>
		public static TimeSpan InstallerAggregateReadinessMargin
		{ get { return TimeSpan.FromSeconds(15); } }

		/// <summary>
		/// Fixed startup bound: every runtime-initialization attempt, the retry delays between
		/// them, database readiness, and the handoff margin.
		/// </summary>
		public static TimeSpan InstallerAggregateReadinessTimeout
		{
			get
			{
				// Worked example: 3 attempts × 120s + 2 delays × 2s + 15s database + 15s margin =
				// 394s. Changing any input constant moves this bound.
				return TimeSpan.FromTicks(
					(InstallerRuntimeInitializationTimeout.Ticks * RuntimeInitializationMaxAttempts) +
					(RuntimeInitializationRetryDelay.Ticks * (RuntimeInitializationMaxAttempts - 1L)) +
					InstallerDatabaseReadinessTimeout.Ticks +
					InstallerAggregateReadinessMargin.Ticks);
			}
		}

		private ServiceBootstrapReadiness(string eventName, EventWaitHandle handle)
		{
			EventName = eventName;
			readyEvent = handle;
		}

		public string EventName { get; private set; }

		/// <summary>Create a random named signaled event with restrictive access and fail on collision.</summary>
		public static ServiceBootstrapReadiness CreateInstallerWaiter(string serviceName)
		{
			ValidateServiceName(serviceName);
			// The 32-hex-digit random suffix makes each name single-use. CaptureRequestedEventName
			// enforces the same prefix and format.
			var name = EventPrefix + serviceName + "." + Guid.NewGuid().ToString("N");
			bool created;
			var security = CreateSecurity();
			// The event starts unsignaled and is manual-reset, so once the service sets it, every
			// later IsReady call returns true.
			var handle = new EventWaitHandle(false, EventResetMode.ManualReset, name, out created, security);
			// If created is false, another object already holds this name; the wait is refused
			// rather than trusting an event this call did not create.
			if (!created) {
				handle.Dispose();
				throw new InvalidOperationException("A unique service readiness event already exists.");
			}
			return new ServiceBootstrapReadiness(name, handle);
		}

		/// <summary>Create transport-bound service start arguments without logging their value.</summary>
		public static string[] CreateStartArguments(ServiceBootstrapReadiness waiter)
		{
			if (waiter == null || string.IsNullOrWhiteSpace(waiter.EventName)) {
				throw new ArgumentNullException("waiter");
			}
			return new[] { ArgumentPrefix + waiter.EventName };
		}

		/// <summary>Read only the exact installer-created argument; unrelated arguments are ignored.</summary>
		public static string CaptureRequestedEventName(string[] args, string serviceName)
		{
			ValidateServiceName(serviceName);
			if (args == null) { return null; }
			var requiredPrefix = EventPrefix + serviceName + ".";
			foreach (var argument in args) {
				if (string.IsNullOrWhiteSpace(argument) ||
					!argument.StartsWith(ArgumentPrefix, StringComparison.Ordinal)) {
					continue;
				}
				var candidate = argument.Substring(ArgumentPrefix.Length);
				// A matching argument prefix with the wrong service or event prefix throws instead
				// of being skipped, so a malformed request is not silently ignored.
				if (!candidate.StartsWith(requiredPrefix, StringComparison.Ordinal)) {
					throw new ArgumentException("The service readiness event name is invalid.");
				}
				var token = candidate.Substring(requiredPrefix.Length);
				Guid parsedGuid;
				// The length check rejects GUID forms other than 32 hex digits, whatever
				// TryParseExact would accept.
				if (token.Length != 32 || !Guid.TryParseExact(token, "N", out parsedGuid)) {
					throw new ArgumentException("The service readiness event token is invalid.");
				}
				// Only the first matching argument is used.
				return candidate;
			}
			return null;
		}

		/// <summary>Open only the service-start transport endpoint with signal-only access.</summary>
		public static ServiceBootstrapReadiness OpenServicePublisher(string eventName)
		{
			// A missing name returns null, so a service started without the argument does not
			// publish readiness.
			if (string.IsNullOrWhiteSpace(eventName)) { return null; }
			var handle = EventWaitHandle.OpenExisting(
				eventName,
				EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize);
			return new ServiceBootstrapReadiness(eventName, handle);
		}

		/// <summary>Signal only after the host has started its contract consumers.</summary>
		public void SignalReady()
		{
			if (!readyEvent.Set()) {
				throw new InvalidOperationException("The service readiness event could not be signaled.");
			}
		}

		/// <summary>Non-blocking pure observer; never enters the wrapped runtime-initialization call.</summary>
		public bool IsReady()
		{
			// A zero timeout makes this a non-blocking check that never consumes the manual-reset
			// signal.
			return readyEvent.WaitOne(TimeSpan.Zero);
		}

		/// <summary>
		/// Run an opaque third-party operation outside the observer. Timeout abandons only the helper
		/// thread, never the event and never resumes the wrapped runtime work.
		/// </summary>
		public static bool TryRunBounded(Action operation, TimeSpan timeout, out string failureType)
		{
			if (operation == null) { throw new ArgumentNullException("operation"); }
			if (timeout <= TimeSpan.Zero) { throw new ArgumentOutOfRangeException("timeout"); }
			Exception failure = null;
			using (var completed = new ManualResetEvent(false)) {
				var worker = new Thread(
					delegate() {
						try { operation(); } catch (Exception exception) { failure = exception; } finally {
							try { completed.Set(); } catch (ObjectDisposedException) { }
						}
					});
				worker.IsBackground = true;
				worker.Start();
				// On timeout the worker keeps running as a background thread. The finally in the
				// worker tolerates the event already being disposed when it finishes late.
				if (!completed.WaitOne(timeout)) {
					failureType = typeof(TimeoutException).FullName;
					return false;
				}
			}
			// Reading failure after the wait is ordered by the completed signal, so the worker's
			// assignment is visible here.
			if (failure != null) {
				failureType = failure.GetType().FullName;
				return false;
			}
			failureType = null;
			return true;
		}

		public void Dispose()
		{
			readyEvent.Dispose();
		}

		private static EventWaitHandleSecurity CreateSecurity()
		{
			var service = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
			var administrators = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
			var security = new EventWaitHandleSecurity();
			// Protecting the ACL with no inherited rules leaves only LocalSystem and
			// Administrators with access.
			security.SetAccessRuleProtection(true, false);
			security.AddAccessRule(new EventWaitHandleAccessRule(
				service, EventWaitHandleRights.FullControl, AccessControlType.Allow));
			security.AddAccessRule(new EventWaitHandleAccessRule(
				administrators, EventWaitHandleRights.FullControl, AccessControlType.Allow));
			return security;
		}

		private static void ValidateServiceName(string serviceName)
		{
			if (string.IsNullOrWhiteSpace(serviceName)) { throw new ArgumentNullException("serviceName"); }
			foreach (var character in serviceName) {
				// Only letters, digits and underscore are accepted, so a service name cannot add
				// separators to the event name.
				if (!char.IsLetterOrDigit(character) && character != '_') {
					throw new ArgumentException("The service name is invalid.");
				}
			}
		}
	}

	/// <summary>Small deterministic aggregate guard kept source-compatible with .NET 3.5.</summary>
	public static class RuntimeActivationGate
	{
		public static bool WaitForAll(
			int serviceCount,
			TimeSpan timeout,
			Func<int, bool> isReady,
			Func<int, bool> isRunning)
		{
			var stopwatch = Stopwatch.StartNew();
			return WaitForAll(
				serviceCount,
				timeout,
				isReady,
				isRunning,
				() => stopwatch.Elapsed,
				delay => Thread.Sleep(delay));
		}

		/// <summary>Clock/delay-injected decision function.</summary>
		public static bool WaitForAll(
			int serviceCount,
			TimeSpan timeout,
			Func<int, bool> isReady,
			Func<int, bool> isRunning,
			Func<TimeSpan> elapsed,
			Action<TimeSpan> delay)
		{
			if (serviceCount <= 0) { throw new ArgumentOutOfRangeException("serviceCount"); }
			if (timeout <= TimeSpan.Zero) { throw new ArgumentOutOfRangeException("timeout"); }
			if (isReady == null || isRunning == null || elapsed == null || delay == null) {
				throw new ArgumentNullException("readiness gate delegate");
			}
			var ready = new bool[serviceCount];
			while (elapsed() < timeout) {
				var all = true;
				for (var index = 0; index < serviceCount; index++) {
					if (!isRunning(index)) { return false; }
					// Readiness latches per service: once seen, it is not polled again. The
					// running state is checked on every pass, and any stopped service fails at
					// once.
					if (!ready[index]) { ready[index] = isReady(index); }
					all &= ready[index];
				}
				if (all) { return true; }
				var remaining = timeout - elapsed();
				if (remaining <= TimeSpan.Zero) { break; }
				// Polls every 100ms at most, shortened so that the last sleep ends exactly at the
				// timeout.
				delay(remaining < TimeSpan.FromMilliseconds(100) ? remaining : TimeSpan.FromMilliseconds(100));
			}
			return false;
		}

		public static bool RetryUntilExact(TimeSpan timeout, Func<bool> tryObserve)
		{
			var stopwatch = Stopwatch.StartNew();
			return RetryUntilExact(
				timeout,
				tryObserve,
				() => stopwatch.Elapsed,
				delay => Thread.Sleep(delay));
		}

		/// <summary>Retry an observation until it succeeds within the timeout.</summary>
		public static bool RetryUntilExact(
			TimeSpan timeout, Func<bool> tryObserve, Func<TimeSpan> elapsed, Action<TimeSpan> delay)
		{
			if (timeout <= TimeSpan.Zero) { throw new ArgumentOutOfRangeException("timeout"); }
			if (tryObserve == null || elapsed == null || delay == null) {
				throw new ArgumentNullException("bounded retry delegate");
			}
			while (elapsed() < timeout) {
				var exact = tryObserve();
				var observed = elapsed();
				// A success observed only after the timeout has passed is rejected, so a slow
				// observation cannot stretch the bound.
				if (exact && observed <= timeout) { return true; }
				var remaining = timeout - observed;
				if (remaining <= TimeSpan.Zero) { break; }
				delay(remaining < TimeSpan.FromMilliseconds(100) ? remaining : TimeSpan.FromMilliseconds(100));
			}
			return false;
		}

		/// <summary>
		/// Continuous positive-lifecycle dwell starting from an observed exact mixed cohort.
		/// The measured clock is a process-local stopwatch started by this call.
		/// </summary>
		public static bool WaitForStable(
			int serviceCount,
			TimeSpan stableDuration,
			Func<int, bool> isRunning)
		{
			var stopwatch = Stopwatch.StartNew();
			return WaitForStable(serviceCount, stableDuration, isRunning, () => true, () => stopwatch.Elapsed, delay => Thread.Sleep(delay));
		}

		/// <summary>Call only after an exact observation if the caller must remain cancellable.</summary>
		public static bool WaitForStable(
			int serviceCount,
			TimeSpan stableDuration,
			Func<int, bool> isRunning,
			Func<bool> canContinue)
		{
			var stopwatch = Stopwatch.StartNew();
			return WaitForStable(
				serviceCount,
				stableDuration,
				isRunning,
				canContinue,
				() => stopwatch.Elapsed,
				delay => Thread.Sleep(delay));
		}

		public static bool WaitForStable(
			int serviceCount,
			TimeSpan stableDuration,
			Func<int, bool> isRunning,
			Func<TimeSpan> elapsed,
			Action<TimeSpan> delay)
		{
			return WaitForStable(
				serviceCount,
				stableDuration,
				isRunning,
				() => true,
				elapsed,
				delay);
		}

		/// <summary>
		/// Bounded non-blocking dwell over one caller-owned reader/actuator lease. The optional
		/// caller cancellation is polled before and after every delay; a stable clock value cannot
		/// authorize returning after cancellation or lease loss.
		/// </summary>
		public static bool WaitForStable(
			int serviceCount,
			TimeSpan stableDuration,
			Func<int, bool> isRunning,
			Func<bool> canContinue,
			Func<TimeSpan> elapsed,
			Action<TimeSpan> delay)
		{
			if (serviceCount <= 0) { throw new ArgumentOutOfRangeException("serviceCount"); }
			if (stableDuration <= TimeSpan.Zero) { throw new ArgumentOutOfRangeException("stableDuration"); }
			if (isRunning == null || canContinue == null || elapsed == null || delay == null) {
				throw new ArgumentNullException("stable dwell delegate");
			}
			while (elapsed() < stableDuration) {
				if (!canContinue()) { return false; }
				for (var index = 0; index < serviceCount; index++) {
					if (!isRunning(index)) { return false; }
				}
				var remaining = stableDuration - elapsed();
				if (remaining <= TimeSpan.Zero) { break; }
				delay(remaining < TimeSpan.FromMilliseconds(100) ? remaining : TimeSpan.FromMilliseconds(100));
			}
			// The final check repeats cancellation and running-state after the last delay, so the
			// elapsed clock alone never yields true.
			if (!canContinue()) { return false; }
			for (var index = 0; index < serviceCount; index++) {
				if (!isRunning(index)) { return false; }
			}
			// Both the final cancellation check and the elapsed check are required, because
			// cancellation can happen between the checks above.
			return canContinue() && elapsed() >= stableDuration;
		}

		/// <summary>
		/// Repair a disappeared/mismatched runtime cohort before entering the continuous-stable
		/// phase. A brief observation, including an exact single-member snapshot, still does not
		/// authorize success until the remaining duration elapses and every member remains exact.
		/// An observation that takes longer than the maximum observation duration counts as not exact.
		/// </summary>
		public static bool RepairUntilStable(
			TimeSpan stableDuration,
			TimeSpan maximumObservationDuration,
			Action repair,
			Func<bool> isExact,
			Func<bool> canContinue)
		{
			var stopwatch = Stopwatch.StartNew();
			return RepairUntilStable(
				stableDuration,
				maximumObservationDuration,
				repair,
				isExact,
				canContinue,
				() => stopwatch.Elapsed,
				delay => Thread.Sleep(delay));
		}

		/// <summary>
		/// Caller loops own their fixed bounds. This never autonomously exhausts inside the loop:
		/// an observed exact runtime can still lose its tail and return to repair.
		/// </summary>
		public static bool RepairUntilStable(
			TimeSpan stableDuration,
			TimeSpan maximumObservationDuration,
			Action repair,
			Func<bool> isExact,
			Func<bool> canContinue,
			Func<TimeSpan> elapsed,
			Action<TimeSpan> delay)
		{
			if (stableDuration <= TimeSpan.Zero) { throw new ArgumentOutOfRangeException("stableDuration"); }
			if (maximumObservationDuration <= TimeSpan.Zero) {
				throw new ArgumentOutOfRangeException("maximumObservationDuration");
			}
			if (repair == null || isExact == null || canContinue == null ||
				elapsed == null || delay == null) {
				throw new ArgumentNullException("quiescence gate delegate");
			}
			while (canContinue()) {
				repair();
				if (!canContinue()) { return false; }
				var observationStart = elapsed();
				// An exact result that arrives too late is treated as not exact, so a hung probe
				// cannot authorize entering the dwell.
				if (!isExact() || elapsed() - observationStart > maximumObservationDuration) {
					if (!canContinue()) { return false; }
					delay(TimeSpan.FromMilliseconds(100));
					continue;
				}
				var observed = elapsed();
				// The dwell is measured from the first exact observation; any non-exact poll
				// breaks out and loops back to repair, so this method never gives up on its own.
				while (canContinue()) {
					var satisfied = elapsed() - observed;
					if (satisfied >= stableDuration) {
						observationStart = elapsed();
						// After the full duration, one more exact, in-time observation is
						// required, because a stable clock alone does not prove the cohort is
						// still intact.
						if (isExact() && elapsed() - observationStart <= maximumObservationDuration) {
							// Cancellation is rechecked last, so a cancel that arrives during the
							// final observation still returns false.
							return canContinue();
						}
						break;
					}
					var remaining = stableDuration - satisfied;
					delay(remaining < TimeSpan.FromMilliseconds(100) ? remaining : TimeSpan.FromMilliseconds(100));
					observationStart = elapsed();
					if (!isExact() || elapsed() - observationStart > maximumObservationDuration) { break; }
				}
			}
			return false;
		}
	}
}
