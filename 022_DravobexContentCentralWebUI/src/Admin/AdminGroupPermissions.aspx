<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminGroupPermissions" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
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
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="labelGroupName" runat="server" />
        <tr id="trDescription" runat="server"></tr>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelDescription" runat="server" />
        <asp:Panel ID="panelPermissions" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <iglistcontrols:WebDropDown ID="wddCatalogs1" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvPermissions" runat="server" />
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
