<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminSearchFields" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:ListBox ID="lbAvailableFields" runat="server" />
        <asp:ImageButton ID="ibAdd" runat="server" />
        <asp:ImageButton ID="ibRemove" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:ListBox ID="lbSearchFields" runat="server" />
        <asp:LinkButton ID="lbAddTemplateFields" runat="server" />
        <asp:ImageButton ID="ibUp" runat="server" />
        <asp:ImageButton ID="ibDown" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
