<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminWorkflowRules" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucWorkflowRules.ascx" TagPrefix="uc" TagName="wucWorkflowRules" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowRules ID="wucWorkflowRules1" runat="server" />
    </form>
</body>
</html>
