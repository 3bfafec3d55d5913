<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminNewActiveDirectoryUser" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc4" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.NavigationControls" TagPrefix="ignavigationcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:DropDownList ID="dropDomains" runat="server" />
        <asp:TextBox ID="textFilter" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibFilter" runat="server" />
        <div id="labelFilter" runat="server"></div>
        <asp:Label ID="labelUsers" runat="server" />
        <cc4:GridViewWithPageInfo ID="gvUsers" runat="server" />
        <asp:Label ID="labelThemes" runat="server" />
        <asp:DropDownList ID="listThemes" runat="server" />
        <ignavigationcontrols:WebExplorerBar ID="panelPermissions" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelError" runat="server" />
    </form>
</body>
</html>
