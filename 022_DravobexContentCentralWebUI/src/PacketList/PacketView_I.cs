/*
 * Declares the page view contract through which callers reveal the change-packet button.
 */
using Dravobex.ContentCentral.WebUI.Base;


namespace Dravobex.ContentCentral.WebUI.PacketList
{
	public interface PacketView_I : IViewBase
	{
		void ShowChangePacketButton();
	}
}
