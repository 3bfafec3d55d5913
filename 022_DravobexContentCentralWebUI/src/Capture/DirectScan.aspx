<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.DirectScan" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="title1" runat="server"></div>
        <asp:PlaceHolder ID="phDirectScanApplet" runat="server" />
    </form>
</body>
</html>
