using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WorkflowService.ResourceFiles;

namespace Dravobex.ContentCentral.WorkflowService
{
	public partial class WorkflowService : System.ServiceProcess.ServiceBase
	{
		#region Diagnostic / posture-log throttling
		// Per-key last-write timestamps (UTC) used to suppress repeated identical log writes.
		private static readonly System.Collections.Generic.Dictionary<string, DateTime> ThrottledCatchLogLastWriteUtc
			= new System.Collections.Generic.Dictionary<string, DateTime>();
		// Minimum interval between writes for a given key.
		private static readonly TimeSpan ThrottledCatchLogInterval = TimeSpan.FromMinutes(15);
		#endregion

		/// <summary>
		/// Returns the last day of the month that contains the given date.
		/// </summary>
		public DateTime GetEndDayOfMonth(DateTime today)
		{
			int nextMonth = 1 + today.Month;
			int year = today.Year;
			// December must roll to January of the next year, since month 13 would make the
			// DateTime constructor throw.
			if (today.Month == 12)
			{
				nextMonth = 1;
				year++;
			}
			// This is the first day of the next month minus one day, and the input's time of day
			// is dropped, so 15 Feb 2024 14:30 gives 29 Feb 2024 00:00.
			return new DateTime(year, nextMonth, 1, 0, 0, 0).Subtract(new TimeSpan(24, 0, 0));
		}

		/// <summary>
		/// Returns the last day of the calendar quarter that contains the given date.
		/// </summary>
		public DateTime GetEndDayOfQuarter(DateTime today)
		{
			// This default covers January to March, whose quarter ends 31 March.
			DateTime nextQuarterStart = new DateTime(today.Year, 4, 1, 0, 0, 0);
			if (today.Month >= 4 && today.Month <= 6)
			{
				nextQuarterStart = new DateTime(today.Year, 7, 1, 0, 0, 0);
			}
			else if (today.Month >= 7 && today.Month <= 9)
			{
				nextQuarterStart = new DateTime(today.Year, 10, 1, 0, 0, 0);
			}
			else if (today.Month >= 10 && today.Month <= 12)
			{
				nextQuarterStart = new DateTime(today.Year + 1, 1, 1, 0, 0, 0);
			}
			// For example, 10 Aug gives 1 Oct minus one day, which is 30 Sep at midnight.
			return nextQuarterStart.Subtract(new TimeSpan(24, 0, 0));
		}

		// Polls the database every 5 seconds until the schema version test succeeds.
		// Returns false when the service is stopping; while power-paused it waits
		// for the pause to end before testing again.
		private bool TestSqlSchema()
		{
			while (true)
			{
				if (Volatile.Read(ref _stopStarted) != 0)
					return false;

				string message = string.Empty;
				try
				{
					new DB().TestSQLSchemaVersion(DB.EsDefaultConnectionString);
					// Only a change from failure to success is logged, so steady success writes
					// nothing.
					if (!LastSqlTestSucceeded)
						WriteLogEntry(LocalizedResources.SR_WorkflowService_TestSqlSchema_ConnectionEstablished, EventLogEntryType.Information);
					LastSqlTestSucceeded = true;
					return true;
				}
				catch (DB.SqlSchemaVersionException ex)
				{
					message = ex.Message;
					message = message + Environment.NewLine + Environment.NewLine;
					message += LocalizedResources.SR_WorkflowService_TestSqlSchema_ContactAdministrator;
				}
				catch (Exception ex)
				{
					message = ex.Message;
					message = message + Environment.NewLine + Environment.NewLine;
					message += LocalizedResources.SR_WorkflowService_TestSqlSchema_CouldNotConnect;
				}

				message = message + Environment.NewLine + Environment.NewLine;
				message += LocalizedResources.SR_WorkflowService_TestSqlSchema_PollForConnection;
				// Only the first failure after a success is logged, and repeated failures while
				// polling stay silent.
				if (LastSqlTestSucceeded)
					WriteLogEntry(message, EventLogEntryType.Error);
				LastSqlTestSucceeded = false;

				bool paused;
				// Stop and started are rechecked under the lock, so a stop requested during the
				// failed test ends polling before the next sleep.
				lock (ServiceThreadLock)
				{
					if (Volatile.Read(ref _stopStarted) != 0 || !ServiceStarted)
						return false;
					paused = PowerPause;
				}

				if (paused)
				{
					// While power-paused the schema test is not retried, and each 5-second wake
					// only rechecks stop and pause.
					while (paused)
					{
						Thread.Sleep(TimeSpan.FromSeconds(5));
						lock (ServiceThreadLock)
						{
							if (Volatile.Read(ref _stopStarted) != 0 || !ServiceStarted)
								return false;
							paused = PowerPause;
						}
					}
				}
				else
				{
					Thread.Sleep(TimeSpan.FromSeconds(5));
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.AutoLog = false;
			this.CanHandlePowerEvent = true;
			this.CanShutdown = true;
			this.ServiceName = EventSourceName;
		}
		#endregion
	}
}
