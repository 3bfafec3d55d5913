<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.UploadRevision" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/MaterialDesign/Controls/Upload.ascx" TagPrefix="uc" TagName="Upload" %>
<input type="hidden" id="action_uploadrevision_constants_ErrorMessageTitle" runat="server" />
<input type="hidden" id="action_uploadrevision_constants_CloseButtonText" runat="server" />
<input type="hidden" id="action_uploadrevision_constants_fileTooLargeErrorMessage" runat="server" />
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_uploadRevision" runat="server"></div>
<uc:Upload ID="upload_FileToUploadRevision" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<ecx:Button ID="button_close" runat="server" />
<ecx:Button ID="button_submit" runat="server" />
