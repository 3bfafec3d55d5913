<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminDocTypeApprovalProcessDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc3" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <asp:Label ID="labelSignatureConfiguration" runat="server" />
        <asp:CheckBox ID="cbAuthorizeSignatureConfiguration" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:MultiView ID="mainView" runat="server">
            <asp:View ID="viewProcess" runat="server"></asp:View>
            <asp:View ID="viewAddUser" runat="server"></asp:View>
            <asp:View ID="viewAddGroup" runat="server"></asp:View>
            <asp:View ID="viewMemberFields" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label2" runat="server" />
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
        <asp:Panel ID="panelNoProcesses" runat="server" />
        <asp:Label ID="labelNoProcesses" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="cbEnableProcess" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textProcessName" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:DropDownList ID="listProcessPriority" runat="server" />
        <asp:Panel ID="panelSignatureTarget" runat="server" />
        <asp:Label ID="labelSignaturePacketTemplate" runat="server" />
        <asp:DropDownList ID="listSignaturePacketTemplate" runat="server" />
        <asp:Label ID="labelSignatureDocType" runat="server" />
        <asp:DropDownList ID="listSignatureDocType" runat="server" />
        <asp:Label ID="labelSignatureTargetHint" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:DropDownList ID="listSignatureDefinitions" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvMembers" runat="server" />
        <asp:Panel ID="panelStartingPositionLabel" runat="server" />
        <asp:Image ID="imgCheckBoxStartingPosition" runat="server" />
        <asp:Label ID="lblCheckBoxStartingPosition" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUserMember" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddGroupMember" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddCreatorMember" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:CheckBox ID="cbEnableDeadlines" runat="server" />
        <asp:Panel ID="panelDeadlines" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:DropDownList ID="listDeadlineType" runat="server" />
        <asp:Panel ID="panelProcessDeadline" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneProcessDeadlineMultiplier" runat="server" />
        <asp:DropDownList ID="listProcessDeadlineInterval" runat="server" />
        <asp:CheckBox ID="cbMembersHaveEqualDeadlines" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:DropDownList ID="listDeadlineMessageType" runat="server" />
        <asp:Panel ID="panelDeadlineMessageTemplate" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:DropDownList ID="listCustomDeadlineMessageTemplate" runat="server" />
        <asp:Panel ID="panelScheduleReset" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="wneScheduleResetMultiplier" runat="server" />
        <asp:DropDownList ID="listScheduleResetInterval" runat="server" />
        <asp:Panel ID="panelApprovalRequirement" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:DropDownList ID="listApprovalRequirement" runat="server" />
        <asp:Label ID="Label20" runat="server" />
        <asp:DropDownList ID="listRejectionRequirement" runat="server" />
        <asp:Panel ID="panelOptions" runat="server" />
        <asp:Label ID="Label17" runat="server" />
        <asp:Panel ID="panelMessageType" runat="server" />
        <asp:Panel ID="panelMessagingMessageType" runat="server" />
        <asp:Label ID="Label18" runat="server" />
        <asp:DropDownList ID="listMessagingMessageType" runat="server" />
        <asp:Panel ID="panelUseCustomMessageTemplates" runat="server" />
        <asp:CheckBox ID="cbUseCustomMessageTemplates" runat="server" />
        <asp:CheckBox ID="cbAllowFirstRejection" runat="server" />
        <asp:CheckBox ID="cbAllowCustomRejection" runat="server" />
        <asp:CheckBox ID="cbEnableArrivalMessage" runat="server" />
        <asp:Panel ID="panelArrivalMessageTemplate" runat="server" />
        <asp:Label ID="Label21" runat="server" />
        <asp:DropDownList ID="listCustomArrivalMessageTemplate" runat="server" />
        <asp:Panel ID="panelArrivalMessageOptions1" runat="server" />
        <asp:CheckBox ID="cbAttachDocumentToArrivalMessage" runat="server" />
        <asp:Panel ID="panelArrivalMessageOptions2" runat="server" />
        <asp:CheckBox ID="cbIncludeApproveRejectLinksInArrivalMessage" runat="server" />
        <asp:CheckBox ID="cbEnableAutoStart" runat="server" />
        <asp:CheckBox ID="cbRemoveOnOtherAssignment" runat="server" />
        <asp:CheckBox ID="cbRequireNote" runat="server" />
        <asp:CheckBox ID="cbCombinePreviousAndCurrentNote" runat="server" />
        <asp:CheckBox ID="cbAllowMemberNameOverride" runat="server" />
        <asp:CheckBox ID="cbEnableSystemField" runat="server" />
        <asp:Panel ID="panelSystemFieldName" runat="server" />
        <asp:Label ID="Label19" runat="server" />
        <asp:TextBox ID="textSystemFieldName" runat="server" />
        <asp:Panel ID="panelAllowFieldEditLimiter" runat="server" />
        <asp:CheckBox ID="cbAllowFieldEditLimiter" runat="server" />
        <asp:Panel ID="panelFieldEditLimiterAllowed" runat="server" />
        <asp:CheckBox ID="cbLimitAllFieldEditing" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Panel ID="panelBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBack" runat="server" />
        <asp:Label ID="labelUsers" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvUsers" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUserApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUserCancel" runat="server" />
        <asp:Label ID="label1" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvGroups" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddGroupApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddGroupCancel" runat="server" />
        <asp:Label ID="labelFields" runat="server" />
        <cc3:GridViewWithPageInfo ID="gvFields" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApplyFields" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancelFields" runat="server" />
    </form>
</body>
</html>
