<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.EmailDocument" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <td id="pageTitle" runat="server"></td>
        <asp:Localize ID="Localize1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibEmailHelp" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSend" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
        <asp:DropDownList ID="listTemplates" runat="server" />
        <tr id="trError" runat="server"></tr>
        <asp:Label ID="labelError" runat="server" />
        <asp:Label ID="label12" runat="server" />
        <asp:Label ID="labelFrom" runat="server" />
        <tr id="trInstructions" runat="server"></tr>
        <asp:Label ID="labelInstructions" runat="server" />
        <tr id="rowFaxTo" runat="server"></tr>
        <asp:Label ID="label1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibFaxNumbers" runat="server" />
        <asp:TextBox ID="textFaxTo" runat="server" />
        <asp:Label ID="labelFaxNumber" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibTo" runat="server" />
        <asp:TextBox ID="textTo" runat="server" />
        <tr id="rowFaxCompany" runat="server"></tr>
        <asp:Label ID="label2" runat="server" />
        <asp:TextBox ID="textFaxCompany" runat="server" />
        <tr id="rowCC" runat="server"></tr>
        <igwebdatainput:WebImageButton ID="igwibCc" runat="server" />
        <asp:TextBox ID="textCC" runat="server" />
        <asp:Label ID="label4" runat="server" />
        <asp:TextBox ID="textSubject" runat="server" />
        <asp:Label ID="label5" runat="server" />
        <asp:Label ID="labelAttachments" runat="server" />
        <tr id="rowCheckZip" runat="server"></tr>
        <input type="hidden" id="zipPasswordProtectForced" runat="server" />
        <asp:CheckBox ID="checkZip" runat="server" />
        <asp:CheckBox ID="checkZipPasswordProtect" runat="server" />
        <tr id="rowZip" runat="server"></tr>
        <asp:Label ID="label7" runat="server" />
        <asp:TextBox ID="textZipName" runat="server" />
        <tr id="rowZipPassword" runat="server"></tr>
        <asp:Label ID="labelZipPassword" runat="server" />
        <asp:TextBox ID="textZipPassword" runat="server" />
        <asp:Label ID="labelZipPasswordConfirm" runat="server" />
        <asp:TextBox ID="textZipPasswordConfirm" runat="server" />
        <asp:Label ID="label6" runat="server" />
        <asp:TextBox ID="textMessage" runat="server" />
        <asp:HiddenField ID="routeType" runat="server" />
    </form>
</body>
</html>
