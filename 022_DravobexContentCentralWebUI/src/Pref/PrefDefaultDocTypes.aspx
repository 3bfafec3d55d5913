<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefDefaultDocTypes" %>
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
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Panel ID="panelConfirmation" runat="server" />
        <asp:Label ID="labelConfirmation" runat="server" />
    </form>
</body>
</html>
