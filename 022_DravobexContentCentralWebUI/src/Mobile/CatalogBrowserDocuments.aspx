<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Mobile.CatalogBrowserDocuments" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="cbNav" runat="server"></div>
        <div id="divNav1" runat="server"></div>
        <asp:LinkButton ID="lnkPrev" runat="server" />
        <asp:LinkButton ID="lnkNext" runat="server" />
        <asp:LinkButton ID="lnkViewDocument" runat="server" />
        <div id="divError" runat="server"></div>
        <asp:Label ID="labelError" runat="server" />
        <asp:DetailsView ID="detailsViewDocuments" runat="server" />
        <asp:LinkButton ID="lnkBack" runat="server" />
        <asp:LinkButton ID="lnkHome" runat="server" />
        <a id="lnkHelp" runat="server"></a>
        <asp:LinkButton ID="lnkLogout" runat="server" />
    </form>
</body>
</html>
