<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeCreatorPermissions" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label13" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="Label17" runat="server" />
        <asp:Label ID="labelCreatorHeader" runat="server" />
        <asp:CheckBox ID="checkSearch" runat="server" />
        <asp:CheckBox ID="checkView" runat="server" />
        <asp:CheckBox ID="checkDelete" runat="server" />
        <asp:CheckBox ID="checkEdit" runat="server" />
        <asp:CheckBox ID="checkMetaEdit" runat="server" />
        <asp:CheckBox ID="checkDocDownload" runat="server" />
        <tr id="eePermissions01" runat="server"></tr>
        <asp:CheckBox ID="checkDocViewInApprovalQueue" runat="server" />
        <asp:CheckBox ID="checkDocShare" runat="server" />
        <tr id="eePermissions02" runat="server"></tr>
        <asp:CheckBox ID="checkApprovalProcessAssign" runat="server" />
        <asp:CheckBox ID="checkWorkQueueAssign" runat="server" />
        <tr id="eecePermissions01" runat="server"></tr>
        <asp:CheckBox ID="checkApprovalProcessReview" runat="server" />
        <asp:CheckBox ID="checkAllowAnnotationWrite" runat="server" />
        <tr id="eePermissions03" runat="server"></tr>
        <asp:CheckBox ID="checkRetentionOverrides" runat="server" />
        <asp:CheckBox ID="checkAllowAnnotationPrint" runat="server" />
        <asp:CheckBox ID="checkBrowse" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
