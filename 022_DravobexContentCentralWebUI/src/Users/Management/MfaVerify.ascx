<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MfaVerify.ascx.cs" Inherits="Dravobex.ContentCentral.WebUI.Users.Management.MfaVerify" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components" TagPrefix="ec" %>
<script src="Scripts/qrcode.min.js"></script>

<style>
    .mfa-step { display: none; }
    .mfa-step-active { display: block; }
</style>

<input id="hidden_eventType" type="hidden" runat="server" />
<input id="hidden_userDomainName" type="hidden" runat="server" />
<input id="hidden_userName" type="hidden" runat="server" />
<input id="hidden_rememberLogin" type="hidden" runat="server" />
<input id="hidden_redirectUrl" type="hidden" runat="server" />

<%--
    MFA Challenge Verification UI.
    The user enters a 6-digit TOTP code from their authenticator app or a recovery code to complete login.
--%>

<ec:TextBox ID="textbox_totpCode" runat="server" 
    DisplayedTitle="&nbsp;" 
    Title="Authentication Code" 
    AllowNone="false" 
    ValidateOnSubmit="true" 
    HelpText="Enter the 6-digit code from your authenticator app" />

<ec:TextBox ID="textbox_recoveryCode" runat="server" 
    DisplayedTitle="&nbsp;" 
    Title="Recovery Code" 
    AllowNone="false" 
    ValidateOnSubmit="true" 
    HelpText="Enter one of your backup recovery codes" />

<ec:ButtonGroup id="__actionbox_buttons" runat="server">
    <ec:Button ID="button_verifyTotp" runat="server" 
        Text="Verify" 
        Description="Verify your authenticator code to unlock your session" 
        PostbackOnClick="true" 
        ValidateFormFieldsBeforeSaveOnClick="true" />
    
    <ec:Button ID="button_verifyRecovery" runat="server" 
        Text="Verify" 
        Description="Verify your recovery code to unlock your session" 
        PostbackOnClick="true" 
        ValidateFormFieldsBeforeSaveOnClick="true" />
        
    <ec:Button ID="button_exitApp" runat="server" 
        Text="Exit" 
        Description="Log out and return to the login page" />
        
    <ec:Button ID="button_switchRecovery" runat="server" 
        Text="Use Recovery Code" 
        Description="Switch to using a recovery code to unlock your session" />
</ec:ButtonGroup>
<ec:Label runat="server" Text="<div class='mfa-step mfa-step-active' ec-button-group-id='__actionbox_buttons' ec-button-ids='button_verifyTotp,button_exitApp,button_switchRecovery'>" 
    Data-Target-Visibility="Source.textbox_recoveryCode:False" />
<ec:Label runat="server" Text="<div class='mfa-step' ec-button-group-id='__actionbox_buttons' ec-button-ids='button_verifyRecovery,button_exitApp,button_switchTotp'>" 
    Data-Target-Visibility="Source.textbox_recoveryCode:True" />
