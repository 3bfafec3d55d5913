<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.RetrieveAddressBookItem" %>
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
        <igwebdatainput:WebImageButton ID="igwibAddressBookHelp" runat="server" />
        <asp:ListBox ID="listRecipients" runat="server" />
        <asp:TextBox ID="textAdd" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibAdd" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibDelete" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibTo" runat="server" />
        <asp:TextBox ID="textPreTo" runat="server" />
        <td id="tdAddCC" runat="server"></td>
        <igwebdatainput:WebImageButton ID="igwibCC" runat="server" />
        <td id="tdPreCC" runat="server"></td>
        <asp:TextBox ID="textPreCC" runat="server" />
        <td id="tdAddFaxTo" runat="server"></td>
        <asp:Label ID="labelFaxTo" runat="server" />
        <td id="tdPreFaxTo" runat="server"></td>
        <asp:TextBox ID="textPreFaxTo" runat="server" />
        <td id="tdAddFaxCompany" runat="server"></td>
        <asp:Label ID="labelFaxCompany" runat="server" />
        <td id="tdPreFaxCompany" runat="server"></td>
        <asp:TextBox ID="textPreFaxCompany" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
    </form>
</body>
</html>
