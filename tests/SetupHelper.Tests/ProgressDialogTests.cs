/*
 * Checks that ProgressDialog runs its step on a thread other than the one that showed the dialog,
 * and that Result carries the step's true return once ShowDialog comes back.
 */
using System.Threading;
using Xunit;

namespace SetupHelper.Tests
{
	public class ProgressDialogTests
	{
		[Fact]
		public void The_progress_dialog_runs_its_setup_step_off_the_window_thread_and_closes_with_its_result()
		{
			int windowThread = Thread.CurrentThread.ManagedThreadId, stepThread = 0;
			using (ProgressDialog dialog = new ProgressDialog("Please wait while WCF is configured.",
				() => { stepThread = Thread.CurrentThread.ManagedThreadId; return true; }))
			{
				dialog.ShowDialog();
				Assert.True(dialog.Result);
			}
			// stepThread stays 0 unless the step actually ran.
			Assert.NotEqual(0, stepThread);
			Assert.NotEqual(windowThread, stepThread);
		}
	}
}
