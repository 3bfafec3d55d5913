<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.AccountSecurity" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <input type="hidden" id="hidden_eventType" runat="server" />
    <input type="hidden" id="hidden_setupSecret" runat="server" />
    <input type="hidden" id="hidden_verifyCode" runat="server" />
    <div id="div_setupRequired" runat="server"></div>
    <div id="div_shieldIcon" runat="server"></div>
    <asp:Literal ID="literal_mfaStatus" runat="server" />
    <div id="div_enableMfa" runat="server"></div>
    <div id="div_mfaEnabled" runat="server"></div>
    <div id="div_setupSection" runat="server"></div>
    <asp:Image ID="img_qrCode" runat="server" />
    <div id="literal_manualKey" runat="server"></div>
    <ecx:TextBox ID="textbox_verifyCode" runat="server" />
    <div id="div_recoveryCodes" runat="server"></div>
    <div id="literal_recoveryCodes" runat="server"></div>
    <ecx:TextBox ID="textbox_currentTotp" runat="server" />
    <ecx:Button ID="button_confirmVerify" runat="server" />
    <ecx:TextBox ID="textbox_disableTotp" runat="server" />
    <ecx:Button ID="button_verifyForDisable" runat="server" />
</asp:Content>
