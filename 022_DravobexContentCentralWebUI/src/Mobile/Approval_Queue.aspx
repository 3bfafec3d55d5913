<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Mobile.Approval_Queue" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divNav1" runat="server"></div>
        <asp:LinkButton ID="lnkPrev" runat="server" />
        <asp:LinkButton ID="lnkNext" runat="server" />
        <asp:LinkButton ID="lnkViewDocument" runat="server" />
        <div id="divComplete" runat="server"></div>
        <asp:Label ID="lblComplete" runat="server" />
        <div id="divError" runat="server"></div>
        <asp:Label ID="labelError" runat="server" />
        <asp:DetailsView ID="detailsViewApprove" runat="server" />
        <div id="divNote" runat="server"></div>
        <asp:Label ID="lblNote" runat="server" />
        <asp:TextBox ID="TxtNote" runat="server" />
        <div id="divSingleUserApprove" runat="server"></div>
        <asp:Label ID="lblSingleUserApprove" runat="server" />
        <asp:DropDownList ID="listSingleUsersApprove" runat="server" />
        <div id="divSingleUserReject" runat="server"></div>
        <asp:Label ID="lblSingleUserReject" runat="server" />
        <asp:DropDownList ID="listSingleUsersReject" runat="server" />
        <div id="divPIN" runat="server"></div>
        <asp:Label ID="lblPIN" runat="server" />
        <asp:TextBox ID="textPIN" runat="server" />
        <div id="divNav2" runat="server"></div>
        <asp:LinkButton ID="lnkApprove" runat="server" />
        <asp:LinkButton ID="lnkReject" runat="server" />
        <asp:LinkButton ID="lnkHome" runat="server" />
        <a id="lnkHelp" runat="server"></a>
        <asp:LinkButton ID="lnkLogout" runat="server" />
    </form>
</body>
</html>
