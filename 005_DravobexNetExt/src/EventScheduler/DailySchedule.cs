using System;
namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	///	Represents a schedule occuring once a day at the time of day of its start time.
	/// </summary>
	public class DailySchedule : Schedule {

		/// <summary>
		///	Setup a daily schedule to trigger events at the start time and then every day at that time
		/// </summary>
		/// <param name="name">Friendly name for this schedule</param>
		/// <param name="startTime">Date/Time of the first call</param>
		public DailySchedule( string name, DateTime startTime ) :
            base( name, startTime, ScheduleType.Daily ) { }

        /// <summary>
        ///	Moves the next time on by whole days until it is in the future and on an active day.
        /// </summary>
        internal override void CalculateNextInvokeTime() {
            if (!IsAnyDayActive()) {
                m_nextTime = DateTime.MaxValue;
                return;
            }

            DateTime now = DateTime.Now;
            do {
                m_nextTime = m_nextTime.AddDays(1);
            } while (m_nextTime <= now || !CanInvokeOnNextWeekDay());
        }
    }
}
