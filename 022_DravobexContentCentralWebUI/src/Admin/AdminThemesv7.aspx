<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminThemesv7" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgThemes" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddTheme" runat="server" />
        <div id="panelUploadNew" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibUploadNew" runat="server" />
        <asp:Panel ID="panelUploader" runat="server" />
        <upload:InputFile ID="inputFile" runat="server" />
        <upload:ProgressBar ID="progressBar" runat="server" />
        <igwebdatainput:WebImageButton ID="ibUpload" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
