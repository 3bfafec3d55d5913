<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.MakeSearchable" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="msId" runat="server" />
<div id="__actionbox_body" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_action" runat="server" />
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
