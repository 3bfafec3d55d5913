<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada.Integration" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_settings" runat="server"></div>
    <ecx:TextBox ID="textbox_companyName" runat="server" />
    <ecx:TextBox ID="textbox_companyUserName" runat="server" />
    <ecx:TextBox ID="textbox_companyPassword" runat="server" />
    <ecx:TextBox ID="textbox_companySaiFilePath" runat="server" />
    <div id="div_remove" runat="server"></div>
</asp:Content>
