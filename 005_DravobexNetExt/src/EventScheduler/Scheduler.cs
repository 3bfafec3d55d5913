using System;
using System.Diagnostics;

namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	///	Runs schedules; reports the errors its schedules meet while triggering.
	/// </summary>
	public class Scheduler {

		/// <summary>
		///	Reports an error met by a schedule, which carries on afterwards.
		/// </summary>
		internal static void ReportError(string message, Exception exception) {
			Trace.TraceError("EventScheduler: " + message + (exception != null ? Environment.NewLine + exception : string.Empty));
		}
	}
}
