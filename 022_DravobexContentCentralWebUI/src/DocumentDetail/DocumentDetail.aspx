<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentDetail" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="__detailLeft" runat="server"></div>
    <div id="__detailLeft_Content" runat="server"></div>
    <div id="__detailLeft_Content_Primary" runat="server"></div>
    <div id="__detailLeft_InitialScriptContent" runat="server"></div>
    <ecx:Button ID="button_downloadAttachments" runat="server" />
    <div id="__detailLeft_Content_Secondary" runat="server"></div>
    <div id="__detailRight" runat="server"></div>
    <ecx:TabGroup ID="__detailRight_TabGroup" runat="server" />
    <div id="docProp_InitialScriptContent" runat="server"></div>
</asp:Content>
