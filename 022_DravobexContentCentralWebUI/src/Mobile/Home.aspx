<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Mobile.Home" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divError" runat="server"></div>
        <asp:Label ID="lblError" runat="server" />
        <asp:LinkButton ID="lnkApprovalQueue" runat="server" />
        <asp:LinkButton ID="lnkCatalogBrowser" runat="server" />
        <a id="lnkHelp" runat="server"></a>
        <asp:LinkButton ID="lnkLogout" runat="server" />
    </form>
</body>
</html>
