using Dravobex.NetExt.TaskSchedulerInterop;
using System.Windows.Forms;
using Dravobex.NetExt.ComponentModel;

namespace Dravobex.NetExt.TaskScheduler
{
	/// <summary>
	/// Values are the Task Scheduler status result codes, so the numbers must stay exactly as they
	/// are.
	/// </summary>
	public enum TaskStatus
	{
		Ready = 0x41300, // The task is ready to be executed.
		Running = 0x41301, // The task is running.
		NotScheduled = 0x41305, // The task is not scheduled because an error occurred or it is started by an event.
		NeverRun = 0x41303, // The task has not yet run.
		Disabled = 0x41302, // The task will not be run with the current scheduling parameters.
		NoMoreRuns = 0x41304, // The task will not run at the scheduled times because it has expired.
		Terminated = 0x41306, // The task was stopped by the user.
		NoTriggers = 0x41307, // The task will not run again because it has no triggers.
		NoTriggerTime = 0x41308, // One or more of the properties required to run this task have not been set.
	}

	/// <summary>
	/// Stored as short so it fits the 16-bit WhichWeek field in MonthlyDOW.
	/// </summary>
	public enum WhichWeek : short
	{
		FirstWeek = 1,
		SecondWeek,
		ThirdWeek,
		FourthWeek,
		LastWeek
	}
}
