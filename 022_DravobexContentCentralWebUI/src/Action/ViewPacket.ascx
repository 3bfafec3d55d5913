<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.ViewPacket" %>
<asp:PlaceHolder ID="redirectScriptPlaceHolder" runat="server" />
