/*
 * Formats timestamps in the server's local time and turns a TimeSpan into a short duration text.
 * The duration text uses at most two units, and the unit names come from localized Resources
 * strings.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
	using Dravobex.ContentCentral.WebUI.Properties;
	internal static class DateTimeHelper
	{
		public static string GetDateInLocalTimeAsString(DateTimeOffset date)
		{
			var localTime = date.ToLocalTime();
			// This gives a 12-hour clock. In a custom format the '/' and "tt" are taken from the
			// current culture.
			return localTime.ToString("MM/dd/yyyy hh:mm:ss tt");
		}
		public static string GetDurationAsString(TimeSpan timeSpan)
		{
			var result = "";

			// Each branch picks the largest unit the span reaches and adds the next smaller unit.
			// For example, 90 minutes gives TotalHours 1.5, which becomes "1 hour 30 mins". A
			// negative span also lands in this first branch.
			if (timeSpan.TotalMinutes < 1)
			{
				result = timeSpan.Seconds.ToString("N0");
				result += timeSpan.Seconds == 1 ? " " + Resources.duration_Second : " " + Resources.duration_Seconds;
			}
			else if (timeSpan.TotalHours < 1)
			{
				result = timeSpan.Minutes.ToString("N0");
				result += timeSpan.Minutes == 1 ? " " + Resources.duration_Minute : " " + Resources.duration_Minutes;
			}
			else if (timeSpan.TotalDays < 1)
			{
				result = timeSpan.Hours.ToString("N0");
				result += timeSpan.Hours == 1 ? " " + Resources.duration_Hour + " " : " " + Resources.duration_Hours + " ";
				result += timeSpan.Minutes.ToString("N0");
				result += timeSpan.Minutes == 1 ? " " + Resources.duration_Min : " " + Resources.duration_Mins;
			}
			else if (timeSpan.TotalDays < 7)
			{
				result = timeSpan.Days.ToString("N0");
				result += timeSpan.Days == 1 ? " " + Resources.duration_Day + " " : " " + Resources.duration_Days + " ";
				result += timeSpan.Hours.ToString("N0");
				result += timeSpan.Hours == 1 ? " " + Resources.duration_Hour : " " + Resources.duration_Hours;

			}
			else if (timeSpan.TotalDays < 31)
			{
				// Whole weeks are taken from the Days component, and leftover hours are dropped.
				// For example, 17 days gives 2 weeks with a 3-day remainder, shown as "2 weeks 3
				// days".
				var weeks = Math.Floor(timeSpan.Days / 7d);
				var remainder = timeSpan.Subtract(TimeSpan.FromDays(weeks * 7));

				result = weeks.ToString("N0");
				result += weeks == 1 ? " " + Resources.duration_Week + " " : " " + Resources.duration_Weeks + " ";
				if (remainder.Days > 0)
				{
					result += remainder.Days.ToString("N0");
					result += remainder.Days == 1 ? " " + Resources.duration_Day : " " + Resources.duration_Days;
				}
			}
			else if (timeSpan.TotalDays < 366)
			{
				// The average month length is 1461 / 48 = 30.4375 days.
				var averageDaysPerMonth = ((365 * 3) + 366) / 12.0 / 4.0;
				var months = Math.Floor(timeSpan.Days / averageDaysPerMonth);
				// For example, 100 days gives floor(100 / 30.4375) = 3 months, which uses up
				// 91.3125 days. The remainder is 8.6875 days, its Days component is 8, and that
				// makes 1 week.
				var remainder = timeSpan.Subtract(TimeSpan.FromDays(months * averageDaysPerMonth));

				result = months.ToString("N0");
				result += months == 1 ? " " + Resources.duration_Month + " " : " " + Resources.duration_Months + " ";
				var remainderWeeks = Math.Floor(remainder.Days / 7.0);
				if (remainderWeeks > 0)
				{
					result += remainderWeeks.ToString("N0");
					result += remainderWeeks == 1 ? " " + Resources.duration_Week : " " + Resources.duration_Weeks;
				}
			}
			else
			{
				// The average year length is 1461 / 4 = 365.25 days.
				var averageDaysPerYear = ((365 * 3) + 366) / 4.0;
				var years = Math.Floor(timeSpan.Days / averageDaysPerYear);
				// For example, 800 days gives 2 years, which uses up 730.5 days. The 69.5-day
				// remainder has Days 69, and 69 / 30.4375 gives 2 months, so the result is "2
				// years 2 months".
				var remainder = timeSpan.Subtract(TimeSpan.FromDays(years * averageDaysPerYear));

				result = years.ToString("N0");
				result += years == 1 ? " " + Resources.duration_Year + " " : " " + Resources.duration_Years + " ";

				var averageDaysPerMonth = ((365 * 3) + 366) / 12.0 / 4.0;
				var remainderMonths = Math.Floor(remainder.Days / averageDaysPerMonth);
				if (remainderMonths > 0)
				{
					result += remainderMonths.ToString("N0");
					result += remainderMonths == 1 ? " " + Resources.duration_Month : " " + Resources.duration_Months;
				}
			}

			return result;
		}
	}
}
