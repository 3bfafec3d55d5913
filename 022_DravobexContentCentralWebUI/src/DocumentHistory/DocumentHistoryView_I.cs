using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentHistory
{
	/// <summary>
	/// A document's history list.
	/// </summary>
	public interface DocumentHistoryView_I : IViewBase
	{
	}
}
