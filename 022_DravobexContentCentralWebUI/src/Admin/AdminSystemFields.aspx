<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminSystemFields" %>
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
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:ListBox ID="lbAvailableFields" runat="server" />
        <asp:ImageButton ID="ibAdd" runat="server" />
        <asp:ImageButton ID="ibRemove" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:ListBox ID="lbEnabledFields" runat="server" />
        <asp:ImageButton ID="ibUp" runat="server" />
        <asp:ImageButton ID="ibDown" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
