<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.Management.AddEditUser" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/Users/Management/UserSubstitution.ascx" TagPrefix="uc" TagName="UserSubstitution" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <input type="hidden" id="hidden_alwaysShowConfirmPasswordSection" runat="server" />
    <div id="div_informationMessage" runat="server"></div>
    <ecx:TextBox ID="textbox_userName" runat="server" />
    <ecx:TextBox ID="textbox_firstName" runat="server" />
    <ecx:TextBox ID="textbox_lastName" runat="server" />
    <ecx:TextBox ID="textbox_email" runat="server" />
    <div id="div_passwordContainer" runat="server"></div>
    <ecx:TextBox ID="textbox_password" runat="server" />
    <div id="div_passwordComplexityDescription" runat="server"></div>
    <ecx:TextBox ID="textbox_passwordConfirm" runat="server" />
    <uc:UserSubstitution ID="control_userSubstitution" runat="server" />
    <div id="div_pinContainer" runat="server"></div>
    <ecx:TextBox ID="textbox_pinOld" runat="server" />
    <ecx:TextBox ID="textbox_pinNew" runat="server" />
    <div id="div_verifyPasswordContainer" runat="server"></div>
    <ecx:TextBox ID="textbox_passwordVerify" runat="server" />
    <ecx:Button ID="button_submit" runat="server" />
</asp:Content>
