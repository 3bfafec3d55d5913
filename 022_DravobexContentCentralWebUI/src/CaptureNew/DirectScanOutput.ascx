<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.DirectScanOutput" %>
<div id="div_directScanOutputContainer" runat="server"></div>
<div id="div_directScanStartCaptureInstructionsContainer" runat="server"></div>
<asp:Literal ID="literal_directScanStartCaptureInstructions" runat="server" />
