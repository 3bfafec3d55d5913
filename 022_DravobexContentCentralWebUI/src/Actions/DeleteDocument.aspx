<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.DeleteDocument" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="divDeleteHeader" runat="server"></div>
        <asp:Localize ID="Localize1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibDeleteHelp" runat="server" />
        <span id="spanDocList" runat="server"></span>
        <asp:Panel ID="panelNote" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <div id="divError" runat="server"></div>
        <asp:Label ID="lblError" runat="server" />
        <igwebdatainput:WebImageButton ID="btnDelete" runat="server" />
        <div id="buttonSeparator" runat="server"></div>
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
    </form>
</body>
</html>
