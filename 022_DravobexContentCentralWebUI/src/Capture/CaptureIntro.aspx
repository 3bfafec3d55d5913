<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.CaptureIntro" %>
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
        <asp:Localize ID="Localize4b" runat="server" />
        <asp:Localize ID="Localize5b" runat="server" />
        <asp:Localize ID="Localize7" runat="server" />
        <asp:Localize ID="Localize6" runat="server" />
    </form>
</body>
</html>
