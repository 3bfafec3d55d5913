<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Register" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <ecx:Core ID="md_core" runat="server" />
        <img id="img_logo" runat="server" />
        <asp:Literal ID="literal_pill" runat="server" />
        <asp:Literal ID="literal_headline" runat="server" />
        <asp:Literal ID="literal_bodyText" runat="server" />
        <asp:Panel ID="panel_notReady" runat="server" />
        <asp:Panel ID="panel_info" runat="server" />
        <asp:Literal ID="literal_info" runat="server" />
        <asp:Panel ID="panel_form" runat="server" />
        <asp:Panel ID="panel_error" runat="server" />
        <asp:Literal ID="literal_error" runat="server" />
        <asp:TextBox ID="textbox_companyName" runat="server" />
        <asp:TextBox ID="textbox_contactEmail" runat="server" />
        <asp:TextBox ID="textbox_contactPhone" runat="server" />
        <asp:Button ID="button_submit" runat="server" />
        <asp:Panel ID="panel_backToLogin" runat="server" />
    </form>
</body>
</html>
