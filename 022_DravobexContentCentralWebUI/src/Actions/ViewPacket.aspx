<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.ViewPacket" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="listPacketTemplate" runat="server" />
        <div id="packetTitle" runat="server"></div>
        <igwebdatainput:WebImageButton ID="igwibPacketHelp" runat="server" />
        <div id="frameResultsGrid" runat="server"></div>
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
    </form>
</body>
</html>
