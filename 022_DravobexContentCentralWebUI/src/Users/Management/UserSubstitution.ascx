<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.Management.UserSubstitution" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<div id="div_userSubstitutionContainer" runat="server"></div>
<input type="hidden" id="hidden_userSubstitutionInitialStateEnabled" runat="server" />
<ecx:CheckBox ID="checkbox_UserSubstitutionEnabled" runat="server" />
<input type="hidden" id="hidden_listSelectionTitle" runat="server" />
<input type="hidden" id="hidden_listSelectionLabel" runat="server" />
<input type="hidden" id="hidden_listSelectionDataSourceCallbackId" runat="server" />
<input type="hidden" id="hidden_userSubstitutionListSelectionUserIdToExclude" runat="server" />
<ecx:Button ID="button_selectUserSubstitutes" runat="server" />
<ecx:TextBox ID="textbox_userSubstituteFromDate" runat="server" />
<ecx:TextBox ID="textbox_userSubstituteToDate" runat="server" />
<input type="hidden" id="hidden_selectedSubstituteUserIds" runat="server" />
<ecx:TextBox ID="textbox_selectedSubstituteUserNames" runat="server" />
