<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminUpdateUserSystemFields" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:ListBox ID="lbAvailableFields" runat="server" />
        <asp:ImageButton ID="ibAdd" runat="server" />
        <asp:ImageButton ID="ibRemove" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:ListBox ID="lbFieldsToAddFields" runat="server" />
        <asp:ImageButton ID="ibUp" runat="server" />
        <asp:ImageButton ID="ibDown" runat="server" />
        <asp:Label ID="labelFieldOrderStart" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneFieldOrderStart" runat="server" />
        <asp:Label ID="labelNote" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Label ID="labelPleaseWait" runat="server" />
    </form>
</body>
</html>
