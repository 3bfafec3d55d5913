<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.wucWorkflowTriggers" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc1" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<asp:Label ID="Label1" runat="server" />
<table id="tableLocation" runat="server"></table>
<asp:Label ID="Label5" runat="server" />
<asp:Label ID="labelCatalogName" runat="server" />
<tr id="trCatalogDescription" runat="server"></tr>
<asp:Label ID="Label7" runat="server" />
<asp:Label ID="labelCatalogDescription" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:Label ID="uxDocType" runat="server" />
<tr id="trDocTypeDescription" runat="server"></tr>
<asp:Label ID="Label4" runat="server" />
<asp:Label ID="uxDocTypeDescription" runat="server" />
<asp:Label ID="labelType" runat="server" />
<asp:DropDownList ID="listType" runat="server" />
<asp:Label ID="labelSubType" runat="server" />
<asp:DropDownList ID="listSubType" runat="server" />
<asp:Label ID="labelCatalog" runat="server" />
<asp:DropDownList ID="listCatalog" runat="server" />
<asp:Label ID="labelDocType" runat="server" />
<asp:DropDownList ID="listDocType" runat="server" />
<div id="hrSeparator" runat="server"></div>
<cc1:DataGridWithPageInfo ID="dgTriggers" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddTrigger" runat="server" />
<asp:TextBox ID="textFilter" runat="server" />
<igwebdatainput:WebImageButton ID="ibFilter" runat="server" />
<div id="divClear" runat="server"></div>
<igwebdatainput:WebImageButton ID="ibClear" runat="server" />
<asp:CheckBox ID="cbHidePreBuilt" runat="server" />
<igwebdatainput:WebImageButton ID="ibBack" runat="server" />
