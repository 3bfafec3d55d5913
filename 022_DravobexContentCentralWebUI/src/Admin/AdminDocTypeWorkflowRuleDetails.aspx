<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypeWorkflowRuleDetails" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucWorkflowRuleDetails.ascx" TagPrefix="uc" TagName="wucWorkflowRuleDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowRuleDetails ID="wucWorkflowRuleDetails1" runat="server" />
    </form>
</body>
</html>
