<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminUsers" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <div id="divClear" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibClear" runat="server" />
        <igwebdatainput:WebImageButton ID="ibFilter" runat="server" />
        <asp:TextBox ID="textFilter" runat="server" />
        <div id="divNoUsers" runat="server"></div>
        <asp:Label ID="labelNoUsers" runat="server" />
        <cc3:DataGridWithPageInfo ID="dgUsers" runat="server" />
        <igwebdatainput:WebImageButton ID="ibNewUser" runat="server" />
        <igwebdatainput:WebImageButton ID="ibNewActiveDirectoryUser" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
