<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.DocumentResults" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.GridControls" TagPrefix="iggridcontrols" %>
<%@ Register Assembly="Infragistics4.Web.Documents.Excel" Namespace="Infragistics.Web.UI.GridControls" TagPrefix="iggridcontrolsx" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.NavigationControls" TagPrefix="ignavigationcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="styleHead" runat="server"></div>
        <div id="gridResultsBody" runat="server"></div>
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <ignavigationcontrols:WebDataMenu ID="uwmResultsMenu" runat="server" />
        <asp:ImageButton ID="ibRefresh" runat="server" />
        <asp:DropDownList ID="listCatalogAndDocTypes" runat="server" />
        <asp:LinkButton ID="lbMyQueue" runat="server" />
        <asp:LinkButton ID="lbAdminQueue" runat="server" />
        <asp:LinkButton ID="lbHistoryQueue" runat="server" />
        <asp:Label ID="lblPacketCompletion" runat="server" />
        <asp:LinkButton ID="lbRemoveSorting" runat="server" />
        <asp:LinkButton ID="lbRemoveFilters" runat="server" />
        <asp:LinkButton ID="lbShowAll" runat="server" />
        <asp:PlaceHolder ID="phDragDropUploadContainer" runat="server" />
        <asp:PlaceHolder ID="phContentDirectorApplet" runat="server" />
        <asp:Label ID="labelResults" runat="server" />
        <asp:ImageButton ID="ibExportToExcel" runat="server" />
        <div id="divGrid" runat="server"></div>
        <iggridcontrols:WebDataGrid ID="wgResults1" runat="server" />
        <iggridcontrolsx:WebExcelExporter ID="WebExcelExporter1" runat="server" />
    </form>
</body>
</html>
