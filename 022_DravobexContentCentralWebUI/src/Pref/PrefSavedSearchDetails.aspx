<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefSavedSearchDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <asp:Panel ID="pnlUpdate" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:TextBox ID="txtTitle" runat="server" />
        <asp:CheckBox ID="chbIsActive" runat="server" />
        <asp:CheckBox ID="chbIsPublic" runat="server" />
        <asp:Panel ID="pnlDelete" runat="server" />
        <asp:Label ID="lblDeleteConfirm" runat="server" />
        <asp:Label ID="lblWarning" runat="server" />
        <igwebdatainput:WebImageButton ID="ibConfirm" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
