<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3.Integration" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_settings" runat="server"></div>
    <asp:Panel ID="panelContent" runat="server" />
    <ecx:TextBox ID="textbox_connectionName" runat="server" />
    <ecx:TextBox ID="textbox_userName" runat="server" />
    <ecx:TextBox ID="textbox_password" runat="server" />
    <ecx:CheckBox ID="checkbox_useSecureConnection" runat="server" />
    <ecx:TextBox ID="textbox_serverName" runat="server" />
    <ecx:TextBox ID="textbox_port" runat="server" />
    <ecx:TextBox ID="textbox_webServicePoolAlias" runat="server" />
    <ecx:CheckBox ID="checkbox_enableLogging" runat="server" />
    <div id="div_remove" runat="server"></div>
</asp:Content>
