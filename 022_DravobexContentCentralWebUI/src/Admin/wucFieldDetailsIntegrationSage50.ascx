<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsIntegrationSage50" %>
<div id="divAllOtherControls" runat="server"></div>
<asp:Label ID="labelSage50ResourceType" runat="server" />
<asp:DropDownList ID="uxSage50ResourceType" runat="server" />
<div id="divFieldContainer" runat="server"></div>
<asp:Label ID="labelSage50ResourceField" runat="server" />
<asp:DropDownList ID="uxSage50ResourceField" runat="server" />
