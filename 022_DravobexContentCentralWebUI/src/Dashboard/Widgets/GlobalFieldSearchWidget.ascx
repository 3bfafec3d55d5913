<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.Widgets.GlobalFieldSearchWidget" %>
<div id="globalFieldName" runat="server"></div>
<div id="fieldControlContainer" runat="server"></div>
