/*
 * Runs one background thread per process that takes user snapshots from AdUserSyncQueue and hands
 * each to User.ApplyAdSync. Start creates the instance under a lock, registers it with the hosting
 * environment and starts the thread. Stop, which the host calls on shutdown, cancels the token,
 * waits up to five seconds for the thread and clears the singleton so that Start can run again.
 * The loop applies queued entries back to back and blocks on the queue's signal only when nothing
 * is dequeued.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Web.Hosting;

namespace Dravobex.ContentCentral.BusinessObjects.AdUserSync
{
	/// <summary>
	/// Background drain of <see cref="AdUserSyncQueue"/>. Started once per app
	/// pool; registered with <see cref="HostingEnvironment"/> so IIS can shut it
	/// down cleanly when the pool recycles.
	/// </summary>
	public sealed class AdUserSyncWorker : IRegisteredObject
	{
		private const string EventLogSource = "AdmCCWebsite";
		private static readonly object _singletonLock = new object();
		/// <summary>
		/// The running instance. It is null before Start and after Stop, so a later Start builds a
		/// fresh worker.
		/// </summary>
		private static AdUserSyncWorker _current;

		private Thread _thread;
		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();

		private AdUserSyncWorker() { }

		public static void Start()
		{
			lock (_singletonLock)
			{
				// A second Start while a worker exists does nothing.
				if (_current != null) return;
				var worker = new AdUserSyncWorker();
				HostingEnvironment.RegisterObject(worker);
				worker._thread = new Thread(worker.RunLoop)
				{
					IsBackground = true,
					Name = "AdUserSyncWorker",
					Priority = ThreadPriority.BelowNormal
				};
				worker._thread.Start();
				_current = worker;
			}
		}

		public void Stop(bool immediate)
		{
			// Cancelling first wakes a WaitForWork in progress, so the Join below usually returns
			// well before its timeout.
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
				// The field is cleared only if it still points at this instance, so stopping an
				// old worker never clears a newer one.
				if (ReferenceEquals(_current, this)) _current = null;
			}
		}

		private void RunLoop()
		{
			var poll = TimeSpan.FromSeconds(30);
			while (!_cancel.IsCancellationRequested)
			{
				try
				{
					if (AdUserSyncQueue.TryDequeue(out AdSyncSnapshot snap))
					{
						try
						{
							// A snapshot that fails is logged and dropped rather than requeued,
							// and the loop moves on.
							User.ApplyAdSync(snap);
						}
						catch (Exception ex)
						{
							SafeLog(string.Format(
								"AdUserSync: failed to apply snapshot for userId={0}: {1}",
								snap.UserId, ex.Message), EventLogEntryType.Warning);
						}
						// Skipping the wait lets a backlog drain without pausing between items.
						continue;
					}
					// This returns on signal, timeout or cancellation, and the loop condition then
					// rechecks cancellation.
					AdUserSyncQueue.WaitForWork(poll, _cancel.Token);
				}
				catch (ThreadAbortException)
				{
					break;
				}
				catch (Exception ex)
				{
					SafeLog("AdUserSyncWorker: unhandled loop error: " + ex.Message,
						EventLogEntryType.Error);
					// The pause stops a repeating failure from spinning. Because it is a plain
					// sleep, cancellation is not seen until it ends.
					try { Thread.Sleep(TimeSpan.FromSeconds(10)); }
					catch (ThreadAbortException) { break; }
				}
			}
		}

		/// <summary>
		/// Logging errors are swallowed so they cannot break the loop.
		/// </summary>
		private static void SafeLog(string message, EventLogEntryType level)
		{
			try { Messaging.WriteLogEntry(EventLogSource, message, level); }
			catch {}
		}
	}
}
