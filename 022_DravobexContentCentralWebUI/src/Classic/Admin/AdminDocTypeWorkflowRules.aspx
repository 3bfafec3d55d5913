<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeWorkflowRules" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Classic/Admin/wucWorkflowRules.ascx" TagPrefix="uc" TagName="wucWorkflowRules" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowRules ID="wucWorkflowRules1" runat="server" />
    </form>
</body>
</html>
