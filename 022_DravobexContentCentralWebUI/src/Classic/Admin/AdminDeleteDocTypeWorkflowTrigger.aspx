<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDeleteDocTypeWorkflowTrigger" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="labelName" runat="server" />
        <tr id="trDescription" runat="server"></tr>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="labelDescription" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelTriggerType" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="labelTriggerSubType" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelTriggerDetails" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
