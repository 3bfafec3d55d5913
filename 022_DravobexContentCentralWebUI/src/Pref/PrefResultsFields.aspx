<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefResultsFields" %>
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
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="listGridType" runat="server" />
        <asp:ListBox ID="lbGridFields" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:ListBox ID="lbSystemFields" runat="server" />
        <asp:ImageButton ID="ibAdd" runat="server" />
        <asp:ImageButton ID="ibRemove" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:ListBox ID="lbResultsFields" runat="server" />
        <asp:ImageButton ID="ibUp" runat="server" />
        <asp:ImageButton ID="ibDown" runat="server" />
        <asp:Panel ID="panelBrowserWarning" runat="server" />
        <asp:Label ID="labelBrowserWarning" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Panel ID="panelConfirmation" runat="server" />
        <asp:Label ID="labelConfirmation" runat="server" />
    </form>
</body>
</html>
