<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminWorkflowTriggers" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucWorkflowTriggers.ascx" TagPrefix="uc" TagName="wucWorkflowTriggers" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowTriggers ID="wucWorkflowTriggers1" runat="server" />
    </form>
</body>
</html>
