<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.CaptureNew.DirectScanPageZoom" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="msId" runat="server" />
<div id="__actionbox_body" runat="server"></div>
<img id="img_directScanZoomed" runat="server" />
