<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminPacketTemplates" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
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
        <cc2:GridViewWithPageInfo ID="gvTemplates" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddTemplate" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
