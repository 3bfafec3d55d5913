<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor.Integration" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_settings" runat="server"></div>
    <ecx:TextBox ID="textbox_connectionName" runat="server" />
    <ecx:TextBox ID="textbox_appPoolHost" runat="server" />
    <ecx:TextBox ID="textbox_appPoolInstance" runat="server" />
    <ecx:TextBox ID="textbox_userName" runat="server" />
    <ecx:TextBox ID="textbox_password" runat="server" />
    <ecx:TextBox ID="textbox_confirmPassword" runat="server" />
    <ecx:TextBox ID="textbox_apiKey" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_apiVersion" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_license" runat="server" />
    <ecx:CheckBox ID="checkbox_LogRequests" runat="server" />
    <div id="div_remove" runat="server"></div>
</asp:Content>
