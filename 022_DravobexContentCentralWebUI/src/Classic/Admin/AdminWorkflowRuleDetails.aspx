<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminWorkflowRuleDetails" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Classic/Admin/wucWorkflowRuleDetails.ascx" TagPrefix="uc" TagName="wucWorkflowRuleDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowRuleDetails ID="wucWorkflowRuleDetails1" runat="server" />
    </form>
</body>
</html>
