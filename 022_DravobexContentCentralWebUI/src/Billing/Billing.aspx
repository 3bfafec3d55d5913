<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Billing.Billing" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ecx:Core ID="md_core" runat="server" />
        <ecx:ToolBar ID="md_toolbar" runat="server" />
        <ecx:ContentContainer ID="md_contentcontainer" runat="server" />
        <div id="initialScriptsContainer" runat="server"></div>
    </form>
</body>
</html>
