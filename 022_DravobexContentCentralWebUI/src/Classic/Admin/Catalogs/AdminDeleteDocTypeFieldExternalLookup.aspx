<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs.AdminDeleteDocTypeFieldExternalLookup" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop2" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="uxExternalDataSource" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="uxExternalTable" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="uxFields" runat="server" />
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
