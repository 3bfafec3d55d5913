<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminExportQueue" %>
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
        <asp:Panel ID="panelOutcomeUnknownWarning" runat="server" />
        <asp:CheckBox ID="cbConfirmPostedVerified" runat="server" />
        <asp:CheckBox ID="cbConfirmNotPostedVerified" runat="server" />
        <asp:CheckBox ID="cbConfirmNotPostedServiceRestarted" runat="server" />
        <asp:Panel ID="panelGrid" runat="server" />
        <asp:Repeater ID="rptItems" runat="server" />
        <asp:Button ID="btnRetry" runat="server" />
        <asp:Button ID="btnDelete" runat="server" />
        <asp:Button ID="btnConfirmPosted" runat="server" />
        <asp:Button ID="btnConfirmNotPostedRetry" runat="server" />
        <asp:Button ID="btnRefresh" runat="server" />
        <asp:Button ID="btnHistory" runat="server" />
        <asp:Panel ID="panelPager" runat="server" />
        <asp:Button ID="btnPrevPage" runat="server" />
        <asp:Button ID="btnNextPage" runat="server" />
        <asp:Label ID="labelPageInfo" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
