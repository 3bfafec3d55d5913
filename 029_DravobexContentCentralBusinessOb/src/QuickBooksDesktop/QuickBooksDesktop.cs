/*
 * Connects to a QuickBooks Desktop company file through the QBFC COM library so the rest of the
 * program can test the link, read list values, run lookups and post bills and checks. Every public
 * data method first calls OpenConnection, which reuses a live session or rebuilds one from the
 * company file location stored in the integration application's settings. Opening arms a one-shot
 * timer that kills QuickBooks processes and calls a caller-supplied handler if BeginSession hangs.
 * The QuickBooks process that appeared during opening is remembered so CloseConnection, Dispose or
 * Abandon can shut it down. Query results are read back by reflection and turned into strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Principal;
using System.Management;
using System.Threading;
using QBFC16Lib;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	/// <summary>
	/// Holds at most one session manager and one tracked QuickBooks process at a time. It is not
	/// locked for concurrent use; only the BeginSession timeout timer runs on another thread, and
	/// it coordinates through the volatile pending flag and the interlocked session counter. After
	/// Dispose or Abandon, any call that opens a connection throws ObjectDisposedException.
	/// </summary>
	public class QuickBooksDesktop : IDisposable
	{
		#region Constants

		/// <summary>
		/// Exposed for callers that clean up expired integration tasks; nothing in this class reads
		/// it.
		/// </summary>
		public static readonly IntegrationServiceTask.TaskType[] DeletableExpiredTasks =
			new[] {IntegrationServiceTask.TaskType.RetrieveListData, IntegrationServiceTask.TaskType.PerformLookup};
		
		/// <summary>
		/// Bit flags, so usages combine with bitwise OR and are tested with bitwise AND.
		/// </summary>
		[Flags]
		public enum OperationUsage
		{
			FieldList = 0x1,
			FieldLookup = 0x2,
			/// <summary>
			/// Equals FieldList | FieldLookup (0x1 | 0x2 = 0x3), so a value holding both bits
			/// compares equal to this member.
			/// </summary>
			FieldListAndLookup = 0x3,
			/// <summary>
			/// A separate bit; combining it with FieldList gives 0x5, which has no named member.
			/// </summary>
			ExportData = 0x4
		}
		
		#endregion

		#region Properties

		public IntegrationApplication IntegrationApp
		{
			get { return _app; }
		}

		public bool ConfigurationDataIsPresent
		{
			// Both a non-empty company file path and an AuthorizationCompleted value of true are
			// needed; a null authorization flag counts as false through GetValueOrDefault.
			get { return (!string.IsNullOrEmpty(CompanyFileLocation) && AuthorizationCompleted.GetValueOrDefault()); }
		}

		public string Company
		{
			// Every access goes to the integration application record, so this class caches no
			// setting values; a setter's write is what the next getter reads back.
			get { return ((IntegrationApplicationKeyValuePair) _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.Company)).ValueString; }
			set { _app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.Company, value); }
		}

		public string CompanyFileLocation
		{
			get { return ((IntegrationApplicationKeyValuePair) _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.CompanyFileLocation)).ValueString; }
			set { _app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.CompanyFileLocation, value); }
		}

		public int? ConnectionIdleTimeoutInSeconds
		{
			get { return ((IntegrationApplicationKeyValuePair) _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.ConnectionIdleTimeoutInSeconds)).ValueInt; }
			set { _app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.ConnectionIdleTimeoutInSeconds, value); }
		}

		public DateTime? LastConnectionRelatedServiceRestartTimeUtc
		{
			get { return ((IntegrationApplicationKeyValuePair) _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.LastConnectionRelatedServiceRestartTimeUtc)).ValueDateTime; }
			set { _app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.LastConnectionRelatedServiceRestartTimeUtc, value); }
		}

		public bool? AuthorizationCompleted
		{
			// Nullable, so "never recorded" stays distinct from false; ConfigurationDataIsPresent
			// treats both the same.
			get { return ((IntegrationApplicationKeyValuePair) _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.AuthorizationCompleted)).ValueBool; }
			set { _app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.AuthorizationCompleted, value); }
		}

		public bool IsConnectionOpen
		{
			// Set to true just before BeginSession is called, so it can be true while the session
			// is still starting or after BeginSession has failed.
			get { return _connectionOpen; }
		}

		/// <summary>
		/// The number of times BeginSession has been called on this instance.
		/// </summary>
		public int BeginSessionCount
		{
			// CompareExchange with 0 and 0 leaves the field unchanged and returns its current
			// value, giving an atomic read from any thread.
			get { return Interlocked.CompareExchange(ref _beginSessionCount, 0, 0); }
		}

		public bool IsBeginSessionPending
		{
			// True only while OpenConnectionCore is inside BeginSession; the finally block clears
			// it whether BeginSession returns or throws.
			get { return _beginSessionPending; }
		}
		
		#endregion

		/// <summary>
		/// Used when the FileOpenTimeoutInSeconds setting is missing or not positive.
		/// </summary>
		private const int DefaultFileOpenTimeoutSeconds = 30;

		private const string PassPhraseForId = "PASSPHRASE_PLACEHOLDER";
		private const string InitVectorForId = "INIT_VECTOR_PLACEHOLDER";

		/// <summary>
		/// Created fresh on each reconnect and released by FreeUnmanagedResources; null means no
		/// COM object is held.
		/// </summary>
		private QBSessionManager _sessionManager;
		/// <summary>
		/// Id of the QuickBooks process that appeared while this instance opened its connection;
		/// null when none was detected or after the tree has been killed.
		/// </summary>
		private int? _processId;
		/// <summary>
		/// Due time, in milliseconds, of the BeginSession watchdog timer; fixed at construction
		/// from the settings.
		/// </summary>
		private int _fileOpenTimeoutInMs;

		private IntegrationApplication _app;
		/// <summary>
		/// Invoked on a thread-pool thread with the attempt number when BeginSession exceeds the
		/// timeout; null disables the watchdog entirely.
		/// </summary>
		private readonly Action<int> _qbdBeginSessionTimeoutHandler;
		/// <summary>
		/// Tracked separately from _connectionOpen because the connection and the session are
		/// opened and closed in two steps, and either step can fail on its own.
		/// </summary>
		private bool _sessionBegun;
		private bool _connectionOpen;
		/// <summary>
		/// Volatile because the timer callback reads it from another thread to tell whether
		/// BeginSession is still blocking.
		/// </summary>
		private volatile bool _beginSessionPending;
		/// <summary>
		/// Counts BeginSession attempts; it is changed only through Interlocked and read through
		/// Volatile or CompareExchange so the timer thread sees current values.
		/// </summary>
		private int _beginSessionCount;
		/// <summary>
		/// Volatile so a disposal or abandonment on one thread stops later opens on another.
		/// </summary>
		private volatile bool _disposedValue;
		/// <summary>
		/// Set only while Dispose is closing the connection, so that an OpenConnection attempt
		/// during that window is refused as well.
		/// </summary>
		private volatile bool _disposing;

		/// <summary>
		/// Convenience overload whose handler ignores the attempt number; it forwards to the
		/// Action&lt;int&gt; constructor.
		/// </summary>
		public QuickBooksDesktop(Guid integrationApplicationId, Action qbdBeginSessionTimeoutHandler = null)
			: this(integrationApplicationId, WithOpenNumber(qbdBeginSessionTimeoutHandler)) {}

		/// <summary>
		/// Adapts a parameterless handler by wrapping it in a lambda that drops the number; null
		/// stays null, so no watchdog is armed.
		/// </summary>
		private static Action<int> WithOpenNumber(Action handler)
		{
			if (handler == null)
				return null;
			
			return openNumber => handler();
		}

		public QuickBooksDesktop(Guid integrationApplicationId, Action<int> qbdBeginSessionTimeoutHandler)
		{
			// The handler is stored before the record is loaded, so it is set even on the path
			// that throws below.
			_app = new IntegrationApplication();
			_qbdBeginSessionTimeoutHandler = qbdBeginSessionTimeoutHandler;

			// Loads the integration application row; a missing id throws instead of leaving an
			// object whose setting properties would have nothing to read.
			if (!_app.LoadByPrimaryKey(integrationApplicationId))
				throw new Exception(LocalizedResources.exception_integrations_CannotFindIntegrationApplication);

			// Read once here, so a later change to the timeout setting has no effect on this
			// instance.
			_fileOpenTimeoutInMs = GetFileOpenTimeoutInMs();
		}

		private int GetFileOpenTimeoutInMs()
		{
			var keyValuePair = _app.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.FileOpenTimeoutInSeconds);
			// Only a present, positive value is used: a setting of 45 gives 45 * 1000 = 45000 ms,
			// while a missing setting, 0 or -5 falls through to 30 * 1000 = 30000 ms.
			if (keyValuePair != null && keyValuePair.ValueInt.HasValue && keyValuePair.ValueInt.Value > 0)
			{
				return keyValuePair.ValueInt.Value*1000;
			}

			return DefaultFileOpenTimeoutSeconds*1000;
		}

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Standard dispose pattern: the managed path closes the connection and kills the tracked
		/// QuickBooks process, while the finalizer path only releases the COM object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					// Raised before closing so OpenConnectionCore refuses to reopen while the
					// close is under way.
					_disposing = true;
					try
					{
						CloseConnection();
					}
					catch
					{
						// Clearing the flag and rethrowing before _disposedValue is set leaves the
						// object undisposed, so a later Dispose call repeats the whole close.
						_disposing = false;
						// Make it so that we can try again.
						throw;
					}
				}

				// Reached on both paths; after a successful CloseConnection the session manager is
				// already null, so this does nothing there.
				FreeUnmanagedResources();
			}
			// Also set on the finalizer path, so a resurrected or re-entered object does no second
			// cleanup.
			_disposedValue = true;
		}

		~QuickBooksDesktop()
		{
			// The finalizer cannot safely call into other managed objects, so it passes false and
			// only releases the COM reference.
			Dispose(false);
		}

		#endregion

		/// <summary>
		/// Creates and saves a new QuickBooks Desktop integration application record and returns
		/// its generated id.
		/// </summary>
		public static Guid AddNewAndReturnId()
		{
			var app = new IntegrationApplication();
			app.AddNew();
			app.ApplicationEnum = IntegrationApplication.ApplicationType.QuickBooksDesktop;
			// Saved first so the record has an Id before the company setting is written against
			// it.
			app.Save();

			// Seeds the Company setting with a localized default; TestConnection later replaces it
			// with the real company name.
			app.UpdateSettingByKey(IntegrationApplication.QuickBooksDesktop_Key.Company, LocalizedResources.SR_DefaultCompany);

			return app.Id.Value;
		}

		private IMsgSetRequest GetMsgSetRequest()
		{
			// Passes the country and the qbXML major and minor version to the session manager;
			// needs _sessionManager to be non-null, so it may only be called after OpenConnection.
			return _sessionManager.CreateMsgSetRequest("US", 8, 0);
		}

		private void OpenConnection()
		{
			try
			{
				// Wraps the real open so every failure leaves it with the same marker in
				// Exception.Data.
				OpenConnectionCore();
			}
			catch (Exception ex)
			{
				// Writing the marker is itself guarded so a failure to annotate never replaces the
				// original exception.
				try
				{
					// This will allow code up stream to determine the type of failure.
					ex.Data["Dravobex.ContentCentral.QuickBooksDesktop.ConnectionOpeningFailure"] = true;
				}
				catch {}
				
				// A bare rethrow keeps the original stack trace for callers that inspect the
				// marked exception.
				throw;
			}
		}

		private void OpenConnectionCore()
		{
			// Refuses to reopen once Dispose has started or finished, or after Abandon, which also
			// sets _disposedValue.
			if (_disposedValue || _disposing)
				throw new ObjectDisposedException(GetType().FullName);
			
			// A connection that is open with a begun session is reused as is, so consecutive
			// public calls, and the nested lookups in GetLookupResults, share one session.
			if (!_connectionOpen || !_sessionBegun)
			{
				// A session manager left over from a half-finished open or close is torn down
				// before a new one is made.
				if (_sessionManager != null)
				{
					try
					{
						// CloseConnection also kills the tracked process tree and releases the COM
						// object on success.
						CloseConnection();
					}
					catch (Exception ex)
					{
						LogMessage("OpenConnection: error releasing a stale QuickBooks Desktop session before reconnecting.  Continuing.  Error:\n" + ex);
						// When a clean close fails, the COM reference is still released so the new
						// session manager does not sit beside a stale one.
						FreeUnmanagedResources();
					}
					// Both flags are reset even if CloseConnection threw partway and left one of
					// them set.
					_sessionBegun = false;
					_connectionOpen = false;
				}

				// Clears QuickBooks processes that the service account left in session 0 so they
				// cannot block the new session.
				KillServiceUserQuickBooksProcessesInSession0();

				Process[] preQbwProcesses = null;
				string qbwProcessesName = null;
				Timer connSessionTimer = null;
				
				try
				{
					// Resolves the session manager COM class from its class id and activates it
					// directly.
					Type type = Marshal.GetTypeFromCLSID(new Guid("51271FB0-43CE-46C0-97E0-F1205E99C594"));
					_sessionManager = (QBSessionManager) Activator.CreateInstance(type);

					// Snapshot of QuickBooks processes before opening; comparing it with the
					// snapshot in the finally block finds the process this open started. The
					// detected process name is kept in qbwProcessesName so the second lookup uses
					// the same name.
					preQbwProcesses = GetCurrentQbwProcessesSafe(ref qbwProcessesName);
					IMsgSetRequest request = GetMsgSetRequest();
					request.Attributes.OnError = ENRqOnError.roeContinue;
					// Opens the connection under the application name shown to the QuickBooks
					// user; the company file itself is chosen later by BeginSession.
					_sessionManager.OpenConnection("", "Content Central");

					// The BeginSession call has no timeout of its own, so a timer is the only way
					// to recover from a hang here.
					if (_qbdBeginSessionTimeoutHandler != null)
					{
						// The number this attempt will have once the counter is incremented below;
						// with a count of 3, openIndex is 4, and the increment at the next step
						// makes the count 4.
						var openIndex = Volatile.Read(ref _beginSessionCount) + 1;
						// One-shot watchdog: if it fires while this attempt is still pending, it
						// kills the QuickBooks process trees in session 0 and tells the owner
						// which attempt timed out.
						connSessionTimer = new Timer(state =>
						{
							// Bail if we're not actually pending (may be a race condition)
							// or if the session count has advanced from where we're guarded.
							if (!_beginSessionPending || Volatile.Read(ref _beginSessionCount) != openIndex)
								return;

							LogMessage("Quickbooks Desktop's BeginSession timed out.  Attempting to resolve by killing all Quickbooks Desktop process trees.");

							// Killing the process makes the blocked BeginSession return or throw,
							// which lets the finally block run.
							KillAllQuickbooksDesktopProcessTrees();

							LogMessage("Quickbooks Desktop's BeginSession; calling timeout handler");

							// Note handler should be idempotent...
							_qbdBeginSessionTimeoutHandler(openIndex);

							LogMessage("Quickbooks Desktop's BeginSession; called timeout handler");
						}, null, _fileOpenTimeoutInMs, -1);
					}

					// Set before BeginSession so that, if BeginSession throws, a later
					// CloseConnection still closes the connection that is already open.
					_connectionOpen = true;
					// Incremented before the pending flag is raised, so a timer callback that sees
					// pending as true also sees this attempt's count.
					Interlocked.Increment(ref _beginSessionCount);
					_beginSessionPending = true;
					_sessionManager.BeginSession(CompanyFileLocation, ENOpenMode.omDontCare);
					// Set only when BeginSession returns normally; a throw leaves it false, so the
					// next OpenConnection rebuilds from scratch.
					_sessionBegun = true;
				}
				finally
				{
					// Cleared before the timer is stopped so a callback already queued sees that
					// nothing is pending and returns.
					_beginSessionPending = false;
					// Disarms the timer, then disposes it; both are skipped when no handler was
					// supplied and so no timer exists.
					connSessionTimer?.Change(Timeout.Infinite, Timeout.Infinite);
					connSessionTimer?.Dispose();
					
					Process[] postQbwProcesses = null;
					try
					{
						// A failed second snapshot is ignored; the process id is then simply left
						// as it was.
						postQbwProcesses = GetCurrentQbwProcessesSafe(ref qbwProcessesName);
					}
					catch {}
					
					// The first process in the second snapshot whose id was not in the first
					// snapshot becomes the tracked process. If QuickBooks was already running and
					// no new process started, _processId keeps its previous value.
					if (preQbwProcesses != null && postQbwProcesses != null)
					{
						foreach (var qbwProcess in postQbwProcesses)
						{
							if (!preQbwProcesses.Any(q => (q.Id == qbwProcess.Id)))
							{
								_processId = qbwProcess.Id;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the currently-running QBW-named processes, which can
		/// be one of a number of candidate names at the time of this
		/// writing.  ISTM, however, that only one of these names can
		/// be in use at a given time (historically more than one name
		/// was used, e.g. "QBW32", "QBW").
		/// 
		/// </summary>
		///
		/// <remarks>
		/// This environment spelunking is done for the purpose of
		/// being able to kill these processes in the event we
		/// time out waiting for them to open (the QBD API
		/// doesn't provide a timeout for performing BeginSession).
		/// </remarks>
		/// 
		/// <param name="qbwProcNameToUse">
		/// If a non-null value is provided, just returns the processes
		/// using that name.
		/// If a null value is provided, attempts to determine
		/// what QBW process name is in use, and returns it in the
		/// provided reference argument.
		/// </param>
		///
		/// <returns>
		/// An array containing all of the processes with a
		/// name matching whatever qbwProcNameToUse indicates, or
		/// an empty array if there are no such running processes.
		/// </returns>
		private static Process[] GetCurrentQbwProcessesSafe(ref string qbwProcNameToUse)
		{
			// Any failure, such as access to another process being denied, gives an empty array
			// instead of an exception, so callers can use the result without a try block.
			try
			{
				// A null value will cause us to try QBW32 followed by QBW and keep
				// the name that matched.  A non-null value means we look up only
				// that process name.
				if (qbwProcNameToUse != null)
				{
					// Redundant lookup, no need to repeat work.
					return Process.GetProcessesByName(qbwProcNameToUse);
				}

				// Lookup the process name in use.
				qbwProcNameToUse = "QBW32";
				// Probes "QBW32" first; only when that finds nothing is "QBW" tried, and the name
				// that found processes is written back through the ref argument.
				var preQbwProcesses = Process.GetProcessesByName(qbwProcNameToUse);
				if (preQbwProcesses.Length == 0)
				{
					qbwProcNameToUse = "QBW";
					preQbwProcesses = Process.GetProcessesByName(qbwProcNameToUse);
					if (preQbwProcesses.Length == 0)
					{
						// Nothing found under either name leaves the name null, so the next call
						// probes both names again.
						qbwProcNameToUse = null;
					}
				}

				return preQbwProcesses;
			}
			catch
			{
				// The ref name may already hold a name tried before the failure; the caller's next
				// lookup then uses that name alone.
				return new Process[0];
			}
		}
		
		private void LogMessage(string message)
		{
			// Every message from this class goes to the event log at Information level through the
			// program-wide handler.
			TheSystem.WriteEventLogEntryHandler(message, EventLogEntryType.Information);
		}

		/// <summary>
		/// Ends the session, then closes the connection, then kills the tracked process tree and
		/// releases the COM object. Each flag is cleared only after its call returns, so if
		/// EndSession throws, the connection stays marked open and nothing later in this method
		/// runs.
		/// </summary>
		public void CloseConnection()
		{
			if (_sessionManager != null)
			{
				if (_sessionBegun)
				{
					// The session is ended before the connection is closed, the reverse of the
					// opening order.
					_sessionManager.EndSession();
					_sessionBegun = false;
				}
				if (_connectionOpen)
				{
					_sessionManager.CloseConnection();
					_connectionOpen = false;
				}
			}
			
			// Runs even when no session manager exists, so a process tracked from an earlier
			// failed open is still shut down.
			KillCurrentQuickbooksDesktopProcessTreeIfNeeded();
			FreeUnmanagedResources();
		}

		/// <summary>
		/// Can be used in the event of an exception or timeout
		/// to release resources on this connection, attempting
		/// to kill the process tree (usually the QBW32 parent
		/// process).
		/// </summary>
		/// <param name="closeRemoteSession">
		/// This performs a 'best effort' way to close down
		/// an existing session on our side.  Passing false
		/// will simply free resources on our side and right
		/// away.  Passing false is appropriate if we timed
		/// out waiting for a session to start and there's not
		/// likely to be an active session to close down.
		/// 
		/// This 'best effort' approach exists because it's
		/// also possible for the remote side to become unresponsive
		/// in a way that not only blocks BeginSession, but
		/// EndSession.
		/// </param>
		public void Abandon(bool closeRemoteSession)
		{
			// A second call, or a call after Dispose, does nothing.
			if (_disposedValue)
				return;

			// Don't allow this object to be used further at all.
			_disposedValue = true;

			try
			{
				// With false, no call is made into QuickBooks at all; only the tracked process is
				// killed and the COM reference released, which is the path that cannot block on a
				// hung EndSession.
				if (closeRemoteSession)
				{
					if (_sessionManager != null)
					{
						if (_sessionBegun)
						{
							try
							{
								// Errors are swallowed here and below so that an unresponsive or
								// failed remote side never stops the local cleanup in the finally
								// block.
								_sessionManager.EndSession();
							}
							catch {}
						}

						if (_connectionOpen)
						{
							try
							{
								_sessionManager.CloseConnection();
							}
							catch {}
						}
					}
				}

				// Runs on both paths, so the process this instance started is shut down even if
				// closing the session failed.
				KillCurrentQuickbooksDesktopProcessTreeIfNeeded();
			}
			finally
			{
				// Runs even if killing the process threw, so the COM reference and both flags are
				// always reset.
				FreeUnmanagedResources();
				_sessionBegun = false;
				_connectionOpen = false;
				// Everything the finalizer would release has been released already, so it is
				// switched off.
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Used by the BeginSession watchdog; it kills only session-0 processes owned by the
		/// current user, not processes a user started in an interactive session.
		/// </summary>
		private void KillAllQuickbooksDesktopProcessTrees()
		{
			KillServiceUserQuickBooksProcessesInSession0();
		}

		/// <summary>
		/// Kills off the process tree associated with the QBW process
		/// last seen in this instance's usage of QBD.
		/// 
		/// This is a workaround to the fact that QBD API
		/// doesn't return from BeginSession if the active QBD instance
		/// deadlocks.  But we can't kill ALL QBD instances, because
		/// QBD APIs don't support multiple sessions, and it's possible
		/// that Content Central is doing the deadlock after the user
		/// had QBD opened separately.
		/// </summary>
		private void KillCurrentQuickbooksDesktopProcessTreeIfNeeded()
		{
			// Clears the id after the attempt so a later close does not act on a process id that
			// Windows may have reused.
			KillQuickbooksDesktopProcessTreeIfNeeded(_processId);
			_processId = null;
		}

		private void KillQuickbooksDesktopProcessTreeIfNeeded(int? quickbooksDesktopProcessId)
		{
			// Nothing is tracked when no new QuickBooks process appeared during opening.
			if (!quickbooksDesktopProcessId.HasValue)
				return;
			
			try
			{
				// Throws when the process has already exited; that case ends up in the log message
				// below rather than failing the close.
				var process = Process.GetProcessById(quickbooksDesktopProcessId.Value);
				if (process != null)
				{
					bool closedNormally = false;
					try
					{
						// CloseMainWindow returns false when the process has no main window or the
						// close message could not be sent, which is then treated like a hung
						// process.
						closedNormally = process.CloseMainWindow();
					}
					catch (Exception ex)
					{
						// (Don't log this as an error as it will scare people
						//  even though the function appears to be successful...)
						LogMessage("Unable to close main Quickbooks Desktop main window normally.  This is just an informational message.  Error:\n" + ex);
					}

					// A window that accepted the close message is left to exit by itself; only a
					// false result leads to the forced kill of the whole tree.
					if (!closedNormally)
					{
						// Maybe a hung (timed out) instance we did or an aborted in-Quickbooks
						// operation.  We should be able to kill it.  In our scenario here
						// it won't have automatically exited so we'll need to explicitly
						// close it.
						KillProcessAndChildren(process.Id);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed so that shutting down QuickBooks never stops
				// the caller's own cleanup.
				LogMessage("KillQuickbooksDesktopProcessTreeIfNeeded: Exception during process evaluation:\n" + ex);
			}
		}

		#region Kill all child processes that are created for each remote desktop session
		/// <summary>
		/// Kills a process and all its descendants depth-first: children found through WMI are
		/// killed before the parent, so none is left orphaned with a reassigned parent id.
		/// </summary>
		private static void KillProcessAndChildren(int pid)
		{
			// Guards against id 0, whose WMI query for ParentProcessID=0 can return the idle
			// process itself and recurse without end.
			if (pid == 0)
			{
				return;
			}
			// WMI gives the parent-child links, which System.Diagnostics.Process does not expose.
			ManagementObjectSearcher searcher = new ManagementObjectSearcher
					("Select * From Win32_Process Where ParentProcessID=" + pid);
			ManagementObjectCollection moc = searcher.Get();
			foreach (ManagementObject mo in moc)
			{
				// For a parent 100 with child 200 and grandchild 300, the order of kills is 300,
				// then 200, then 100.
				KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
			}
			try
			{
				Process proc = Process.GetProcessById(pid);
				// A process that exited between the query and this call throws, which the catch
				// below ignores.
				proc.Kill();
			}
			catch (Exception)
			{
				// Process already exited.
			}
		}
		#endregion

		private void FreeUnmanagedResources()
		{
			// Safe to call repeatedly; after the first release the field is null and later calls
			// do nothing.
			if (_sessionManager != null)
			{
				// This causes the QBW32 or QBFB32 process to exit
				Marshal.ReleaseComObject(_sessionManager);
				// Nulled so that no later code can use a released runtime callable wrapper.
				_sessionManager = null;
			}
		}

		public static void KillServiceUserQuickBooksProcessesInSession0()
		{
			string currentUser = WindowsIdentity.GetCurrent().Name;
			string qbwProcName = null;
			// A null name makes the lookup probe "QBW32" and then "QBW".
			var qbwProcesses = GetCurrentQbwProcessesSafe(ref qbwProcName);

			foreach (var process in qbwProcesses)
			{
				try
				{
					// Only kill processes in session 0 that belong to our service user
					if (process.SessionId == 0 && GetProcessUser(process) == currentUser)
					{
						TheSystem.WriteEventLogEntryHandler(
							$"Killing orphaned QBW process {process.Id} in Session 0 for user {currentUser}",
							EventLogEntryType.Information);
						// The child processes are killed as well, so helpers started by QuickBooks
						// go with it.
						KillProcessAndChildren(process.Id);
					}
				}
				catch (Exception ex)
				{
					// A failure on one process is logged as a warning and the loop moves on to the
					// rest.
					TheSystem.WriteEventLogEntryHandler(
						$"Error checking/killing QBW process {process.Id} in Session 0 for user {currentUser}: {ex.Message}",
						EventLogEntryType.Warning);
				}
			}
		}

		private static string GetProcessUser(Process process)
		{
			try
			{
				// Queries by id so that only the one matching Win32_Process row is read.
				var searcher = new ManagementObjectSearcher(
					$"SELECT * FROM Win32_Process WHERE ProcessId = {process.Id}");
				var collection = searcher.Get();

				var managementObject = collection.Cast<ManagementObject>().FirstOrDefault();
				if (managementObject != null)
				{
					var argList = new string[] { string.Empty, string.Empty };
					// GetOwner fills the array with the user name at index 0 and the domain at
					// index 1; a return value of 0 means success.
					int returnVal = Convert.ToInt32(managementObject.InvokeMethod("GetOwner", argList));
					if (returnVal == 0)
					{
						// Return DOMAIN\User
						return argList[1] + "\\" + argList[0];
					}
				}
			}
			catch
			{
				// If we can't determine the user, return null
			}
			// Also reached when GetOwner returns a non-zero code, so callers cannot tell a failed
			// call from a missing process.
			return null;
		}

		/// <summary>
		/// Because all Quickbooks Desktop operations open and close QuickBooks Desktop,
		/// we use this function to just verify that the configuration works.
		/// </summary>
		public void TestConnection()
		{
			// Opening is the main part of the test: a wrong path, a missing authorization or a
			// hung BeginSession fails here.
			OpenConnection();

			IMsgSetRequest request = GetMsgSetRequest();
			// A company query needs no filter and always concerns exactly one record.
			request.AppendCompanyQueryRq();

			IMsgSetResponse response = _sessionManager.DoRequests(request);
			// Only the first response is read, since the request holds exactly one query.
			if (response.ResponseList.Count < 1)
			{
				throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_CompanyDataCannotBeAcquired);
			}

			// Cast without a status check, so a failed response surfaces as an exception from the
			// cast or from CompanyName rather than as a status code.
			ICompanyRet company = (ICompanyRet) response.ResponseList.GetAt(0).Detail;

			// Stores the name through the Company setting, so a successful test also updates the
			// saved configuration.
			Company = company.CompanyName.GetValue();
		}

		/// <summary>
		/// Returns up to maxToReturn values of a single property for one resource type, optionally
		/// narrowed by a name or ref-number filter. The request is built for the matched type, sent
		/// once, and each returned object is read by AddObjectToList. A resource type that matches
		/// none of the branches yields an empty array.
		/// </summary>
		public string[] GetList(string resourceName, string propertyName, int maxToReturn, string filter = null, bool? useContainsStyleMatching = null)
		{
			OpenConnection();
			
			var results = new List<string>();
			IMsgSetRequest request = GetMsgSetRequest();

			Type type = GetKnownResourceTypeByName(resourceName);
			// Deferred so each branch can first append its query to the shared request and only
			// then send it; it throws when QuickBooks returns no response at all.
			Func<IResponse> funcGetData = () =>
			{
				IMsgSetResponse response = _sessionManager.DoRequests(request);
				if(response.ResponseList.Count<1)
				{
					throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_ListDataCannotBeAcquired);
				}
				return response.ResponseList.GetAt(0);
			};

			// Set filter and limits for the specific request type...
			if (type.FullName == typeof(IAccountQuery).FullName)
			{
				IAccountQuery query = request.AppendAccountQueryRq();
				// Only the requested property is asked for, which keeps the response small and
				// lets AddObjectToList read exactly that field.
				query.IncludeRetElementList.Add(propertyName);
				query.ORAccountListQuery.AccountListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					// The filter is applied only when the requested property is Name or FullName;
					// for any other property the filter is ignored and the first maxToReturn
					// accounts come back unfiltered.
					if (propertyName == "Name" || propertyName == "FullName") //Search by Name or FullName
					{
						query.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						// Accounts always use contains matching and ignore
						// useContainsStyleMatching, while the other branches take their match mode
						// from that argument.
						query.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					// Each returned account adds at most one string; accounts with no value for
					// the property add nothing, so the result can be shorter than the number
					// returned.
					for (var i = 0; i < ((IAccountRetList) response.Detail).Count; i++)
					{
						var obj = ((IAccountRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IBillQuery).FullName)
			{
				IBillQuery query = request.AppendBillQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORBillQuery.BillFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "RefNumber") //Search by RefNumber only
					{
						query.ORBillQuery.BillFilter.ORRefNumberFilter.RefNumberFilter.RefNumber.SetValue(filter);
						// With useContainsStyleMatching null or false, the filter "10" matches ref
						// number "1005" but not "2100"; with true it matches both.
						query.ORBillQuery.BillFilter.ORRefNumberFilter.RefNumberFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IBillRetList)response.Detail).Count; i++)
					{
						var obj = ((IBillRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IClassQuery).FullName)
			{
				IClassQuery query = request.AppendClassQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name" || propertyName == "FullName") //Search by Name or FullName
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						// Class filtering works on Name or FullName, like accounts, but the match
						// mode here follows the caller's flag.
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if(response!=null && response.Detail!=null)
				{
					for(var i=0;i<((IClassRetList)response.Detail).Count;i++)
					{
						var obj=((IClassRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(ICustomerQuery).FullName)
			{
				ICustomerQuery query = request.AppendCustomerQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name" || propertyName == "FullName") //Search by Name or FullName
					{
						query.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((ICustomerRetList)response.Detail).Count; i++)
					{
						var obj = ((ICustomerRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IDateDrivenTermsQuery).FullName)
			{
				IDateDrivenTermsQuery query = request.AppendDateDrivenTermsQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					// For these list types the filter is honoured only when the requested property
					// is Name; FullName returns unfiltered rows.
					if (propertyName == "Name")//Search by Name only
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IDateDrivenTermsRetList)response.Detail).Count; i++)
					{
						var obj = ((IDateDrivenTermsRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IEmployeeQuery).FullName)
			{
				IEmployeeQuery query = request.AppendEmployeeQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name")//Search by Name only
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IEmployeeRetList)response.Detail).Count; i++)
					{
						var obj = ((IEmployeeRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IPaymentMethodQuery).FullName)
			{
				IPaymentMethodQuery query = request.AppendPaymentMethodQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORPaymentMethodListQuery.PaymentMethodListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name")//Search by Name only
					{
						query.ORPaymentMethodListQuery.PaymentMethodListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORPaymentMethodListQuery.PaymentMethodListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IPaymentMethodRetList)response.Detail).Count; i++)
					{
						var obj = ((IPaymentMethodRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IPurchaseOrderQuery).FullName)
			{
				IPurchaseOrderQuery query = request.AppendPurchaseOrderQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				// Purchase orders are transactions, so the limit sits on the transaction filter
				// rather than on a list filter.
				query.ORTxnQuery.TxnFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "RefNumber") //Search by RefNumber only
					{
						query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.RefNumber.SetValue(filter);
						query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IPurchaseOrderRetList)response.Detail).Count; i++)
					{
						var obj = ((IPurchaseOrderRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(ISalesTaxCodeQuery).FullName)
			{
				ISalesTaxCodeQuery query = request.AppendSalesTaxCodeQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name")//Search by Name only
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((ISalesTaxCodeRetList)response.Detail).Count; i++)
					{
						var obj = ((ISalesTaxCodeRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IStandardTermsQuery).FullName)
			{
				IStandardTermsQuery query = request.AppendStandardTermsQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name")//Search by Name only
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IStandardTermsRetList)response.Detail).Count; i++)
					{
						var obj = ((IStandardTermsRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			else if (type.FullName == typeof(IVendorQuery).FullName)
			{
				IVendorQuery query = request.AppendVendorQueryRq();
				query.IncludeRetElementList.Add(propertyName);
				query.ORVendorListQuery.VendorListFilter.MaxReturned.SetValue(maxToReturn);
				if (!string.IsNullOrEmpty(filter))
				{
					if (propertyName == "Name") //Search by Name only
					{
						query.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.Name.SetValue(filter);
						query.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(useContainsStyleMatching.GetValueOrDefault() ? ENMatchCriterion.mcContains : ENMatchCriterion.mcStartsWith);
					}
				}
				IResponse response = funcGetData();
				if (response != null && response.Detail != null)
				{
					for (var i = 0; i < ((IVendorRetList)response.Detail).Count; i++)
					{
						var obj = ((IVendorRetList)response.Detail).GetAt(i);
						AddObjectToList(obj, propertyName, ref results);
					}
				}
			}
			
			// Values keep the order QuickBooks returned them in; duplicates are not removed.
			return results.ToArray();
		}

		/// <summary>
		/// Returns one dictionary per matching object, holding the requested return properties.
		/// Match properties that a branch can push into the QuickBooks query are filtered on the
		/// server, and the rest are checked on the client in GetLookupResultsInternal. Only
		/// account, purchase order, bill, check, employee and vendor types are handled; any other
		/// type returns an empty list.
		/// </summary>
		public List<Dictionary<string,string>> GetLookupResults(string resourceName, Dictionary<string, string> matchPropertyNamesAndValues, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName, List<string> returnPropertyNames, int maxToReturn)
		{
			OpenConnection();
			
			var results = new List<Dictionary<string,string>>();
			IMsgSetRequest request = GetMsgSetRequest();

			Type type = GetKnownResourceTypeByName(resourceName);
			// Throws when no response comes back; the same request object is sent once per call,
			// after the branch has finished filling it.
			Func<IResponse> funcGetData = () =>
			{
				IMsgSetResponse response = _sessionManager.DoRequests(request);
				if (response.ResponseList.Count < 1)
				{
					throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_LookupDataCannotBeAcquired);
				}
				return response.ResponseList.GetAt(0);
			};

			// Set filter in match properties and max results for the specific request type...
			if (type.FullName == typeof(IAccountQuery).FullName)
			{
				var query = request.AppendAccountQueryRq();
				// The two lambdas let the shared helper set the limit and apply the type-specific
				// server filters without knowing the concrete query type.
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORAccountListQuery.AccountListFilter.MaxReturned.SetValue(maxToReturnLocal), matchProperty =>
				{
					var handled = false;
					//Query filter
					if (matchProperty.Key == "Name")
					{
						// The match mode comes from the caller's operator for this property: LIKE
						// gives contains, and anything else, or no entry, gives starts-with.
						query.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
						query.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.Name.SetValue(matchProperty.Value);
						handled = true;
					}

					// Returning false sends the property to client-side filtering in the helper.
					return handled;
				});
			}
			else if (type.FullName == typeof(IPurchaseOrderQuery).FullName)
			{
				var query = request.AppendPurchaseOrderQueryRq();
				// This limit lambda ignores its argument and uses the captured maxToReturn; the
				// helper always passes that same value, so the result is the same.
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORTxnQuery.TxnFilter.MaxReturned.SetValue(maxToReturn), matchProperty =>
				{
					var handled = false;
					//Query filter
					switch (matchProperty.Key)
					{
						case "RefNumber":
							query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
							query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.RefNumber.SetValue(matchProperty.Value);
							handled = true;
							break;
						// A vendor reference is matched by name: a nested vendor lookup finds
						// every vendor whose name matches, and each one's full name is added to
						// the transaction's entity filter.
						case "VendorRef":
							var resourceName2 = "Name";
							var matchPropertyNamesAndValue2 = new Dictionary<string, string>()
							{
								{resourceName2, matchProperty.Value}
							};
							var comparisonOperatorsByMatchPropertyName2 = new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>()
							{
								{resourceName2, comparisonOperatorsByMatchPropertyName[matchProperty.Key]}
							};
							var returnPropertyNames2 = new List<string>()
							{
								resourceName2
							};
							// The nested call finds the connection already open and its session
							// begun, so it reuses the session and builds its own request;
							// int.MaxValue asks for every matching vendor.
							var results2 = GetLookupResults(typeof(IVendorQuery).Name, matchPropertyNamesAndValue2, comparisonOperatorsByMatchPropertyName2, returnPropertyNames2, int.MaxValue);
							foreach (var r in results2)
							{
								// A vendor whose Name could not be read has no key in its row and
								// is skipped.
								if (r.ContainsKey(resourceName2)) {
									query.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(r[resourceName2]);
								}
							}
							handled = true;
							break;
					}
					return handled;
				});
			}
			else if (type.FullName == typeof(IBillQuery).FullName)
			{
				var query = request.AppendBillQueryRq();
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORBillQuery.BillFilter.MaxReturned.SetValue(maxToReturnLocal), matchProperty =>
				{
					var handled = false;
					//Query filter
					switch (matchProperty.Key)
					{
						case "RefNumber":
							query.ORBillQuery.BillFilter.ORRefNumberFilter.RefNumberFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
							query.ORBillQuery.BillFilter.ORRefNumberFilter.RefNumberFilter.RefNumber.SetValue(matchProperty.Value);
							handled = true;
							break;
						case "VendorRef":
							var resourceName2 = "Name";
							var matchPropertyNamesAndValue2 = new Dictionary<string, string>()
							{
								{resourceName2, matchProperty.Value}
							};
							var comparisonOperatorsByMatchPropertyName2 = new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>()
							{
								{resourceName2, comparisonOperatorsByMatchPropertyName[matchProperty.Key]}
							};
							var returnPropertyNames2 = new List<string>()
							{
								resourceName2
							};
							var results2 = GetLookupResults(typeof(IVendorQuery).Name, matchPropertyNamesAndValue2, comparisonOperatorsByMatchPropertyName2, returnPropertyNames2, int.MaxValue);
							foreach (var r in results2)
							{
								if (r.ContainsKey(resourceName2))
								{
									query.ORBillQuery.BillFilter.EntityFilter.OREntityFilter.FullNameList.Add(r[resourceName2]);
								}
							}
							handled = true;
							break;
					}
					return handled;
				});
			}
			else if (type.FullName == typeof(ICheckQuery).FullName)
			{
				var query = request.AppendCheckQueryRq();
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORTxnQuery.TxnFilter.MaxReturned.SetValue(maxToReturnLocal), matchProperty =>
				{
					var handled = false;
					//Query filter
					switch (matchProperty.Key)
					{
						case "RefNumber":
							query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
							query.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberFilter.RefNumber.SetValue(matchProperty.Value);
							handled = true;
							break;
						// A check's payee can be a vendor or an employee, so both are looked up by
						// name and all the names found are added to one entity filter.
						case "PayeeEntityRef":
							var resourceName2 = "Name";
							var matchPropertyNamesAndValue2 = new Dictionary<string, string>()
							{
								{resourceName2, matchProperty.Value}
							};
							var comparisonOperatorsByMatchPropertyName2 = new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>()
							{
								{resourceName2, comparisonOperatorsByMatchPropertyName[matchProperty.Key]}
							};
							var returnPropertyNames2 = new List<string>()
							{
								resourceName2
							};
							var results2 = GetLookupResults(typeof(IVendorQuery).Name, matchPropertyNamesAndValue2, comparisonOperatorsByMatchPropertyName2, returnPropertyNames2, int.MaxValue);
							// Uses the same single-key dictionaries as the vendor lookup, so the
							// payee operator entry must exist here too.
							var results3 = GetLookupResults(typeof(IEmployeeQuery).Name, matchPropertyNamesAndValue2, comparisonOperatorsByMatchPropertyName2, returnPropertyNames2, int.MaxValue);
							// Vendor names come first, then employee names; a name that exists in
							// both is added twice.
							results2.AddRange(results3);
							foreach (var r in results2)
							{
								if (r.ContainsKey(resourceName2))
								{
									query.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(r[resourceName2]);
								}
							}
							handled = true;
							break;
					}
					return handled;
				});
			}
			else if (type.FullName == typeof(IEmployeeQuery).FullName)
			{
				var query = request.AppendEmployeeQueryRq();
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORListQuery.ListFilter.MaxReturned.SetValue(maxToReturnLocal), matchProperty =>
				{
					var handled = false;
					//Query filter
					if (matchProperty.Key == "Name")
					{
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
						query.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(matchProperty.Value);
						handled = true;
					}

					return handled;
				});
			}
			else if (type.FullName == typeof(IVendorQuery).FullName)
			{
				var query = request.AppendVendorQueryRq();
				GetLookupResultsInternal(matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, maxToReturn, results, query, funcGetData, maxToReturnLocal => query.ORVendorListQuery.VendorListFilter.MaxReturned.SetValue(maxToReturn), matchProperty =>
				{
					var handled = false;
					//Query filter
					if (matchProperty.Key == "Name")
					{
						query.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(GetMatchCriterion(matchProperty.Key, comparisonOperatorsByMatchPropertyName));
						query.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.Name.SetValue(matchProperty.Value);
						handled = true;
					}

					return handled;
				});
			}

			return results;
		}

		/// <summary>
		/// Shared core of GetLookupResults: it fills the return-element list, lets the caller's
		/// lambda claim the match properties it can filter on the server, sends the request, and
		/// filters the rest on the client. Up to maxToReturn rows are appended to results.
		/// </summary>
		private void GetLookupResultsInternal<TQuery>(Dictionary<string, string> matchPropertyNamesAndValues, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName, List<string> returnPropertyNames, int maxToReturn, List<Dictionary<string, string>> results, TQuery q, Func<IResponse> funcGetData, Action<int> setMaxToReturnOnQuery, Func<KeyValuePair<string, string>, bool> handleMatchProperty)
			where TQuery : IQBBase
		{
			var queryFilters = new Dictionary<string, string>();
			var propertiesQueried = new HashSet<string>();

			// Dynamic access is needed because the query interfaces share no common type that
			// declares IncludeRetElementList.
			IBSTRList resourceRetElementList = (IBSTRList) ((dynamic) q).IncludeRetElementList;
			foreach (var p in returnPropertyNames)
			{
				resourceRetElementList.Add(p);
				// Recorded so that a match property that is also a return property is not added to
				// the element list a second time.
				propertiesQueried.Add(p); //We need to include these return fields later from the results.
			}

			foreach (var matchProperty in matchPropertyNamesAndValues)
			{
				// The branch lambda applies the server filter itself and returns true; false means
				// this property has to be checked locally.
				if (!handleMatchProperty(matchProperty))
				{
					//Should do query filtering by server
					if (propertiesQueried.Add(matchProperty.Key))
					{
						resourceRetElementList.Add(matchProperty.Key);
					}
					// Keys come from a dictionary, so this Add never sees a duplicate.
					queryFilters.Add(matchProperty.Key, matchProperty.Value);
				}
			}

			// When any property is checked locally, no server limit is set so that rows the client
			// later rejects do not use up the limit; the limit is applied below by counting.
			var localFilterResults = (queryFilters.Count>0);
			if (!localFilterResults)
			{
				// For example, with only a Name filter and maxToReturn 10, QuickBooks itself
				// returns at most 10 rows.
				setMaxToReturnOnQuery(maxToReturn); //Required in Quickbooks Desktop
			}

			//Perform initial filtering on server and return values
			var response = funcGetData();
			if(response != null && response.Detail != null)
			{
				// Read dynamically because the concrete return-list type depends on the query
				// type.
				var count = ((dynamic) response.Detail).Count;
				var numAdded = 0;
				for (var i = 0; i < count; i++)
				{
					var obj = ((dynamic) response.Detail).GetAt(i);

					//Do additional filtering on client also if their are any query filters
					if (localFilterResults)
					{
						var additionalFieldNameValueList = new List<Dictionary<string, string>>();
						// Builds one row holding only the locally filtered properties; the row is
						// always added for a non-null object, so index 0 exists.
						AddObjectToResults(obj, queryFilters.Keys.ToList(), additionalFieldNameValueList);
						var filterResultIncluded = true;
						// Properties whose values could not be read are missing from the row and
						// so are never checked, and such an object is kept.
						foreach (var p in additionalFieldNameValueList[0])
						{
							//..Flip client's LIKE operator direction if it matches have MatchCriterion == mcContains, e.g. (string) 'a' CONTAINS (string) 'ABC')...
							var isContainsMatchCiterion = IsContainsMatchCiterion(p.Key, comparisonOperatorsByMatchPropertyName);
							// The value compared against is the caller's filter text; a null
							// filter value counts as an empty string.
							var resultValue = (queryFilters[p.Key] ?? "");
							if (isContainsMatchCiterion)
							{
								// Searches for the object's value inside the filter text: with
								// filter "ABC" and object value "a", IndexOf returns 0, so the
								// object is kept; with value "d" it returns -1 and the object is
								// dropped.
								if (resultValue.IndexOf(p.Value, StringComparison.CurrentCultureIgnoreCase) == -1)
								{
									filterResultIncluded = false;
									break;
								}
							}
							else
							{
								// Without LIKE, the filter text must start with the object's
								// value: filter "ABC" keeps "ab" and drops "bc", ignoring case
								// under the current culture.
								if(!resultValue.StartsWith(p.Value, StringComparison.CurrentCultureIgnoreCase))
								{
									filterResultIncluded = false;
									break;
								}
							}
						}

						if (!filterResultIncluded) continue;
					}

					// Only the requested return properties go into the result row, not the
					// properties used for filtering.
					AddObjectToResults(obj, returnPropertyNames, results);

					// Counts only the rows that were kept. With maxToReturn 10, the loop stops at
					// the tenth kept row however many were rejected; with maxToReturn 0 the count
					// never equals 0, so every kept row is added.
					if (++numAdded == maxToReturn) break;
				}
			}
		}

		/// <summary>
		/// Adds one bill with one expense line per account and returns QuickBooks' status code for
		/// that request, passing its message out through statusMessage. Header fields are set only
		/// when supplied. A failure reported by QuickBooks comes back as the code, not as an
		/// exception.
		/// </summary>
		public int ExportAccountBasedBillAndReturnStatusCode(
			out string statusMessage,
			
			//Entered in query filter section of export login in Content Central
			string vendorName,
			List<string> accounts, //top level list repeated data row field option, should use string array
			List<double> amounts, //top level list repeated data row field option, should use double array
			
			//Entered in query filter section of export login in Content Central
			string billNumber = null,
			DateTime? billDate = null,
			DateTime? dueDate = null,
			string terms = null,
			string salesTaxCodeReference = null,
			
			//(Not used as repeated data row field values - these are auxiliary repeated field values)
			List<string> descriptions = null, //top level list repeated data row field option, should use string array
			List<string> classReferences = null, //top level list repeated data row field option, should use string array
			List<string> customerReferences = null, //top level list repeated data row field option, should use string array
			List<string> salesTaxCodeReferences = null, //top level list repeated data row field option, should use string array

			//These ones should not be list, should be regular string like "memo"
			string memo = null
			)
		{
			statusMessage = null;
			
			OpenConnection();

			var objsFound = new List<Dictionary<string, string>>();
			IMsgSetRequest request = GetMsgSetRequest();

			var query = request.AppendBillAddRq();
			// The vendor is always set, even when null or empty; QuickBooks then reports the
			// problem through the status code.
			query.VendorRef.FullName.SetValue(vendorName);

			if (!string.IsNullOrEmpty(memo)) query.Memo.SetValue(memo);
			if(dueDate.HasValue) query.DueDate.SetValue(dueDate.Value);
			if(billDate.HasValue) query.TxnDate.SetValue(billDate.Value);
			if(!string.IsNullOrEmpty(terms)) query.TermsRef.FullName.SetValue(terms);
			if(!string.IsNullOrEmpty(billNumber)) query.RefNumber.SetValue(billNumber);
			if (!string.IsNullOrEmpty(salesTaxCodeReference)) query.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReference);
			
			// The number of lines is the number of accounts; amounts is indexed the same way and
			// must have at least that many entries, or an ArgumentOutOfRangeException is thrown.
			for (var i = 0; i < accounts.Count; i++)
			{
				var expenseLineAdd = query.ExpenseLineAddList.Append();
				expenseLineAdd.AccountRef.FullName.SetValue(accounts[i]);
				expenseLineAdd.Amount.SetValue(amounts[i]);
				
				if ((classReferences != null) && (classReferences.Count > i) && !string.IsNullOrEmpty(classReferences[i])) expenseLineAdd.ClassRef.FullName.SetValue(classReferences[i]);
				if ((descriptions != null) && (descriptions.Count > i) && !string.IsNullOrEmpty(descriptions[i])) expenseLineAdd.Memo.SetValue(descriptions[i]);
				if ((customerReferences != null) && (customerReferences.Count > i) && !string.IsNullOrEmpty(customerReferences[i])) expenseLineAdd.CustomerRef.FullName.SetValue(customerReferences[i]);
				if ((salesTaxCodeReferences != null) && (salesTaxCodeReferences.Count > i) && !string.IsNullOrEmpty(salesTaxCodeReferences[i])) expenseLineAdd.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReferences[i]);
			}
			
			// Opening the connection, building the request and sending it are one call, so nothing
			// is sent unless every line was built without error.
			IMsgSetResponse response = _sessionManager.DoRequests(request);
			if (response.ResponseList.Count < 1)
			{
				throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_CannotExportBill);
			}
			// Only the first response is read, since the request carries exactly one add.
			IResponse bill = response.ResponseList.GetAt(0);
			
			statusMessage = bill.StatusMessage;
			
			return bill.StatusCode;
		}

		/// <summary>
		/// Adds one check drawn on bankAccountName with one expense line per account name and
		/// returns QuickBooks' status code, with its message in statusMessage. Unlike the bill
		/// version, a missing amount or account on a line is left out of that line instead of
		/// throwing.
		/// </summary>
		public int ExportAccountBasedCheckAndReturnStatusCode(
			out string statusMessage,
			
			//Entered in query filter section of export login in Content Central
			string bankAccountName,
			List<string> accountNames, //top level list repeated data row field option, should use string array
			string payeeEntity,
			List<double> amounts, //top level list repeated data row field option, should use double array
			
			//Entered in query filter section of export login in Content Central
			string checkNumber = null,
			DateTime? checkDate = null,
			string salesTaxCodeReference = null,
			
			//(Not used as repeated data row field values - these are auxiliary repeated field values)
			List<string> descriptions = null, //top level list repeated data row field option, should use string array
			List<string> classReferences = null, //top level list repeated data row field option, should use string array
			List<string> customerReferences = null, //top level list repeated data row field option, should use string array
			List<string> salesTaxCodeReferences = null, //top level list repeated data row field option, should use string array
			List<string> expenseMemos = null,

			//These ones should not be list, should be regular string like "memo"
			string memo = null
		)
		{
			statusMessage = null;
			
			OpenConnection();

			var objsFound = new List<Dictionary<string, string>>();
			IMsgSetRequest request = GetMsgSetRequest();

			var query = request.AppendCheckAddRq();
			query.PayeeEntityRef.FullName.SetValue(payeeEntity);
			query.AccountRef.FullName.SetValue(bankAccountName);
			if (!string.IsNullOrEmpty(memo)) query.Memo.SetValue(memo);
			if(checkDate.HasValue) query.TxnDate.SetValue(checkDate.Value);
			if(!string.IsNullOrEmpty(checkNumber)) query.RefNumber.SetValue(checkNumber);
			if (!string.IsNullOrEmpty(salesTaxCodeReference)) query.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReference);
			
			// The line count comes from accountNames, so it must not be null even though the line
			// below checks it.
			for (var i = 0; i < accountNames.Count; i++)
			{
				var expenseLineAdd = query.ExpenseLineAddList.Append();
				
				if ((accountNames != null) && (accountNames.Count > i) && !string.IsNullOrEmpty(accountNames[i])) expenseLineAdd.AccountRef.FullName.SetValue(accountNames[i]);
				if ((amounts != null) && (amounts.Count > i)) expenseLineAdd.Amount.SetValue(amounts[i]);
				if ((classReferences != null) && (classReferences.Count > i) && !string.IsNullOrEmpty(classReferences[i])) expenseLineAdd.ClassRef.FullName.SetValue(classReferences[i]);
				// Both descriptions and expenseMemos set the line memo, and expenseMemos is
				// applied later, so it wins: descriptions[0] "A" with expenseMemos[0] "B" gives
				// memo "B".
				if ((descriptions != null) && (descriptions.Count > i) && !string.IsNullOrEmpty(descriptions[i])) expenseLineAdd.Memo.SetValue(descriptions[i]);
				if ((customerReferences != null) && (customerReferences.Count > i) && !string.IsNullOrEmpty(customerReferences[i])) expenseLineAdd.CustomerRef.FullName.SetValue(customerReferences[i]);
				if ((expenseMemos != null) && (expenseMemos.Count > i) && !string.IsNullOrEmpty(expenseMemos[i])) expenseLineAdd.Memo.SetValue(expenseMemos[i]);
				if ((salesTaxCodeReferences != null) && (salesTaxCodeReferences.Count > i) && !string.IsNullOrEmpty(salesTaxCodeReferences[i])) expenseLineAdd.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReferences[i]);
			}
			
			IMsgSetResponse response = _sessionManager.DoRequests(request);
			if (response.ResponseList.Count < 1)
			{
				throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_CannotExportBill);
			}
			// The check's status is read from the first and only response.
			IResponse bill = response.ResponseList.GetAt(0);
			
			statusMessage = bill.StatusMessage;
			
			return bill.StatusCode;
		}

		/// <summary>
		/// Adds a bill made of item lines, one per itemRef entry, and returns QuickBooks' status
		/// code, with its message in statusMessage. Each per-line list is optional and can be
		/// shorter than itemRef; lines past its end omit that field. A null itemRef sends a bill
		/// with no lines.
		/// </summary>
		public int ExportItemLineAccountBasedBillAndReturnStatusCode(
			out string statusMessage,
			
			//Entered in query filter section of export login in Content Central
			string vendorName,
			List<string> accounts, //top level list repeated data row field option, not used in export
			List<double> amounts, //top level list repeated data row field option, not used in export
			
			//Entered in query filter section of export login in Content Central
			List<string> itemRef = null,
			List<string> inventorySiteRef = null,
			List<string> inventorySiteLocationRef = null,
			List<string> unitOfMeasure = null,
			List<int> quantity = null,
			List<double> cost = null,
			List<double> amount = null,
			List<string> description = null,
			List<string> classReferences = null,
			List<string> customerReferences = null,
			List<string> overrideItemAccountRef = null,
			string billNumber = null,
			DateTime? billDate = null,
			DateTime? dueDate = null,
			string terms = null,
			string salesTaxCodeReference = null,
			List<string> salesTaxCodeReferences = null,

			//These ones should not be list, should be regular string like "memo"
			string memo = null
		)
		{
			statusMessage = null;
			
			OpenConnection();

			var objsFound = new List<Dictionary<string, string>>();
			IMsgSetRequest request = GetMsgSetRequest();

			var query = request.AppendBillAddRq();
			query.VendorRef.FullName.SetValue(vendorName);

			if (!string.IsNullOrEmpty(memo)) query.Memo.SetValue(memo);
			if (dueDate.HasValue) query.DueDate.SetValue(dueDate.Value);
			if (billDate.HasValue) query.TxnDate.SetValue(billDate.Value);
			if (!string.IsNullOrEmpty(terms)) query.TermsRef.FullName.SetValue(terms);
			if (!string.IsNullOrEmpty(billNumber)) query.RefNumber.SetValue(billNumber);
			if (!string.IsNullOrEmpty(salesTaxCodeReference)) query.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReference);
			
			if (itemRef != null)
			{
				for (var i = 0; i < itemRef.Count; i++)
				{
					var itemLineAdd = query.ORItemLineAddList.Append();
					
					if ((itemRef != null) && (itemRef.Count > i) && !string.IsNullOrEmpty(itemRef[i])) itemLineAdd.ItemLineAdd.ItemRef.FullName.SetValue(itemRef[i]);
					if ((inventorySiteRef != null) && (inventorySiteRef.Count > i) && !string.IsNullOrEmpty(inventorySiteRef[i])) itemLineAdd.ItemLineAdd.InventorySiteRef.FullName.SetValue(inventorySiteRef[i]);
					if ((inventorySiteLocationRef != null) && (inventorySiteLocationRef.Count > i) && !string.IsNullOrEmpty(inventorySiteLocationRef[i])) itemLineAdd.ItemLineAdd.InventorySiteLocationRef.FullName.SetValue(inventorySiteLocationRef[i]);
					if ((unitOfMeasure != null) && (unitOfMeasure.Count > i) && !string.IsNullOrEmpty(unitOfMeasure[i])) itemLineAdd.ItemLineAdd.UnitOfMeasure.SetValue(unitOfMeasure[i]);
					// Value-type lists cannot hold empty entries, so only their length is checked
					// before quantity, cost and amount are set.
					if ((quantity != null) && (quantity.Count > i)) itemLineAdd.ItemLineAdd.Quantity.SetValue(quantity[i]);
					if ((cost != null) && (cost.Count > i)) itemLineAdd.ItemLineAdd.Cost.SetValue(cost[i]);
					if ((amount != null) && (amount.Count > i)) itemLineAdd.ItemLineAdd.Amount.SetValue(amount[i]);
					if ((description != null) && (description.Count > i) && !string.IsNullOrEmpty(description[i])) itemLineAdd.ItemLineAdd.Desc.SetValue(description[i]);
					if ((classReferences != null) && (classReferences.Count > i) && !string.IsNullOrEmpty(classReferences[i])) itemLineAdd.ItemLineAdd.ClassRef.FullName.SetValue(classReferences[i]);
					if ((customerReferences != null) && (customerReferences.Count > i) && !string.IsNullOrEmpty(customerReferences[i])) itemLineAdd.ItemLineAdd.CustomerRef.FullName.SetValue(customerReferences[i]);
					// Sets an account on the item line that is used instead of the item's own
					// account.
					if ((overrideItemAccountRef != null) && (overrideItemAccountRef.Count > i) && !string.IsNullOrEmpty(overrideItemAccountRef[i])) itemLineAdd.ItemLineAdd.OverrideItemAccountRef.FullName.SetValue(overrideItemAccountRef[i]);
					if ((salesTaxCodeReferences != null) && (salesTaxCodeReferences.Count > i) && !string.IsNullOrEmpty(salesTaxCodeReferences[i])) itemLineAdd.ItemLineAdd.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReferences[i]);
				}
			}
			
			IMsgSetResponse response = _sessionManager.DoRequests(request);
			if (response.ResponseList.Count < 1)
			{
				throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_CannotExportBill);
			}
			IResponse bill = response.ResponseList.GetAt(0);
			
			statusMessage = bill.StatusMessage;
			
			return bill.StatusCode;
		}

		/// <summary>
		/// Adds a check made of item lines, one per itemRef entry, and returns QuickBooks' status
		/// code, with its message in statusMessage. Unlike the expense-based check, the payee is
		/// optional and the line amounts come from the amounts list.
		/// </summary>
		public int ExportItemLineAccountBasedCheckAndReturnStatusCode(
			out string statusMessage,
			
			//Entered in query filter section of export login in Content Central
			string bankAccountName,
			string payeeEntityName,
			List<double> amounts = null, //top level list repeated data row field option
			
			//Entered in query filter section of export login in Content Central
			List<string> itemRef = null,
			List<string> inventorySiteRef = null,
			List<string> inventorySiteLocationRef = null,
			List<string> unitOfMeasure = null,
			List<int> quantity = null,
			List<double> cost = null,
			List<string> description = null,
			List<string> classReferences = null,
			List<string> customerReferences = null,
			List<string> overrideItemAccountRef = null,
			string checkNumber = null,
			DateTime? checkDate = null,
			string salesTaxCodeReference = null,
			List<string> salesTaxCodeReferences = null,

			//These ones should not be list, should be regular string like "memo"
			string memo = null
		)
		{
			statusMessage = null;
			
			OpenConnection();

			var objsFound = new List<Dictionary<string, string>>();
			IMsgSetRequest request = GetMsgSetRequest();

			var query = request.AppendCheckAddRq();
			// An empty payee is left unset here, while the bank account is always set.
			if (!string.IsNullOrEmpty(payeeEntityName)) query.PayeeEntityRef.FullName.SetValue(payeeEntityName);
			query.AccountRef.FullName.SetValue(bankAccountName);
			if (!string.IsNullOrEmpty(memo)) query.Memo.SetValue(memo);
			if (checkDate.HasValue) query.TxnDate.SetValue(checkDate.Value);
			if(!string.IsNullOrEmpty(checkNumber)) query.RefNumber.SetValue(checkNumber);
			if (!string.IsNullOrEmpty(salesTaxCodeReference)) query.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReference);
			
			if (itemRef != null)
			{
				for (var i = 0; i < itemRef.Count; i++)
				{
					var itemLineAdd = query.ORItemLineAddList.Append();
					
					if ((itemRef != null) && (itemRef.Count > i) && !string.IsNullOrEmpty(itemRef[i])) itemLineAdd.ItemLineAdd.ItemRef.FullName.SetValue(itemRef[i]);
					if ((inventorySiteRef != null) && (inventorySiteRef.Count > i) && !string.IsNullOrEmpty(inventorySiteRef[i])) itemLineAdd.ItemLineAdd.InventorySiteRef.FullName.SetValue(inventorySiteRef[i]);
					if ((inventorySiteLocationRef != null) && (inventorySiteLocationRef.Count > i) && !string.IsNullOrEmpty(inventorySiteLocationRef[i])) itemLineAdd.ItemLineAdd.InventorySiteLocationRef.FullName.SetValue(inventorySiteLocationRef[i]);
					if ((unitOfMeasure != null) && (unitOfMeasure.Count > i) && !string.IsNullOrEmpty(unitOfMeasure[i])) itemLineAdd.ItemLineAdd.UnitOfMeasure.SetValue(unitOfMeasure[i]);
					if ((quantity != null) && (quantity.Count > i)) itemLineAdd.ItemLineAdd.Quantity.SetValue(quantity[i]);
					if ((cost != null) && (cost.Count > i)) itemLineAdd.ItemLineAdd.Cost.SetValue(cost[i]);
					// This method has no separate amount list, so amounts supplies each item
					// line's amount by position.
					if ((amounts != null) && (amounts.Count > i)) itemLineAdd.ItemLineAdd.Amount.SetValue(amounts[i]);
					if ((description != null) && (description.Count > i) && !string.IsNullOrEmpty(description[i])) itemLineAdd.ItemLineAdd.Desc.SetValue(description[i]);
					if ((classReferences != null) && (classReferences.Count > i) && !string.IsNullOrEmpty(classReferences[i])) itemLineAdd.ItemLineAdd.ClassRef.FullName.SetValue(classReferences[i]);
					if ((customerReferences != null) && (customerReferences.Count > i) && !string.IsNullOrEmpty(customerReferences[i])) itemLineAdd.ItemLineAdd.CustomerRef.FullName.SetValue(customerReferences[i]);
					if ((overrideItemAccountRef != null) && (overrideItemAccountRef.Count > i) && !string.IsNullOrEmpty(overrideItemAccountRef[i])) itemLineAdd.ItemLineAdd.OverrideItemAccountRef.FullName.SetValue(overrideItemAccountRef[i]);
					if ((salesTaxCodeReferences != null) && (salesTaxCodeReferences.Count > i) && !string.IsNullOrEmpty(salesTaxCodeReferences[i])) itemLineAdd.ItemLineAdd.SalesTaxCodeRef.FullName.SetValue(salesTaxCodeReferences[i]);
				}
			}
			
			IMsgSetResponse response = _sessionManager.DoRequests(request);
			if (response.ResponseList.Count < 1)
			{
				throw new Exception(LocalizedResources.exception_integrations_QuickBooksDesktop_CannotExportBill);
			}
			IResponse bill = response.ResponseList.GetAt(0);
			
			statusMessage = bill.StatusMessage;
			
			return bill.StatusCode;
		}

		/// <summary>
		/// Maps the caller's operator to a QuickBooks match mode: LIKE gives mcContains, and any
		/// other operator, a null operator or a missing key gives mcStartsWith. Ends-with matching
		/// is never produced.
		/// </summary>
		private static ENMatchCriterion GetMatchCriterion(string matchProperty, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName)
		{
			if (comparisonOperatorsByMatchPropertyName.ContainsKey(matchProperty))
			{
				//..Quickbooks suports ENMatchCriterion { mcEndsWith | mcStartsWith | mcContains }...
				if (comparisonOperatorsByMatchPropertyName[matchProperty] == DocTypeFieldExternalLookupItem.OperatorType.LIKE)
					return ENMatchCriterion.mcContains;
				else
					return ENMatchCriterion.mcStartsWith;
			}

			return ENMatchCriterion.mcStartsWith;
		}

		/// <summary>
		/// Lets the client-side filter use the same rule as the server filter, so both sides agree
		/// on contains or starts-with for a given property.
		/// </summary>
		private static bool IsContainsMatchCiterion(string matchProperty, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName)
		{
			return GetMatchCriterion(matchProperty, comparisonOperatorsByMatchPropertyName) == ENMatchCriterion.mcContains;
		}

		/// <summary>
		/// Reads one property by reflection and appends its value as a string; string, int, bool,
		/// date-time and amount values are supported. Other kinds, such as plain dates and
		/// references, add nothing.
		/// </summary>
		private void AddObjectToList(object obj, string propertyName, ref List<string> list)
		{
			if (obj != null)
			{
				// Outside the try blocks, so a name that is not a property of the object throws
				// from InvokeMember instead of being skipped.
				object objTmp = obj.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.GetProperty, null, obj, null);
				if (objTmp is IQBStringType)
				{
					try
					{
						IQBStringType str = (IQBStringType) objTmp;
						// GetValue throws when the field has no value; the empty catch skips that
						// object instead of adding a placeholder.
						list.Add(str.GetValue());
					}
					catch { /* ignore */ }
				}
				else if (objTmp is IQBIntType)
				{
					try
					{
						IQBIntType intVal = (IQBIntType) objTmp;
						list.Add(intVal.GetValue().ToString());
					}
					catch { /* ignore */ }
				}
				else if (objTmp is IQBBoolType)
				{
					try
					{
						IQBBoolType boolVal = (IQBBoolType) objTmp;
						list.Add(boolVal.GetValue().ToString());
					}
					catch { /* ignore */ }
				}
				else if (objTmp is IQBDateTimeType)
				{
					try
					{
						IQBDateTimeType dateVal = (IQBDateTimeType)objTmp;
						// Date-times and amounts are formatted with the current culture, so the
						// strings depend on the machine running the service.
						list.Add(dateVal.GetValue().ToString());
					}
					catch { /* ignore */ }
				}
				else if (objTmp is IQBAmountType)
				{
					try
					{
						IQBAmountType amount = (IQBAmountType)objTmp;
						list.Add(amount.GetValue().ToString());
					}
					catch { /* ignore */ }
				}
			}
		}

		/// <summary>
		/// Builds one row per object with a key for each property whose value could be read, then
		/// appends it to results. Unlike AddObjectToList, it also handles plain dates and
		/// references, taking a reference's FullName.
		/// </summary>
		private static void AddObjectToResults(object obj, List<string> returnPropertyNames, List<Dictionary<string, string>> results)
		{
			if (obj != null)
			{
				//..Create a list item for the row, filled with the values that could be read
				var row = new Dictionary<string, string>();

				foreach (var p in returnPropertyNames)
				{
					// Outside the try, so an unknown property name throws here, while a property
					// that has no value only leaves its key out of the row.
					object objTmp = obj.GetType().InvokeMember(p, System.Reflection.BindingFlags.GetProperty, null, obj, null);

					#region do processing by data type
					try
					{
						if (objTmp is IQBStringType)
						{
							var str = (IQBStringType)objTmp;
							row[p] = str.GetValue();
						}
						else if (objTmp is IQBIntType)
						{
							var intVal = (IQBIntType) objTmp;
							row[p] = intVal.GetValue().ToString();
						}
						else if (objTmp is IQBBoolType)
						{
							var boolVal = (IQBBoolType) objTmp;
							row[p] = boolVal.GetValue().ToString();
						}
						else if (objTmp is IQBDateTimeType)
						{
							var dateVal = (IQBDateTimeType)objTmp;
							row[p] = dateVal.GetValue().ToString();
						}
						else if (objTmp is IQBDateType)
						{
							var dateVal2 = (IQBDateType)objTmp;
							row[p] = dateVal2.GetValue().ToString();
						}
						else if (objTmp is IQBAmountType)
						{
							var amount = (IQBAmountType)objTmp;
							row[p] = amount.GetValue().ToString();
						}
						else if (objTmp is IQBBaseRef)
						{
							var baseRef = (IQBBaseRef)objTmp;
							// The reference's full name is the value that the nested vendor and
							// employee lookups collect for entity filters.
							row[p] = baseRef.FullName.GetValue();
						}
					}
					catch
					{
						// Ignored
					}
					#endregion
				}

				// The row is added even when empty, so each object gives exactly one row;
				// GetLookupResultsInternal relies on this when it reads index 0.
				results.Add(row);
			}
		}

		/// <summary>
		/// The query types GetList can serve;
		/// GetPropertyNamesForListDataResourceByDocTypeFieldDataType has a branch for each of them.
		/// </summary>
		private static Type[] GetKnownResourceTypesForListData()
		{
			return new Type[]
			{
				typeof (IAccountQuery),
				typeof (IBillQuery),
				typeof (IClassQuery),
				typeof (ICustomerQuery),
				typeof (IDateDrivenTermsQuery),
				typeof (IEmployeeQuery),
				typeof (IPaymentMethodQuery),
				typeof (IPurchaseOrderQuery),
				typeof (ISalesTaxCodeQuery),
				typeof (IStandardTermsQuery),
				typeof (IVendorQuery)
			};
		}

		/// <summary>
		/// The query types offered for lookups; each has a branch in GetLookupResults.
		/// </summary>
		private static Type[] GetKnownResourceTypesForLookups()
		{
			return new Type[]
			{
				typeof (IAccountQuery),
				typeof (IBillQuery),
				typeof (ICheckQuery),
				typeof (IEmployeeQuery),
				typeof (IPurchaseOrderQuery),
				typeof (IVendorQuery)
			};
		}

		private static Type GetKnownResourceTypeByName(string name)
		{
			// Prefixes the QBFC namespace, so the short names from GetKnownResourceNames...
			// round-trip: "IVendorQuery" resolves to QBFC16Lib.IVendorQuery.
			return Type.GetType("QBFC16Lib." + name);
		}

		public static string[] GetKnownResourceNamesForListData()
		{
			// Returns short interface names, which are the resourceName values GetList and
			// GetLookupResults accept.
			return GetKnownResourceTypesForListData().Select(x => x.Name).ToArray();
		}

		public static string[] GetKnownResourceNamesForLookups()
		{
			return GetKnownResourceTypesForLookups().Select(x => x.Name).ToArray();
		}

		/// <summary>
		/// Lists the QBFC value kinds that AddObjectToList can turn into a field of the given type.
		/// Text accepts every kind because each is stored as a string; any other field type throws
		/// NotImplementedException.
		/// </summary>
		private static Type[] GetSupportedResourcePropertyTypesForListDataByDocTypeFieldDataType(DocTypeFieldDataType fieldDataType)
		{
			switch (fieldDataType)
			{
				case DocTypeFieldDataType.Date:
					return new Type[] { typeof(IQBDateTimeType), typeof(IQBDateType) };
				case DocTypeFieldDataType.Numeric:
					return new Type[] { typeof(IQBIntType), typeof(IQBAmountType) };
				case DocTypeFieldDataType.Text:
					// Plain dates are listed for Text even though AddObjectToList skips them, so
					// such a property can be offered and still yield no value.
					return new Type[] { typeof(IQBBoolType), typeof(IQBDateTimeType), typeof(IQBDateType), typeof(IQBIntType), typeof(IQBAmountType), typeof(IQBStringType) };
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Same as the list-data map except Text also accepts references, because
		/// AddObjectToResults reads a reference's FullName.
		/// </summary>
		private static Type[] GetSupportedResourcePropertyTypesForLookupsByDocTypeFieldDataType(DocTypeFieldDataType fieldDataType)
		{
			switch (fieldDataType)
			{
				case DocTypeFieldDataType.Date:
					return new Type[] { typeof(IQBDateTimeType), typeof(IQBDateType) };
				case DocTypeFieldDataType.Numeric:
					return new Type[] { typeof(IQBIntType), typeof(IQBAmountType) };
				case DocTypeFieldDataType.Text:
					return new Type[] { typeof(IQBBoolType), typeof(IQBDateTimeType), typeof(IQBDateType), typeof(IQBIntType), typeof(IQBAmountType), typeof(IQBStringType), typeof(IQBBaseRef) };
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Given the full type name of the QBFC resource, fetch the properties of the
		/// resource, which are of supported type and the type is mapped to the specified
		/// DocTypeFieldDataType.
		/// </summary>
		public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
		{
			// The parameter is a short name such as "IAccountQuery"; the namespace is added when
			// it is resolved. A name that does not resolve gives an empty array.
			Type type = GetKnownResourceTypeByName(typeFullName);
			if (type == null)
			{
				return new string[0];
			}

			// A HashSet gives exact type matches, so a property typed as a derived or other
			// interface is not offered.
			var supportedPropertyTypes = new HashSet<Type>(GetSupportedResourcePropertyTypesForListDataByDocTypeFieldDataType(fieldDataType));

			//Query filter - use property name (Name) value (BigBlueBall)
			if (type.FullName == typeof (IAccountQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IAccountRet_ListProperties);
				// Reflects over the matching list-properties type and returns the names of
				// properties whose type is supported, sorted alphabetically so the UI order is
				// stable.
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IBillQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IBillRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IClassQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IClassRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (ICustomerQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (ICustomerRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IDateDrivenTermsQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IDateDrivenTermsRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IEmployeeQuery).FullName)
			{
				Type relatedPropertyInfo = typeof(IEmployeeRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IPaymentMethodQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IPaymentMethodRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IPurchaseOrderQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IPurchaseOrderRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (ISalesTaxCodeQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (ISalesTaxCodeRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IStandardTermsQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IStandardTermsRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof (IVendorQuery).FullName)
			{
				Type relatedPropertyInfo = typeof (IVendorRet_ListProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}

			// Reached for a resolved type that has no branch above.
			return new string[0];
		}

		/// <summary>
		/// Given the full type name of the QBFC resource, fetch the properties of the
		/// resource, which are of supported type and the type is mapped to the specified
		/// DocTypeFieldDataType.
		/// </summary>
		public static string[] GetPropertyNamesForLookupResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
		{
			// Resolves the short resource name the same way as the list-data variant.
			Type type = GetKnownResourceTypeByName(typeFullName);
			if (type == null)
			{
				return new string[0];
			}

			var supportedPropertyTypes = new HashSet<Type>(GetSupportedResourcePropertyTypesForLookupsByDocTypeFieldDataType(fieldDataType));

			//Query filter - use property name (Name) value (BigBlueBall)
			if (type.FullName == typeof(IAccountQuery).FullName)
			{
				Type relatedPropertyInfo = typeof(IAccountRet_LookupProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof(IPurchaseOrderQuery).FullName)
			{
				Type relatedPropertyInfo = typeof(IPurchaseOrderRet_LookupProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}
			else if (type.FullName == typeof(IVendorQuery).FullName)
			{
				Type relatedPropertyInfo = typeof(IVendorRet_LookupProperties);
				return relatedPropertyInfo.GetProperties().Where(x => supportedPropertyTypes.Contains(x.PropertyType)).Select(x => x.Name).OrderBy(x => x).ToArray();
			}

			// Reached for resolved lookup types with no branch above.
			return new string[0];
		}
	}
}
