<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.wucFieldDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
<asp:Panel ID="panelFromGlobalField" runat="server" />
<asp:CheckBox ID="checkUseGlobalField" runat="server" />
<asp:DropDownList ID="listGlobalFields" runat="server" />
<asp:Label ID="labelGlobalNameError" runat="server" />
<asp:Panel ID="panelAutoIncrementFromGlobal" runat="server" />
<asp:CheckBox ID="checkAutoIncrementFromGlobal" runat="server" />
<asp:Panel ID="panelFromGlobalCheckRequiredEntryDependsOn" runat="server" />
<asp:CheckBox ID="checkFromGlobalRequiredEntryDependsOn" runat="server" />
<asp:Panel ID="panelFromGlobalListRequiredEntryDependsOnFields" runat="server" />
<asp:DropDownList ID="listFromGlobalRequiredEntryDependsOnFields" runat="server" />
<asp:Panel ID="panelFromGlobalCheckRequiredEntryDependsOnValue" runat="server" />
<asp:CheckBox ID="checkFromGlobalRequiredEntryDependsOnValue" runat="server" />
<asp:Panel ID="panelFromGlobalTextRequiredEntryDependsOnValue" runat="server" />
<asp:TextBox ID="textFromGlobalRequiredEntryDependsOnValue" runat="server" />
<asp:Panel ID="panelFromGlobalFieldSeparator" runat="server" />
<asp:Panel ID="panelAllFieldDetails" runat="server" />
<asp:Label ID="Label14" runat="server" />
<asp:Label ID="Label6" runat="server" />
<asp:TextBox ID="textFieldName" runat="server" />
<asp:Label ID="labelNameError" runat="server" />
<asp:Label ID="Label9" runat="server" />
<asp:TextBox ID="textDisplayName" runat="server" />
<asp:Label ID="label15" runat="server" />
<asp:Label ID="Label8" runat="server" />
<asp:DropDownList ID="listFieldType" runat="server" />
<asp:MultiView ID="MultiView1" runat="server">
    <asp:View ID="viewText" runat="server"></asp:View>
    <asp:View ID="viewNumeric" runat="server"></asp:View>
    <asp:View ID="viewDate" runat="server"></asp:View>
