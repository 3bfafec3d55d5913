<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.Signatures" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="assignmentType" runat="server" />
<input type="hidden" id="hidden_additionalFormDataForRefreshingNumberOfSignatureLocations" runat="server" />
<input type="hidden" id="signatures_constants_defineSignatureLocationUrl" runat="server" />
<input type="hidden" id="signatures_constants_NoSignatureDefinitionsAvailable" runat="server" />
<input type="hidden" id="signatures_constants_YesButtonText" runat="server" />
<input type="hidden" id="signatures_constants_NoButtonText" runat="server" />
<input type="hidden" id="signatures_constants_DeleteSignatureDefinitionTitleText" runat="server" />
<input type="hidden" id="signatures_constants_DeleteSignatureDefinitionBodyText" runat="server" />
<input type="hidden" id="signatures_constants_SelectedUsersHeader" runat="server" />
<input type="hidden" id="signatures_constants_SelectedPredefinedSignatureLocationsDefinitions" runat="server" />
<input type="hidden" id="signatures_constants_SelectedPredefinedSignatureLocationsDefinitionsFormat" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_primaryControls" runat="server"></div>
<div id="div_defineSignatureLocationsContainer" runat="server"></div>
<div id="div_predefinedSignatureLocationsSourceContainer" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_predefinedSignatureLocationsSource" runat="server" />
<div id="div_predefinedSignatureLocationsDefinitionsContainer" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_predefinedSignatureLocationsDefinitions" runat="server" />
<div id="div_defineSignatureLocationsDetailsContainer" runat="server"></div>
<ecx:Button ID="button_defineSignatureLocations" runat="server" />
<ecx:Button ID="button_deleteSignatureLocationsDefinition" runat="server" />
<ecx:Button ID="button_defineNewSignatureLocations" runat="server" />
<div id="div_addresses" runat="server"></div>
<ecx:Button ID="button_displayToAddressSelection" runat="server" />
<ecx:TextBox ID="textbox_addresseeTo" runat="server" />
<ecx:CheckBox ID="checkbox_NotifyOnCompletion" runat="server" />
<ecx:CheckBox ID="checkbox_SendSignedDocumentToRecipientsWhenSigningIsComplete" runat="server" />
<ecx:TextBox ID="textbox_minimumSignaturesRequiredPerSignatory" runat="server" />
<div id="div_customizeSignatureRequestEmailContainer" runat="server"></div>
<ecx:CheckBox ID="checkbox_CustomizeSignatureRequestEmail" runat="server" />
<div id="div_customizeSignatureRequestEmailContentsContainer" runat="server"></div>
<ecx:TextBox ID="textbox_customizeSignatureRequestEmailSubject" runat="server" />
<ecx:TextBox ID="textbox_customizeSignatureRequestEmailBody" runat="server" />
<asp:Label ID="labelSignatureRequestEmailMessageBodyFooter" runat="server" />
<div id="div_useMessageTemplateForRequestEmailContainer" runat="server"></div>
<ecx:CheckBox ID="checkbox_UseMessageTemplateForRequestEmail" runat="server" />
<div id="div_useMessageTemplateForRequestEmailContentsContainer" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_useMessageTemplateForRequestEmail" runat="server" />
<div id="div_signaturesReceivedContainer" runat="server"></div>
<asp:Literal ID="label_SignaturesReceived" runat="server" />
<cc1:OnDemandComboBox ID="odcb_users_multiSelect" runat="server" />
<cc1:OnDemandComboBox ID="odcb_users_singleSelect" runat="server" />
<cc1:OnDemandComboBox ID="odcb_addressbook_multiSelect" runat="server" />
<cc1:OnDemandComboBox ID="odcb_addressbook_singleSelect" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
