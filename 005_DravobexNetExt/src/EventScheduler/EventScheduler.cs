/*
 * Declares a delegate that takes a schedule name, and the available schedule kinds.
 */
using Dravobex.NetExt.ComponentModel;

namespace Dravobex.NetExt.EventScheduler
{
	public delegate void Invoke(string scheduleName);

	public enum ScheduleType
	{
		ONETIME,
		Interval,
		Daily,
		WEEKLY,
		MONTHLY,
	}
}
