using System;
namespace Dravobex.NetExt.EventScheduler {

	/// <summary>
	/// Exception thrown by this schedule when conditions are invalid, etc
	/// </summary>
	public class SchedulerException : Exception
    {
	    /// <summary>
	    /// Only a message is carried, with no inner exception.
	    /// </summary>
	    public SchedulerException( string msg ) : base(msg) {}
    }
}
