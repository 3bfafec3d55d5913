<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.WorkQueueAction" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <input type="hidden" id="scrollY" runat="server" />
    </form>
</body>
</html>
