<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs.AdminDocTypeFieldExternalLookupDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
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
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="uxExternalDataSourceList" runat="server" />
        <tr id="trTable" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:DropDownList ID="uxExternalTableList" runat="server" />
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
