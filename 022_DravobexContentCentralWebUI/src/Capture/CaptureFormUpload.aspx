<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.CaptureFormUpload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divSuccess" runat="server"></div>
        <asp:Localize ID="Localize1" runat="server" />
        <asp:Localize ID="Localize2" runat="server" />
        <div id="pSuccessMessage" runat="server"></div>
        <asp:Localize ID="Localize3" runat="server" />
        <div id="divFailure" runat="server"></div>
        <asp:Localize ID="Localize4" runat="server" />
        <asp:Localize ID="Localize5" runat="server" />
        <div id="pFailureMessage" runat="server"></div>
    </form>
</body>
</html>
