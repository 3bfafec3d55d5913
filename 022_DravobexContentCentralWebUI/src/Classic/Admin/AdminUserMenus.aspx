<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminUserMenus" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="labelMenu" runat="server" />
        <asp:DropDownList ID="ddl_Menu" runat="server" />
        <asp:LinkButton ID="linkbutton_Reset" runat="server" />
        <asp:Label ID="labelInstructions" runat="server" />
        <asp:Repeater ID="MenuItemRepeater" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Panel ID="panelConfirmation" runat="server" />
        <asp:Label ID="labelConfirmation" runat="server" />
    </form>
</body>
</html>
