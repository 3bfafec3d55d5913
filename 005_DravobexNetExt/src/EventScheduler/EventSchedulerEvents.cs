/*
 * Declares a delegate that reports a scheduler event kind with its schedule name.
 */
namespace Dravobex.NetExt.EventScheduler
{
	public delegate void SchedulerEventDelegate(SchedulerEventType type, string scheduleName);
	public enum SchedulerEventType
	{
		CREATED,
		DELETED,
		INVOKED
	}
}
