/*
 * Reports an upload's outcome: success carries a QCardAction, failure takes an optional message
 * that defaults to null, and the user id may be absent.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	public interface CaptureFormUploadView_I
	{
		void ShowSuccess(QCardAction action);
		void ShowFailure(string overrideMessage = null);
		Nullable<Guid> AuthenticatedUser_Id { get; }
	}
}
