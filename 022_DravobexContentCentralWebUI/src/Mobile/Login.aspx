<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Mobile.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <img id="imgSplash" runat="server" />
        <div id="divError" runat="server"></div>
        <asp:Label ID="lblError" runat="server" />
        <div id="divDomain" runat="server"></div>
        <asp:Label ID="lblDomain" runat="server" />
        <asp:DropDownList ID="listDomain" runat="server" />
        <asp:Label ID="lblUsername" runat="server" />
        <asp:TextBox ID="textUsername" runat="server" />
        <asp:Label ID="lblPassword" runat="server" />
        <asp:TextBox ID="textPass" runat="server" />
        <div id="divRemember" runat="server"></div>
        <asp:CheckBox ID="checkRememberLogin" runat="server" />
        <div id="divLicense" runat="server"></div>
        <asp:Label ID="lblLicense" runat="server" />
        <asp:LinkButton ID="lnkLogin" runat="server" />
        <asp:LinkButton ID="lnkFullSite" runat="server" />
        <a id="lnkHelp" runat="server"></a>
    </form>
</body>
</html>
