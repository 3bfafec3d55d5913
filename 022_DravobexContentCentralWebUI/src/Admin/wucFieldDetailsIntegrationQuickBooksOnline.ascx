<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsIntegrationQuickBooksOnline" %>
<div id="divAllOtherControls" runat="server"></div>
<asp:Label ID="labelQboResourceType" runat="server" />
<asp:DropDownList ID="uxQboResourceType" runat="server" />
<div id="divFieldContainer" runat="server"></div>
<asp:Label ID="labelQboResourceField" runat="server" />
<asp:DropDownList ID="uxQboResourceField" runat="server" />
