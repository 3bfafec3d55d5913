<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.CaptureMakeSearchable" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Localize ID="Localize1" runat="server" />
        <asp:RadioButtonList ID="uxMakeSearchableOptions" runat="server" />
        <igwebdatainput:WebImageButton ID="uxOk" runat="server" />
        <asp:UpdatePanel ID="uxDocViewer" runat="server" />
        <iframe id="uxViewDocIFrame" runat="server"></iframe>
        <asp:LinkButton ID="uxViewDoc" runat="server" />
    </form>
</body>
</html>
