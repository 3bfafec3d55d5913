<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefInstallers" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Localize ID="locInstallSearchProvider" runat="server" />
        <asp:Localize ID="locInstallSearchProvider2" runat="server" />
        <asp:HyperLink ID="hlDownloadContentDirector" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
