<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Catalogs.AdminDocTypeFieldExternalLookups" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <div id="contentContainer" runat="server"></div>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="uxCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="uxCatalogDescription" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="uxDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="uxDocTypeDescription" runat="server" />
        <asp:Panel ID="panelLookups" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <cc3:GridViewWithPageInfo ID="uxLookupFields" runat="server" />
        <igwebdatainput:WebImageButton ID="uxAddLookup" runat="server" />
        <div id="uxMaxResultsDiv" runat="server"></div>
        <asp:Label ID="Label3" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="uxMaxResults" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="lblDataSourceError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="btnBack" runat="server" />
    </form>
</body>
</html>
