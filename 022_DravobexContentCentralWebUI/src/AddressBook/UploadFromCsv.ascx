<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.AddressBook.UploadFromCsv" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/MaterialDesign/Controls/Upload.ascx" TagPrefix="uc" TagName="Upload" %>
<input type="hidden" id="upload_constants_ErrorMessageTitle" runat="server" />
<input type="hidden" id="upload_constants_CloseButtonText" runat="server" />
<input type="hidden" id="upload_constants_fileTooLargeErrorMessage" runat="server" />
<input type="hidden" id="actionbox_title" runat="server" />
<asp:Literal ID="Literal1" runat="server" />
<uc:Upload ID="upload_FromCsv" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<ecx:Button ID="button_close" runat="server" />
<ecx:Button ID="button_submit" runat="server" />
