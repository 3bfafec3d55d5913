<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.DocumentVersions" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="docBaseName" runat="server"></div>
        <igwebdatainput:WebImageButton ID="igwibDocumentVersionsHelp" runat="server" />
        <div id="frameResultsGrid" runat="server"></div>
        <asp:Label ID="lbl_docId" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
    </form>
</body>
</html>
