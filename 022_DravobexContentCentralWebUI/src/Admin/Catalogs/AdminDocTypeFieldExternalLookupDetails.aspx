<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Catalogs.AdminDocTypeFieldExternalLookupDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.BusinessObjects" Namespace="Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationEpicor.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationEpicor" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationQuickBooksDesktop.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationQuickBooksDesktop" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationQuickBooksOnline.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationQuickBooksOnline" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationSage50.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationSage50" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationSage50Canada.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationSage50Canada" %>
<%@ Register Src="~/Admin/wucIntegrationApplicationsList.ascx" TagPrefix="uc" TagName="wucIntegrationApplicationsList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <div id="contentContainer" runat="server"></div>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="uxCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="uxCatalogDescription" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="uxDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="uxDocTypeDescription" runat="server" />
        <asp:Panel ID="panelNoObject" runat="server" />
        <asp:Label ID="labelNoObject" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="uxEnabled" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:DropDownList ID="uxLookupDataSourceTypeList" runat="server" />
        <div id="divOdbcExternalDataSourceWrapper" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="uxExternalDataSourceList" runat="server" />
        <tr id="trTable" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:DropDownList ID="uxExternalTableList" runat="server" />
        <div id="divIntegrationDataSourceWrapper" runat="server"></div>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="labelIntegration" runat="server" />
        <uc:wucIntegrationApplicationsList ID="integrationApplicationsList" runat="server" />
        <cc3:FieldDetailsIntegrationWorkday ID="integrationWorkdayFieldDetails" runat="server" />
        <uc:wucFieldDetailsIntegrationQuickBooksDesktop ID="integrationQuickBooksDesktopFieldDetails" runat="server" />
        <uc:wucFieldDetailsIntegrationSage50 ID="integrationSage50FieldDetails" runat="server" />
        <uc:wucFieldDetailsIntegrationSage50Canada ID="integrationSage50CanadaFieldDetails" runat="server" />
        <uc:wucFieldDetailsIntegrationQuickBooksOnline ID="integrationQuickBooksOnlineFieldDetails" runat="server" />
        <uc:wucFieldDetailsIntegrationEpicor ID="integrationEpicorFieldDetails" runat="server" />
        <div id="divSelectItems" runat="server"></div>
        <asp:Label ID="Label12" runat="server" />
        <asp:Panel ID="panelSelectItems" runat="server" />
        <div id="divLookupItems" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        <asp:Panel ID="panelLookupItems" runat="server" />
        <asp:CheckBox ID="uxOverwriteFieldDataInsideUI" runat="server" />
        <asp:CheckBox ID="uxOverwriteFieldDataOutsideUI" runat="server" />
        <asp:CheckBox ID="uxWorkflowOnly" runat="server" />
        <div id="divErrorMessage" runat="server"></div>
        <span id="spanErrorMessage" runat="server"></span>
        <asp:Label ID="lblDataSourceError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
