using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects.AdUserSync
{
	/// <summary>
	/// Immutable snapshot of AD-owned field values.
	/// The UserId is the ContentCentral user the worker should mirror from
	/// AD. Null AD values are stored as empty strings.
	/// </summary>
	[Serializable]
	public sealed class AdSyncSnapshot
	{
		public AdSyncSnapshot(Guid userId, Guid activeDirectoryDomainId,
			Guid activeDirectoryObjectId, string adUserName, string adFirstName,
			string adLastName, string adEmail, bool adDisabled)
		{
			UserId = userId;
			ActiveDirectoryDomainId = activeDirectoryDomainId;
			ActiveDirectoryObjectId = activeDirectoryObjectId;
			AdUserName = adUserName ?? string.Empty;
			AdFirstName = adFirstName ?? string.Empty;
			AdLastName = adLastName ?? string.Empty;
			AdEmail = adEmail ?? string.Empty;
			AdDisabled = adDisabled;
			CapturedUtc = DateTime.UtcNow;
		}

		public Guid UserId { get; }
		public Guid ActiveDirectoryDomainId { get; }
		public Guid ActiveDirectoryObjectId { get; }
		public string AdUserName { get; }
		public string AdFirstName { get; }
		public string AdLastName { get; }
		public string AdEmail { get; }
		public bool AdDisabled { get; }
		public DateTime CapturedUtc { get; }
	}

	/// <summary>
	/// In-process coalescing queue for AD → ContentCentral user-attribute drift.
	/// Multiple snapshots for the same user collapse to the latest so a burst
	/// of snapshots for one user emits at most one apply. The background worker
	/// (<see cref="AdUserSyncWorker"/>) drains the queue. The queue is not
	/// persisted: a dropped snapshot gets corrected by the reconciler.
	/// </summary>
	internal static class AdUserSyncQueue
	{
		private const int SoftCapacity = 10000;

		/// <summary>
		/// Holds only the latest snapshot per user. _order holds each user id once per pending
		/// cycle, and ids are skipped on dequeue if the entry is already gone.
		/// </summary>
		private static readonly ConcurrentDictionary<Guid, AdSyncSnapshot> _pending
			= new ConcurrentDictionary<Guid, AdSyncSnapshot>();
		private static readonly ConcurrentQueue<Guid> _order = new ConcurrentQueue<Guid>();
		private static readonly ManualResetEventSlim _signal = new ManualResetEventSlim(false);

		private static long _enqueuedCount;
		private static long _droppedCount;

		public static void Enqueue(AdSyncSnapshot snapshot)
		{
			if (snapshot == null) return;
			// The cap counts distinct pending users. It is soft because concurrent enqueuers can
			// all pass this check at once.
			if (_pending.Count >= SoftCapacity)
			{
				// More snapshots arrive than the worker can drain. Drop the
				// overflow — the reconciler catches up later.
				Interlocked.Increment(ref _droppedCount);
				return;
			}

			// The check-then-set is not atomic. Two racing enqueues can both add the id to _order,
			// and TryDequeue then skips the duplicate as stale.
			bool wasMissing = !_pending.ContainsKey(snapshot.UserId);
			_pending[snapshot.UserId] = snapshot;
			if (wasMissing) _order.Enqueue(snapshot.UserId);

			Interlocked.Increment(ref _enqueuedCount);
			// Wakes the worker. It stays set until TryDequeue finds nothing pending.
			_signal.Set();
		}

		/// <summary>
		/// Pop the next user to apply. Skips stale ids whose pending entry was
		/// already drained. Resets the signal when nothing is pending.
		/// </summary>
		public static bool TryDequeue(out AdSyncSnapshot snapshot)
		{
			snapshot = null;
			Guid id;
			while (_order.TryDequeue(out id))
			{
				if (_pending.TryRemove(id, out snapshot))
					return true;
				// Stale id — the matching _pending entry was already drained.
			}
			// Reset only when truly empty. A concurrent Enqueue between the loop and this check
			// keeps the signal set, so the worker does not sleep past pending work.
			if (_pending.IsEmpty)
				_signal.Reset();
			return false;
		}

		public static bool WaitForWork(TimeSpan timeout, CancellationToken cancel)
		{
			try
			{
				// Returns true when work was signalled and false on timeout. Cancellation is
				// reported as false instead of an exception.
				return _signal.Wait(timeout, cancel);
			}
			catch (OperationCanceledException)
			{
				return false;
			}
		}

		public static int PendingCount => _pending.Count;
		public static long EnqueuedCount => Interlocked.Read(ref _enqueuedCount);
		public static long DroppedCount => Interlocked.Read(ref _droppedCount);
	}
}
