<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminMessageTemplateDetails" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucMessageTemplateDetails.ascx" TagPrefix="uc" TagName="wucMessageTemplateDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucMessageTemplateDetails ID="wucMessageTemplateDetails1" runat="server" />
    </form>
</body>
</html>
