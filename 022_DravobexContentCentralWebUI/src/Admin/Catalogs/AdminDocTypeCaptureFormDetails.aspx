<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Catalogs.AdminDocTypeCaptureFormDetails" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="uxCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="uxCatalogDescription" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="uxDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="uxDocTypeDescription" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Panel ID="uxDownloadReplacePanel" runat="server" />
        <igwebdatainput:WebImageButton ID="uxDownloadForm" runat="server" />
        <igwebdatainput:WebImageButton ID="uxReplaceForm" runat="server" />
        <asp:Panel ID="uxFormUploadPanel" runat="server" />
        <upload:InputFile ID="uxFormInputFile" runat="server" />
        <upload:ProgressBar ID="uxFormInputFileProgressBar" runat="server" />
        <igwebdatainput:WebImageButton ID="btnUpload" runat="server" />
        <asp:Panel ID="uxDetailsPanel" runat="server" />
        <asp:CheckBox ID="uxEnabled" runat="server" />
        <asp:CheckBox ID="uxIsLegacy" runat="server" />
        <asp:Label ID="imgLegacyWarning" runat="server" />
        <tr id="trFormName" runat="server"></tr>
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="uxName" runat="server" />
        <tr id="trFormDescription" runat="server"></tr>
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="uxDescription" runat="server" />
        <div id="divRegenerateFromTemplateMode" runat="server"></div>
        <asp:Label ID="labelRegenerateFromTemplateMode" runat="server" />
        <asp:DropDownList ID="listRegenerateFromTemplateMode" runat="server" />
        <div id="divLegacyOptions" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        <asp:DropDownList ID="uxFormButtonList" runat="server" />
        <asp:TextBox ID="uxDynamicSubmitButtonName" runat="server" />
        <tr id="trSubmitLeft" runat="server"></tr>
        <asp:Label ID="lblSubmitLeft" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneSubmitLeft" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <tr id="trSubmitTop" runat="server"></tr>
        <asp:Label ID="lblSubmitTop" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneSubmitTop" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <tr id="trSubmitWidth" runat="server"></tr>
        <asp:Label ID="lblSubmitWidth" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneSubmitWidth" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <tr id="trSubmitHeight" runat="server"></tr>
        <asp:Label ID="lblSubmitHeight" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneSubmitHeight" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        <asp:Label ID="labelExpiration" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneExpirationMultiplier" runat="server" />
        <asp:DropDownList ID="listExpirationInterval" runat="server" />
        <div id="divFlattenPDFAfterFirstSubmission" runat="server"></div>
        <asp:CheckBox ID="uxFlattenPDFAfterFirstSubmission" runat="server" />
        <div id="divAllowFieldUpdates" runat="server"></div>
        <asp:CheckBox ID="uxAllowFieldUpdatesFromDocuments" runat="server" />
        <div id="divAllowRevisions" runat="server"></div>
        <asp:CheckBox ID="uxAllowRevisionsCheckBox" runat="server" />
        <div id="divAllowSubmissionByEmailRecipients" runat="server"></div>
        <asp:CheckBox ID="cbAllowSubmissionByEmailRecipients" runat="server" />
        <div id="divMinimumAnnotationsCheckbox" runat="server"></div>
        <asp:CheckBox ID="uxAcceptOnlyWithNewAnnotations" runat="server" />
        <asp:Panel ID="panelMinimumAnnotations" runat="server" />
        <asp:Label ID="labelMinimumAnnotations" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneMinimumAnnotations" runat="server" />
        <div id="divSupportAnnotations" runat="server"></div>
        <asp:CheckBox ID="cbSupportAnnotations" runat="server" />
        <div id="divSupportSignatures" runat="server"></div>
        <asp:CheckBox ID="cbSupportSignatures" runat="server" />
        <asp:Panel ID="panelIgnoreSignatureFieldOnCreate" runat="server" />
        <asp:CheckBox ID="cbIgnoreSignatureFieldsOnCreate" runat="server" />
        <asp:Label ID="labelUserJavaScript" runat="server" />
        <asp:TextBox ID="text_userJavaScript" runat="server" />
        <asp:Label ID="labelLineItemFieldsNotSupported" runat="server" />
        <div id="uxFieldImportWarningMessage" runat="server"></div>
        <div id="uxErrorMessage" runat="server"></div>
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
    </form>
</body>
</html>
