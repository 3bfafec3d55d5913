<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.AppendReplaceDocument" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="divAppendHeader" runat="server"></div>
        <td id="labelHeader" runat="server"></td>
        <igwebdatainput:WebImageButton ID="igwibAppendHelp" runat="server" />
        <asp:PlaceHolder ID="phContent" runat="server" />
        <asp:PlaceHolder ID="phDirectScanApplet" runat="server" />
    </form>
</body>
</html>
