<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.DocumentProperties" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <asp:Literal ID="literalPagePostBack" runat="server" />
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:Image ID="iHideFrame" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="uxMultiDocsLabelPanel" runat="server" />
        <asp:Label ID="uxMultiDocsLabel" runat="server" />
        <asp:Panel ID="uxErrorPanel" runat="server" />
        <asp:Label ID="uxErrorLabel" runat="server" />
        <asp:Panel ID="uxUpdateControlsPanel" runat="server" />
        <asp:CheckBox ID="checkShowAllFields" runat="server" />
        <asp:Label ID="lblUpdated" runat="server" />
        <asp:Panel ID="panelListCatalog" runat="server" />
        <asp:Label ID="lblCatalogPrefix" runat="server" />
        <asp:DropDownList ID="listCatalog" runat="server" />
        <asp:Panel ID="panelLblCatalog" runat="server" />
        <asp:Label ID="lblCatalogPrefix2" runat="server" />
        <asp:Label ID="lblCatalog" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="listDocType" runat="server" />
        <asp:Table ID="tblFields" runat="server" />
        <div id="divKeyFieldLookup" runat="server"></div>
        <asp:Image ID="keyImage" runat="server" />
        <asp:LinkButton ID="lbKeyFieldLookup" runat="server" />
        <asp:Panel ID="panelAPGroups" runat="server" />
        <asp:Table ID="tblAPGroups" runat="server" />
        <asp:CheckBox ID="checkUseFilingRules" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCommit" runat="server" />
        <div id="bSeparator" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibUpdate" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
        <asp:Panel ID="panelSystemFields" runat="server" />
        <asp:Table ID="tblSystemFields" runat="server" />
    </form>
</body>
</html>
