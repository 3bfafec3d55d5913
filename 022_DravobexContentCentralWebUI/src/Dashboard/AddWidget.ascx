<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.AddWidget" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<cc1:OnDemandComboBox ID="odcb_WidgetTypes" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
