<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.FolderBrowser.ProvideReasonForAccess" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <input type="hidden" id="__passThruFormData" runat="server" />
    <ecx:TextBox ID="textbox_reason" runat="server" />
    <ecx:Button ID="Button2" runat="server" />
</asp:Content>
