<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Signatures.Signatures" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="masterform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="signatures_constants_ErrorMessageTitle" runat="server" />
        <input type="hidden" id="signatures_constants_CloseButtonText" runat="server" />
        <input type="hidden" id="signatures_constants_YesButtonText" runat="server" />
        <input type="hidden" id="signatures_constants_NoButtonText" runat="server" />
        <input type="hidden" id="signatures_constants_atLeastOneSignatureToSubmitErrorMessage" runat="server" />
        <input type="hidden" id="signatures_constants_allSignaturesRequiredToSubmitErrorMessagePrefix" runat="server" />
        <input type="hidden" id="signatures_constants_initialSignaturesInvalidLengthErrorMessagePrefix" runat="server" />
        <input type="hidden" id="signatures_constants_signaturesInvalidMissingDependsOnFieldPrefix" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturesRemainingTitle" runat="server" />
        <input type="hidden" id="signatures_constants_signaturesRemainingErrorMessagePrefix" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturePlaceholderSign" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturePlaceholderInitial" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturePlaceholderPrintedName" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturePlaceholderDate" runat="server" />
        <input type="hidden" id="signatures_constants_SignaturePlaceholderOther" runat="server" />
        <input type="hidden" id="signatures_constants_NewSignatureNameTypeFullPrefix" runat="server" />
        <input type="hidden" id="signatures_constants_NewSignatureNameTypeInitialsPrefix" runat="server" />
        <input type="hidden" id="signatures_constants_NewSignatureNameTypePrintedNamePrefix" runat="server" />
        <input type="hidden" id="signatures_constants_NewSignatureNameTypeDateAutoPrefix" runat="server" />
        <input type="hidden" id="signatures_constants_NewSignatureNameTypeOtherPrefix" runat="server" />
        <input type="hidden" id="signatures_constants_SignatureNameNotUnique" runat="server" />
        <input type="hidden" id="signatures_constants_ClearAllTitleText" runat="server" />
        <input type="hidden" id="signatures_constants_ClearAllBodyText" runat="server" />
        <input type="hidden" id="signatures_constants_NameIsRequiredToSave" runat="server" />
        <input type="hidden" id="signatures_constants_AllWorkflowEntriesRequiredToSave" runat="server" />
        <div id="div_contentDirectorSettingsJavaScript" runat="server"></div>
        <ecx:Core ID="md_core" runat="server" />
        <ecx:ToolBar ID="md_toolbar" runat="server" />
        <ecx:InfoBar ID="md_infobar" runat="server" />
        <ecx:ContentAddButton ID="md_contentadd" runat="server" />
        <ecx:ContentContainer ID="md_contentcontainer" runat="server" />
        <div id="initialScriptsContainer" runat="server"></div>
    </form>
</body>
</html>
