/*
 * Declares the handler signature for completion events that carry user state.
 */
namespace Dravobex.NetExt.ComponentModel
{
	public delegate void RunWorkerCompletedWithUserStateEventHandler(object sender, RunWorkerCompletedEventArgsWithUserState e);
}
