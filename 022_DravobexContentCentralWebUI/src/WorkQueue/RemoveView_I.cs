/*
 * Removal confirmation control with write-only submit and confirmation texts and a readable,
 * writable items-total text.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
	public interface RemoveView_I : IUserControlViewBase
	{
		String SubmitButtonText { set; }
		String ConfirmationMessage { set; }
		String ItemsTotalText { get; set; }
	}
}
