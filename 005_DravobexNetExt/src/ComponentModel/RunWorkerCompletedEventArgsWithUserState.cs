using System;
using System.ComponentModel;

namespace Dravobex.NetExt.ComponentModel
{
	/// <summary>
	/// Completion arguments of a background worker that also carry the user state the work was started with.
	/// </summary>
	public class RunWorkerCompletedEventArgsWithUserState : RunWorkerCompletedEventArgs
	{
		private object _userState;

		public RunWorkerCompletedEventArgsWithUserState(object result, Exception error, bool cancelled, object userState)
			: base(result, error, cancelled)
		{
			_userState = userState;
		}

		public new object UserState
		{
			get { return _userState; }
		}
	}
}
