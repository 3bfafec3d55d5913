<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.ApprovalQueue.Assign" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_assignItemControls" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_assignmentType" runat="server" />
<cc1:OnDemandComboBox ID="odcb_packetTemplate" runat="server" />
<cc1:OnDemandComboBox ID="odcb_approvalProcess" runat="server" />
<cc1:OnDemandComboBox ID="odcb_priority" runat="server" />
<cc1:OnDemandComboBox ID="odcb_singleUser" runat="server" />
<ecx:TextBox ID="textbox_note" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
