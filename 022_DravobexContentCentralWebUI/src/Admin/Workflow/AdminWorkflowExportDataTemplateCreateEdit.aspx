<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Workflow.AdminWorkflowExportDataTemplateCreateEdit" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucIntegrationApplicationsList.ascx" TagPrefix="uc" TagName="wucIntegrationApplicationsList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="uxName" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="uxDescription" runat="server" />
        <asp:Label ID="labelTemplateType" runat="server" />
        <asp:DropDownList ID="listTemplateType" runat="server" />
        <tr id="trFilePaths" runat="server"></tr>
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="listPaths" runat="server" />
        <tr id="trFileTypes" runat="server"></tr>
        <asp:Label ID="Label4" runat="server" />
        <asp:DropDownList ID="listFileTypes" runat="server" />
        <tr id="trFileIncludeHeader" runat="server"></tr>
        <asp:Label ID="labelIncludeHeader" runat="server" />
        <asp:CheckBox ID="checkIncludeHeader" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <asp:DropDownList ID="listCatalog" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:DropDownList ID="listDocType" runat="server" />
        <tr id="trFileAppendFieldValueToFilename" runat="server"></tr>
        <asp:Label ID="labelAppendFieldValueToFilename" runat="server" />
        <asp:CheckBox ID="checkAppendFieldValueToFilename" runat="server" />
        <tr id="trFileFieldToAppend" runat="server"></tr>
        <asp:Label ID="labelFieldToAppend" runat="server" />
        <asp:DropDownList ID="listFieldToAppend" runat="server" />
        <tr id="trSageX3Integration" runat="server"></tr>
        <asp:Label ID="labelIntegration" runat="server" />
        <uc:wucIntegrationApplicationsList ID="integrationApplicationsList" runat="server" />
        <tr id="trSageX3TemplateName" runat="server"></tr>
        <asp:Label ID="labelElementDescription" runat="server" />
        <asp:TextBox ID="sageX3TemplateName" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton1" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
