<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminNewGroup" %>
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
    <form id="Form2" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textGroupName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="textGroupName" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidatorGroupName" runat="server" ControlToValidate="textGroupName" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="textDescription" runat="server" />
        <ignavigationcontrols:WebExplorerBar ID="panelPermissions" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelError" runat="server" />
    </form>
</body>
</html>
