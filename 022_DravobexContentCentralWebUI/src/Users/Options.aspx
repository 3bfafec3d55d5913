<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.Options" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="allOtherControls" runat="server"></div>
    <cc1:OnDemandComboBox ID="odcb_language" runat="server" />
    <ecx:CheckBox ID="check_useClassicView" runat="server" />
    <cc1:OnDemandComboBox ID="odcb_catalog" runat="server" />
    <div id="div_disablePDFStreaming" runat="server"></div>
    <ecx:CheckBox ID="check_disablePDFStreaming" runat="server" />
    <div id="div_sendMessageCopyToEmail" runat="server"></div>
    <ecx:CheckBox ID="check_sendMessageCopyToEmail" runat="server" />
    <ecx:CheckBox ID="check_notifyOnNewApprovalQueueDoc" runat="server" />
    <ecx:CheckBox ID="check_notifyOnNewWorkQueueDoc" runat="server" />
    <ecx:CheckBox ID="check_notifyOnNewCodingQueueDoc" runat="server" />
    <div id="div_adminOptions" runat="server"></div>
    <ecx:CheckBox ID="check_notifyOnCaptureServiceCantProcessDoc" runat="server" />
    <div id="div_qcardOptions" runat="server"></div>
    <ecx:CheckBox ID="check_automaticallyPrintQCards" runat="server" />
    <ecx:CheckBox ID="check_autoPrintQCardsUseDefaultPrinterWithoutPrompting" runat="server" />
    <ecx:TextBox ID="textbox_Signature" runat="server" />
    <input type="hidden" id="hidden_SignatureFontName" runat="server" />
    <select id="select_SignatureFontName" runat="server"></select>
    <ecx:TextBox ID="textbox_PrintedName" runat="server" />
    <input type="hidden" id="hidden_PrintedNameFontName" runat="server" />
    <select id="select_PrintedNameFontName" runat="server"></select>
    <ecx:TextBox ID="textbox_Initials" runat="server" />
    <input type="hidden" id="hidden_InitialsFontName" runat="server" />
    <select id="select_InitialsFontName" runat="server"></select>
    <ecx:Button ID="button_submit" runat="server" />
</asp:Content>
