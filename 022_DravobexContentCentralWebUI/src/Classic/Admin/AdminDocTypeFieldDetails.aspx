<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeFieldDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Classic/Admin/wucFieldDetails.ascx" TagPrefix="uc" TagName="wucFieldDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label16" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <uc:wucFieldDetails ID="wucFieldDetails1" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
