<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.NewSearch.PowerSearchResults" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
</asp:Content>
