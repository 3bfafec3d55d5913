using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
	/// <summary>
	/// Startup barrier between an installer and a service: the installer
	/// creates a uniquely named, access-restricted event and passes its name
	/// to the service as a start argument; the service signals it when ready.
	/// </summary>
	public sealed class ServiceBootstrapReadiness : IDisposable
	{
		private const string ArgumentPrefix =
			"--cc-bootstrap-ready-event=";
		private const string EventPrefix =
			"Global\\Dravobex.ContentCentral.BootstrapReady.";

		/// <summary>
		/// Maximum service-side attempts while initializing global runtime
		/// (three need at most two delays of two seconds).
		/// </summary>
		public const int RuntimeInitializationMaxAttempts = 3;

		private readonly EventWaitHandle readyEvent;

		/// <summary>Service-side delay between retryable runtime attempts.</summary>
		public static TimeSpan RuntimeInitializationRetryDelay
		{
			// 3 attempts with 2 seconds between them means at most 4 seconds of delay in total.
			get { return TimeSpan.FromSeconds(2); }
		}

		/// <summary>Installer wait for a single runtime initialization attempt.</summary>
		public static TimeSpan InstallerRuntimeInitializationTimeout
		{
			get { return TimeSpan.FromSeconds(120); }
		}

		/// <summary>
		/// Installer wait for the bounded database readiness read.
		/// </summary>
		public static TimeSpan InstallerDatabaseReadinessTimeout
		{
			get { return TimeSpan.FromSeconds(15); }
		}

		/// <summary>
		/// Margin absorbing event signal and report propagation after
		/// service-side runtime work completes.
		/// </summary>
		public static TimeSpan InstallerAggregateReadinessMargin
		{
			get { return TimeSpan.FromSeconds(15); }
		}

		/// <summary>
		/// Total installer wait: three runtime initialization attempts, two
		/// retry delays, the database readiness read and the margin.
		/// </summary>
		public static TimeSpan InstallerAggregateReadinessTimeout
		{
			get
			{
				// 120×3 + 2×2 + 15 + 15 = 394 seconds. If any component changes, this total
				// follows automatically.
				return TimeSpan.FromTicks(
					InstallerRuntimeInitializationTimeout.Ticks * 3L +
					RuntimeInitializationRetryDelay.Ticks * 2L +
					InstallerDatabaseReadinessTimeout.Ticks +
					InstallerAggregateReadinessMargin.Ticks);
			}
		}

		private ServiceBootstrapReadiness(
			string eventName, EventWaitHandle handle)
		{
			EventName = eventName;
			readyEvent = handle;
		}

		/// <summary>Name of the readiness event.</summary>
		public string EventName { get; private set; }

		/// <summary>
		/// Installer-side waiter. A new random token is created for every
		/// install attempt and the event must not already exist.
		/// </summary>
		public static ServiceBootstrapReadiness CreateInstallerWaiter(
			string serviceName)
		{
			ValidateServiceName(serviceName);
			// The token is a Guid in "N" format (32 hex digits, no dashes). Together with the
			// Global\ prefix, this makes the name unique across sessions on each install attempt.
			string eventName = EventPrefix + serviceName + "." +
				Guid.NewGuid().ToString("N");
			bool created;
			EventWaitHandleSecurity security = CreateSecurity();
			// The event is manual-reset, so once signaled it stays signaled, and later IsReady
			// checks still see it.
			EventWaitHandle handle = new EventWaitHandle(
				false,
				EventResetMode.ManualReset,
				eventName,
				out created,
				security);
			// If an event with this name already exists, someone else holds that object. Using it
			// could let a foreign object signal readiness, so the call fails instead.
			if (!created)
			{
				handle.Dispose();
				throw new InvalidOperationException(
					"A unique service readiness event already exists.");
			}
			return new ServiceBootstrapReadiness(eventName, handle);
		}

		public static string[] CreateStartArguments(
			ServiceBootstrapReadiness waiter)
		{
			if (waiter == null || string.IsNullOrWhiteSpace(waiter.EventName))
			{
				throw new ArgumentNullException("waiter");
			}
			// This must stay the exact form that CaptureRequestedEventName parses.
			return new[] { ArgumentPrefix + waiter.EventName };
		}

		/// <summary>
		/// Reads only the exact service-host argument. Malformed or mismatched
		/// values fail closed before any runtime work begins.
		/// </summary>
		public static string CaptureRequestedEventName(
			string[] args, string serviceName)
		{
			ValidateServiceName(serviceName);
			if (args == null)
			{
				return null;
			}
			string expectedPrefix = EventPrefix + serviceName + ".";
			foreach (string arg in args)
			{
				if (string.IsNullOrWhiteSpace(arg) ||
					!arg.StartsWith(
						ArgumentPrefix, StringComparison.Ordinal))
				{
					continue;
				}
				string eventName = arg.Substring(ArgumentPrefix.Length);
				// The name must belong to this service. That stops an argument from steering the
				// service into signaling another service's event.
				if (!eventName.StartsWith(
						expectedPrefix, StringComparison.Ordinal))
				{
					throw new ArgumentException(
						"The service readiness event name is invalid.");
				}
				string token = eventName.Substring(expectedPrefix.Length);
				Guid guid;
				// The length check also rejects Guid formats that TryParseExact would not accept
				// as "N".
				if (token.Length != 32 ||
					!Guid.TryParseExact(token, "N", out guid))
				{
					throw new ArgumentException(
						"The service readiness event token is invalid.");
				}
				return eventName;
			}
			return null;
		}

		/// <summary>
		/// Service-side publisher. The event must already exist; it is opened
		/// with modify and synchronize rights only.
		/// </summary>
		public static ServiceBootstrapReadiness OpenServicePublisher(
			string eventName)
		{
			if (string.IsNullOrWhiteSpace(eventName))
			{
				return null;
			}
			// This throws if the event does not exist, because the service must never create it
			// itself. With Modify rights it can set the event but cannot change its ACL.
			EventWaitHandle handle = EventWaitHandle.OpenExisting(
				eventName,
				EventWaitHandleRights.Modify |
				EventWaitHandleRights.Synchronize);
			return new ServiceBootstrapReadiness(eventName, handle);
		}

		/// <summary>
		/// Accepts only LocalSystem and local Administrators, with no
		/// inherited ACEs, so nothing else on the host can open the
		/// synchronization object.
		/// </summary>
		private static EventWaitHandleSecurity CreateSecurity()
		{
			SecurityIdentifier system = new SecurityIdentifier(
				WellKnownSidType.LocalSystemSid, null);
			SecurityIdentifier administrators = new SecurityIdentifier(
				WellKnownSidType.BuiltinAdministratorsSid, null);
			EventWaitHandleSecurity security =
				new EventWaitHandleSecurity();
			// true removes inherited ACEs, and false means none are copied in, so only the two
			// rules below apply.
			security.SetAccessRuleProtection(true, false);
			security.AddAccessRule(new EventWaitHandleAccessRule(
				system,
				EventWaitHandleRights.FullControl,
				AccessControlType.Allow));
			security.AddAccessRule(new EventWaitHandleAccessRule(
				administrators,
				EventWaitHandleRights.FullControl,
				AccessControlType.Allow));
			return security;
		}

		/// <summary>
		/// Restricts service names to letters, digits and underscores so the
		/// event-name prefix and token composition stay well formed.
		/// </summary>
		private static void ValidateServiceName(string serviceName)
		{
			if (string.IsNullOrWhiteSpace(serviceName))
			{
				throw new ArgumentNullException("serviceName");
			}
			foreach (char character in serviceName)
			{
				// Backslashes and dots are rejected, since they would change the meaning of the
				// namespace and of the separators in the event name.
				if (!char.IsLetterOrDigit(character) && character != '_')
				{
					throw new ArgumentException(
						"The service name is invalid.");
				}
			}
		}

		public void SignalReady()
		{
			if (!readyEvent.Set())
			{
				throw new InvalidOperationException(
					"The service readiness event could not be signaled.");
			}
		}

		public bool IsReady()
		{
			// A zero timeout polls without blocking.
			return readyEvent.WaitOne(TimeSpan.Zero);
		}

		/// <summary>
		/// Runs a probe on an isolated background thread and returns within a
		/// hard outer bound even when the probe hangs. A probe still running
		/// after the bound is left behind on its background thread.
		/// </summary>
		public static bool TryRunBounded(Action operation, TimeSpan timeout, out string failureType)
		{
			if (operation == null)
			{
				throw new ArgumentNullException("operation");
			}
			if (timeout <= TimeSpan.Zero)
			{
				throw new ArgumentOutOfRangeException("timeout");
			}
			// failure is written by the probe thread and read only after completed has been
			// signaled, so the read sees the write.
			Exception failure = null;
			using (ManualResetEvent completed = new ManualResetEvent(false))
			{
				Thread probeThread = new Thread(() =>
				{
					try
					{
						operation();
					}
					catch (Exception exception)
					{
						failure = exception;
					}
					finally
					{
						// After a timeout, the using block may already have disposed the event, so
						// a late Set is ignored.
						try
						{
							completed.Set();
						}
						catch (ObjectDisposedException)
						{
						}
					}
				});
				// A background thread cannot keep the process alive if the probe hangs past the
				// bound.
				probeThread.IsBackground = true;
				probeThread.Start();
				if (!completed.WaitOne(timeout))
				{
					// On timeout the probe keeps running and its eventual outcome is never
					// reported.
					failureType = typeof(TimeoutException).FullName;
					return false;
				}
			}
			if (failure != null)
			{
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
	}
}
