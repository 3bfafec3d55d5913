<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypes" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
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
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <iglistcontrols:WebDropDown ID="wddCatalogs1" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCreateCatalog" runat="server" />
        <igwebdatainput:WebImageButton ID="ibRenameCatalog" runat="server" />
        <igwebdatainput:WebImageButton ID="ibDeleteCatalog" runat="server" />
        <tr id="trDocTypes" runat="server"></tr>
        <asp:Label ID="labelDocType" runat="server" />
        <iglistcontrols:WebDropDown ID="wddDocTypes1" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCreateDocType" runat="server" />
        <igwebdatainput:WebImageButton ID="ibRenameDocType" runat="server" />
        <igwebdatainput:WebImageButton ID="ibSetDefaultDocType" runat="server" />
        <igwebdatainput:WebImageButton ID="ibDeleteDocType" runat="server" />
        <asp:Panel ID="panelTools" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
