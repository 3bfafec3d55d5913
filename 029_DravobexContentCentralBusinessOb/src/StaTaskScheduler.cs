using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Runs tasks on a fixed number of single-threaded-apartment threads, which the COM servers of
	/// the desktop accounting programs require. Dispose lets the queued tasks finish and then ends
	/// the threads.
	/// </summary>
	public sealed class StaTaskScheduler : TaskScheduler, IDisposable
	{
		private BlockingCollection<Task> _tasks = new BlockingCollection<Task>();
		private readonly List<Thread> _threads;

		public StaTaskScheduler(int numberOfThreads)
		{
			if (numberOfThreads < 1)
				throw new ArgumentOutOfRangeException(nameof(numberOfThreads));

			_threads = Enumerable.Range(0, numberOfThreads).Select(i =>
			{
				var thread = new Thread(() =>
				{
					foreach (var task in _tasks.GetConsumingEnumerable())
						TryExecuteTask(task);
				});
				thread.IsBackground = true;
				thread.SetApartmentState(ApartmentState.STA);
				return thread;
			}).ToList();

			_threads.ForEach(t => t.Start());
		}

		public override int MaximumConcurrencyLevel
		{
			get { return _threads.Count; }
		}

		protected override void QueueTask(Task task)
		{
			_tasks.Add(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			return _tasks.ToArray();
		}

		/// <summary>
		/// A task runs inline only on one of this scheduler's own STA threads.
		/// </summary>
		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			return _threads.Contains(Thread.CurrentThread) && TryExecuteTask(task);
		}

		public void Dispose()
		{
			if (_tasks == null)
				return;

			_tasks.CompleteAdding();
			foreach (var thread in _threads)
				thread.Join();

			_tasks.Dispose();
			_tasks = null;
		}
	}
}
