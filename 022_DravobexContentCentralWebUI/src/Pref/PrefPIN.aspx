<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefPIN" %>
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
        <asp:Label ID="lblOldPIN" runat="server" />
        <asp:TextBox ID="textOldPIN" runat="server" />
        <asp:Label ID="lblError" runat="server" />
        <asp:Label ID="lblNewPIN" runat="server" />
        <asp:TextBox ID="textNewPIN" runat="server" />
        <asp:RegularExpressionValidator ID="regexValNewPIN" runat="server" ControlToValidate="textNewPIN" />
        <asp:RequiredFieldValidator ID="rfvPIN" runat="server" ControlToValidate="textNewPIN" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
