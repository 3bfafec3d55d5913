<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsExternalDataSource" %>
<asp:Label ID="labelDataSource" runat="server" />
<asp:DropDownList ID="uxExternalDataSourceList" runat="server" />
<asp:Label ID="labelDataTable" runat="server" />
<asp:DropDownList ID="uxExternalTableList" runat="server" />
<asp:Label ID="labelDataColumn" runat="server" />
<asp:DropDownList ID="uxExternalColumnList" runat="server" />
