namespace Dravobex.ContentCentral.WebUI
{
	/// <summary>
	/// The error shown by Errors.aspx; the page reads it from Context.Items["loaErrorInfo"].
	/// </summary>
	public class ErrorInfo
	{
		public string Title { get; set; }

		public string Error { get; set; }

		public string Details { get; set; }
	}
}
