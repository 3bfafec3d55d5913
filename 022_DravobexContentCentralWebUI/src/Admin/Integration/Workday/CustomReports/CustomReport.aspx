<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.CustomReport" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/Admin/Integration/Workday/CustomReports/Controls/ReportFieldContainer.ascx" TagPrefix="uc" TagName="ReportFieldContainer" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <asp:Panel ID="panelContent" runat="server" />
    <input type="hidden" id="hidden_baseUrl" runat="server" />
    <ecx:TextBox ID="textbox_name" runat="server" />
    <ecx:TextBox ID="textbox_baseUrl" runat="server" />
    <ecx:TextBox ID="textbox_relativeURL" runat="server" />
    <asp:Label ID="label_relativeURLExplanation" runat="server" />
    <asp:Label ID="label1" runat="server" />
    <asp:Label ID="label2" runat="server" />
    <uc:ReportFieldContainer ID="inputOutputFieldMappings" runat="server" />
    <asp:Panel ID="panelError" runat="server" />
    <asp:Label ID="labelError" runat="server" />
    <ecx:ButtonGroup ID="buttonsSaveCancelRemove" runat="server" />
</asp:Content>
