/*
 * Declares two user-control view contracts. Both receive a packet template combo-box source and
 * return a nullable selected template id. The change contract also accepts a document id. The
 * search contract exchanges a key field value and takes the key field name and selected combo
 * value. It also returns client element ids for its text box and combo box.
 */
using System;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.PacketList
{
	public interface ChangePacketView_I : Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase
	{
		OnDemandComboBoxPacketTemplateDataSource PacketTemplateList { set; }
		/// <summary>
		/// Nullable, so readers must handle the case where no template id is available.
		/// </summary>
		Nullable<Guid> PacketTemplateId { get; }
		Nullable<Guid> DocumentId { set; }
	}

	public interface SearchView_I : Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase
	{
		OnDemandComboBoxPacketTemplateDataSource PacketTemplateList { set; }
		Nullable<Guid> PacketTemplateId { get; }
		String PacketKeyFieldValue { get; set; }
		String KeyFieldName { set; }
		String PacketTemplateComboBoxSelectedValue { set; }
		String GetIdForPacketKeyFieldValueTextBox();
		String GetIdForPacketPacketTemplateComboBox();
	}
}
