<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeGroupPermissions" %>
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
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="labelGroupName" runat="server" />
        <tr id="trGroupDescription" runat="server"></tr>
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="labelGroupDescription" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelGroupHeader" runat="server" />
        <td id="Td1" runat="server"></td>
        <td id="Td2" runat="server"></td>
        <td id="Td3" runat="server"></td>
        <td id="Td4" runat="server"></td>
        <td id="Td5" runat="server"></td>
        <td id="Td6" runat="server"></td>
        <td id="Td7" runat="server"></td>
        <td id="Td8" runat="server"></td>
        <td id="Td9" runat="server"></td>
        <td id="Td10" runat="server"></td>
        <td id="Td11" runat="server"></td>
        <td id="Td12" runat="server"></td>
        <td id="Td13" runat="server"></td>
        <td id="Td14" runat="server"></td>
        <td id="Td15" runat="server"></td>
        <td id="Td16" runat="server"></td>
        <asp:Panel ID="panelHoldingCell" runat="server" />
        <asp:CheckBox ID="checkSearch" runat="server" />
        <asp:CheckBox ID="checkAdd" runat="server" />
        <asp:CheckBox ID="checkView" runat="server" />
        <asp:CheckBox ID="checkDelete" runat="server" />
        <asp:CheckBox ID="checkEdit" runat="server" />
        <asp:CheckBox ID="checkMetaEdit" runat="server" />
        <asp:CheckBox ID="checkDocDownload" runat="server" />
        <asp:CheckBox ID="checkDocShare" runat="server" />
        <asp:CheckBox ID="checkApprovalProcessAssign" runat="server" />
        <asp:CheckBox ID="checkWorkQueueAssign" runat="server" />
        <asp:CheckBox ID="checkApprovalProcessAdmin" runat="server" />
        <asp:CheckBox ID="checkWorkQueueAdmin" runat="server" />
        <asp:CheckBox ID="checkApprovalProcessReview" runat="server" />
        <asp:CheckBox ID="checkRetentionOverrides" runat="server" />
        <asp:CheckBox ID="checkAllowAnnotationWrite" runat="server" />
        <asp:CheckBox ID="checkAllowAnnotationPrint" runat="server" />
        <asp:CheckBox ID="checkDocViewInApprovalQueue" runat="server" />
        <div id="divDocTypeAdmin" runat="server"></div>
        <asp:CheckBox ID="checkDocTypeAdmin" runat="server" />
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
