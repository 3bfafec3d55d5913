<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.DefaultDocTypes" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <div id="allOtherControls" runat="server"></div>
    <cc1:OnDemandComboBox ID="odcb_catalog" runat="server" />
    <cc1:OnDemandComboBox ID="odcb_defaultDocType" runat="server" />
    <ecx:Button ID="button_submit" runat="server" />
    <asp:Literal ID="noPermission" runat="server" />
</asp:Content>
