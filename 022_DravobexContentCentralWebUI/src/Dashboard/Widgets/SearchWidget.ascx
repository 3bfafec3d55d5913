<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.Widgets.SearchWidget" %>
<div id="catalogName" runat="server"></div>
