<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefGeneralOptions" %>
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
        <asp:CheckBox ID="cbUseClassicView" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="dlLanguage" runat="server" />
        <asp:Panel ID="panelDefaultCaptureCatalog" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="dlDefaultCaptureCatalog" runat="server" />
        <asp:CheckBox ID="cbAutoOpenFirstDoc" runat="server" />
        <asp:CheckBox ID="cbDoubleClickOpen" runat="server" />
        <asp:CheckBox ID="cbRefreshGridOnDocPropChange" runat="server" />
        <asp:Panel ID="panelPDFStreamingEnabled" runat="server" />
        <asp:CheckBox ID="cbDisablePDFStreaming" runat="server" />
        <asp:Panel ID="panelEmailCopy" runat="server" />
        <asp:CheckBox ID="cbSendEmail" runat="server" />
        <div id="hrEnterprise" runat="server"></div>
        <asp:Panel ID="panelApprovalQueueOptions" runat="server" />
        <asp:CheckBox ID="cbSendApprovalMessage" runat="server" />
        <asp:CheckBox ID="cbSendWorkQueueMessage" runat="server" />
        <asp:Panel ID="panelZonalRecognitionOptions" runat="server" />
        <asp:CheckBox ID="cbSendZonalRecognitionMessage" runat="server" />
        <asp:Panel ID="panelAdminOptions" runat="server" />
        <asp:CheckBox ID="cbAdminSendUnprocessedMessage" runat="server" />
        <asp:Panel ID="panelQCardOptions" runat="server" />
        <asp:CheckBox ID="cbAutoPrintQCard" runat="server" />
        <asp:CheckBox ID="cbAutoPrintQCardUseDefaultPrinter" runat="server" />
        <asp:Panel ID="panelUseContentViewer" runat="server" />
        <asp:CheckBox ID="cbUseContentViewer" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
