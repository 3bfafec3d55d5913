<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.CheckInOutDocumentMulti" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
    </form>
</body>
</html>
