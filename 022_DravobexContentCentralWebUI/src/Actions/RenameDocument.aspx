<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.RenameDocument" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <asp:Localize ID="Localize1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibHelp" runat="server" />
        <asp:Panel ID="uxControlsPanel" runat="server" />
        <asp:Label ID="uxDocName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="uxNewName" runat="server" />
        <asp:Label ID="uxErrorLabel" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <div id="uxButtonSeparator" runat="server"></div>
        <igwebdatainput:WebImageButton ID="uxClose" runat="server" />
    </form>
</body>
</html>
