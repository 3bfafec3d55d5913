<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Search.SearchInput" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <input type="hidden" id="CatalogSize" runat="server" />
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:TextBox ID="TextBox2" runat="server" />
        <asp:PlaceHolder ID="phCheckSearchByPacket" runat="server" />
        <asp:CheckBox ID="checkSearchByPacket" runat="server" />
        <asp:PlaceHolder ID="phPacketSearch" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <div id="plPacketsWrapper" runat="server"></div>
        <asp:PlaceHolder ID="phFullText" runat="server" />
        <tr id="trSavedSearches1" runat="server"></tr>
        <asp:Label ID="lblSavedSearches" runat="server" />
        <asp:Image ID="iHideFrame1" runat="server" />
        <tr id="trSavedSearches2" runat="server"></tr>
        <asp:DropDownList ID="ddlSavedSearches" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Image ID="iHideFrame2" runat="server" />
        <asp:TextBox ID="textFullText" runat="server" />
        <asp:CheckBox ID="checkSearchAllVersions" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibSearch" runat="server" />
        <asp:LinkButton ID="lbClearSearch" runat="server" />
        <asp:PlaceHolder ID="phCatalogs" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:LinkButton ID="lbCatalogsCheckAll" runat="server" />
        <asp:LinkButton ID="lbCatalogsUncheckAll" runat="server" />
        <div id="clCatalogsWrapper" runat="server"></div>
        <asp:PlaceHolder ID="phDocTypes" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:LinkButton ID="lbDocTypesCheckAll" runat="server" />
        <asp:LinkButton ID="lbDocTypesUncheckAll" runat="server" />
        <div id="dtlDocTypesWrapper" runat="server"></div>
        <div id="divFields" runat="server"></div>
        <asp:Table ID="tblDocTypeFields" runat="server" />
        <asp:Table ID="tblSystemFields" runat="server" />
        <asp:LinkButton ID="lbClearFields" runat="server" />
        <asp:PlaceHolder ID="phSearchButton" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibSearch2" runat="server" />
        <asp:CheckBox ID="chbSaveSearch" runat="server" />
        <asp:Label ID="lblSearchTitle" runat="server" />
        <asp:TextBox ID="txtSearchTitle" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibApplySavedSearch" runat="server" />
        <asp:Label ID="lblSearchTitleError" runat="server" />
    </form>
</body>
</html>
