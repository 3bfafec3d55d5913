using System;
namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	///	Represents a schedule that repeats every interval (in seconds) inside a daily time window.
	/// </summary>
	public class IntervalSchedule : Schedule {

		/// <summary>
		///	Setup a schedule that triggers events every interval, from its start time on
		/// </summary>
		/// <param name="name">Friendly name for this schedule</param>
		/// <param name="startTime">Date/Time of the first call</param>
		/// <param name="interval">Seconds between calls</param>
		/// <param name="fromTime">Time of day the window opens</param>
		/// <param name="toTime">Time of day the window closes</param>
		public IntervalSchedule( string name, DateTime startTime, long interval, TimeSpan fromTime, TimeSpan toTime ) :
            base( name, startTime, ScheduleType.Interval ) {
            Interval = interval;
            m_fromTime = fromTime;
            m_toTime = toTime;
        }

        /// <summary>
        ///	Moves the next time on by whole intervals until it is in the future, on an active day
        /// and inside the time window. Missed runs are not repeated.
        /// </summary>
        internal override void CalculateNextInvokeTime() {
            if (!IsAnyDayActive()) {
                m_nextTime = DateTime.MaxValue;
                return;
            }

            DateTime now = DateTime.Now;
            if (m_nextTime <= now)
                m_nextTime = m_nextTime.AddSeconds(Interval * ((now - m_nextTime).Ticks / TimeSpan.TicksPerSecond / Interval));
            do {
                m_nextTime = m_nextTime.AddSeconds(Interval);
            } while (m_nextTime <= now || !CanInvokeOnNextWeekDay() || !IsInvokeTimeInTimeRange());
        }
    }
}
