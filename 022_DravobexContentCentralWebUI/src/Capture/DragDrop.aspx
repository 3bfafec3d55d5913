<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.DragDrop" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <igwebdatainput:WebImageButton ID="igwibDragDropHelp" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <asp:DropDownList ID="dlDocType" runat="server" />
        <asp:PlaceHolder ID="phDragDropUploadContainer" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibUpload" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibCancelUpload" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibAdd" runat="server" />
        <asp:PlaceHolder ID="phDragDropUploadApplet" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
    </form>
</body>
</html>
