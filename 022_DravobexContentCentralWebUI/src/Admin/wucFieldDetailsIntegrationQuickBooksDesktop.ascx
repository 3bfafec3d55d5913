<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsIntegrationQuickBooksDesktop" %>
<div id="divAllOtherControls" runat="server"></div>
<asp:Label ID="labelQbdResourceType" runat="server" />
<asp:DropDownList ID="uxQbdResourceType" runat="server" />
<div id="divFieldContainer" runat="server"></div>
<asp:Label ID="labelQbdResourceField" runat="server" />
<asp:DropDownList ID="uxQbdResourceField" runat="server" />
