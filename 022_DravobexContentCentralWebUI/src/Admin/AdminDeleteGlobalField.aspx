<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDeleteGlobalField" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="uxName" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="uxDateType" runat="server" />
        <tr id="trFormat" runat="server"></tr>
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="uxFormat" runat="server" />
        <asp:Panel ID="panelMainContent" runat="server" />
        <asp:Label ID="label1" runat="server" />
        <asp:Label ID="label5" runat="server" />
        <cc2:GridViewWithPageInfo ID="uxFieldGrid" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="uxConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="uxBack" runat="server" />
    </form>
</body>
</html>
