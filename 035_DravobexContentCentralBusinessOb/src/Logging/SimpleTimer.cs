/*
 * Measures elapsed local wall-clock time since construction or the last Restart.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Logging
{
	public class SimpleTimer
	{
		private DateTime start;

		public SimpleTimer()
		{
			Restart();
		}

		public int GetElapsedSeconds()
		{
			// The cast truncates, so 2.9 seconds returns 2.
			return (int)DateTime.Now.Subtract(start).TotalSeconds;
		}

		public long GetElapsedTicks()
		{
			return DateTime.Now.Subtract(start).Ticks;
		}

		public void Restart()
		{
			start = DateTime.Now;
		}
	}
}
