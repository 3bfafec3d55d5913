<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Mobile.CatalogBrowser" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divContainer" runat="server"></div>
        <div id="cbNav" runat="server"></div>
        <div id="divError" runat="server"></div>
        <asp:Label ID="labelError" runat="server" />
        <div id="divBack" runat="server"></div>
        <asp:LinkButton ID="btnBack" runat="server" />
        <asp:LinkButton ID="btnHome" runat="server" />
        <a id="lnkHelp" runat="server"></a>
        <asp:LinkButton ID="btnLogout" runat="server" />
    </form>
</body>
</html>
