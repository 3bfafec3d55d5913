<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypePermissions" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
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
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="labelGroupMembers" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgGroups" runat="server" />
        <asp:Label ID="labelUserMembers" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgUsers" runat="server" />
        <asp:Label ID="labelCreatorPermissions" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgCreator" runat="server" />
        <asp:Label ID="labelShortLinkSharing" runat="server" />
        <asp:CheckBox ID="checkAllowShortLinkSharing" runat="server" />
        <asp:Label ID="label3" runat="server" />
        <asp:CheckBox ID="checkEnableThumbnails" runat="server" />
        <asp:Label ID="label7" runat="server" />
        <asp:CheckBox ID="checkRequireReasonForAccess" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
