<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.ascx.cs" Inherits="Dravobex.ContentCentral.WebUI.Users.Management.ChangePassword" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components" TagPrefix="ec" %>

<input type="hidden" runat="server" id="actionbox_title" />
<input type="hidden" runat="server" id="_purpose" />

<div id="div_description" runat="server" style="font-weight: bold; margin-bottom: 10px;" />
<input id="hidden_userDomainName" type="hidden" runat="server" />
<input id="hidden_userName" type="hidden" runat="server" />

<ec:TextBox ID="textbox_passwordCurrent" runat="server" Title="Current Password" TextBoxType="Password" AllowNone="false" ValidateOnSubmit="true" />

<ec:TextBox ID="textbox_passwordNew" runat="server" Title="New Password" TextBoxType="Password" AllowNone="false" ValidateOnSubmit="true" />
<div id="div_passwordComplexityDescription" runat="server" />

<ec:TextBox ID="textbox_passwordNewVerify" runat="server" Title="Confirm Password" TextBoxType="Password" AllowNone="false" ValidateOnSubmit="true" HelpText=""
    MatchingInputId="textbox_passwordNew" MatchRequirement="Equal" MatchFoundErrorMessage="Passwords do not match" />

<div runat="server" id="__actionbox_footertext" />
<ec:ButtonGroup id="__actionbox_buttons" runat="server">
    <ec:Button ID="button_saveAndExit" runat="server" Text="Save and Login" Description="Change your password and continue" ConfirmationMessage="Would you like to save your changes?" ConfirmationTitle="Save Changes?" PostbackOnClick="true" ValidateFormFieldsBeforeSaveOnClick="true" />
    <ec:Button ID="button_close" runat="server" Text="Close" Description="Cancel and close this window" />
</ec:ButtonGroup>
