using System;
using System.Threading;
using System.IO;

namespace Dravobex.NetExt.EventScheduler {
	/// <summary>
	///	Common functionality to all schedule types.
	/// </summary>
	public abstract class Schedule : IComparable {
		#region Fields

		#region Protected Members

		/// <summary>
		/// Friendly name for this schedule
		/// </summary>
		protected string            m_name;
		
		/// <summary>
		/// Type of the schedule (daily, weekly, etc)
		/// </summary>
		protected ScheduleType      m_type;
		/// <summary>
		/// SetDay turns this off when no weekday is left enabled.
		/// </summary>
		protected bool              m_active;

		/// <summary>
		/// Time at the which the schedule (e.g. daily or weekly) should start
		/// </summary>
		protected DateTime          m_startTime;
		protected DateTime          m_stopTime;
		protected DateTime          m_nextTime;
		/// <summary>
		/// This is the time-of-day window checked by IsInvokeTimeInTimeRange. From may be later
		/// than to, for a window across midnight.
		/// </summary>
		protected TimeSpan          m_fromTime;
		protected TimeSpan          m_toTime;

        /// <summary>
        /// Any object that might require being invoked when the schedule is started
        /// </summary>
        protected object m_tag;

        #endregion //Protected Members

        #region Private Members
        
        /// <summary>
        /// Indexed by (int)DayOfWeek, so Sunday is 0. Every day starts enabled.
        /// </summary>
        private bool[]              m_Days = new bool[] {true, true, true, true, true, true, true};
		/// <summary>
		/// The interval is in seconds. It stays 0 until set, since the setter rejects anything
		/// below 1.
		/// </summary>
		private long                m_interval = 0;

		/// <summary>
		/// Interlocked.CompareExchange and Interlocked.Exchange
		/// protect this instance variable against re-entrancy.
		/// </summary>
		private int                 m_triggerInProgress = 0;

		#endregion //Private Members   

        #endregion //Fields

        #region Public Members

        #region Attributes
        #region Events

        /// <summary>
        /// This type is the heart of the event schedule.
        /// </summary>
        public event Invoke OnTrigger;
		#endregion //Events

        #region Accessors

        /// <summary>
        /// Gets the type of Schedule.
        /// </summary>
        public ScheduleType Type { get { return m_type; } }

        /// <summary>
        /// Gets the friendly arbitrary name.
        /// </summary>
        public string Name { get { return m_name; } }

        /// <summary>
        /// Gets or sets whether this schedule is active (valid).
        /// </summary>
        public bool Active {
            get { return m_active; }
            set { m_active = value; }
        }

        /// <summary>
        /// This Tag object is a standard convention 
        /// used to pass around file instances (or other types).
        /// </summary>
        public object Tag {
            get { return m_tag; }
            set { m_tag = value; }
        }
		#endregion //Accessors

        #region Methods

        /// <summary>
        /// Checks whether any day is active.
        /// </summary>
        /// <returns>True or False (if any day is active).</returns>
        protected bool IsAnyDayActive() {
            // Only Daily and Interval schedules use weekdays; every other type counts as having an
            // active day.
            if ((Type != ScheduleType.Daily) && (Type != ScheduleType.Interval))
                return true;

            var isActive = false;
            for (var index = 0; index < 7; index++)
                isActive |= m_Days[index];

            return isActive;
        }

        /// <summary>
        /// Sets whether the schedule runs on the given day.
        /// </summary>
        /// <param name="day">The day to set.</param>
        /// <param name="IsActive">Whether the day is active.</param>
        public void SetDay(DayOfWeek day, bool IsActive) {
            m_Days[(int)day] = IsActive;
            // Enabling any day reactivates the schedule, even one made inactive through Active.
            // Clearing the last weekday deactivates it.
            Active = true;

            if (!IsAnyDayActive())
                Active = false;
        }

        /// <summary>
        /// Checks if a day is installed (valid).
        /// </summary>
        /// <param name="day">The day to check.</param>
        /// <returns>True or False (if the day is installed/valid).</returns>
        public bool IsDayActive(DayOfWeek day) {
            return m_Days[(int)day];
        }

        /// <summary>
        /// Specifies the next scheduled time to call invoke.
        /// </summary>
        public DateTime NextInvokeTime { get { return m_nextTime; } }

        /// <summary>
        /// Calculates the next time the schedule is to be invoked.
        /// </summary>
        internal abstract void CalculateNextInvokeTime();
        
        /// <summary>
        /// Gets the start time of the schedule.
        /// </summary>
        /// <remarks>
        /// If the start time is in the past, the next start time will be set
        /// to the current time.
        /// </remarks>
        public DateTime StartTime {
            get { return m_startTime; }
            set {
                // A past start time is clamped to now, and the next run time is reset to match.
                if (value < DateTime.Now)
                    m_startTime = DateTime.Now;
                else
                    m_startTime = value;

                m_nextTime = m_startTime;
			}
        }                    

        /// <summary>
        /// Gets or sets the interval in seconds.
        /// </summary>
        public long Interval {
            get { return m_interval; }
            set {
                if (value < 1)
                    throw new SchedulerException("Interval cannot be less than 1 second");
                m_interval = value;
            }
        }
        
