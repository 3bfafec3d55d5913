using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// A type that performs calculations based on business hours.
    /// </summary>
    public class BusinessHoursCalculation
    {
        #region Public Type Definitions

        public enum IntervalType { Minute, Hour, Day, Week, Month, Quarter, Year }

        public struct BusinessDayHours
        {
            public TimeSpan StartTime;
            public TimeSpan EndTime;
            public bool IsClosed;

            public BusinessDayHours(bool isClosed, TimeSpan startTime, TimeSpan endTime)
            {
                IsClosed = isClosed;
                StartTime = startTime;
                EndTime = endTime;
            }
        }

        #endregion

        #region Private Type Definitions

        private enum Direction { Future, Past }

        #endregion

        #region Fields

        private BusinessDayHours[] _businessHours;
        private HashSet<DateTime> _holidays;
        private bool _disabled;
        private bool _invalidBusinessHours;
        private TimeZoneInfo _localTimeZone;
        private readonly TimeSpan _twentyFourHours = TimeSpan.FromHours(24);
        private string _eventLogSource;
        private Action<string, string, EventLogEntryType> _logExceptionHandler = ErrorLogSink;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an instance of BusinessHoursCalculation using business hours defined in the business hours settings.
        /// </summary>
        /// <param name="eventLogSource">The source name to add to the event log under when describing any error that occurs.</param>
        public BusinessHoursCalculation(string eventLogSource)
        {
            _localTimeZone = TimeZoneInfo.Local;
            _eventLogSource = eventLogSource;
            _logExceptionHandler = EventLog.WriteEntry;

            var businessHoursSettings = new XmlKeyedSection.BusinessHoursSettings();
            var businessHours = GetLocalBusinessDayHoursFromXmlKeyedSectionBusinessHoursSettings(
                    businessHoursSettings,
                    out DateTime[] holidays);

            ConstructorInternal(
                    businessHoursSettings.Enabled,
                    businessHours,
                    holidays);
        }

        /// <summary>
        /// Constructs an instance of BusinessHoursCalculation using the specified business hours.
        /// </summary>
        /// <param name="enabled">A value indicating whether the business hours are enabled.</param>
        /// <param name="timeZone">The time zone in which the business hours apply.</param>
        /// <param name="sundayThroughSaturdayBusinessHours">The business hours to use in the calculation. There must be 7 entries, one for each day. Sunday must be the first, Saturday the last.</param>
        /// <param name="holidays">A collection of closed days to use in the calculation.</param>
        public BusinessHoursCalculation(
                bool enabled,
                TimeZoneInfo timeZone,
                BusinessDayHours[] sundayThroughSaturdayBusinessHours,
                IEnumerable<DateTime> holidays)
        {
            _localTimeZone = timeZone;
            ConstructorInternal(
                    enabled,
                    sundayThroughSaturdayBusinessHours,
                    holidays);
        }

        /// <summary>
        /// Handles the common initialization code for all constructors.
        /// </summary>
        /// <param name="enabled">A value indicating whether the business hours are enabled.</param>
        /// <param name="sundayThroughSaturdayBusinessHours">The business hours to use in the calculation. There must be 7 entries, one for each day. Sunday must be the first, Saturday the last.</param>
        /// <param name="holidays">A collection of closed days to use in the calculation.</param>
        private void ConstructorInternal(
                bool enabled,
                BusinessDayHours[] sundayThroughSaturdayBusinessHours,
                IEnumerable<DateTime> holidays)
        {
            _disabled = !enabled;
            _businessHours = sundayThroughSaturdayBusinessHours;
            _holidays = new HashSet<DateTime>();

            if (holidays != null)
            {
                foreach (var holiday in holidays)
                {
                    _holidays.Add(DateTime.SpecifyKind(holiday.Date, DateTimeKind.Unspecified));
                }
            }

            if (!_disabled)
            {
                ValidateBusinessHours();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a value indicating whether the specified date and time occurs after the specified
        /// interval after the start date and time.
        /// </summary>
        /// <param name="endDateTime">The end of the interval; -- right now.</param>
        /// <param name="startDateTime">The beginning of the interval; -- start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>True if the specified date and time occurs after the specified interval from the start date and time; otherwise, false.</returns>
        public bool IntervalInFutureReached(
                DateTimeOffset endDateTime,
                DateTimeOffset startDateTime,
                int interval,
                IntervalType intervalType)
        {
            if (startDateTime > endDateTime)
            {
                return true;
            }

            var resultingDateTime = GetResultingDateFromIntervalInFuture(startDateTime, interval, intervalType);

            return endDateTime >= resultingDateTime;
        }

        /// <summary>
        /// Returns a date which occurs after the specified interval after a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval after the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInFuture(
                DateTimeOffset startDateTime,
                int interval,
                IntervalType intervalType) =>
                        GetResultingDateFromIntervalInternal(startDateTime, Direction.Future, interval, intervalType);

        /// <summary>
        /// Returns a date which occurs after the specified interval after a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval after the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInFuture(
                DateTimeOffset startDateTime,
                int interval,
                WorkflowRule.AgeIntervalType intervalType)
        {
            var convertedIntervalType = GetIntervalTypeFromWorkflowRuleAgeIntervalType(intervalType);
            return GetResultingDateFromIntervalInFuture(startDateTime, interval, convertedIntervalType);
        }

        /// <summary>
        /// Returns a date which occurs after the specified interval after a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval after the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInFuture(
                DateTimeOffset startDateTime,
                int interval,
                WorkQueueIntervalType intervalType)
        {
            var convertedIntervalType = GetIntervalTypeFromWorkQueueIntervalType(intervalType);
            return GetResultingDateFromIntervalInFuture(startDateTime, interval, convertedIntervalType);
        }

        /// <summary>
        /// Returns a date which occurs after the specified interval before a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval before the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInPast(
                DateTimeOffset startDateTime,
                int interval,
                IntervalType intervalType) =>
                        GetResultingDateFromIntervalInternal(startDateTime, Direction.Past, interval, intervalType);

        /// <summary>
        /// Returns a date which occurs after the specified interval before a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval prior to the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInPast(
                DateTimeOffset startDateTime,
                int interval,
                WorkflowRule.AgeIntervalType intervalType)
        {
            var convertedIntervalType = GetIntervalTypeFromWorkflowRuleAgeIntervalType(intervalType);
            return GetResultingDateFromIntervalInPast(startDateTime, interval, convertedIntervalType);
        }

        /// <summary>
        /// Returns a date which occurs after the specified interval before a specified start date and time.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>A date which occurs after the specified interval prior to the specified start date and time.</returns>
        public DateTimeOffset GetResultingDateFromIntervalInPast(
                DateTimeOffset startDateTime,
                int interval,
                WorkQueueIntervalType intervalType)
        {
            var convertedIntervalType = GetIntervalTypeFromWorkQueueIntervalType(intervalType);
            return GetResultingDateFromIntervalInPast(startDateTime, interval, convertedIntervalType);
        }

        /// <summary>
        /// Returns a value indicating whether the specified date and time occurs within business hours.
        /// If business hours are invalid, this method always returns false.
        /// </summary>
        /// <param name="dateTime">The date and time to test.</param>
        /// <returns>True if the specified date and time occur during business hours; otherwise, false.</returns>
        public bool IsWithinBusinessHours(DateTimeOffset dateTime)
        {
            if (_disabled)
            {
                return true;
            }

            if (_invalidBusinessHours)
            {
                return false;
            }

            dateTime = ConvertToLocalTimeZoneTime(dateTime);

            return dateTime == AdjustDateTimeToBeWithinBusinessHours(dateTime, Direction.Future);
        }

        #endregion

        #region Static Public Methods

        public static IntervalType GetIntervalTypeFromWorkflowRuleAgeIntervalType(WorkflowRule.AgeIntervalType intervalType)
        {
            switch (intervalType)
            {
                case WorkflowRule.AgeIntervalType.Minute:
                    return IntervalType.Minute;
                case WorkflowRule.AgeIntervalType.Hour:
                    return IntervalType.Hour;
                case WorkflowRule.AgeIntervalType.Day:
                    return IntervalType.Day;
                case WorkflowRule.AgeIntervalType.Week:
                    return IntervalType.Week;
                case WorkflowRule.AgeIntervalType.Month:
                    return IntervalType.Month;
                case WorkflowRule.AgeIntervalType.Quarter:
                    return IntervalType.Quarter;
                case WorkflowRule.AgeIntervalType.Year:
                    return IntervalType.Year;
                default:
                    throw new ArgumentException($"{intervalType.ToString()} is not a valid interval for this calculation.", nameof(intervalType));
            }
        }

        public static IntervalType GetIntervalTypeFromWorkQueueIntervalType(WorkQueueIntervalType intervalType)
        {
            switch (intervalType)
            {
                case WorkQueueIntervalType.Minute:
                    return IntervalType.Minute;
                case WorkQueueIntervalType.Hour:
                    return IntervalType.Hour;
                case WorkQueueIntervalType.Day:
                    return IntervalType.Day;
                case WorkQueueIntervalType.Week:
                    return IntervalType.Week;
                case WorkQueueIntervalType.Month:
                    return IntervalType.Month;
                case WorkQueueIntervalType.Year:
                    return IntervalType.Year;
                default:
                    throw new ArgumentException($"{intervalType.ToString()} is not a valid interval for this calculation.", nameof(intervalType));
            }
        }
        
        /// <summary>
        /// This calculation does not take business hours into account. It simply calculates
        /// the resulting date from adding or subtracting days, hours or minutes to the specified
        /// base date and time.
        /// </summary>
        /// <param name="baseDateTime">The base date and time.</param>
        /// <param name="timeZone">The time zone in which the base date and time reside.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>The resulting date and time.</returns>
        public static DateTimeOffset GetContiguousDateCalculationInFuture(
                DateTimeOffset baseDateTime,
                TimeZoneInfo timeZone,
                int interval,
                IntervalType intervalType) =>
                        HandleContiguousDateCalculation(
                            baseDateTime,
                            timeZone,
                            Direction.Future,
                            interval,
                            intervalType);

        /// <summary>
        /// This calculation does not take business hours into account. It simply calculates
        /// the resulting date from subtracting days, hours or minutes to the specified
        /// base date and time.
        /// </summary>
        /// <param name="baseDateTime">The base date and time.</param>
        /// <param name="timeZone">The time zone in which the base date and time reside.</param>
        /// <param name="interval">The length of the interval.</param>
        /// <param name="intervalType">The units in which the interval is defined.</param>
        /// <returns>The resulting date and time.</returns>
        public static DateTimeOffset GetContiguousDateCalculationInPast(
                DateTimeOffset baseDateTime,
                TimeZoneInfo timeZone,
                int interval,
                IntervalType intervalType) =>
                        HandleContiguousDateCalculation(
                                baseDateTime,
                                timeZone,
                                Direction.Past,
                                interval,
                                intervalType);

    #endregion

    #region Private Methods

        /// <summary>
        /// Shifts the start and end times of the specified business hours by the base UTC offset of the local time zone.
        /// </summary>
        /// <param name="businessHours">The business hours to convert.</param>
        /// <returns>The business hours in local time.</returns>
        private BusinessDayHours ConvertBusinessHoursToLocalTime(BusinessDayHours businessHours)
        {
            var offset = _localTimeZone.BaseUtcOffset;
            businessHours.StartTime = businessHours.StartTime.Add(offset);
            businessHours.EndTime = businessHours.EndTime.Add(offset);
            return businessHours;
        }

        /// <summary>
        /// Builds the business hours for each day and the list of holidays from the specified settings.
        /// </summary>
        /// <param name="businessHoursSettings">The business hours settings.</param>
        /// <param name="holidays">The holidays defined in the settings.</param>
        /// <returns>The business hours for each day, in local time.</returns>
        private BusinessDayHours[] GetLocalBusinessDayHoursFromXmlKeyedSectionBusinessHoursSettings(
                XmlKeyedSection.BusinessHoursSettings businessHoursSettings,
                out DateTime[] holidays)
        {
            var days = businessHoursSettings.Days;
            var dayCount = days.Count;
            var result = new BusinessDayHours[dayCount];

            for (var index = 0; index < dayCount; index++)
            {
                var daySettings = days[index];
                var businessHours = ConvertBusinessHoursToLocalTime(
                        new BusinessDayHours(daySettings.IsClosed, daySettings.StartTime, daySettings.EndTime));

                if (businessHours.EndTime == TimeSpan.Zero)
                {
                    businessHours.EndTime = _twentyFourHours;
                }

                result[index] = businessHours;
            }

            holidays = businessHoursSettings.Holidays
                    .Select(holiday => holiday.Date.Date)
                    .ToArray();

            return result;
        }

        /// <summary>
        /// Validates the business hours, marking them as invalid and logging the reason when they cannot be used.
        /// </summary>
        private void ValidateBusinessHours()
        {
            string errorMessage = null;

            try
            {
                if (_businessHours.Length != 7)
                {
                    _invalidBusinessHours = true;
                    errorMessage = ResourceFiles.LocalizedResources.SR_BusinessHours_Not7;
                    return;
                }

                var closedDayCount = 0;

                foreach (var businessHours in _businessHours)
                {
                    if (businessHours.IsClosed)
                    {
                        closedDayCount++;
                        continue;
                    }

                    if (businessHours.StartTime > businessHours.EndTime)
                    {
                        _invalidBusinessHours = true;
                        errorMessage = ResourceFiles.LocalizedResources.SR_BusinessHours_BusinessHoursStartAfterEnd;
                        return;
                    }

                    if (businessHours.StartTime < TimeSpan.Zero || businessHours.EndTime > _twentyFourHours)
                    {
                        _invalidBusinessHours = true;
                        errorMessage = ResourceFiles.LocalizedResources.SR_BusinessHours_BusinessHoursFallOutsideOf24Hours;
                        return;
                    }
                }

                if (_invalidBusinessHours = _businessHours.Length == closedDayCount)
                {
                    errorMessage = ResourceFiles.LocalizedResources.SR_BusinessHours_CannotBeClosedAllDays;
                }
            }
            finally
            {
                if (_invalidBusinessHours)
                {
                    _logExceptionHandler(_eventLogSource, errorMessage, EventLogEntryType.Error);
                }
            }
        }

    /// <summary>
    /// This function returns a resulting date based on the specified base date and interval,
    /// in the specified interval type direction. If business hours are disabled, it will fall
    /// into the simpler HandleContiguousDateCalculation to determine a result without business hours.
    /// </summary>
    /// <param name="baseDateTime">The base date and time.</param>
    /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
    /// <param name="interval">The size of the interval.</param>
    /// <param name="intervalType">The type of the interval.</param>
    private DateTimeOffset GetResultingDateFromIntervalInternal(
                DateTimeOffset baseDateTime,
                Direction direction,
                int interval,
                IntervalType intervalType)
        {
            if (_disabled)
            {
                return HandleContiguousDateCalculation(
                        baseDateTime,
                        _localTimeZone,
                        direction,
                        interval,
                        intervalType);
            }

            var futureDirection = direction == Direction.Future;

            if (_invalidBusinessHours)
            {
                // Business hours are invalid, therefore some event of interest would never trigger.
                return futureDirection ? DateTimeOffset.MaxValue : DateTimeOffset.MinValue;
            }

            if (interval <= -1)
            {
                throw new ArgumentException("Parameter cannot be less than 0.", nameof(interval));
            }

            baseDateTime = ConvertToLocalTimeZoneTime(baseDateTime);
            baseDateTime = AdjustDateTimeToBeWithinBusinessHours(baseDateTime, direction);

            if (interval == 0)
            {
                return baseDateTime;
            }

            if (HandleLargeIntervalCalculation(
                    baseDateTime,
                    direction,
                    interval,
                    intervalType,
                    out var largeIntervalResult))
            {
                return largeIntervalResult;
            }

            var originalIntendedTime = baseDateTime.TimeOfDay;
            var dayOfWeek = (int)baseDateTime.DayOfWeek;

            var cumulativeDateTime = baseDateTime;
            var remainingInterval = (decimal)interval;
            decimal durationToAdd;
            BusinessDayHours businessHours;
            TimeSpan timeRemainingInBusinessDay;
            var needToSetTimeOfDay = intervalType != IntervalType.Day;

            while (true)
            {
                businessHours = _businessHours[dayOfWeek];

                timeRemainingInBusinessDay = GetTimeRemainingInBusinessDayDstAware(
                        futureDirection,
                        cumulativeDateTime,
                        businessHours,
                        out bool crossedDstTransition);

                switch (intervalType)
                {
                    case IntervalType.Minute:
                        durationToAdd = Math.Min(
                                remainingInterval,
                                (decimal)timeRemainingInBusinessDay.TotalMinutes);

                        if (futureDirection)
                        {
                            cumulativeDateTime = cumulativeDateTime.AddMinutes((double)durationToAdd);
                        }
                        else
                        {
                            cumulativeDateTime = cumulativeDateTime.AddMinutes((double)-durationToAdd);
                        }

                        remainingInterval -= durationToAdd;
                        break;

                    case IntervalType.Hour:
                        durationToAdd = Math.Min(
                                remainingInterval,
                                (decimal)timeRemainingInBusinessDay.TotalHours);

                        if (futureDirection)
                        {
                            cumulativeDateTime = cumulativeDateTime.AddHours((double)durationToAdd);
                        }
                        else
                        {
                            cumulativeDateTime = cumulativeDateTime.AddHours((double)-durationToAdd);
                        }

                        remainingInterval -= durationToAdd;
                        break;

                    case IntervalType.Day:
                        cumulativeDateTime = AddOneBusinessDayNotGuaranteed(cumulativeDateTime, direction);
                        cumulativeDateTime = AdjustDateTimeTimeToOriginalIntendedTime(
                                cumulativeDateTime,
                                originalIntendedTime);
                        remainingInterval--;

                        // In the case of days, time remaining in business day has already been addressed.
                        crossedDstTransition = false;
                        break;

                    default:
                        throw CreateInvalidIntervalException();
                }

                if (crossedDstTransition)
                {
                    cumulativeDateTime = AccountForDaylightSavingsTimeNotGuaranteed(
                            cumulativeDateTime,
                            _localTimeZone);
                }

                if (remainingInterval == 0)
                {
                    if (futureDirection && cumulativeDateTime.TimeOfDay == TimeSpan.Zero)
                    {
                        cumulativeDateTime = AdjustDateTimeToBeWithinBusinessHours(cumulativeDateTime, direction);
                    }

                    var adjustedCumulativeDateTime = AccountForDaylightSavingsTimeNotGuaranteed(
                            cumulativeDateTime,
                            _localTimeZone);

                    return AdjustDateTimeToBeWithinBusinessHours(adjustedCumulativeDateTime, direction);
                }

                if (needToSetTimeOfDay)
                {
                    if (cumulativeDateTime.TimeOfDay == TimeSpan.Zero)
                    {
                        cumulativeDateTime = AdjustDateTimeToBeWithinBusinessHours(cumulativeDateTime, direction);

                        if (!futureDirection && cumulativeDateTime.TimeOfDay == TimeSpan.Zero)
                        {
                            var newDow = GetNextOpenBusinessDayOfWeek(
                                (int)cumulativeDateTime.DayOfWeek,
                                direction,
                                out int daysInFuture);
                            var newBusinessHours = _businessHours[newDow];

                            if (newBusinessHours.EndTime != _twentyFourHours)
                            {
                                cumulativeDateTime = SetDateTimeTimeOfDay(
                                        cumulativeDateTime.AddDays(daysInFuture),
                                        newBusinessHours.EndTime);
                            }
                        }
                    }
                    else
                    {
                        cumulativeDateTime = AddOneBusinessDayNotGuaranteed(cumulativeDateTime, direction);

                        var newDow = (int)cumulativeDateTime.DayOfWeek;
                        cumulativeDateTime = SetDateTimeTimeOfDay(
                                cumulativeDateTime,
                                futureDirection ? _businessHours[newDow].StartTime : _businessHours[newDow].EndTime);
                    }
                }

                // If the future direction then we roll over to the next day to use the next
                // business day's time span. In the past direction, if the end time was at
                // 12:00:00 AM then, we need to use the prior day's time span. Otherwise, the
                // end time would appear to be erroneously after the start time.
                if (futureDirection || cumulativeDateTime.TimeOfDay != TimeSpan.Zero)
                {
                    dayOfWeek = (int)cumulativeDateTime.DayOfWeek;
                }
                else
                {
                    dayOfWeek = (int)cumulativeDateTime.DayOfWeek - 1;

                    if (dayOfWeek == -1)
                    {
                        dayOfWeek = 6;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the time remaining in the specified day when using business hours, handling the special
        /// case of daylight savings time transitions.
        /// </summary>
        /// <param name="futureDirection">A value indicating whether to traverse time in the future or past direction.</param>
        /// <param name="baseDateTime">The date and time from which to derive the remaining time in the day.</param>
        /// <param name="businessHours">The business hours to base the value on.</param>
        /// <param name="crossedDstTransition">A value indicating whether daylight savings time was crossed, even if the resulting time appears to be synonymous.</param>
        private TimeSpan GetTimeRemainingInBusinessDayDstAware(
                bool futureDirection,
                DateTimeOffset baseDateTime,
                BusinessDayHours businessHours,
                out bool crossedDstTransition)
        {
            TimeSpan result;
            DateTimeOffset newDateTime;

            if (businessHours.IsClosed)
            {
                result = TimeSpan.Zero;
                newDateTime = baseDateTime;
            }
            else if (futureDirection)
            {
                if (baseDateTime.TimeOfDay > businessHours.EndTime)
                {
                    result = TimeSpan.Zero;
                }
                else if (baseDateTime.TimeOfDay > businessHours.StartTime)
                {
                    result = businessHours.EndTime.Subtract(baseDateTime.TimeOfDay);
                }
                else
                {
                    result = businessHours.EndTime.Subtract(businessHours.StartTime);
                }

                newDateTime = baseDateTime.Add(result);
            }
            else
            {
                if (baseDateTime.TimeOfDay.Equals(TimeSpan.Zero))
                {
                    result = businessHours.EndTime.Subtract(businessHours.StartTime);
                }
                else if (baseDateTime.TimeOfDay < businessHours.StartTime)
                {
                    result = TimeSpan.Zero;
                }
                else if (baseDateTime.TimeOfDay < businessHours.EndTime)
                {
                    result = baseDateTime.TimeOfDay.Subtract(businessHours.StartTime);
                }
                else
                {
                    result = businessHours.EndTime.Subtract(businessHours.StartTime);
                }

                newDateTime = baseDateTime.Add(-result);
            }

            if (crossedDstTransition = CrossedDaylightSavingsTimeTransition(newDateTime, out TimeSpan offset))
            {
                if (futureDirection)
                {
                    result = result.Subtract(offset);
                }
                else
                {
                    result = result.Add(offset);
                }
            }

            return result;
        }

        /// <summary>
        /// Determines if the specified date crosses a daylight savings time transition and returns an offset value indicating how much time it differs.
        /// </summary>
        /// <param name="newDateTime">A date to compare to the proper offset.</param>
        /// <param name="offset">The amount of time differing from the proper offset.</param>
        /// <returns>A value indicating whether the specified date crossed a daylight savings time transition.</returns>
        private bool CrossedDaylightSavingsTimeTransition(DateTimeOffset newDateTime, out TimeSpan offset)
        {
            var adjustedDateTime = AccountForDaylightSavingsTimeNotGuaranteed(newDateTime, _localTimeZone);

            if (newDateTime.TimeOfDay == adjustedDateTime.TimeOfDay)
            {
                offset = TimeSpan.Zero;
                return false;
            }

            offset = adjustedDateTime.DateTime.Subtract(newDateTime.DateTime);
            return true;
        }


        #region This region intended for "simpler" calculations that don't need to contend with business hours or

        /// <summary>
        /// This function simply returns the high level total of adding days, hours or minutes to a given date.
        /// </summary>
        /// <param name="baseDateTime">The base date and time.</param>
        /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
        /// <param name="interval">The size of the interval.</param>
        /// <param name="intervalType">The type of the interval.</param>
        private static DateTimeOffset HandleContiguousDateCalculation(
                DateTimeOffset baseDateTime,
                TimeZoneInfo timeZone,
                Direction direction,
                int interval,
                IntervalType intervalType)
        {
            var futureDirection = direction == Direction.Future;

            if (!futureDirection)
            {
                interval *= -1;
            }

            DateTimeOffset result;

            switch (intervalType)
            {
                case IntervalType.Minute:
                    result = baseDateTime.AddMinutes(interval);
                    break;

                case IntervalType.Hour:
                    result = baseDateTime.AddHours(interval);
                    break;

                case IntervalType.Day:
                    result = baseDateTime.AddDays(interval);
                    break;

                // These cases are safe because the rule's start time has been put in the
                // correct local time which will not adjust the hour component of DateTime
                // because the next function call to AccountForDaylightSavingsTime will
                // normalize the time. This has been verified by inspection of dates generated
                // by SqlDateTime.MinValue.Value.AddXXX calls.
                case IntervalType.Week:
                    result = baseDateTime.AddDays(interval * 7);
                    break;

                case IntervalType.Month:
                    result = baseDateTime.AddMonths(interval);
                    break;

                case IntervalType.Quarter:
                    result = baseDateTime.AddMonths(interval * 3);
                    break;

                case IntervalType.Year:
                    result = baseDateTime.AddYears(interval);
                    break;

                default:
                    throw CreateInvalidIntervalException();
            }

            return AccountForDaylightSavingsTimeNotGuaranteed(result, timeZone);
        }

        #endregion

        private static Exception CreateInvalidIntervalException() =>
                new ArgumentException("The specified interval type is invalid.");

        /// <summary>
        /// Checks the day of the week (taking into account spanning DST transition time between dates) of the
        /// given date to ensure it is indeed business hours and if not, resets the time to the opening/closing
        /// time of the given day, which will in turn be adjusted to the proper time by a call to
        /// AdjustDateTimeToBeWithinBusinessHours. If the given date is during business hours, this call has no
        /// effect.
        /// </summary>
        /// <param name="dateTime">The date and time.</param>
        /// <param name="originalIntendedTimeOfDay">The intended time of day.</param>
        /// <returns>The date and time with a time of day within business hours.</returns>
        private DateTimeOffset AdjustDateTimeTimeToOriginalIntendedTime(
                DateTimeOffset dateTime,
                TimeSpan originalIntendedTimeOfDay)
        {
            var businessHours = _businessHours[(int)dateTime.DayOfWeek];

            if (TimeFallsWithinBusinessHours(originalIntendedTimeOfDay, businessHours))
            {
                dateTime = SetDateTimeTimeOfDay(dateTime, originalIntendedTimeOfDay);
            }
            else if (dateTime.TimeOfDay > businessHours.EndTime)
            {
                dateTime = SetDateTimeTimeOfDay(dateTime, businessHours.EndTime);
            }
            else if (dateTime.TimeOfDay < businessHours.StartTime)
            {
                dateTime = SetDateTimeTimeOfDay(dateTime, businessHours.StartTime);
            }

            return dateTime;
        }

        /// <summary>
        /// Processes the interval addition or subtraction on the specified date handling intervals of month, quarter
        /// and year in order to preserve the day of the month in the resulting calculation. Basically, if the start date
        /// is on a Thursday the 5th of March, adding a month will result in April 5th and subtracting a month
        /// will result in the 5th of February.
        /// </summary>
        /// <param name="startDateTime">The start date and time.</param>
        /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
        /// <param name="interval">The size of the interval.</param>
        /// <param name="intervalType">The type of the interval.</param>
        /// <param name="largeIntervalResult">The resulting date if the interval type applies to weeks, months, quarters or years.</param>
        /// <returns>A value indicating whether the calculation was handled by this function (returns true) or not (returns false).</returns>
        private bool HandleLargeIntervalCalculation(
                DateTimeOffset startDateTime,
                Direction direction,
                int interval,
                IntervalType intervalType,
                out DateTimeOffset largeIntervalResult)
        {
            var futureDirection = direction == Direction.Future;

            if (!futureDirection)
            {
                interval *= -1;
            }

            switch (intervalType)
            {
                case IntervalType.Week:
                    largeIntervalResult = startDateTime.AddDays(interval * 7);
                    break;

                case IntervalType.Month:
                    largeIntervalResult = startDateTime.AddMonths(interval);
                    break;

                case IntervalType.Quarter:
                    largeIntervalResult = startDateTime.AddMonths(interval * 3);
                    break;

                case IntervalType.Year:
                    largeIntervalResult = startDateTime.AddYears(interval);
                    break;

                default:
                    largeIntervalResult = startDateTime;
                    return false;
            }

            largeIntervalResult = AccountForDaylightSavingsTimeNotGuaranteed(largeIntervalResult, _localTimeZone);
            largeIntervalResult = AdjustDateTimeToBeWithinBusinessHours(largeIntervalResult, direction);
            largeIntervalResult = AdjustDateTimeTimeToOriginalIntendedTime(
                    largeIntervalResult,
                    startDateTime.TimeOfDay);

            return true;
        }

        /// <summary>
        /// Checks to see if the given date falls within DST and specified timezone. If the date falls within DST
        /// and the adjusted time differs from the time in the timezone specified this function returns the
        /// adjusted date (otherwise returning the original date).
        /// </summary>
        /// <param name="dateTime">The date and time.</param>
        /// <param name="timeZone">The time zone.</param>
        /// <returns>The given date and time adjusted for daylight savings time (if necessary).</returns>
        private static DateTimeOffset AccountForDaylightSavingsTimeNotGuaranteed(
            DateTimeOffset dateTime,
            TimeZoneInfo timeZone)
        {
            return TimeZoneInfo.ConvertTime(dateTime, timeZone);
        }

        /// <summary>
        /// Converts the specified DateTimeOffset to local time zone time.
        /// </summary>
        /// <param name="dateTime">The date and time to convert to local time zone time.</param>
        private DateTimeOffset ConvertToLocalTimeZoneTime(DateTimeOffset dateTime)
        {
            return TimeZoneInfo.ConvertTime(dateTime, _localTimeZone);
        }

        /// <summary>
        /// Sets the time of day in the specified DateTimeOffset.
        /// </summary>
        /// <param name="dateTime">The date and time.</param>
        /// <param name="timeOfDay">The new time of day.</param>
        /// <returns>The specified date and time adjusted to have the given time part.</returns>
        private static DateTimeOffset SetDateTimeTimeOfDay(DateTimeOffset dateTime, TimeSpan timeOfDay)
        {
            if (dateTime.TimeOfDay.Equals(timeOfDay))
            {
                return dateTime;
            }

            return dateTime.Subtract(dateTime.TimeOfDay).Add(timeOfDay);
        }

        /// <summary>
        /// Checks to see if the given time of day falls within the business hours specified.
        /// </summary>
        /// <param name="timeOfDay">The time of day to check.</param>
        /// <param name="businessHours">The business hours to compare against.</param>
        private static bool TimeFallsWithinBusinessHours(TimeSpan timeOfDay, BusinessDayHours businessHours)
        {
            return timeOfDay >= businessHours.StartTime && timeOfDay <= businessHours.EndTime;
        }

        /// <summary>
        /// Takes the given date and intelligently adds a single business day (one day)
        /// to the date taking into account holidays.
        /// </summary>
        /// <param name="cumulativeDateTime">The current working date and time.</param>
        /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
        private DateTimeOffset AddOneBusinessDayNotGuaranteed(DateTimeOffset cumulativeDateTime, Direction direction)
        {
            do
            {
                var govenorningDayOfWeek = (int)cumulativeDateTime.DayOfWeek;
                var newGoverningDayOfWeek = GetNextOpenBusinessDayOfWeek(
                    govenorningDayOfWeek,
                    direction,
                    out int daysInFuture);

                cumulativeDateTime = cumulativeDateTime.AddDays(daysInFuture);
            }
            while (_holidays.Contains(cumulativeDateTime.Date));

            return cumulativeDateTime;
        }

        // Technically, this function should always be able to locate an open business day
        // and never fail. This is because the BusinessDayHours must have at least one
        // open business day defined (otherwise the entire calculation is disabled) and
        // thus the calculation will never cross 7 (null) days, as would be required for
        // this function to exit the while loop.
        /// <summary>
        /// Adjusts the given date and time to a date and time that falls within business hours.
        /// </summary>
        /// <param name="dateTime">The original date and time to adjust.</param>
        /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
        /// <returns>The adjusted date.</returns>
        private DateTimeOffset AdjustDateTimeToBeWithinBusinessHours(DateTimeOffset dateTime, Direction direction)
        {
            var cumulativeTimeSpan = dateTime.TimeOfDay;

            var futureDirection = direction == Direction.Future;

            DateTime currentDateTime;

            if (futureDirection || cumulativeTimeSpan != TimeSpan.Zero)
            {
                currentDateTime = dateTime.Date;
            }
            else
            {
                var goingBackInTimeWithStartTimeAtMidnight = dateTime.AddDays(-1);
                currentDateTime = goingBackInTimeWithStartTimeAtMidnight.Date;
            }

            var dayOfWeek = (int)currentDateTime.DayOfWeek;
            var businessHours = _businessHours[dayOfWeek];

            if (businessHours.IsClosed ||
                (futureDirection ? cumulativeTimeSpan > businessHours.EndTime : cumulativeTimeSpan < businessHours.StartTime) ||
                _holidays.Contains(currentDateTime))
            {
                var newDow = dayOfWeek;
                var newDateTime = dateTime;
                int daysInFuture;

                do
                {
                    newDow = GetNextOpenBusinessDayOfWeek(
                        newDow,
                        direction,
                        out daysInFuture);

                    newDateTime = newDateTime.AddDays(daysInFuture);
                }
                while (_holidays.Contains(newDateTime.Date));

                TimeSpan nextBusinessDayTimeOfDay = futureDirection ? _businessHours[newDow].StartTime : _businessHours[newDow].EndTime;
                var resultingDateTime = SetDateTimeTimeOfDay(newDateTime, nextBusinessDayTimeOfDay);

                return resultingDateTime;
            }
            
            if (cumulativeTimeSpan < businessHours.StartTime)
            {
                return SetDateTimeTimeOfDay(dateTime, businessHours.StartTime);
            }

            if (cumulativeTimeSpan > businessHours.EndTime)
            {
                return SetDateTimeTimeOfDay(dateTime, businessHours.EndTime);
            }

            return dateTime;
        }

        // Technically, this function should always be able to locate an open business day
        // and never fail. This is because the BusinessDayHours must have at least one
        // open business day defined (otherwise the entire calculation is disabled) and
        // thus the calculation will never cross 7 (null) days, as would be required for
        // this function to fail, throwing an exception.
        /// <summary>
        /// Returns the next open day of week based on day of week integer starting from
        /// the specified current day of week value. The result can be in the past or future
        /// depending on the value of Direction. If the given day cannot be found an
        /// exception is thrown.
        /// </summary>
        /// <param name="currentDow">The current day of week.</param>
        /// <param name="direction">A value indicating whether the interval should be evaluated in the future (true) or past (false).</param>
        /// <param name="daysInFuture">The number of days into the future the resulting day of week occurs.</param>
        private int GetNextOpenBusinessDayOfWeek(int currentDow, Direction direction, out int daysInFuture)
        {
            var count = 0;
            var increment = (int)direction == (int)Direction.Future ? 1 : -1;
            var dayOfWeide = currentDow + increment;

            do
            {
                if (dayOfWeide == 7)
                {
                    dayOfWeide = 0; // Sunday
                }
                else if (dayOfWeide == -1)
                {
                    dayOfWeide = 6; // Saturday
                }

                if (!_businessHours[dayOfWeide].IsClosed)
                {
                    // It is just that the increment algorithm decrements in
                    // opposite direction.
                    if ((int)direction == (int)Direction.Future)
                    {
                        // currentDow=Fri and the day is Mon then need to jump
                        // forward three days to Mon, hence the addition of 7 when
                        // spilling over into the next week.
                        if (dayOfWeide <= currentDow)
                        {
                            daysInFuture = dayOfWeide + 7 - currentDow;
                        }
                        else
                        {
                            daysInFuture = dayOfWeide - currentDow;
                        }
                    }
                    else
                    {
                        // currentDow=Mon and the day is Fri then need to jump
                        // back three days to Fri, hence the subtraction.
                        if (dayOfWeide >= currentDow)
                        {
                            daysInFuture = dayOfWeide - (currentDow + 7);
                        }
                        else
                        {
                            daysInFuture = dayOfWeide - currentDow;
                        }
                    }

                    return dayOfWeide;
                }

                dayOfWeide += increment;
            }
            while (++count <= 6);

            throw new ArgumentException("Cannot be closed on all days.");
        }

        /// <summary>
        /// A no-op sink - mostly used to support testing.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="message">The text of the message.</param>
        /// <param name="type">The type of event log entry.</param>
        private static void ErrorLogSink(string source, string message, EventLogEntryType type)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the business hours specified in the configuration
        /// were invalid. This can only happen if there is a misconfigured setting made by the
        /// user or system administrator. This property does not get set by the validation
        /// if the hours are disabled at the module level.
        /// </summary>
        public bool InvalidBusinessHours
        {
            get { return _invalidBusinessHours; }
        }
        #endregion
    }
}
