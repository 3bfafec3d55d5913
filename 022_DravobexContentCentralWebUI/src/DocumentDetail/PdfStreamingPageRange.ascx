<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.DocumentDetail.PdfStreamingPageRange" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<ecx:TextBox ID="textbox_pagerange" runat="server" />
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<input type="hidden" id="pdfstreamingpagerange_contentlocation" runat="server" />
<input type="hidden" id="pdfstreamingpagerange_documentid" runat="server" />
<input type="hidden" id="actionbox_title" runat="server" />
