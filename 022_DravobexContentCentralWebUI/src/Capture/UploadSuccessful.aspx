<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.UploadSuccessful" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Localize ID="Localize3" runat="server" />
        <asp:Localize ID="Localize1" runat="server" />
        <asp:Localize ID="Localize2" runat="server" />
    </form>
</body>
</html>
