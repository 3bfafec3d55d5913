<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminEventViewer" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc4" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAction" runat="server" />
        <asp:DropDownList ID="listAction" runat="server" />
        <asp:Label ID="lblUserBy" runat="server" />
        <asp:DropDownList ID="listUserType" runat="server" />
        <asp:Panel ID="panelUserName" runat="server" />
        <asp:DropDownList ID="listUserName" runat="server" />
        <asp:Label ID="lblFromDate" runat="server" />
        <igeditorcontrols:WebDatePicker ID="wdcFrom" runat="server" />
        <igeditorcontrols:WebMonthCalendar ID="WebMonthCalendar1" runat="server" />
        <asp:Label ID="lblToDate" runat="server" />
        <igeditorcontrols:WebDatePicker ID="wdcTo" runat="server" />
        <igeditorcontrols:WebMonthCalendar ID="WebMonthCalendar2" runat="server" />
        <asp:Label ID="lblView" runat="server" />
        <asp:DropDownList ID="listPerPage" runat="server" />
        <asp:Label ID="lblSort" runat="server" />
        <asp:DropDownList ID="listSort" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibApply" runat="server" />
        <cc4:GridViewWithPageInfo ID="gvLog" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibBack" runat="server" />
    </form>
</body>
</html>
