<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.EditProperties" %>
<asp:PlaceHolder ID="redirectScriptPlaceHolder" runat="server" />
