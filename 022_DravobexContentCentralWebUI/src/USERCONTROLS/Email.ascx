<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.USERCONTROLS.Email" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="hidden_zipAttachmentsIsForced" runat="server" />
<input type="hidden" id="hidden_passwordProtectZipIsForced" runat="server" />
<input type="hidden" id="hidden_requestIsForAddressBookOdcb" runat="server" />
<cc1:OnDemandComboBox ID="odcb_addressbook" runat="server" />
<ecx:TextBox ID="textbox_documentsNoPermissionError" runat="server" />
<ecx:TextBox ID="textbox_documentsMissingError" runat="server" />
<cc1:OnDemandComboBox ID="odcb_messageTemplates" runat="server" />
<ecx:TextBox ID="textbox_addresseeFrom" runat="server" />
<ecx:Button ID="button_displayToAddressSelection" runat="server" />
<ecx:TextBox ID="textbox_addresseeTo" runat="server" />
<ecx:Button ID="button_displayCcAddressSelection" runat="server" />
<ecx:TextBox ID="textbox_addresseeCc" runat="server" />
<ecx:TextBox ID="textbox_subject" runat="server" />
<ecx:TextBox ID="textbox_message" runat="server" />
<ecx:TextBox ID="textbox_attachmentFileNames" runat="server" />
<ecx:CheckBox ID="check_zipAttachments" runat="server" />
<ecx:TextBox ID="textbox_zipFileName" runat="server" />
<ecx:CheckBox ID="check_passwordProtectZip" runat="server" />
<ecx:TextBox ID="textbox_zipFilePassword" runat="server" />
<ecx:TextBox ID="textbox_zipFilePasswordConfirm" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
