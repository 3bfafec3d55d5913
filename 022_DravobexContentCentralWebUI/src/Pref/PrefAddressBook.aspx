<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefAddressBook" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.GridControls" TagPrefix="iggridcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <div id="styleHead" runat="server"></div>
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <iggridcontrols:WebDataGrid ID="wgAddressBook" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibDelete" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibUploadNew" runat="server" />
        <asp:Panel ID="panelUpload" runat="server" />
        <asp:Label ID="labelUploadHeader" runat="server" />
        <upload:InputFile ID="inputFile" runat="server" />
        <upload:ProgressBar ID="progressBar" runat="server" />
        <igwebdatainput:WebImageButton ID="ibUpload" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
