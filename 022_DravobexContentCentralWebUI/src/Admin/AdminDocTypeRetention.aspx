<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypeRetention" %>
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
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:CheckBox ID="checkEnablePolicy" runat="server" />
        <asp:Label ID="labelPeriod" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textPeriodMultiplier" runat="server" />
        <asp:DropDownList ID="listPeriodBase" runat="server" />
        <asp:Label ID="labelFrequency" runat="server" />
        <asp:DropDownList ID="listFrequencyType" runat="server" />
        <span id="spanFrequency" runat="server"></span>
        <div id="labelFrequency1" runat="server"></div>
        <igeditorcontrols:WebNumericEditor ID="textFrequencyStartDay" runat="server" />
        <asp:Label ID="labelFrequency2" runat="server" />
        <asp:DropDownList ID="listStartHour" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
