<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop" %>
<div id="divBreadCrumb" runat="server"></div>
<div id="divCCVersion" runat="server"></div>
