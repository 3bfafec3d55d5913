<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsIntegrationEpicor" %>
<div id="divAllOtherControls" runat="server"></div>
<asp:DropDownList ID="uxEpicorResourceType" runat="server" />
<div id="divFieldContainer" runat="server"></div>
<asp:Label ID="labelEpicorResourceField" runat="server" />
<asp:DropDownList ID="uxEpicorResourceField" runat="server" />
<div id="divEpicorLineItemSysRowIDFieldContainer" runat="server"></div>
