<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminPacketTemplateDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server" id="Head1">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:MultiView ID="mainView" runat="server">
            <asp:View ID="viewTemplate" runat="server"></asp:View>
            <asp:View ID="viewAddDocType" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label4" runat="server" />
        <asp:Panel ID="panelNoObject" runat="server" />
        <asp:Label ID="labelNoObject" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="cbEnableProcess" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textName" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:TextBox ID="textDescription" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="listDocTypeField" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvDocTypes" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddDocType" runat="server" />
        <asp:Panel ID="panelPrimaryDocType" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="listPrimaryDocType" runat="server" />
        <asp:CheckBox ID="cbEnableSystemField" runat="server" />
        <asp:Panel ID="panelSystemFieldName" runat="server" />
        <asp:Label ID="Label19" runat="server" />
        <asp:TextBox ID="textSystemFieldName" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Label ID="labelDocTypesAvailable" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvDocTypesAvailable" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddDocTypeApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddDocTypeCancel" runat="server" />
    </form>
</body>
</html>
