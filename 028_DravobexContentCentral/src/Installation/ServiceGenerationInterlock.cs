/*
 * Runs service start and stop admission under one lock. A new generation starts only after the
 * previous stop has completed and been marked restart-safe. A start while a stop is pending or
 * unsafe throws.
 */
using System;
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
	public sealed class ServiceGenerationInterlock
	{
		private readonly object _admissionLock = new object();
		/// <summary>
		/// A value of 1 means restart-safe, 0 means a stop is in progress, and -1 means a stop
		/// finished unsafely. AdmitStart refuses to start on 0 or -1.
		/// </summary>
		private int _stopCompleted = 1;

		public void AdmitStart(Action ensurePreviousGenerationQuiesced, Action startGeneration)
		{
			if (ensurePreviousGenerationQuiesced == null)
			{
				throw new ArgumentNullException(nameof(ensurePreviousGenerationQuiesced));
			}
			if (startGeneration == null)
			{
				throw new ArgumentNullException(nameof(startGeneration));
			}
			lock (_admissionLock)
			{
				if (Volatile.Read(ref _stopCompleted) != 1)
				{
					throw new InvalidOperationException("The previous service generation did not complete shutdown safely.");
				}
				ensurePreviousGenerationQuiesced();
				startGeneration();
			}
		}

		public bool TryBeginStop(ref int stopStarted, Action publishStopped)
		{
			if (publishStopped == null)
			{
				throw new ArgumentNullException(nameof(publishStopped));
			}
			lock (_admissionLock)
			{
				// The caller-owned stopStarted flag lets only the first caller begin a stop. If
				// publishStopped throws, both flags are rolled back.
				if (Interlocked.Exchange(ref stopStarted, 1) != 0)
				{
					return false;
				}
				Interlocked.Exchange(ref _stopCompleted, 0);
				try
				{
					publishStopped();
					return true;
				}
				catch
				{
					Interlocked.Exchange(ref stopStarted, 0);
					Interlocked.Exchange(ref _stopCompleted, 1);
					throw;
				}
			}
		}

		public void CompleteStop(bool restartSafe)
		{
			Interlocked.Exchange(ref _stopCompleted, restartSafe ? 1 : -1);
		}
	}
}
