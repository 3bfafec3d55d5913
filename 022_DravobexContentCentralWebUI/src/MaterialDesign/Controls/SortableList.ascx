<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortableList" %>
<div id="ul_sortableList" runat="server"></div>
<input type="hidden" id="hidden_getAdditionalContentFormDataMethodName" runat="server" />
