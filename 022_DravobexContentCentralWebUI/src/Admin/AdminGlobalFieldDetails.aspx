<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminGlobalFieldDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Src="~/Admin/wucFieldDetails.ascx" TagPrefix="uc" TagName="wucFieldDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <uc:wucFieldDetails ID="wucFieldDetails1" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
