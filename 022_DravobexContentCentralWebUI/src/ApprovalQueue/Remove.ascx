<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.ApprovalQueue.Remove" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_confirmation" runat="server"></div>
<ecx:TextBox ID="textbox_PIN" runat="server" />
<span id="span_confirmationMessage" runat="server"></span>
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
