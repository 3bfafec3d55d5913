/*
 * Signatures page contract that hands out its MaterialDesignPage and session state. It reports
 * exceptions, sets the title, adds PNG bytes and page-indexed signature controls, and writes the
 * welcome text and minimum count for submitting.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Signatures {
	using System.Web.SessionState;
	using Dravobex.ASPNET.Controls.MaterialDesign.Base;

	public interface SignaturesView_I {
		MaterialDesignPage GetPage();
		HttpSessionState GetSessionState();
		void LogAndShowException(Exception ex);
		void SetTitle(string title);
		void AddPngImage(byte[] pngBytes);
		void AddSignatureControlToPage(Signature signature, int pageIndex);
		string WelcomeMessageText { set; }
		int MinimumRequiredForSubmit { set; }
		void RemoveSettingsButton();
	}
}
