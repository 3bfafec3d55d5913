<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.Rename" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<asp:Literal ID="literal_originalDocumentName" runat="server" />
<input type="hidden" id="hidden_originalDocumentName" runat="server" />
<ecx:TextBox ID="textbox_newDocumentName" runat="server" />
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
