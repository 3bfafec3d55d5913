using System;
namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	///	Represents a one-time schedule, occuring at the specified date/time.
	/// </summary>
	public class OneTimeSchedule : Schedule {

		/// <summary>
		///	Setup a one-time schedule to trigger events at a specific date/time
		/// </summary>
		/// <param name="name">Friendly name for this schedule</param>
		/// <param name="startTime">Date/Time to call the event</param>
		public OneTimeSchedule( string name, DateTime startTime ) : 
            base( name, startTime, ScheduleType.ONETIME ) { }
            
        /// <summary>
        ///	Sets the date/time the event is to be triggered... obviously
        /// not much calculation required once its been called
        /// </summary>
        internal override void CalculateNextInvokeTime() {
            // After its single run the next time becomes DateTime.MaxValue, so CompareTo sorts it
            // after every other schedule.
            m_nextTime = DateTime.MaxValue;
        }
    }
}
