<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefUserProfile" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<%@ Register Src="~/Controls/wucUserSubstitution.ascx" TagPrefix="uc" TagName="wucUserSubstitution" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <div id="styleHead" runat="server"></div>
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:MultiView ID="mainView" runat="server">
            <asp:View ID="viewUserDetails" runat="server"></asp:View>
            <asp:View ID="viewAddUser" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="labelTitle" runat="server" />
        <asp:Label ID="labelInfo" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="textUser" runat="server" />
        <asp:Label ID="labelAdminGroup" runat="server" />
        <asp:TextBox ID="textFirst" runat="server" />
        <asp:Label ID="labelAdminDesc" runat="server" />
        <asp:TextBox ID="textLast" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="textEmail" runat="server" />
        <tr id="rowPassword" runat="server"></tr>
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="textPassword" runat="server" />
        <asp:Label ID="labelPasswordError" runat="server" />
        <tr id="rowConfirm" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textConfirm" runat="server" />
        <asp:CompareValidator ID="CompareValidatorPass" runat="server" ControlToValidate="textPassword" />
        <asp:Label ID="labelConfirmPassword" runat="server" />
        <div id="separatorUserSubstitutionView" runat="server"></div>
        <uc:wucUserSubstitution ID="ucUserSubstitutionView" runat="server" />
        <asp:Panel ID="panelVerifyPassword" runat="server" />
        <asp:Label ID="labelVerifyPasswordToApplyChanges" runat="server" />
        <asp:TextBox ID="textVerifyPassword" runat="server" />
        <asp:Label ID="labelVerifyPasswordError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <uc:wucUserSubstitution ID="ucUserSubstitutionEdit" runat="server" />
    </form>
</body>
</html>
