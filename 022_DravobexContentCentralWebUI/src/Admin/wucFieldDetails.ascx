<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc12" %>
<%@ Register Assembly="Dravobex.ContentCentral.BusinessObjects" Namespace="Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI" TagPrefix="cc6" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
<%@ Register Src="~/Admin/wucFieldDetailsDependsOnField.ascx" TagPrefix="uc" TagName="wucFieldDetailsDependsOnField" %>
<%@ Register Src="~/Admin/wucFieldDetailsExternalDataSource.ascx" TagPrefix="uc" TagName="wucFieldDetailsExternalDataSource" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationEpicor.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationEpicor" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationQuickBooksDesktop.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationQuickBooksDesktop" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationQuickBooksOnline.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationQuickBooksOnline" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationSage50.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationSage50" %>
<%@ Register Src="~/Admin/wucFieldDetailsIntegrationSage50Canada.ascx" TagPrefix="uc" TagName="wucFieldDetailsIntegrationSage50Canada" %>
<%@ Register Src="~/Admin/wucIntegrationApplicationsList.ascx" TagPrefix="uc" TagName="wucIntegrationApplicationsList" %>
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
<asp:CheckBox ID="checkIsLineItem" runat="server" />
<asp:CheckBox ID="checkUseExternalDataSource" runat="server" />
<asp:Panel ID="panelExternalDataSource" runat="server" />
<asp:Panel ID="panelDependencySubOptions" runat="server" />
<asp:CheckBox ID="checkUseChoiceListFilter" runat="server" />
<asp:Panel ID="panelChoiceListFilter" runat="server" />
<asp:Panel ID="panelChoiceListFilterRows" runat="server" />
<asp:Label ID="labelChoiceListFilterError" runat="server" />
<uc:wucFieldDetailsDependsOnField ID="wucExternalDataSourceFieldDetailsDependsOnField" runat="server" />
<uc:wucFieldDetailsExternalDataSource ID="wucExternalDataSourceFieldDetailsExternalDataSource" runat="server" />
<asp:CheckBox ID="checkUseIntegrationDataSource" runat="server" />
<asp:Panel ID="panelUseIntegrationExternalDataSource" runat="server" />
<asp:Label ID="labelIntegration" runat="server" />
<uc:wucIntegrationApplicationsList ID="integrationApplicationsList" runat="server" />
<cc6:FieldDetailsIntegrationWorkday ID="integrationWorkdayFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationQuickBooksOnline ID="integrationQuickBooksOnlineFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationQuickBooksDesktop ID="integrationQuickBooksDesktopFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationEpicor ID="integrationEpicorFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationSage50 ID="integrationSage50FieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationSage50Canada ID="integrationSage50CanadaFieldDetails" runat="server" />
<asp:CheckBox ID="checkUseEntryList" runat="server" />
<div id="divUseEntryListFieldChoicesDependOnField" runat="server"></div>
<uc:wucFieldDetailsDependsOnField ID="wucUseEntryListFieldDetailsDependsOnField" runat="server" />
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
<asp:CheckBox ID="checkHideFieldInUI" runat="server" />
<asp:CheckBox ID="checkPrintEntry" runat="server" />
<asp:CheckBox ID="checkFiePredictable" runat="server" />
<asp:CheckBox ID="checkFieContextField" runat="server" />
<asp:CheckBox ID="checkFieLineItemContext" runat="server" />
<asp:Panel ID="panelBalanceCheck" runat="server" />
<asp:Label ID="labelBalanceCheck" runat="server" />
<asp:DropDownList ID="listBalanceCheckField" runat="server" />
<asp:Panel ID="panelCheckForQBDuplicateValue" runat="server" />
<asp:CheckBox ID="checkCheckForQBDuplicateValue" runat="server" />
<asp:Panel ID="panelQBDuplicateMappings" runat="server" />
<asp:Label ID="labelQBMappingInstructions" runat="server" />
<asp:DropDownList ID="listQBMapping_Vendor" runat="server" />
<asp:DropDownList ID="listQBMapping_RefNumber" runat="server" />
<asp:DropDownList ID="listQBMapping_TxnDate" runat="server" />
<asp:DropDownList ID="listQBMapping_Amount" runat="server" />
<asp:Label ID="labelQBMappingCount" runat="server" />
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
<asp:Label ID="labelFieldChoicesOnePerLine" runat="server" />
<div id="divfieldChoiceListTriggerValue" runat="server"></div>
<asp:DropDownList ID="listFieldChoiceListTriggerValue" runat="server" />
<asp:TextBox ID="textFieldChoices" runat="server" />
<uc:wucFieldDetailsExternalDataSource ID="wucFieldChoicesFieldDetailsExternalDataSource" runat="server" />
<asp:Panel ID="panelFieldChoicesIntegrationControls" runat="server" />
<asp:Label ID="labelFieldChoicesIntegration" runat="server" />
<uc:wucIntegrationApplicationsList ID="fieldChoicesIntegrationApplicationsList" runat="server" />
<cc6:FieldDetailsIntegrationWorkday ID="fieldChoicesIntegrationWorkdayFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationQuickBooksOnline ID="fieldChoicesIntegrationQuickBooksOnlineFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationQuickBooksDesktop ID="fieldChoicesIntegrationQuickBooksDesktopFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationEpicor ID="fieldChoicesIntegrationEpicorFieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationSage50 ID="fieldChoicesIntegrationSage50FieldDetails" runat="server" />
<uc:wucFieldDetailsIntegrationSage50Canada ID="fieldChoicesIntegrationSage50CanadaFieldDetails" runat="server" />
<div id="divFieldChoicesSortControls" runat="server"></div>
<asp:CheckBox ID="checkSort" runat="server" />
<asp:LinkButton ID="lbSort" runat="server" />
<asp:Panel ID="panelDependentFields" runat="server" />
<asp:Label ID="label2" runat="server" />
<cc12:GridViewWithPageInfo ID="uxFieldGrid" runat="server" />
<asp:Panel ID="panelError" runat="server" />
<asp:Label ID="labelError" runat="server" />
<div id="divIntegrationFieldChoicesDependOnField" runat="server"></div>
<asp:Panel ID="panelIntegrationControls" runat="server" />
<uc:wucFieldDetailsDependsOnField ID="wucIntegrationFieldDetailsDependsOnField" runat="server" />
<asp:Label ID="labelIntegrationDependsOnError" runat="server" />
<asp:Panel ID="panelIntegrationParentFieldMapping" runat="server" />
<asp:Label ID="labelIntegrationParentFieldMapping" runat="server" />
<asp:DropDownList ID="listIntegrationParentFieldMapping" runat="server" />
