<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefMainMenu" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <asp:Panel ID="panelOptions" runat="server" />
    </form>
</body>
</html>
