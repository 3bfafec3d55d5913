<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.wucPrefTop" %>
<div id="divBreadCrumb" runat="server"></div>
<div id="divCCVersion" runat="server"></div>
