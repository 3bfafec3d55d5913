<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Pref.PrefSavedSearches" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Pref/wucPrefTop.ascx" TagPrefix="uc" TagName="wucPrefTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <uc:wucPrefTop ID="WucPrefTop1" runat="server" />
        <asp:Label ID="labelHeader" runat="server" />
        <div id="divNoSearches" runat="server"></div>
        <asp:Label ID="labelNoSearches" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgSearches" runat="server" />
        <asp:CheckBox ID="chbAutoExecute" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
