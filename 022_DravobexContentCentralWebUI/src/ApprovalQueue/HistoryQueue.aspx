<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.ApprovalQueue.HistoryQueue" MasterPageFile="~/Master.master" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
</asp:Content>
