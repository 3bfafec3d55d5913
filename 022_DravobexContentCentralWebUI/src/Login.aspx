<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Login" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Content Central</title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <div id="divIsland" runat="server">
            <table id="tableInputs" runat="server">
                <tr id="trDomain" runat="server">
                    <td><asp:Label ID="Label3" runat="server" AssociatedControlID="dropDomains" Text="Domain" /></td>
                    <td id="tdDropDomains" runat="server"><asp:DropDownList ID="dropDomains" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label1" runat="server" AssociatedControlID="textUser" Text="User Name" /></td>
                    <td id="tdTextUser" runat="server"><asp:TextBox ID="textUser" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label2" runat="server" AssociatedControlID="textPass" Text="Password" /></td>
                    <td id="tdTextPass" runat="server"><asp:TextBox ID="textPass" runat="server" TextMode="Password" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:CheckBox ID="checkRememberLogin" runat="server" Text="Remember me" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><igtxt:WebImageButton ID="igwibLogin" runat="server" Text="Log In" OnClick="igwibLogin_Click" /></td>
                </tr>
                <tr id="trLicense" runat="server">
                    <td colspan="2"><asp:Label ID="labelLicense" runat="server" /></td>
                </tr>
                <tr id="trError" runat="server">
                    <td colspan="2">
                        <asp:RegularExpressionValidator ID="RegularExpressionValidatorUserName" runat="server" ControlToValidate="textUser" Display="Dynamic" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidatorUserName" runat="server" ControlToValidate="textUser" Display="Dynamic" ErrorMessage="Enter a user name.<br />" />
                        <asp:Label ID="labelError" runat="server" />
                    </td>
                </tr>
            </table>
        </div>
        <div id="divFooter" runat="server">
            <asp:Localize ID="Localize1" runat="server" Text="Content Central" />
            <div id="lineSeparator" runat="server"></div>
            <span id="lblCopyright" runat="server"></span>
            <span id="lblCCversion" runat="server"></span>
        </div>
        <input type="hidden" id="textActualUser" runat="server" />
        <input type="hidden" id="textRedirectUrl" runat="server" />
    </form>
</body>
</html>
