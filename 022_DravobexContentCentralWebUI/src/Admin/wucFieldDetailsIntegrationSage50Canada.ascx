<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsIntegrationSage50Canada" %>
<div id="divAllOtherControls" runat="server"></div>
<asp:DropDownList ID="uxSage50CanadaResourceType" runat="server" />
<div id="divFieldContainer" runat="server"></div>
<asp:Label ID="labelSage50CanadaResourceField" runat="server" />
<asp:DropDownList ID="uxSage50CanadaResourceField" runat="server" />
