<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.CapturePage" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/CaptureNew/DirectScanOptions.ascx" TagPrefix="uc" TagName="DirectScanOptions" %>
<%@ Register Src="~/CaptureNew/DirectScanOutput.ascx" TagPrefix="uc" TagName="DirectScanOutput" %>
<%@ Register Src="~/MaterialDesign/Controls/Upload.ascx" TagPrefix="uc" TagName="Upload" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="__input" runat="server"></div>
    <ecx:TextBox ID="textbox__directScanAppendReplaceDocument" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_directScanAppendPosition" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_codingTime" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_catalog" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_docType" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_packetTemplate" runat="server" />
    <div id="odcb_captureForm_tourbox" runat="server"></div>
    <cc2:OnDemandComboBox ID="odcb_captureForm" runat="server" />
    <cc2:OnDemandComboBox ID="odcb_codingQueueDestination" runat="server" />
    <div id="docProp_DocTypeFields" runat="server"></div>
    <ecx:Button ID="button_lineItems" runat="server" />
    <input type="hidden" id="upload_constants_ErrorMessageTitle" runat="server" />
    <input type="hidden" id="upload_constants_CloseButtonText" runat="server" />
    <input type="hidden" id="upload_constants_fileTooLargeErrorMessage" runat="server" />
    <uc:Upload ID="electronicUpload" runat="server" />
    <uc:DirectScanOptions ID="directScanOptions" runat="server" />
    <ecx:CheckBox ID="checkbox_fixedPageCount" runat="server" />
    <ecx:TextBox ID="textbox_fixedPageCount" runat="server" />
    <ecx:CheckBox ID="checkbox_performLookupAtCapture" runat="server" />
    <ecx:CheckBox ID="checkbox_includeEndOfDocumentQCard" runat="server" />
    <ecx:ButtonGroup ID="buttons" runat="server" />
    <div id="__output" runat="server"></div>
    <div id="__output_Content" runat="server"></div>
    <div id="__output_Content_Primary" runat="server"></div>
    <div id="__dsInactiveCaptureControls" runat="server"></div>
    <div id="__dsActiveCaptureControls" runat="server"></div>
    <uc:DirectScanOutput ID="directScanOutput" runat="server" />
    <div id="__output_Content_Secondary" runat="server"></div>
    <div id="initialScriptContent" runat="server"></div>
</asp:Content>
