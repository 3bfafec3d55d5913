using System;
using System.Collections.Generic;
using System.Threading;
using Dravobex.NetExt.EventScheduler;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	/// <summary>
	/// The Scheduler running interval and daily schedules set up as the Workflow Service sets them up.
	/// </summary>
	public class SchedulerTests
	{
		[Fact]
		public void IntervalScheduleFiresOnItsIntervalUntilRemoved()
		{
			var scheduler = new Scheduler();
			// A past start is run at once, then every interval, all day long.
			var schedule = new IntervalSchedule("trigger", DateTime.Now.AddMinutes(-5), 1, TimeSpan.Zero, TimeSpan.FromDays(1));
			schedule.Active = true;
			var fired = new List<DateTime>();
			schedule.OnTrigger += name => { lock (fired) fired.Add(DateTime.Now); };
			scheduler.AddSchedule(schedule);

			Assert.Same(schedule, scheduler.GetSchedule("trigger"));
			Assert.Equal(ScheduleType.Interval, schedule.Type);
			Assert.Throws<SchedulerException>(() => scheduler.AddSchedule(new DailySchedule("trigger", DateTime.Now.AddHours(1))));
			var until = DateTime.Now.AddSeconds(10);
			while (DateTime.Now < until && Count(fired) < 3)
				Thread.Sleep(50);
			Assert.True(Count(fired) >= 3);
			// Three runs span two intervals (2 s), less what a late timer tick takes off.
			lock (fired) Assert.True((fired[2] - fired[0]).TotalMilliseconds > 1000);

			scheduler.RemoveSchedule("trigger");
			Assert.Null(scheduler.GetSchedule("trigger"));
			Thread.Sleep(1500);
			int afterRemoval = Count(fired);
			Thread.Sleep(2500);
			Assert.Equal(afterRemoval, Count(fired));
		}

		[Fact]
		public void InactiveScheduleIsNotFiredButMovesOn()
		{
			var scheduler = new Scheduler();
			var schedule = new IntervalSchedule("disabled", DateTime.Now, 1, TimeSpan.Zero, TimeSpan.FromDays(1));
			schedule.Active = false;
			int runs = 0;
			schedule.OnTrigger += name => Interlocked.Increment(ref runs);
			scheduler.AddSchedule(schedule);

			Thread.Sleep(2500);
			Assert.Equal(0, runs);
			Assert.True(schedule.NextInvokeTime > DateTime.Now.AddSeconds(-1));
		}

		[Fact]
		public void IntervalScheduleNextRunKeepsToItsGridWindowAndDays()
		{
			DateTime start = DateTime.Now;
			// Every 10 minutes, but only in the hour starting two hours from now and not today.
			TimeSpan from = start.AddHours(2).TimeOfDay, to = start.AddHours(3).TimeOfDay;
			var schedule = new IntervalSchedule("window", start, 600, from, to);
			schedule.SetDay(start.DayOfWeek, false);
			var fired = new ManualResetEvent(false);
			schedule.OnTrigger += name => fired.Set();

			schedule.TriggerEvents();
			Assert.True(fired.WaitOne(5000));

			DateTime next = schedule.NextInvokeTime;
			TimeSpan timeOfDay = next.TimeOfDay;
			Assert.True(from < to ? timeOfDay >= from && timeOfDay < to : timeOfDay >= from || timeOfDay < to);
			Assert.NotEqual(start.DayOfWeek, next.DayOfWeek);
			Assert.Equal(0, (next - start).Ticks % TimeSpan.FromMinutes(10).Ticks);
			Assert.True(next < start.AddDays(2).AddHours(4));
		}

		[Fact]
		public void DailyScheduleRunsAtItsTimeOfDayOnEnabledDays()
		{
			DateTime at = DateTime.Today.AddDays(1).AddHours(2);
			var schedule = new DailySchedule("scheduleDatabaseStats", at);
			Assert.Equal(ScheduleType.Daily, schedule.Type);
			Assert.Equal(at, schedule.NextInvokeTime);

			schedule.SetDay(at.AddDays(1).DayOfWeek, false);
			var fired = new ManualResetEvent(false);
			schedule.OnTrigger += name => fired.Set();
			schedule.TriggerEvents();
			Assert.True(fired.WaitOne(5000));

			// The day after is disabled, so it moves on two days, still at 02:00.
			Assert.Equal(at.AddDays(2), schedule.NextInvokeTime);
		}

		private static int Count(List<DateTime> fired)
		{
			lock (fired) return fired.Count;
		}
	}
}
