<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminExternalDataSourceDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="uxName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="uxDescription" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="uxDsnList" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="uxUsername" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="uxPassword" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:TextBox ID="uxConfirmPassword" runat="server" />
        <asp:CheckBox ID="uxUseBracketedConnectionString" runat="server" />
        <asp:CompareValidator ID="uxCompareValidatorPass" runat="server" ControlToValidate="uxPassword" />
        <asp:Label ID="uxConfirmPasswordLabel" runat="server" />
        <asp:CheckBox ID="uxClearPassword" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
    </form>
</body>
</html>
