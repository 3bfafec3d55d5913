<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.DocumentHistory.DocumentHistory" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
</asp:Content>
