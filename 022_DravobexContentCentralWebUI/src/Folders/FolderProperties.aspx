<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Folders.FolderProperties" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <div id="divFolderPropertiesHeader" runat="server"></div>
        <asp:Localize ID="Localize1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibFolderPropertiesHelp" runat="server" />
        <asp:Panel ID="uxControlsPanel" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <asp:Label ID="uxCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="labelFolder" runat="server" />
        <asp:Label ID="uxFolder" runat="server" />
        <asp:CheckBox ID="uxInherit" runat="server" />
        <asp:Panel ID="uxInheritPanel" runat="server" />
        <asp:Label ID="label1" runat="server" />
        <asp:DropDownList ID="uxDocTypeList" runat="server" />
        <asp:CheckBox ID="uxHideFolder" runat="server" />
        <asp:CheckBox ID="uxApplyToAllSubFolders" runat="server" />
        <asp:Label ID="uxErrorLabel" runat="server" />
        <igwebdatainput:WebImageButton ID="uxApply" runat="server" />
        <div id="uxButtonSeparator" runat="server"></div>
        <igwebdatainput:WebImageButton ID="uxClose" runat="server" />
    </form>
</body>
</html>
