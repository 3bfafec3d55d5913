<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminNewUser" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.NavigationControls" TagPrefix="ignavigationcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="textUser" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidatorUserName" runat="server" ControlToValidate="textUser" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorUserName" runat="server" ControlToValidate="textUser" />
        <asp:Label ID="Label2" runat="server" />
        <asp:TextBox ID="textFirst" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textLast" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="textEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorEmail" runat="server" ControlToValidate="textEmail" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="textPassword" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidatorPass" runat="server" ControlToValidate="textPassword" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorPass" runat="server" ControlToValidate="textPassword" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textConfirm" runat="server" />
        <asp:CompareValidator ID="CompareValidatorPass" runat="server" ControlToValidate="textPassword" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidatorConfirm" runat="server" ControlToValidate="textConfirm" />
        <asp:CheckBox ID="checkAllowUserUpdateProfile" runat="server" />
        <asp:CheckBox ID="checkAllowUserChangePassword" runat="server" />
        <asp:Label ID="labelThemes" runat="server" />
        <asp:DropDownList ID="listThemes" runat="server" />
        <ignavigationcontrols:WebExplorerBar ID="panelPermissions" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelError" runat="server" />
    </form>
</body>
</html>
