<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline.Integration" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_authorizationRequired" runat="server"></div>
    <div id="div_sandbox" runat="server"></div>
    <ecx:CheckBox ID="checkbox_UseSandbox" runat="server" />
    <div id="div_connectToQuickBooks" runat="server"></div>
    <a id="a_connectToQuickBooks" runat="server"></a>
    <div id="div_connected" runat="server"></div>
    <div id="div_disconnect" runat="server"></div>
    <div id="div_remove" runat="server"></div>
</asp:Content>
