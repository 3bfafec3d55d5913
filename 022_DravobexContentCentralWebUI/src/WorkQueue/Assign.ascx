<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.WorkQueue.Assign" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="assignmentType" runat="server" />
<input type="hidden" id="workqueue_assign_constants_SelectedUsersHeader" runat="server" />
<input type="hidden" id="workqueue_assign_constants_SelectedGroupsHeader" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_primaryControls" runat="server"></div>
<ecx:CheckBox ID="checkbox_sendToMyQueue" runat="server" />
<div id="div_addresses" runat="server"></div>
<ecx:Button ID="button_displayToAddressSelection" runat="server" />
<ecx:TextBox ID="textbox_addresseeTo" runat="server" />
<a id="a_shortlink" runat="server"></a>
<ecx:CheckBox ID="checkbox_shortlinkOnly" runat="server" />
<ecx:CheckBox ID="check_neverExpires" runat="server" />
<div id="timeControlsContainer" runat="server"></div>
<asp:Literal ID="Literal1" runat="server" />
<asp:Literal ID="literal_maxExpiresInLabel" runat="server" />
<ecx:TextBox ID="textbox_timeMultiplier" runat="server" />
<cc2:OnDemandComboBox ID="odcb_timeInterval" runat="server" />
<cc2:OnDemandComboBox ID="odcb_users" runat="server" />
<cc2:OnDemandComboBox ID="odcb_groups" runat="server" />
<cc2:OnDemandComboBox ID="odcb_addressbook" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
