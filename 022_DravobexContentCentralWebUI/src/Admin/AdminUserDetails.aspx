<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminUserDetails" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc5" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.NavigationControls" TagPrefix="ignavigationcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Controls/wucUserSubstitution.ascx" TagPrefix="uc" TagName="wucUserSubstitution" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:MultiView ID="mainView" runat="server">
            <asp:View ID="viewUserDetails" runat="server"></asp:View>
            <asp:View ID="viewAddUser" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="labelTitle" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="textUser" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidatorUserName" runat="server" ControlToValidate="textUser" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorUserName" runat="server" ControlToValidate="textUser" />
        <asp:Label ID="labelAdminGroup" runat="server" />
        <asp:TextBox ID="textFirst" runat="server" />
        <asp:Label ID="labelAdminDesc" runat="server" />
        <asp:TextBox ID="textLast" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="textEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorEmail" runat="server" ControlToValidate="textEmail" />
        <tr id="rowPassword" runat="server"></tr>
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="textPassword" runat="server" />
        <asp:Image ID="imgPasswordHelp" runat="server" />
        <tr id="rowConfirm" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textConfirm" runat="server" />
        <asp:CompareValidator ID="CompareValidatorPass" runat="server" ControlToValidate="textPassword" />
        <asp:Label ID="labelConfirmPassword" runat="server" />
        <tr id="rowPasswordError" runat="server"></tr>
        <asp:Label ID="labelPasswordError" runat="server" />
        <div id="labelActiveDirectoryUser" runat="server"></div>
        <asp:CheckBox ID="checkGuestUser" runat="server" />
        <asp:CheckBox ID="checkDisabled" runat="server" />
        <asp:LinkButton ID="linkImmediateLogout" runat="server" />
        <asp:CheckBox ID="checkClearPIN" runat="server" />
        <asp:Panel ID="panelMfaStatus" runat="server" />
        <asp:Label ID="labelMfaStatusLabel" runat="server" />
        <asp:Label ID="labelMfaStatus" runat="server" />
        <asp:Panel ID="panelResetMfa" runat="server" />
        <asp:LinkButton ID="linkResetMfa" runat="server" />
        <asp:Panel ID="panelAllowUpdate" runat="server" />
        <asp:CheckBox ID="checkAllowUserUpdateProfile" runat="server" />
        <asp:CheckBox ID="checkAllowUserChangePassword" runat="server" />
        <asp:Panel ID="panelApprovalQueueOptions" runat="server" />
        <asp:CheckBox ID="checkDisableAPSelect" runat="server" />
        <asp:Panel ID="panelDisableAPSelect" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="listSortColumn" runat="server" />
        <uc:wucUserSubstitution ID="ucUserSubstitutionView" runat="server" />
        <asp:Label ID="labelThemes" runat="server" />
        <asp:DropDownList ID="listThemes" runat="server" />
        <asp:Panel ID="panelAdminPermissions" runat="server" />
        <ignavigationcontrols:WebExplorerBar ID="panelPermissions" runat="server" />
        <asp:Panel ID="panelPermissionLimitingFieldValue" runat="server" />
        <asp:Label ID="label_PermissionLimitingByFieldValueFormat" runat="server" />
        <cc5:OnDemandComboBox ID="odcb_permissionLimitingFieldValues" runat="server" />
        <ecx:TextBox ID="textbox_permissionLimitingFieldValues" runat="server" />
        <asp:Panel ID="panelVerifyPassword" runat="server" />
        <asp:TextBox ID="textVerifyPassword" runat="server" />
        <asp:Label ID="labelVerifyPasswordError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <uc:wucUserSubstitution ID="ucUserSubstitutionEdit" runat="server" />
    </form>
</body>
</html>
