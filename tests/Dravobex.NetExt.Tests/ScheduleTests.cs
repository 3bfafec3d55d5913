/*
 * Checks OneTimeSchedule on its own. TriggerEvents runs the OnTrigger handlers off the calling
 * thread and then moves NextInvokeTime to DateTime.MaxValue, so a fired schedule compares after a
 * pending one. A second trigger is ignored while a handler is still running. A start time in the
 * past is clamped, and a zero interval throws.
 */
using System;
using System.Threading;
using Dravobex.NetExt.EventScheduler;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class ScheduleTests
	{
		[Fact]
		public void OneTimeScheduleFiresOnItsOwnThreadThenMovesToTheEnd()
		{
			var pending = new OneTimeSchedule("later", DateTime.Now.AddHours(1));
			var schedule = new OneTimeSchedule("once", DateTime.Now);
			string firedName = null;
			int firedThread = 0;
			var fired = new ManualResetEvent(false);
			schedule.OnTrigger += name => { firedName = name; firedThread = Thread.CurrentThread.ManagedThreadId; fired.Set(); };

			Assert.True(schedule.CompareTo(pending) < 0);
			schedule.TriggerEvents();

			Assert.True(fired.WaitOne(5000));
			Assert.Equal("once", firedName);
			// The handler records its thread id. An id different from the test thread's shows that
			// TriggerEvents does not run handlers inline.
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, firedThread);
			Assert.Equal(DateTime.MaxValue, schedule.NextInvokeTime);
			Assert.True(schedule.CompareTo(pending) > 0);
		}

		[Fact]
		public void ScheduleDoesNotFireAgainWhileARunIsInProgress()
		{
			var schedule = new OneTimeSchedule("busy", DateTime.Now);
			var gate = new ManualResetEvent(false);
			var entered = new ManualResetEvent(false);
			int runs = 0;
			schedule.OnTrigger += name => { Interlocked.Increment(ref runs); entered.Set(); gate.WaitOne(5000); };

			schedule.TriggerEvents();
			Assert.True(entered.WaitOne(5000));
			schedule.TriggerEvents();
			// The pause gives a second run that started by mistake time to bump the count before
			// it is checked.
			Thread.Sleep(100);
			Assert.Equal(1, runs);

			// Once the run ends the schedule can fire again.
			gate.Set();
			var until = DateTime.Now.AddSeconds(5);
			// The loop polls instead of triggering once, because the end of the first run is only
			// seen asynchronously after gate.Set. Five seconds bounds the wait.
			while (runs < 2 && DateTime.Now < until)
			{
				schedule.TriggerEvents();
				Thread.Sleep(50);
			}
			Assert.Equal(2, runs);
		}

		[Fact]
		public void ScheduleClampsAPastStartAndRefusesAnIntervalBelowOneSecond()
		{
			var before = DateTime.Now;
			var schedule = new OneTimeSchedule("past", before.AddDays(-1));

			Assert.True(schedule.StartTime >= before);
			// Zero lies below the one-second floor that the test expects Interval to enforce.
			Assert.Throws<SchedulerException>(() => schedule.Interval = 0);
		}
	}
}
