<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefSearchFields" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:Label ID="labelSelectCatalog" runat="server" />
        <asp:Panel ID="panelDataLists" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <iglistcontrols:WebDropDown ID="wddCatalogs1" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <iglistcontrols:WebDropDown ID="wddDocTypes1" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <div id="divFields" runat="server"></div>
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
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Panel ID="panelConfirmation" runat="server" />
        <asp:Label ID="labelConfirmation" runat="server" />
    </form>
</body>
</html>
