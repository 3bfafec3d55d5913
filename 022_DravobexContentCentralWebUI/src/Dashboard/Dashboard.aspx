<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.Dashboard" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <ecx:ContentAddButton ID="contentaddbutton" runat="server" />
    <div id="tileColumn0" runat="server"></div>
    <div id="tileColumn1" runat="server"></div>
    <div id="tileColumn2" runat="server"></div>
    <div id="tileColumn3" runat="server"></div>
    <div id="div_noItemsHint" runat="server"></div>
</asp:Content>
