<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.CheckOut" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_alreadyCheckedOutByAnotherUser" runat="server"></div>
<ecx:CheckBox ID="check_sendCheckInRequestToUser" runat="server" />
<ecx:CheckBox ID="check_sendCheckInRequestToAdmin" runat="server" />
<div id="div_checkOut" runat="server"></div>
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
