<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.AppendReplaceElectronicUpload" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/MaterialDesign/Controls/Upload.ascx" TagPrefix="uc" TagName="Upload" %>
<input type="hidden" id="upload_constants_ErrorMessageTitle" runat="server" />
<input type="hidden" id="upload_constants_CloseButtonText" runat="server" />
<input type="hidden" id="upload_constants_fileTooLargeErrorMessage" runat="server" />
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<uc:Upload ID="upload_FileToUpload" runat="server" />
<cc2:OnDemandComboBox ID="odcb_action" runat="server" />
<cc2:OnDemandComboBox ID="odcb_pdfAppendPosition" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<div id="initialScriptsContainer" runat="server"></div>
