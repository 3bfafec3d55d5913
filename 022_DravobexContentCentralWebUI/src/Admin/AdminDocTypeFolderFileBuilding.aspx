<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypeFolderFileBuilding" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="labelFFB" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelCatalogName" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="labelDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:CheckBox ID="checkFolderEnabled" runat="server" />
        <asp:CheckBox ID="checkFileEnabled" runat="server" />
        <asp:CheckBox ID="checkAllowUsersToBypassInDocProps" runat="server" />
        <asp:CheckBox ID="checkAllowUsersToBypassForClipboardCut" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="textInvalidCharacter" runat="server" />
        <div id="labelInvalidCharacterError" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        <asp:TextBox ID="textFolderEmptyField" runat="server" />
        <div id="labelFolderEmptyFieldError" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvFolderItems" runat="server" />
        <asp:Label ID="labelFolderItemType" runat="server" />
        <asp:DropDownList ID="dlFolderItemType" runat="server" />
        <span id="spanFolderField" runat="server"></span>
        <asp:DropDownList ID="dlFolderFields" runat="server" />
        <asp:DropDownList ID="dlFolderDateFieldPortion" runat="server" />
        <asp:CheckBox ID="checkFolderUseSubString" runat="server" />
        <span id="spanFolderUseSubString" runat="server"></span>
        <igeditorcontrols:WebNumericEditor ID="wneFolderNumFieldSubfolderChars" runat="server" />
        <span id="spanFolderText" runat="server"></span>
        <asp:TextBox ID="textFolderText" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddFolderItem" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddNewFolderItem" runat="server" />
        <div id="labelFolderItemError" runat="server"></div>
        <div id="labelFolderExample" runat="server"></div>
        <asp:Label ID="Label3" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvFileItems" runat="server" />
        <asp:Label ID="labelFileItemType" runat="server" />
        <asp:DropDownList ID="dlFileItemType" runat="server" />
        <span id="spanFileField" runat="server"></span>
        <asp:DropDownList ID="dlFileFields" runat="server" />
        <asp:DropDownList ID="dlFileDateFieldPortion" runat="server" />
        <span id="spanFileText" runat="server"></span>
        <asp:TextBox ID="textFileText" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddFileItem" runat="server" />
        <div id="labelFileItemError" runat="server"></div>
        <div id="labelFileExample" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
    </form>
</body>
</html>
