<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminDocTypeApprovalProcessGroupDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:MultiView ID="mainView" runat="server">
            <asp:View ID="viewGroup" runat="server"></asp:View>
            <asp:View ID="viewAddProcess" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textGroupName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="textGroupDescription" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvGroupMembers" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddProcess" runat="server" />
        <asp:Panel ID="panelOptions" runat="server" />
        <asp:CheckBox ID="cbAssignToDocument" runat="server" />
        <asp:Panel ID="panelAssignmentOptions" runat="server" />
        <asp:CheckBox ID="cbAutoStartOnCapture" runat="server" />
        <asp:CheckBox ID="cbAutoStartOnUpdate" runat="server" />
        <asp:CheckBox ID="cbHideAfterRelatedAssignment" runat="server" />
        <asp:CheckBox ID="cbRequireAssignment" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Label ID="labelProcesses" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvAvailableProcesses" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddProcessApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddProcessCancel" runat="server" />
    </form>
</body>
</html>
