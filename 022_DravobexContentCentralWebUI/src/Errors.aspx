<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Errors" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Content Central</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><asp:Label ID="labelTitle" runat="server" /></h1>
        <p><asp:Label ID="labelError" runat="server" /></p>
        <p><asp:Label ID="labelDetails" runat="server" /></p>
    </form>
</body>
</html>
