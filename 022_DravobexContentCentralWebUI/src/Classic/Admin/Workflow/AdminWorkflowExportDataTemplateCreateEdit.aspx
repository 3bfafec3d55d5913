<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow.AdminWorkflowExportDataTemplateCreateEdit" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="uxName" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="uxDescription" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="listPaths" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:DropDownList ID="listFileTypes" runat="server" />
        <tr id="trIncludeHeader" runat="server"></tr>
        <asp:Label ID="labelIncludeHeader" runat="server" />
        <asp:CheckBox ID="checkIncludeHeader" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <asp:DropDownList ID="listCatalog" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:DropDownList ID="listDocType" runat="server" />
        <asp:Label ID="labelAppendFieldValueToFilename" runat="server" />
        <asp:CheckBox ID="checkAppendFieldValueToFilename" runat="server" />
        <tr id="trFieldToAppend" runat="server"></tr>
        <asp:Label ID="labelFieldToAppend" runat="server" />
        <asp:DropDownList ID="listFieldToAppend" runat="server" />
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
