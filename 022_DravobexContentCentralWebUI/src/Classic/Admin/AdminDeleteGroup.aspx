<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDeleteGroup" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form2" runat="server">
        <uc:wucAdminTop ID="WucAdminTop2" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="labelGroupName" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelSmall" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="labelCreated" runat="server" />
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
