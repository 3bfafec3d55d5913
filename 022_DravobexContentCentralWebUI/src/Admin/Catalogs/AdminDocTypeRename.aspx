<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Catalogs.AdminDocTypeRename" %>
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
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <table id="tableNameDesc" runat="server"></table>
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="uxName" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="uxDescription" runat="server" />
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
