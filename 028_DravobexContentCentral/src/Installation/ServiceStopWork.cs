/*
 * Tracks one stop worker thread. CompletedSuccessfully is true only when both Completed and
 * Succeeded are non-zero.
 */
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
	public sealed class ServiceStopWork
	{
		internal int Completed;
		internal int Succeeded;

		internal ServiceStopWork(Thread worker)
		{
			Worker = worker;
		}

		public Thread Worker { get; internal set; }
		public bool CompletedSuccessfully =>
			Volatile.Read(ref Completed) != 0 && Volatile.Read(ref Succeeded) != 0;
	}
}
