<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.ViewDocument" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <iframe id="iframeViewDoc" runat="server"></iframe>
    </form>
</body>
</html>
