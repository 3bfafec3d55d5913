/*
 * Checks BusinessHoursCalculation against a fixed week in UTC: weekends closed, weekdays open from
 * 9 to 17, and one Monday listed as a holiday. Intervals are counted forward and backward through
 * open time only. A flag turns business hours off, so plain clock time is counted. Opening hours
 * given in reverse mark the calculation invalid, and then no interval is ever reached.
 */
using System;
using Xunit;
using Hours = Dravobex.ContentCentral.BusinessObjects.BusinessHoursCalculation.BusinessDayHours;
using Interval = Dravobex.ContentCentral.BusinessObjects.BusinessHoursCalculation.IntervalType;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class BusinessHoursTests
	{
		private static readonly Hours Closed = new Hours(true, TimeSpan.Zero, TimeSpan.Zero);
		private static readonly Hours NineToFive = new Hours(false, TimeSpan.FromHours(9), TimeSpan.FromHours(17));
		private static readonly DateTime MondayHoliday = new DateTime(2024, 3, 11);

		private static DateTimeOffset At(int day, int hour, int minute = 0)
		{
			// Builds instants in one fixed month at offset zero, matching the UTC zone given to
			// the calculation, so no conversion shifts the hours.
			return new DateTimeOffset(2024, 3, day, hour, minute, 0, TimeSpan.Zero);
		}

		private static BusinessHoursCalculation Week(bool enabled, Hours weekday)
		{
			// The seven entries follow DayOfWeek order, so Sunday and Saturday are closed and
			// Monday to Friday share the given hours.
			return new BusinessHoursCalculation(enabled, TimeZoneInfo.Utc,
				new[] { Closed, weekday, weekday, weekday, weekday, weekday, Closed }, new[] { MondayHoliday });
		}

		[Fact]
		public void Intervals_count_only_open_hours_skipping_weekends_and_holidays()
		{
			BusinessHoursCalculation calculation = Week(true, NineToFive);

			// Friday 8 March 16:00 plus two business hours: one on Friday, the next on Tuesday (Monday is a holiday).
			Assert.Equal(At(12, 10), calculation.GetResultingDateFromIntervalInFuture(At(8, 16), 2, Interval.Hour));
			// Going backward from Tuesday 9:30, Tuesday gives thirty minutes, the holiday and the
			// weekend give none, and the last thirty come from Friday before 17:00, landing at
			// Friday 16:30.
			Assert.Equal(At(8, 16, 30), calculation.GetResultingDateFromIntervalInPast(At(12, 9, 30), 60, Interval.Minute));
			Assert.True(calculation.IntervalInFutureReached(At(12, 10), At(8, 16), 2, Interval.Hour));
			// One minute short of the computed instant, the two-hour interval is not yet reached.
			Assert.False(calculation.IntervalInFutureReached(At(12, 9, 59), At(8, 16), 2, Interval.Hour));
			// A Saturday and the Monday holiday both fall outside business hours, even at noon.
			Assert.False(calculation.IsWithinBusinessHours(At(9, 12)));
			Assert.False(calculation.IsWithinBusinessHours(At(11, 12)));
			Assert.True(calculation.IsWithinBusinessHours(At(12, 12)));
		}

		[Fact]
		public void Disabled_hours_count_the_clock_and_invalid_hours_never_reach_the_interval()
		{
			BusinessHoursCalculation disabled = Week(false, NineToFive);
			// With business hours disabled, two hours from Friday 16:00 is plain clock time:
			// Friday 18:00.
			Assert.Equal(At(8, 18), disabled.GetResultingDateFromIntervalInFuture(At(8, 16), 2, Interval.Hour));
			Assert.True(disabled.IsWithinBusinessHours(At(9, 12)));

			// Opening at 17 and closing at 9 inverts every weekday span.
			BusinessHoursCalculation invalid = Week(true, new Hours(false, TimeSpan.FromHours(17), TimeSpan.FromHours(9)));
			Assert.True(invalid.InvalidBusinessHours);
			// An invalid calculation gives DateTimeOffset.MaxValue, so a deadline computed from it
			// is never reached.
			Assert.Equal(DateTimeOffset.MaxValue, invalid.GetResultingDateFromIntervalInFuture(At(8, 16), 2, Interval.Hour));
			Assert.False(invalid.IsWithinBusinessHours(At(12, 12)));

			// A negative interval length is rejected with ArgumentException.
			Assert.Throws<ArgumentException>(() => Week(true, NineToFive).GetResultingDateFromIntervalInFuture(At(8, 16), -1, Interval.Hour));
		}
	}
}
