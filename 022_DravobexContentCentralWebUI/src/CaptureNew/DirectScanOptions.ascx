<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.DirectScanOptions" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<div id="div_directScanOptionsContainer" runat="server"></div>
<input type="hidden" id="__directScanSessionId" runat="server" />
<input type="hidden" id="directscan_communicationErrorMessage" runat="server" />
<cc1:OnDemandComboBox ID="odcb_device" runat="server" />
<ecx:CheckBox ID="checkbox_useDeviceSoftware" runat="server" />
<cc1:OnDemandComboBox ID="odcb_resolution" runat="server" />
<cc1:OnDemandComboBox ID="odcb_size" runat="server" />
<cc1:OnDemandComboBox ID="odcb_pixelType" runat="server" />
<cc1:OnDemandComboBox ID="odcb_inputSource" runat="server" />
<cc1:OnDemandComboBox ID="odcb_duplexing" runat="server" />
<div id="directScanOptions_initialScriptContent" runat="server"></div>
