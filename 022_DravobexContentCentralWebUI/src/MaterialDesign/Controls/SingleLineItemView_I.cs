/*
 * One line item row: Initialize prepares it, SetControlIds makes its ids distinct, and controls
 * are added one at a time.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
	public interface SingleLineItemView_I : IUserControlViewBase
	{
		void Initialize();
		void SetControlIds(string mainId, string idSuffix);
		string RemoveItem_ClientEvents_OnClick { set; }
		void AddLineItemControl(Control control);
	}
}
