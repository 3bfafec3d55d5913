<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeFields" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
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
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:LinkButton ID="lbViewAllFields" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgFields" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddField" runat="server" />
        <div id="divTemplateFieldsOrder" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        <asp:ListBox ID="lbTemplateFields" runat="server" />
        <div id="divTemplateFieldsOrderMovers" runat="server"></div>
        <asp:ImageButton ID="ibUp" runat="server" />
        <asp:ImageButton ID="ibDown" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