</asp:MultiView>
<asp:Label ID="Label3" runat="server" />
<iglistcontrols:WebDropDown ID="wddTextFormat" runat="server" />
<asp:HyperLink ID="helpCustomMask" runat="server" />
<asp:Label ID="lblCustomMask" runat="server" />
<igeditorcontrols:WebTextEditor ID="igtxtCustomMask" runat="server" />
<asp:RegularExpressionValidator ID="regexpValidatorCustomMask" runat="server" ControlToValidate="igtxtCustomMask" />
<asp:RequiredFieldValidator ID="requiredFieldValidatorCustomMask" runat="server" ControlToValidate="igtxtCustomMask" />
<asp:RegularExpressionValidator ID="regexpValidatorLeftPad" runat="server" ControlToValidate="igtxtLeftPad" />
<asp:RequiredFieldValidator ID="requiredFieldValidatorLeftPad" runat="server" ControlToValidate="igtxtLeftPad" />
<asp:RegularExpressionValidator ID="regexpValidatorRightPad" runat="server" ControlToValidate="igtxtRightPad" />
<asp:RequiredFieldValidator ID="requiredFieldValidatorRightPad" runat="server" ControlToValidate="igtxtRightPad" />
<asp:Panel ID="panelPaddingOptions" runat="server" />
<asp:CheckBox ID="checkLeftPad" runat="server" />
<igeditorcontrols:WebTextEditor ID="igtxtLeftPad" runat="server" />
<asp:CheckBox ID="checkRightPad" runat="server" />
<igeditorcontrols:WebTextEditor ID="igtxtRightPad" runat="server" />
<asp:Panel ID="panelMultiLineOptions" runat="server" />
<asp:CheckBox ID="checkMultiLineText" runat="server" />
<asp:CheckBox ID="checkMultiLineTextWrap" runat="server" />
<igeditorcontrols:WebNumericEditor ID="ignumMultiLineTextHeight" runat="server" />
<asp:Label ID="label1" runat="server" />
<asp:CheckBox ID="checkAutoIncrement" runat="server" />
<asp:Panel ID="panelNewIncrementValue" runat="server" />
<asp:Label ID="label5" runat="server" />
<igeditorcontrols:WebNumericEditor ID="wneIncrementStartValue" runat="server" />
<asp:Panel ID="panelCurrentIncrementValue" runat="server" />
<asp:Label ID="labelCurrentValuePrefix" runat="server" />
<asp:Label ID="labelCurrentValue" runat="server" />
<asp:Panel ID="panelNonIncrementOptions" runat="server" />
<asp:Label ID="Label7" runat="server" />
<asp:DropDownList ID="listDecimalLength" runat="server" />
<asp:CheckBox ID="checkZeroFillDecimal" runat="server" />
<asp:CheckBox ID="checkUseNumberGroupSeparator" runat="server" />
<asp:Label ID="Label4" runat="server" />
<iglistcontrols:WebDropDown ID="wddDateFormat" runat="server" />
<asp:CheckBox ID="checkAutoCaptureDate" runat="server" />
<asp:Label ID="Label12" runat="server" />
<asp:Panel ID="panelFieldOptions1" runat="server" />
<asp:CheckBox ID="checkUseExternalDataSource" runat="server" />
<asp:Panel ID="panelExternalDataSource" runat="server" />
<asp:Label ID="labelDataSource" runat="server" />
<asp:DropDownList ID="uxExternalDataSourceList" runat="server" />
<asp:Label ID="labelDataTable" runat="server" />
<asp:DropDownList ID="uxExternalTableList" runat="server" />
<asp:Label ID="labelDataColumn" runat="server" />
<asp:DropDownList ID="uxExternalColumnList" runat="server" />
<asp:CheckBox ID="checkUseEntryList" runat="server" />
<asp:CheckBox ID="checkAllowNewEntry" runat="server" />
<asp:CheckBox ID="checkAddNewEntry" runat="server" />
<asp:CheckBox ID="checkAllowMultiSelect" runat="server" />
<asp:Panel ID="panelFieldOptions2" runat="server" />
<asp:CheckBox ID="checkTemplateField" runat="server" />
<asp:Panel ID="panelIncrementOverride" runat="server" />
<asp:CheckBox ID="checkAllowIncrementOverride" runat="server" />
<span id="spanRequiredEntry" runat="server"></span>
<asp:CheckBox ID="checkRequiredEntry" runat="server" />
<asp:Panel ID="panelCheckRequiredEntryDependsOn" runat="server" />
<asp:CheckBox ID="checkRequiredEntryDependsOn" runat="server" />
<asp:Panel ID="panelListRequiredEntryDependsOnFields" runat="server" />
<asp:DropDownList ID="listRequiredEntryDependsOnFields" runat="server" />
<asp:Panel ID="panelCheckRequiredEntryDependsOnValue" runat="server" />
<asp:CheckBox ID="checkRequiredEntryDependsOnValue" runat="server" />
<asp:Panel ID="panelTextRequiredEntryDependsOnValue" runat="server" />
<asp:TextBox ID="textRequiredEntryDependsOnValue" runat="server" />
<asp:Panel ID="panelRequireUniqueValue" runat="server" />
<asp:CheckBox ID="checkRequireUniqueValue" runat="server" />
<asp:CheckBox ID="checkPrintEntry" runat="server" />
<asp:Panel ID="panelCheckForDuplicateValue" runat="server" />
<asp:CheckBox ID="checkCheckForDuplicateValue" runat="server" />
<asp:Panel ID="panelLimitDuplicateValue" runat="server" />
<asp:CheckBox ID="checkLimitDuplicateValueByOtherField" runat="server" />
<asp:Panel ID="panelDuplicateValueDependsOnField" runat="server" />
<asp:DropDownList ID="listDuplicateValueDependsOnField" runat="server" />
<asp:Panel ID="panelOutlookFields" runat="server" />
<asp:CheckBox ID="checkMapToOutlookField" runat="server" />
<asp:Panel ID="panelOutlookField" runat="server" />
<asp:DropDownList ID="listOutlookField" runat="server" />
<asp:CheckBox ID="checkTextSearchInput" runat="server" />
<asp:Panel ID="panelFieldOptions3" runat="server" />
<asp:Label ID="Label13" runat="server" />
<asp:Panel ID="panelDefaultCurrentDate" runat="server" />
<asp:CheckBox ID="checkDefaultCurrentDate" runat="server" />
<div id="divDefaultEntry" runat="server"></div>
<asp:Panel ID="panelFieldChoices" runat="server" />
<asp:Label ID="Label10" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:TextBox ID="textFieldChoices" runat="server" />
<asp:CheckBox ID="checkSort" runat="server" />
<asp:LinkButton ID="lbSort" runat="server" />
<asp:Panel ID="panelDependentFields" runat="server" />
<asp:Label ID="label2" runat="server" />
<cc3:GridViewWithPageInfo ID="uxFieldGrid" runat="server" />
<asp:Panel ID="panelError" runat="server" />
<asp:Label ID="labelError" runat="server" />
