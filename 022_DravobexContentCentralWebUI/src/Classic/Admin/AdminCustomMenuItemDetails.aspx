<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminCustomMenuItemDetails" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="cbEnableProcess" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textTitle" runat="server" />
        <asp:Label ID="labelType" runat="server" />
        <asp:DropDownList ID="listMenuItemType" runat="server" />
        <asp:Label ID="label1" runat="server" />
        <asp:DropDownList ID="listParentMenu" runat="server" />
        <asp:Label ID="lblSubMenu" runat="server" />
        <asp:TextBox ID="textSubMenu" runat="server" />
        <asp:Label ID="lblSubMenuFooter" runat="server" />
        <asp:Panel ID="panelLaunchUrlSourceItems" runat="server" />
        <asp:Panel ID="panelExternalApplicationSourceItems" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddSourceItem" runat="server" />
        <asp:Panel ID="panelOptions" runat="server" />
        <asp:Label ID="label2" runat="server" />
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
