<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Action.SetRetentionPolicy" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc2" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<div id="div_itemName" runat="server"></div>
<div id="div_skipMessage" runat="server"></div>
<div id="div_setRetentionPolicyControls" runat="server"></div>
<div id="div_retainForTimeControlsContainer" runat="server"></div>
<ecx:CheckBox ID="check_retainFor" runat="server" />
<ecx:TextBox ID="textbox_timeMultiplier" runat="server" />
<cc2:OnDemandComboBox ID="odcb_timeInterval" runat="server" />
<ecx:CheckBox ID="check_retainIndefinitely" runat="server" />
<ecx:CheckBox ID="check_removePolicy" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
