<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminExportHistory" %>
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
        <asp:Label ID="labelHeading" runat="server" />
        <asp:Label ID="labelIntegrationFilter" runat="server" />
        <asp:Label ID="labelStatus" runat="server" />
        <asp:Panel ID="panelGrid" runat="server" />
        <asp:Repeater ID="rptItems" runat="server" />
        <asp:Button ID="btnRefresh" runat="server" />
        <asp:Button ID="btnQueue" runat="server" />
        <asp:Panel ID="panelPager" runat="server" />
        <asp:Button ID="btnPrevPage" runat="server" />
        <asp:Button ID="btnNextPage" runat="server" />
        <asp:Label ID="labelPageInfo" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
