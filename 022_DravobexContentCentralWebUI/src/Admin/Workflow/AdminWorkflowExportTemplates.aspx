<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Workflow.AdminWorkflowExportTemplates" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc4" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.ListControls" TagPrefix="iglistcontrols" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelExportDataTemplate" runat="server" />
        <iglistcontrols:WebDropDown ID="wddExportDataTemplate1" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCreateExportDataTemplate" runat="server" />
        <igwebdatainput:WebImageButton ID="ibEditExportDataTemplate" runat="server" />
        <igwebdatainput:WebImageButton ID="ibRenameExportDataTemplate" runat="server" />
        <igwebdatainput:WebImageButton ID="ibDeleteExportDataTemplate" runat="server" />
        <asp:Panel ID="panelElements" runat="server" />
        <tr id="trTemplateDescription" runat="server"></tr>
        <asp:Label ID="LabelTemplateDescription" runat="server" />
        <asp:Label ID="displayTemplateDescription" runat="server" />
        <tr id="trTemplateType" runat="server"></tr>
        <asp:Label ID="labelFileTypeTemplateType" runat="server" />
        <asp:Label ID="displayTemplateType" runat="server" />
        <tr id="trFileExportDataPath" runat="server"></tr>
        <asp:Label ID="LabelExportDataPath" runat="server" />
        <asp:Label ID="displayExportDataPath" runat="server" />
        <tr id="trFileFileType" runat="server"></tr>
        <asp:Label ID="labelFileType" runat="server" />
        <asp:Label ID="displayFileType" runat="server" />
        <asp:Label ID="labelCatalog" runat="server" />
        <asp:Label ID="displayCatalog" runat="server" />
        <tr id="trCatalogDescription" runat="server"></tr>
        <asp:Label ID="labelCatalogDescription" runat="server" />
        <asp:Label ID="displayCatalogDescription" runat="server" />
        <tr id="trLabelDocType" runat="server"></tr>
        <asp:Label ID="labelDocType" runat="server" />
        <asp:Label ID="displayDocType" runat="server" />
        <tr id="trDocTypeDescription" runat="server"></tr>
        <asp:Label ID="labelDocTypeDescription" runat="server" />
        <asp:Label ID="displayDocTypeDescription" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <cc4:DataGridWithPageInfo ID="dgElements" runat="server" />
        <asp:ImageButton ID="ibDetails" runat="server" />
        <asp:ImageButton ID="ibDelete" runat="server" />
        <asp:ImageButton ID="ibMoveUp" runat="server" />
        <asp:ImageButton ID="ibMoveDown" runat="server" />
        <asp:Panel ID="panelAddElement" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddElement" runat="server" />
        <asp:Panel ID="panelUpload" runat="server" />
        <asp:Label ID="lblUploadSageX3ImportTemplateCsv" runat="server" />
        <upload:InputFile ID="inputFile" runat="server" />
        <upload:ProgressBar ID="progressBar" runat="server" />
        <igwebdatainput:WebImageButton ID="ibUpload" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
