<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow.AdminWorkflowCreateExportTemplateElement" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="LabelTemplateName" runat="server" />
        <asp:Label ID="displayTemplateName" runat="server" />
        <tr id="trTemplateDescription" runat="server"></tr>
        <asp:Label ID="LabelTemplateDescription" runat="server" />
        <asp:Label ID="displayTemplateDescription" runat="server" />
        <asp:Label ID="labelFileType" runat="server" />
        <asp:Label ID="displayFileType" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <asp:Label ID="displayCatalog" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="displayCatalogDescription" runat="server" />
        <tr id="trLabelDocType" runat="server"></tr>
        <asp:Label ID="labelDocType" runat="server" />
        <asp:Label ID="displayDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="displayDocTypeDescription" runat="server" />
        <asp:Label ID="labelElementDescription" runat="server" />
        <asp:TextBox ID="displayElementDescription" runat="server" />
        <asp:Label ID="labelContentType" runat="server" />
        <asp:RadioButton ID="radioField" runat="server" />
        <asp:RadioButton ID="radioText" runat="server" />
        <asp:RadioButton ID="radioSystemField" runat="server" />
        <asp:RadioButton ID="radioSpecialCharacter" runat="server" />
        <asp:Panel ID="panelFieldContent" runat="server" />
        <asp:Label ID="labelField" runat="server" />
        <asp:DropDownList ID="listFields" runat="server" />
        <asp:Label ID="labelFormat" runat="server" />
        <asp:CheckBox ID="checkFixedLength" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="igwneLength" runat="server" />
        <asp:Label ID="labelFillChar" runat="server" />
        <igeditorcontrols:WebTextEditor ID="igtxtFillChar" runat="server" />
        <asp:RadioButton ID="radioLeftFill" runat="server" />
        <asp:RadioButton ID="radioRightFill" runat="server" />
        <tr id="trDateFormat" runat="server"></tr>
        <asp:CheckBox ID="checkDateFormat" runat="server" />
        <igeditorcontrols:WebTextEditor ID="igtxtDateFormat" runat="server" />
        <asp:Panel ID="panelTextContent" runat="server" />
        <asp:Label ID="labelText" runat="server" />
        <asp:TextBox ID="textData" runat="server" />
        <asp:Panel ID="panelSystemFieldContent" runat="server" />
        <asp:Label ID="labelSystemField" runat="server" />
        <asp:DropDownList ID="listSystemFields" runat="server" />
        <asp:Panel ID="panelSpecialCharacterContent" runat="server" />
        <asp:Label ID="labelSpecialCharacter" runat="server" />
        <asp:RadioButton ID="radioNewline" runat="server" />
        <asp:RadioButton ID="radioTab" runat="server" />
        <asp:RadioButton ID="radioSpace" runat="server" />
        <asp:RadioButton ID="radioCustom" runat="server" />
        <asp:Label ID="labelCustomDecimalAsciiValue" runat="server" />
        <igeditorcontrols:WebTextEditor ID="uxCustomDecimalAsciiValue" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
