<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.FolderBrowser.FolderProperties" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<ecx:TextBox ID="textbox_Catalog" runat="server" />
<ecx:TextBox ID="textbox_Folder" runat="server" />
<ecx:CheckBox ID="check_inheritSettings" runat="server" />
<cc2:OnDemandComboBox ID="odcb_docTypeAssociation" runat="server" />
<ecx:CheckBox ID="check_hideFolderIfNoViewPermission" runat="server" />
<ecx:CheckBox ID="check_applyToAllSubFolders" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
<ecx:Button ID="button_submit" runat="server" />
