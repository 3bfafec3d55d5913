<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline.CreateConnection.Default" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="div_initialScriptContent" runat="server"></div>
</asp:Content>
