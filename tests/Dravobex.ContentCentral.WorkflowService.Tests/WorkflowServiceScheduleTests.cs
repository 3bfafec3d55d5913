using System;
using System.Reflection;
using Dravobex.NetExt.EventScheduler;
using Xunit;

namespace Dravobex.ContentCentral.WorkflowService.Tests
{
	/// <summary>
	/// The schedules the service sets up when it starts, and the calendar rules its weekly, monthly and
	/// quarterly triggers are checked against.
	/// </summary>
	public class WorkflowServiceScheduleTests
	{
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		[Fact]
		public void StartSetsUpTheScheduleCheckAndTheNightlyDatabaseStatistics()
		{
			var service = new WorkflowService();
			var scheduler = new Scheduler();
			typeof(WorkflowService).GetField("WorkflowScheduler", Private).SetValue(service, scheduler);

			// The service is not started, so the immediate schedule check returns before the database.
			DateTime before = DateTime.Now;
			typeof(WorkflowService).GetMethod("CreateSchedules", Private).Invoke(service, null);

			Schedule check = scheduler.GetSchedule("scheduleCheckSchedules");
			Assert.IsType<IntervalSchedule>(check);
			Assert.Equal(10, check.Interval);
			Assert.True(check.Active);
			Assert.InRange(check.NextInvokeTime, before.AddMinutes(1), DateTime.Now.AddMinutes(1));

			Schedule stats = scheduler.GetSchedule("scheduleDatabaseStats");
			Assert.IsType<DailySchedule>(stats);
			Assert.Equal(new TimeSpan(2, 0, 0), stats.NextInvokeTime.TimeOfDay);
			Assert.InRange(stats.NextInvokeTime, before, before.AddDays(1));

			// A second start finds both and adds nothing.
			typeof(WorkflowService).GetMethod("CreateSchedules", Private).Invoke(service, null);
			Assert.Same(check, scheduler.GetSchedule("scheduleCheckSchedules"));
		}

		[Fact]
		public void CalendarRulesOfTheScheduledTriggers()
		{
			var service = new WorkflowService();

			Assert.Equal(new DateTime(2024, 2, 29), service.GetEndDayOfMonth(new DateTime(2024, 2, 15, 14, 30, 0)));
			Assert.Equal(new DateTime(2024, 12, 31), service.GetEndDayOfMonth(new DateTime(2024, 12, 1)));
			Assert.Equal(new DateTime(2024, 9, 30), service.GetEndDayOfQuarter(new DateTime(2024, 8, 10)));
			Assert.Equal(new DateTime(2024, 12, 31), service.GetEndDayOfQuarter(new DateTime(2024, 11, 2)));
			Assert.Equal(45, service.GetDayOfQuarter(new DateTime(2023, 5, 15)));
			Assert.Equal(92, service.GetDayOfQuarter(new DateTime(2024, 12, 31)));
			Assert.Equal(1, service.GetDayOfWeek(new DateTime(2024, 6, 2)));
			Assert.Equal(7, service.GetDayOfWeek(new DateTime(2024, 6, 8)));
		}
	}
}
