<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminMessageTemplates" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucMessageTemplates.ascx" TagPrefix="uc" TagName="wucMessageTemplates" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucMessageTemplates ID="wucMessageTemplates1" runat="server" />
    </form>
</body>
</html>
