<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Favorites.Favorites" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
</asp:Content>
