<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucIntegrationApplicationsList" %>
<asp:DropDownList ID="uxIntegrations" runat="server" />
