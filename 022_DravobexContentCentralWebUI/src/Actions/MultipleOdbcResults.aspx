<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.MultipleOdbcResults" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="divResultsHeader" runat="server"></div>
        <igwebdatainput:WebImageButton ID="igwibHelp" runat="server" />
        <asp:Label ID="uxSelectRowLabel" runat="server" />
        <cc2:GridViewWithPageInfo ID="uxFieldGrid" runat="server" />
        <asp:Label ID="uxErrorLabel" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <igwebdatainput:WebImageButton ID="uxCancel" runat="server" />
    </form>
</body>
</html>
