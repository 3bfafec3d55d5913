<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeAddGroup" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelGroups" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvGroups" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
