/*
 * Signing confirmation view: submit caption and confirmation text are write-only, while the
 * items-total text can also be read back.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.SignatureQueue
{
	public interface SignView_I : IUserControlViewBase
	{
		String SubmitButtonText { set; }
		String ConfirmationMessage { set; }
		String ItemsTotalText { get; set; }
	}
}
