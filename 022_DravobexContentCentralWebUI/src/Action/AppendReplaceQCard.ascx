<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.AppendReplaceQCard" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<div id="__actionbox_body" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_pdfAppendPosition" runat="server" />
<div id="div_qcardPdfContainer" runat="server"></div>
<input type="hidden" id="hidden_qcardBarcodeId" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<div id="initialScriptsContainer" runat="server"></div>
