<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypeFieldRecognitionZoneDetails" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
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
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label14" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Panel ID="panelNoFields" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="checkEnableZone" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:DropDownList ID="listZoneType" runat="server" />
        <asp:CheckBox ID="checkUseRegEx" runat="server" />
        <asp:TextBox ID="textRegEx" runat="server" />
        <asp:CheckBox ID="checkRemoveSpaces" runat="server" />
        <asp:CheckBox ID="checkBarcodeRemovePage" runat="server" />
        <asp:CheckBox ID="checkDocBreak" runat="server" />
        <asp:CheckBox ID="checkDocBreakNewValue" runat="server" />
        <asp:Panel ID="panelCustomBarcodeSettings" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        <asp:Label ID="label19" runat="server" />
        <asp:DropDownList ID="listCustomBarcodeType" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneCustomBarcodeMinLength" runat="server" />
        <asp:Label ID="label17" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneCustomBarcodeMaxLength" runat="server" />
        <asp:Label ID="label18" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="listDocTypeFieldName" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneLeftPosition" runat="server" />
        <asp:Label ID="label10" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneTopPosition" runat="server" />
        <asp:Label ID="label6" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneWidth" runat="server" />
        <asp:Label ID="label7" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneHeight" runat="server" />
        <asp:Label ID="label8" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneHorizontalTolerance" runat="server" />
        <asp:Label ID="label20" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneVerticalTolerance" runat="server" />
        <asp:Label ID="label21" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wnePageNumber" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="labelConditionDoesNotApply" runat="server" />
        <asp:CheckBox ID="checkEnableCondition" runat="server" />
        <asp:Label ID="labelConditionError" runat="server" />
        <asp:Panel ID="panelCondition" runat="server" />
        <asp:DropDownList ID="listConditionField" runat="server" />
        <asp:DropDownList ID="listConditionOperator" runat="server" />
        <td id="tdConditionValueControl" runat="server"></td>
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
