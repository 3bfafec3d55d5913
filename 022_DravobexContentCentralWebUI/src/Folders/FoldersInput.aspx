<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Folders.FoldersInput" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.NavigationControls" TagPrefix="ignavigationcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="styleHead" runat="server"></div>
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <ignavigationcontrols:WebDataTree ID="igFoldersTree" runat="server" />
        <div id="divBrowser" runat="server"></div>
        <ignavigationcontrols:WebDataTree ID="igBrowseTree" runat="server" />
        <ignavigationcontrols:WebDataMenu ID="uxPopUpMenu" runat="server" />
    </form>
</body>
</html>