        /// <summary>
        /// Setup the environment assignments that are configured (ready, to configure) Schedules store (daily, weekly, etc).
        /// </summary>
        /// <param name="name">A name to give the Schedule.</param>
        /// <param name="startTime">Represents the star time.</param>
        /// <param name="type">A type that defines the Schedule.</param>
        protected Schedule(string name, DateTime startTime, ScheduleType type) {
            StartTime = startTime;
            m_nextTime = startTime;
            m_type = type;
            m_name = name;
        }

        /// <summary>
        /// Starts the scheduled events to begin triggering the next event.
        /// </summary>
        public void TriggerEvents() { TryTriggerEvents(); }
        
        /// <summary>
        /// This method indicates success or failure of the below (*) tasks.
        /// </summary>
        /// <returns>An indicator (success or failure) that notifies the operation outcome.*</returns>
        internal bool TryTriggerEvents() {
            return TryTriggerEvents(thread => thread.Start());
        }

        /// <summary>
        /// * Tries to start a thread to trigger events.  If it fails, 
        /// the next time is calculated and the schedule continues as 
        /// though the event had occurred.  This is the nature of the 
        /// beast - catch up on the schedules ASAP.
        /// </summary>
        internal bool TryTriggerEvents(Action<Thread> startThread) {
            // startThread decides how the new thread is started; the parameterless overload calls
            // Thread.Start.
            if (startThread == null)
                throw new ArgumentNullException("startThread");
            
            //calculate the next time regardless of if we trigger or not
            CalculateNextInvokeTime();

            //if there is already a current KickOffEvents executing,
            //then get out.
            if(Interlocked.CompareExchange(ref m_triggerInProgress,1,0) != 0)
                return false;

            // The flag is 1 from here until KickOffEvents ends. Every exit that never reaches that
            // thread must reset it, or the schedule never fires again.
            try {
                var starter = new ThreadStart(KickOffEvents);
                var tStart = new Thread(starter);

                startThread(tStart);

                return true;
            }
            catch(System.OutOfMemoryException thrown) {
                // For a one-time schedule the next time is already DateTime.MaxValue, so it is
                // moved to 30 seconds from now to retry. Other types keep their computed next
                // time.
                Interlocked.Exchange(ref m_triggerInProgress, 0);

                if (Type == ScheduleType.ONETIME)
                    m_nextTime = DateTime.Now.AddSeconds(30);

                var message = ("Could not start a thread for schedule '" + Name 
                    + "' (out of memory). This occurrence was not started; "
                    + (Type == ScheduleType.ONETIME ? "it will retry in 30 seconds." : "the schedule remains active."));

                Scheduler.ReportError(message, thrown);

                return false;
            }
            catch {
                // Any other failure also releases the flag before the exception propagates.
                Interlocked.Exchange(ref m_triggerInProgress, 0);
                throw;
            }
        }

		/// <summary>
		///	Simply calls the subscribers of OnTrigger to this Schedule.  Other should kickoff
		///	their schedule events asynchronously using a seperate thread.
		/// </summary>
		private void KickOffEvents() {
            try {
                // With no subscribers the run still counts, and the flag is released in finally.
                if (OnTrigger != null)
                    OnTrigger(Name);

            }
            finally {
				//release our lock on the m_triggerInProgress instance variable
                Interlocked.Exchange(ref m_triggerInProgress, 0);
        	}
		}

        #region Checkpoint Methods

        /// <summary>
        /// Checks whether the next invoke time falls on an active day.
        /// </summary>
        /// <returns>True or False (if the day of the next invoke time is active).</returns>
        protected bool CanInvokeOnNextWeekDay() {
            return m_Days[(int)m_nextTime.DayOfWeek];
        }

        /// <summary>
        /// True when the next time of day falls in [from, to). When from is later than to, the
        /// window wraps midnight: 22:00 to 06:00 accepts 23:00 and 05:00 but not 12:00. Equal
        /// bounds accept every time.
        /// </summary>
        protected bool IsInvokeTimeInTimeRange() {
            if (m_fromTime < m_toTime)
                return (m_nextTime.TimeOfDay >= m_fromTime) && (m_nextTime.TimeOfDay < m_toTime);

                return (m_nextTime.TimeOfDay >= m_fromTime) || (m_nextTime.TimeOfDay < m_toTime);
            }
        #endregion Checkpoint Methods
        #endregion //Methods

        #region Comparison of schedule objects

        /// <summary>
        /// Compares the <see cref="NextInvokeTime"/> of this object with the
        /// <see cref="NextInvokeTime"/> of the passed object and reports in a return code which is greater.
        /// </summary>
        /// <param name="obj">The object to compare with this object.</param>
        /// <returns>+1 = This object's <see cref="NextInvokeTime"/> is greater than the other's, 0 = the
        /// invoke times are equal and -1 = this object's invoke time is less than the other's.</returns>
        public int CompareTo(object obj) {
            // Schedules order by next run time; null or any other type throws.
            if (obj is Schedule)
                return m_nextTime.CompareTo(((Schedule)obj).m_nextTime);
            throw new Exception("Not a Schedule object");
        }
        #endregion //compare schedule objects
        #endregion //Attributes
        #endregion //Public Members

        #region Logging
        
        protected void WriteLogEntry(string logOutput) {

            /* Append to the log file, creating it if needed.*/
            using(var file = new FileStream("d:\\schedule.log", FileMode.Append, FileAccess.Write))
                using (var writer = new StreamWriter(file))
                    writer.WriteLine(logOutput);
        }
        #endregion //Logging
    }
}
