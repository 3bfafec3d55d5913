<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDeleteDocTypeFieldRecognitionZone" %>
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
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelFieldName" runat="server" />
        <tr id="trLabelCondition" runat="server"></tr>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="labelCondition" runat="server" />
        <igwebdatainput:WebImageButton ID="ibConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
