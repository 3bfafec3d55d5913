/*
 * Setter-only registration view for the headline, body, error and info text, company contact
 * details, a device-id notice, read-only mode and a back-to-login link.
 */
namespace Dravobex.ContentCentral.WebUI
{
	public interface Register_View_I
	{
		// Rendered data
		string Headline { set; }
		string BodyText { set; }
		string ErrorMessage { set; }
		string InfoMessage { set; }
		bool ShowDeviceIdNotReadyMessage { set; }
		string CompanyName { set; }
		string ContactEmail { set; }
		string ContactPhone { set; }
		bool ReadOnly { set; }
		bool ShowBackToLoginLink { set; }
	}
}
