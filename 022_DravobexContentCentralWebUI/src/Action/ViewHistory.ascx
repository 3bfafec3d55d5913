<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.ViewHistory" %>
<asp:PlaceHolder ID="redirectScriptPlaceHolder" runat="server" />
