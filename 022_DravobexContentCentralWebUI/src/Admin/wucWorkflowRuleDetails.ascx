<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucWorkflowRuleDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc1" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<div id="divMain" runat="server"></div>
<asp:MultiView ID="viewMain" runat="server">
    <asp:View ID="viewRule" runat="server"></asp:View>
    <asp:View ID="viewAddTrigger" runat="server"></asp:View>
    <asp:View ID="viewAddAction" runat="server"></asp:View>
</asp:MultiView>
<asp:Label ID="Label2" runat="server" />
<table id="tableLocation" runat="server"></table>
<asp:Label ID="Label9" runat="server" />
<asp:Label ID="labelCatalogName" runat="server" />
<tr id="trCatalogDescription" runat="server"></tr>
<asp:Label ID="Label10" runat="server" />
<asp:Label ID="labelCatalogDescription" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:Label ID="labelDocType" runat="server" />
<tr id="trDocTypeDescription" runat="server"></tr>
<asp:Label ID="Label12" runat="server" />
<asp:Label ID="labelDocTypeDescription" runat="server" />
<asp:CheckBox ID="checkEnableProcess" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:TextBox ID="textName" runat="server" />
<asp:Label ID="Label4" runat="server" />
<asp:TextBox ID="textDescription" runat="server" />
<asp:CheckBox ID="checkMultiple" runat="server" />
<asp:Panel ID="panelMultiple" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="listBoolean" runat="server" />
<asp:Label ID="labelTrigger" runat="server" />
<cc1:GridViewWithPageInfo ID="gvPrimaryTrigger" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddTrigger" runat="server" />
<asp:Panel ID="panelSecondary" runat="server" />
<asp:Label ID="labelSecondary" runat="server" />
<cc1:GridViewWithPageInfo ID="gvSecondaryTriggers" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddSecondary" runat="server" />
<asp:Label ID="labelActions" runat="server" />
<cc1:GridViewWithPageInfo ID="gvActions" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddAction" runat="server" />
<asp:Panel ID="panelError" runat="server" />
<asp:Label ID="labelError" runat="server" />
<asp:Panel ID="panelMainButtons" runat="server" />
<igwebdatainput:WebImageButton ID="ibApply" runat="server" />
<igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
<asp:Panel ID="panelBackButton" runat="server" />
<igwebdatainput:WebImageButton ID="ibBack" runat="server" />
<asp:Label ID="labelTriggerType" runat="server" />
<asp:DropDownList ID="listTriggerType" runat="server" />
<asp:Label ID="labelTriggerSubType" runat="server" />
<asp:DropDownList ID="listTriggerSubType" runat="server" />
<asp:Label ID="labelTriggerCatalog" runat="server" />
<asp:DropDownList ID="listTriggerCatalog" runat="server" />
<asp:Label ID="labelTriggerDocType" runat="server" />
<asp:DropDownList ID="listTriggerDocType" runat="server" />
<div id="hrTriggerSeparator" runat="server"></div>
<cc1:GridViewWithPageInfo ID="gvAvailableTriggers" runat="server" />
<asp:TextBox ID="textTriggerFilter" runat="server" />
<igwebdatainput:WebImageButton ID="ibTriggerFilter" runat="server" />
<div id="divTriggerClear" runat="server"></div>
<igwebdatainput:WebImageButton ID="ibTriggerClear" runat="server" />
<asp:CheckBox ID="cbHidePreBuiltTrigger" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddTriggerApply" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddTriggerCancel" runat="server" />
<asp:Label ID="labelActionType" runat="server" />
<asp:DropDownList ID="listActionType" runat="server" />
<cc1:GridViewWithPageInfo ID="gvAvailableActions" runat="server" />
<asp:TextBox ID="textActionFilter" runat="server" />
<igwebdatainput:WebImageButton ID="ibActionFilter" runat="server" />
<div id="divActionClear" runat="server"></div>
<igwebdatainput:WebImageButton ID="ibActionClear" runat="server" />
<asp:CheckBox ID="cbHidePreBuiltAction" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddActionApply" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddActionCancel" runat="server" />
