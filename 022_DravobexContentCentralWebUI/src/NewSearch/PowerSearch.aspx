<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.NewSearch.PowerSearch" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="container_fulltext" runat="server"></div>
    <ecx:TextBox ID="_fts" runat="server" />
    <div id="container_catalogs" runat="server"></div>
    <div id="container_docTypes" runat="server"></div>
    <div id="group_indexFields" runat="server"></div>
    <img id="img_indexFieldsSortInfo" runat="server" />
    <div id="container_indexFields" runat="server"></div>
    <div id="initialScriptContent" runat="server"></div>
</asp:Content>
