<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop.Integration" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_configurationRequired" runat="server"></div>
    <div id="div_settings" runat="server"></div>
    <ecx:TextBox ID="textbox_companyFileLocation" runat="server" />
    <ecx:TextBox ID="textbox_connectionIdleTimeout" runat="server" />
    <div id="div_connected" runat="server"></div>
    <div id="div_remove" runat="server"></div>
</asp:Content>
