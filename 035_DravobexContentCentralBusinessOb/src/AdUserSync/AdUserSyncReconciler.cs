using System;
using System.Diagnostics;
using System.Threading;
using System.Web.Hosting;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects.AdUserSync
{
	/// <summary>
	/// Periodic safety-net reconciler. Pages through every user record that has
	/// an AD link, looks each one up in AD, and enqueues any drift it finds so
	/// the worker can apply it.
	///
	/// Registered with the hosting environment so IIS pool recycles shut the
	/// thread down cleanly.
	/// </summary>
	public sealed class AdUserSyncReconciler : IRegisteredObject
	{
		private const string EventLogSource = "AdmCCWebsite";
		private static readonly object _singletonLock = new object();
		private static AdUserSyncReconciler _current;

		private Thread _thread;
		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		/// <summary>
		/// Last user id processed. Guid.Empty means start from the beginning, and the cursor is
		/// kept in memory only.
		/// </summary>
		private Guid _cursor = Guid.Empty;

		private AdUserSyncReconciler() { }

		public static void Start()
		{
			lock (_singletonLock)
			{
				// One reconciler per app domain. Later Start calls are no-ops until Stop clears
				// _current.
				if (_current != null) return;
				var worker = new AdUserSyncReconciler();
				// Registration makes the hosting environment call Stop on shutdown.
				HostingEnvironment.RegisterObject(worker);
				worker._thread = new Thread(worker.RunLoop)
				{
					IsBackground = true,
					Name = "AdUserSyncReconciler",
					Priority = ThreadPriority.BelowNormal
				};
				worker._thread.Start();
				_current = worker;
			}
		}

		/// <summary>
		/// Stop waits at most 5 seconds for the thread, then unregisters. The lock and reference
		/// check let a new instance start afterwards without being cleared by an old Stop.
		/// </summary>
		public void Stop(bool immediate)
		{
			_cancel.Cancel();
			try
			{
				if (_thread != null && _thread.IsAlive)
					_thread.Join(TimeSpan.FromSeconds(5));
			}
			catch {}
			HostingEnvironment.UnregisterObject(this);
			lock (_singletonLock)
			{
				if (ReferenceEquals(_current, this)) _current = null;
			}
		}

		private void RunLoop()
		{
			// Wait one minute to let the app finish warming up before hitting AD.
			try { Task_Wait(TimeSpan.FromMinutes(1)); }
			catch (OperationCanceledException) { return; }

			while (!_cancel.IsCancellationRequested)
			{
				// These defaults remain in effect only if reading settings throws.
				int pageSize = 50;
				bool enabled = true;
				try
				{
					var settings = new XmlKeyedSection.AdSyncSettings();
					enabled = settings.AdSyncEnabled && settings.ReconcilerEnabled;
					pageSize = settings.ReconcilePageSize;

					if (enabled)
						RunSinglePass(pageSize);

					// Sleep regardless of pass outcome to protect AD from a
					// hot-looping DB failure.
					var interval = TimeSpan.FromMinutes(settings.ReconcileIntervalMinutes);
					Task_Wait(interval);
				}
				catch (OperationCanceledException)
				{
					break;
				}
				catch (ThreadAbortException)
				{
					break;
				}
				catch (Exception ex)
				{
					SafeLog("AdUserSyncReconciler: tick error: " + ex.Message,
						EventLogEntryType.Warning);
					// Back off on error so we don't spin against a bad DB.
					try { Task_Wait(TimeSpan.FromMinutes(5)); }
					catch (OperationCanceledException) { break; }
				}
			}
		}

		private void RunSinglePass(int pageSize)
		{
			UserCollection users = new UserCollection();
			bool hasMore = users.LoadAdLinkedPage(_cursor, pageSize);
			// An empty page or no further rows resets the cursor. The next tick then begins a new
			// full pass.
			if (!hasMore || users.Count == 0)
			{
				// Finished a full pass; next invocation restarts from the top.
				_cursor = Guid.Empty;
				return;
			}

			Guid lastSeen = _cursor;
			foreach (User user in users)
			{
				if (_cancel.IsCancellationRequested) return;
				// Users without an id are skipped, and the cursor does not advance past them.
				if (!user.Id.HasValue) continue;
				lastSeen = user.Id.Value;

				if (!user.ActiveDirectoryDomainId.HasValue
					|| !user.ActiveDirectoryId.HasValue)
					continue;

				try
				{
					var adUser = ActiveDirectory.GetUser(
						user.ActiveDirectoryDomainId.Value,
						user.ActiveDirectoryId.Value);
					// A user missing from the directory produces no snapshot, so the local record
					// is left as is.
					if (adUser == null) continue;

					var snapshot = User.DetectAdDrift(user, adUser);
					if (snapshot != null)
						AdUserSyncQueue.Enqueue(snapshot);
				}
				catch (Exception ex)
				{
					// Failures are per user. One bad lookup does not stop the rest of the page.
					SafeLog(string.Format(
						"AdUserSyncReconciler: error reconciling userId={0}: {1}",
						user.Id, ex.Message),
						EventLogEntryType.Warning);
				}
			}

			_cursor = lastSeen;

			// Partial page = end of users. Next pass starts fresh.
			if (users.Count < pageSize)
				_cursor = Guid.Empty;
		}

		/// <summary>
		/// Throws OperationCanceledException when Stop is requested, and callers use this to leave
		/// the loop.
		/// </summary>
		private void Task_Wait(TimeSpan span)
		{
			// Slice the sleep into 1s chunks so stop() doesn't hang for the whole
			// interval.
			DateTime until = DateTime.UtcNow + span;
			while (DateTime.UtcNow < until)
			{
				if (_cancel.IsCancellationRequested) throw new OperationCanceledException();
				TimeSpan remaining = until - DateTime.UtcNow;
				TimeSpan slice = remaining > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : remaining;
				if (slice <= TimeSpan.Zero) break;
				if (_cancel.Token.WaitHandle.WaitOne(slice))
					throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Logging failures are swallowed so that a broken event log cannot kill the background
		/// thread.
		/// </summary>
		private static void SafeLog(string message, EventLogEntryType level)
		{
			try { Messaging.WriteLogEntry(EventLogSource, message, level); }
			catch {}
		}
	}
}
