<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs.AdminDeleteDocTypeCaptureForm" %>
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
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="uxCatalogName" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="uxDocType" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="uxName" runat="server" />
        <asp:Label ID="Label7" runat="server" />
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
