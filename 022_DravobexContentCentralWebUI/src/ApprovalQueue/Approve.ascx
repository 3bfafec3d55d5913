<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.ApprovalQueue.Approve" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_approveItemControls" runat="server"></div>
<div id="div_directionChangeMessage" runat="server"></div>
<ecx:TextBox ID="textbox_PIN" runat="server" />
<cc2:OnDemandComboBox ID="odcb_singleUserList" runat="server" />
<ecx:TextBox ID="textbox_note" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
