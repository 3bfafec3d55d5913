<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Folders.FoldersIntro" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Localize ID="Localize1" runat="server" />
        <asp:Localize ID="Localize2" runat="server" />
        <asp:Localize ID="Localize3" runat="server" />
        <asp:Localize ID="Localize4" runat="server" />
        <asp:Localize ID="Localize5" runat="server" />
        <asp:Localize ID="Localize6" runat="server" />
        <asp:Localize ID="Localize7" runat="server" />
        <asp:Localize ID="Localize_CatalogBrowser" runat="server" />
        <asp:Localize ID="Localize9" runat="server" />
    </form>
</body>
</html>
