<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminWorkflowTriggerDetails" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucWorkflowTriggerDetails.ascx" TagPrefix="uc" TagName="wucWorkflowTriggerDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <uc:wucWorkflowTriggerDetails ID="wucWorkflowTriggerDetails1" runat="server" />
    </form>
</body>
</html>
