<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Indexing.Fields" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<%@ Register Src="~/MaterialDesign/Controls/SortableList.ascx" TagPrefix="uc" TagName="SortableList" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <asp:Literal ID="noViewPermission" runat="server" />
    <div id="instructionsContainer" runat="server"></div>
    <asp:Label ID="labelInstructions" runat="server" />
    <ecx:ButtonGroup ID="buttonGroup1" runat="server" />
    <uc:SortableList ID="wucSortableList" runat="server" />
    <ecx:ButtonGroup ID="buttonGroup2" runat="server" />
</asp:Content>
