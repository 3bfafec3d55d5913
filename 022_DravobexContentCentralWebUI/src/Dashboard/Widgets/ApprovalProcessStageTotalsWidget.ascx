<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalProcessStageTotalsWidget" %>
<asp:Literal ID="literalNoDocsMsg" runat="server" />
