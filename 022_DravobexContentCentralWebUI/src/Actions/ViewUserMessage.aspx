<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.ViewUserMessage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divBody" runat="server"></div>
    </form>
</body>
</html>
