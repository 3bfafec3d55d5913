<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeWorkflowActions" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Classic/Admin/wucWorkflowActions.ascx" TagPrefix="uc" TagName="wucWorkflowActions" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowActions ID="wucWorkflowActions1" runat="server" />
    </form>
</body>
</html>
