/*
 * Lets an installer wait until a service it starts has finished bootstrapping, using a named
 * global manual-reset event. The installer calls CreateInstallerWaiter to create a uniquely named
 * event, passes the name to the service through CreateStartArguments, and polls IsReady. The
 * service reads and checks the name with CaptureRequestedEventName, opens the event with
 * OpenServicePublisher, and calls SignalReady. TryRunBounded and the timeout constants let callers
 * put a time limit on initialization work.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
	public sealed class ServiceBootstrapReadiness : IDisposable
	{
		private const string ArgumentPrefix = "--cc-bootstrap-ready-event=";
		private const string EventPrefix = "Global\\Dravobex.ContentCentral.BootstrapReady.";
		public const int RuntimeInitializationMaxAttempts = 3;
		public static TimeSpan RuntimeInitializationRetryDelay => TimeSpan.FromSeconds(2);
		public static TimeSpan InstallerRuntimeInitializationTimeout => TimeSpan.FromSeconds(120);
		public static TimeSpan InstallerDatabaseReadinessTimeout => TimeSpan.FromSeconds(15);
		public static TimeSpan InstallerAggregateReadinessMargin => TimeSpan.FromSeconds(15);
		/// <summary>
		/// This adds up every runtime attempt, the delays between attempts, the database check and
		/// a margin: 120×3 + 2×2 + 15 + 15 = 394 seconds.
		/// </summary>
		public static TimeSpan InstallerAggregateReadinessTimeout { get { return TimeSpan.FromTicks(InstallerRuntimeInitializationTimeout.Ticks * RuntimeInitializationMaxAttempts + RuntimeInitializationRetryDelay.Ticks * (RuntimeInitializationMaxAttempts - 1) + InstallerDatabaseReadinessTimeout.Ticks + InstallerAggregateReadinessMargin.Ticks); } }
		private readonly EventWaitHandle readyEvent;

		private ServiceBootstrapReadiness(string eventName, EventWaitHandle handle)
		{
			EventName = eventName;
			readyEvent = handle;
		}

		public string EventName { get; private set; }

		public static ServiceBootstrapReadiness CreateInstallerWaiter(string serviceName)
		{
			ValidateServiceName(serviceName);
			// The compact "N" GUID (32 hex digits) gives each install run its own event, for
			// example ...BootstrapReady.MySvc.<32 hex>.
			var eventName = EventPrefix + serviceName + "." + Guid.NewGuid().ToString("N");
			bool created;
			var security = CreateSecurity();
			var handle = new EventWaitHandle(
				false,
				EventResetMode.ManualReset,
				eventName,
				out created,
				security);
			// When created is false, an event with this name already existed and its owner and ACL
			// were not set here. The handle is released and creation fails.
			if (!created)
			{
				handle.Dispose();
				throw new InvalidOperationException("A unique service readiness event already exists.");
			}
			return new ServiceBootstrapReadiness(eventName, handle);
		}

		public static string[] CreateStartArguments(ServiceBootstrapReadiness waiter)
		{
			if (waiter == null || string.IsNullOrWhiteSpace(waiter.EventName))
			{
				throw new ArgumentNullException(nameof(waiter));
			}
			return new[] { ArgumentPrefix + waiter.EventName };
		}

		public static string CaptureRequestedEventName(string[] args, string serviceName)
		{
			ValidateServiceName(serviceName);
			if (args == null)
			{
				return null;
			}
			// The name must contain this exact service name, so an event meant for another service
			// throws instead of being skipped.
			var expectedPrefix = EventPrefix + serviceName + ".";
			// Only the first argument that starts with the prefix is checked. Any later ones are
			// never read.
			for (var i = 0; i < args.Length; i++)
			{
				var argument = args[i];
				if (string.IsNullOrWhiteSpace(argument) || !argument.StartsWith(ArgumentPrefix, StringComparison.Ordinal))
				{
					continue;
				}
				var eventName = argument.Substring(ArgumentPrefix.Length);
				if (!eventName.StartsWith(expectedPrefix, StringComparison.Ordinal))
				{
					throw new ArgumentException("The service readiness event name is invalid.");
				}
				var token = eventName.Substring(expectedPrefix.Length);
				// The token must be exactly the 32-digit "N" GUID form that CreateInstallerWaiter
				// writes.
				if (token.Length != 32 || !Guid.TryParseExact(token, "N", out var _))
				{
					throw new ArgumentException("The service readiness event token is invalid.");
				}
				return eventName;
			}
			return null;
		}

		public static ServiceBootstrapReadiness OpenServicePublisher(string eventName)
		{
			if (string.IsNullOrWhiteSpace(eventName))
			{
				return null;
			}
			// This asks only for the rights needed to set and wait on the event. It throws if the
			// event does not exist or access is denied.
			var handle = EventWaitHandle.OpenExisting(
				eventName,
				EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize);
			return new ServiceBootstrapReadiness(eventName, handle);
		}

		public void SignalReady()
		{
			if (!readyEvent.Set())
			{
				throw new InvalidOperationException("The service readiness event could not be signaled.");
			}
		}

		public bool IsReady()
		{
			// A zero timeout checks without blocking. Because the event is manual-reset, once it
			// is set it stays signalled for every later check.
			return readyEvent.WaitOne(TimeSpan.Zero);
		}

		public static bool TryRunBounded(Action operation, TimeSpan timeout, out string failureType)
		{
			if (operation == null)
			{
				throw new ArgumentNullException(nameof(operation));
			}
			if (timeout <= TimeSpan.Zero)
			{
				throw new ArgumentOutOfRangeException(nameof(timeout));
			}
			Exception failure = null;
			// The operation runs on a background thread, so a hung operation cannot keep the
			// process alive. The caller waits at most timeout for it.
			using (var completed = new ManualResetEvent(false))
			{
				var worker = new Thread(() =>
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
						// After a timeout, the using block has already disposed completed, so a
						// late Set throws ObjectDisposedException. The exception is swallowed so
						// the abandoned thread can finish.
						try
						{
							completed.Set();
						}
						catch (ObjectDisposedException)
						{
						}
					}
				}) { IsBackground = true };
				worker.Start();
				// On timeout the worker keeps running, and the caller gets only the full type name
				// of TimeoutException.
				if (!completed.WaitOne(timeout))
				{
					failureType = typeof(TimeoutException).FullName;
					return false;
				}
			}
			// If the operation finished but threw, the caller gets the exception's full type name,
			// not the exception object.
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

		private static EventWaitHandleSecurity CreateSecurity()
		{
			var system = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
			var administrators = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
			var security = new EventWaitHandleSecurity();
			// This blocks inheritance and discards inherited rules, so only the SYSTEM and
			// Administrators rules below grant access.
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
		/// Only letters, digits and underscore are allowed, so a service name cannot add dots or
		/// backslashes to the event name.
		/// </summary>
		private static void ValidateServiceName(string serviceName)
		{
			if (string.IsNullOrWhiteSpace(serviceName))
			{
				throw new ArgumentNullException(nameof(serviceName));
			}
			for (var i = 0; i < serviceName.Length; i++)
			{
				var ch = serviceName[i];
				if (!char.IsLetterOrDigit(ch) && ch != '_')
				{
					throw new ArgumentException("The service name is invalid.");
				}
			}
		}
	}
}
