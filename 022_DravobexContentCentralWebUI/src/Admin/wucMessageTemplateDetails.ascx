<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucMessageTemplateDetails" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<asp:Label ID="Label2" runat="server" />
<table id="tableLocation" runat="server"></table>
<asp:Label ID="Label11" runat="server" />
<asp:Label ID="labelCatalogName" runat="server" />
<tr id="trCatalogDescription" runat="server"></tr>
<asp:Label ID="Label7" runat="server" />
<asp:Label ID="labelCatalogDescription" runat="server" />
<asp:Label ID="Label12" runat="server" />
<asp:Label ID="uxDocType" runat="server" />
<tr id="trDocTypeDescription" runat="server"></tr>
<asp:Label ID="Label6" runat="server" />
<asp:Label ID="uxDocTypeDescription" runat="server" />
<asp:CheckBox ID="checkEnabled" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:TextBox ID="textName" runat="server" />
<asp:Label ID="Label4" runat="server" />
<asp:TextBox ID="textDescription" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="listType" runat="server" />
<asp:Panel ID="panelDetails" runat="server" />
<asp:Panel ID="panelError" runat="server" />
<asp:Label ID="labelError" runat="server" />
<asp:Panel ID="panelMainButtons" runat="server" />
<igwebdatainput:WebImageButton ID="ibApply" runat="server" />
<igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
<asp:Panel ID="panelBackButton" runat="server" />
<igwebdatainput:WebImageButton ID="ibBack" runat="server" />
