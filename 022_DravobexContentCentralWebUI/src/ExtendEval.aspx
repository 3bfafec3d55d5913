<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.ExtendEval" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label4" runat="server" />
        <div id="uxCodeLabel" runat="server"></div>
        <asp:TextBox ID="uxExtensionCode" runat="server" />
        <div id="uxCodeInputError" runat="server"></div>
        <div id="uxSuccessMessage" runat="server"></div>
        <div id="uxSuccessLabel" runat="server"></div>
        <div id="uxErrorMessage" runat="server"></div>
        <div id="uxErrorMessageText" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
