<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow.AdminWorkflowDeleteExportTemplateElement" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelExportDataTemplateName" runat="server" />
        <tr id="trElementDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelElementDescription" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="labelContent" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
