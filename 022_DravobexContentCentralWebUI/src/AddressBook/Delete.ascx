<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.AddressBook.Delete" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_confirmation" runat="server"></div>
<span id="span_confirmationMessage" runat="server"></span>
<asp:Literal ID="Literal1" runat="server" />
<div id="div_finalReport" runat="server"></div>
<span id="span_reportSummary" runat="server"></span>
<div id="div_reportDetail" runat="server"></div>
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
