<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.WorkQueue.AdminQueue" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
</asp:Content>
