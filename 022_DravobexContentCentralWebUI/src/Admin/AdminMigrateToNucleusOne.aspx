<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminMigrateToNucleusOne" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblMigrationNote" runat="server" />
        <div id="divMigrationStatus" runat="server"></div>
        <asp:Label ID="lblMigrationStatus" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgMigration" runat="server" />
        <asp:HyperLink ID="hlSection" runat="server" />
        <asp:LinkButton ID="hlMigrationLog" runat="server" />
        <asp:Label ID="lblMigrationTask_CatalogsAndDocTypes" runat="server" />
        <asp:Label ID="lblMigrationTask_CatalogsAndDocTypesNote" runat="server" />
        <div id="divConflictingDTFs" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        <cc2:DataGridWithPageInfo ID="dgConflictingDTFs" runat="server" />
        <asp:Label ID="lblMigrationTask_Users" runat="server" />
        <asp:Label ID="lblMigrationTask_UsersNote" runat="server" />
        <asp:Label ID="lblMigrationTask_DocsAndFolders" runat="server" />
        <asp:Label ID="lblMigrationTask_DocsAndFoldersNote" runat="server" />
        <asp:Label ID="lblMigrationConfigGeneral" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textApiKey" runat="server" />
        <igwebdatainput:WebImageButton ID="ibTestConnection" runat="server" />
        <asp:Label ID="lblDestinationN1Org" runat="server" />
        <asp:DropDownList ID="listDestinationN1Org" runat="server" />
        <asp:Label ID="lblMissingDocumentFileHandling" runat="server" />
        <asp:RadioButton ID="radioMissingDocumentFileHandlingStopWithError" runat="server" />
        <asp:RadioButton ID="radioMissingDocumentFileHandlingSubstituteWithPlaceholderFile" runat="server" />
        <div id="hrBeingFinishSeparator" runat="server"></div>
        <igwebdatainput:WebImageButton ID="ibBegin" runat="server" />
        <div id="divMigrationTask_Finalization" runat="server"></div>
        <asp:Label ID="lblMigrationTask_Finalization" runat="server" />
        <asp:Label ID="lblMigrationTask_FinalizationNote" runat="server" />
        <asp:Label ID="lblMigrationTask_FinalizationInProgress" runat="server" />
        <asp:Label ID="lblMigrationTask_FinalizationComplete" runat="server" />
        <igwebdatainput:WebImageButton ID="ibFinalize" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
    </form>
</body>
</html>
