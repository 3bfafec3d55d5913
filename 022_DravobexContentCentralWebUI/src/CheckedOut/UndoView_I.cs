using Dravobex.ContentCentral.WebUI.Action;

namespace Dravobex.ContentCentral.WebUI.CheckedOut
{
	/// <summary>
	/// Undo check-out view that the user can skip; it shares its members with the check-out view.
	/// </summary>
	public interface UndoView_I : CheckOutInView_I
	{
	}
}
