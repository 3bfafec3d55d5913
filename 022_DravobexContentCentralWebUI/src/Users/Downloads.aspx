<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.Downloads" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_installSearchProviderJavaScript" runat="server"></div>
    <asp:Literal ID="Literal1" runat="server" />
</asp:Content>
