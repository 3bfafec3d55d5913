<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDeleteReportTemplate" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="uxName" runat="server" />
        <tr id="trDescription" runat="server"></tr>
        <asp:Label ID="labelDescription" runat="server" />
        <asp:Label ID="uxDescription" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="uxConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="uxBack" runat="server" />
    </form>
</body>
</html>
