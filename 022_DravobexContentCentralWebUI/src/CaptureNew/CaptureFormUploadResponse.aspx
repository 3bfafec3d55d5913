<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.CaptureFormUploadResponse" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="masterform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ecx:Core ID="md_core" runat="server" />
        <ecx:ToolBar ID="md_toolbar" runat="server" />
        <ecx:InfoBar ID="md_infobar" runat="server" />
        <ecx:ContentContainer ID="md_contentcontainer" runat="server" />
        <div id="loadScript" runat="server"></div>
        <div id="postScript" runat="server"></div>
    </form>
</body>
</html>
