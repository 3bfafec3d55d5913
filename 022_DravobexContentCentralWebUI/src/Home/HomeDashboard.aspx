<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Home.HomeDashboard" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="styleHead" runat="server"></div>
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:TextBox ID="uxSearchInput" runat="server" />
        <igwebdatainput:WebImageButton ID="uxSearch" runat="server" />
        <asp:Label ID="labelDashboard" runat="server" />
        <asp:Label ID="labelUser" runat="server" />
        <asp:UpdatePanel ID="uxMessagesWarp" runat="server" />
        <asp:HiddenField ID="hMessagesRefreshComplete" runat="server" />
        <asp:Localize ID="uxMessagesLabel" runat="server" />
        <asp:GridView ID="uxMessagesGrid" runat="server" />
        <asp:Button ID="btnMessages" runat="server" />
        <asp:UpdatePanel ID="uxWorkQueueWarp" runat="server" />
        <asp:HiddenField ID="hWorkQueueRefreshComplete" runat="server" />
        <asp:Localize ID="uxWorkQueueLabel" runat="server" />
        <asp:GridView ID="uxWorkQueueGrid" runat="server" />
        <asp:Button ID="btnWorkQueue" runat="server" />
        <asp:UpdatePanel ID="uxApprovalQueueWarp" runat="server" />
        <asp:HiddenField ID="hApprovalQueueRefreshComplete" runat="server" />
        <asp:Localize ID="uxApprovalQueueLabel" runat="server" />
        <asp:GridView ID="uxApprovalQueueGrid" runat="server" />
        <asp:Button ID="btnApprovalQueue" runat="server" />
        <asp:UpdatePanel ID="uxCodingQueueWarp" runat="server" />
        <asp:HiddenField ID="hCodingQueueRefreshComplete" runat="server" />
        <asp:Localize ID="uxCodingQueueLabel" runat="server" />
        <asp:GridView ID="uxCodingQueueGrid" runat="server" />
        <asp:Button ID="btnCodingQueue" runat="server" />
    </form>
</body>
</html>
