<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.FolderBrowser.AddDocuments" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="upload_constants_ErrorMessageTitle" runat="server" />
<input type="hidden" id="upload_constants_UploadFailedMessage" runat="server" />
<input type="hidden" id="upload_constants_CloseButtonText" runat="server" />
<div id="div_dragAndDropSettingsJavaScript" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_addDocumentDocumentType" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<ecx:Button ID="button_close" runat="server" />
<ecx:Button ID="button_submit" runat="server" />
<ecx:Button ID="button_cancelUpload" runat="server" />
