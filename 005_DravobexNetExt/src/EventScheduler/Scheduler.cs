using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	///	Runs schedules; reports the errors its schedules meet while triggering.
	/// </summary>
	public class Scheduler {

		/// <summary>
		/// How often the scheduler looks for schedules whose next invoke time has come.
		/// </summary>
		private static readonly TimeSpan CheckPeriod = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Schedules by name. The dictionary itself is the lock.
		/// </summary>
		private readonly Dictionary<string, Schedule> m_schedules = new Dictionary<string, Schedule>();

		/// <summary>
		/// Checks the schedules every CheckPeriod.
		/// </summary>
		private readonly Timer m_timer;

		/// <summary>
		/// Set while a check is running, so a slow check is not overlapped by the next tick.
		/// </summary>
		private int m_checkInProgress = 0;

		/// <summary>
		/// Receives the errors the schedules meet (message, exception). When unset they go to Trace.
		/// </summary>
		public static Action<string, Exception> ErrorLogger;

		/// <summary>
		///	Starts an empty scheduler; schedules run once added.
		/// </summary>
		public Scheduler() {
			m_timer = new Timer(delegate { CheckSchedules(); }, null, CheckPeriod, CheckPeriod);
		}

		/// <summary>
		///	Adds a schedule. Its name must not be in use.
		/// </summary>
		public void AddSchedule(Schedule schedule) {
			if (schedule == null)
				throw new ArgumentNullException("schedule");
			lock (m_schedules) {
				if (m_schedules.ContainsKey(schedule.Name))
					throw new SchedulerException("A schedule named '" + schedule.Name + "' already exists");
				m_schedules.Add(schedule.Name, schedule);
			}
		}

		/// <summary>
		///	Gets the schedule with this name, or null.
		/// </summary>
		public Schedule GetSchedule(string name) {
			Schedule schedule;
			lock (m_schedules) {
				m_schedules.TryGetValue(name, out schedule);
			}
			return schedule;
		}

		/// <summary>
		///	Removes the schedule with this name; it does not run again.
		/// </summary>
		public void RemoveSchedule(string name) {
			lock (m_schedules) {
				m_schedules.Remove(name);
			}
		}

		/// <summary>
		///	Triggers every schedule whose next invoke time has come, earliest first. An inactive
		/// schedule is not triggered but moves on to its next time.
		/// </summary>
		private void CheckSchedules() {
			if (Interlocked.CompareExchange(ref m_checkInProgress, 1, 0) != 0)
				return;
			try {
				List<Schedule> due = new List<Schedule>();
				DateTime now = DateTime.Now;
				lock (m_schedules) {
					foreach (Schedule schedule in m_schedules.Values)
						if (schedule.NextInvokeTime <= now)
							due.Add(schedule);
				}
				due.Sort();

				foreach (Schedule schedule in due) {
					try {
						if (schedule.Active)
							schedule.TryTriggerEvents();
						else
							schedule.CalculateNextInvokeTime();
					}
					catch (Exception thrown) {
						ReportError("Schedule '" + schedule.Name + "' could not be triggered.", thrown);
					}
				}
			}
			finally {
				Interlocked.Exchange(ref m_checkInProgress, 0);
			}
		}

		/// <summary>
		///	Reports an error met by a schedule, which carries on afterwards.
		/// </summary>
		internal static void ReportError(string message, Exception exception) {
			Action<string, Exception> logger = ErrorLogger;
			if (logger != null) {
				try {
					logger(message, exception);
					return;
				}
				catch {
					// the logger failed; fall back to Trace
				}
			}
			Trace.TraceError("EventScheduler: " + message + (exception != null ? Environment.NewLine + exception : string.Empty));
		}
	}
}
