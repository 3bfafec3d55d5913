<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminReportTemplateDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <input type="hidden" id="scrollY" runat="server" />
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:MultiView ID="mvMain" runat="server">
            <asp:View ID="viewReport" runat="server"></asp:View>
            <asp:View ID="viewFilter" runat="server"></asp:View>
            <asp:View ID="viewSegment" runat="server"></asp:View>
            <asp:View ID="viewOutput" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label4" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:CheckBox ID="cbEnabled" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="textName" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:TextBox ID="textDescription" runat="server" />
        <asp:Label ID="labelType" runat="server" />
        <asp:DropDownList ID="listReportType" runat="server" />
        <asp:Label ID="lblFilters" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvFilters" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddFilter" runat="server" />
        <asp:Label ID="lblSegments" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvSegments" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddSegment" runat="server" />
        <asp:CheckBox ID="cbCreateSegmentHeaders" runat="server" />
        <asp:Label ID="lblOutput" runat="server" />
        <asp:Label ID="labelFilename" runat="server" />
        <asp:TextBox ID="textFilename" runat="server" />
        <asp:Label ID="labelFilemode" runat="server" />
        <asp:DropDownList ID="listFilemode" runat="server" />
        <asp:Label ID="lblOutputColumns" runat="server" />
        <cc2:GridViewWithPageInfo ID="gvOutputColumns" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddOutputColumn" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="labelFilterType" runat="server" />
        <asp:DropDownList ID="listFilterType" runat="server" />
        <asp:Panel ID="panelFilterContent" runat="server" />
        <asp:MultiView ID="mvFilter" runat="server">
            <asp:View ID="viewFilterTypeCatalog" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeDocType" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeSystemField" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeDocTypeField" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeApprovalProcess" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeApprovalProcessTimeframe" runat="server"></asp:View>
            <asp:View ID="viewFilterTypeWorkQueueArrival" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="labelFilterCatalogs" runat="server" />
        <asp:DropDownList ID="listFilterCatalogs" runat="server" />
        <asp:Label ID="labelFilterDocTypes" runat="server" />
        <asp:DropDownList ID="listFilterDocTypes" runat="server" />
        <asp:Label ID="labelFilterSystemFields" runat="server" />
        <asp:DropDownList ID="listFilterSystemFields" runat="server" />
        <asp:Panel ID="panelSystemFieldMatches" runat="server" />
        <asp:Label ID="labelFilterDocTypeFields" runat="server" />
        <asp:DropDownList ID="listFilterDocTypeFields" runat="server" />
        <asp:Panel ID="panelDocTypeFieldMatches" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddDocTypeFieldMatchItem" runat="server" />
        <asp:Label ID="labelFilterApprovalProcesses" runat="server" />
        <asp:DropDownList ID="listFilterApprovalProcesses" runat="server" />
        <asp:Label ID="labelFilterApprovalProcessTimeframes" runat="server" />
        <div id="hrApprovalProcessTimeframeMatches" runat="server"></div>
        <asp:DropDownList ID="listFilterApprovalProcessTimeframes" runat="server" />
        <asp:Panel ID="panelApprovalProcessTimeframeMatches" runat="server" />
        <asp:Label ID="labelFilterWorkQueueArrivals" runat="server" />
        <asp:DropDownList ID="listFilterWorkQueueArrivals" runat="server" />
        <div id="hrWorkQueueArrivalMatches" runat="server"></div>
        <asp:Panel ID="panelWorkQueueArrivalMatches" runat="server" />
        <asp:Panel ID="panelMatchError" runat="server" />
        <asp:Label ID="labelMatchError" runat="server" />
        <asp:Panel ID="panelFilterError" runat="server" />
        <asp:Label ID="labelFilterError" runat="server" />
        <asp:Panel ID="panelFilterMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApplyFilter" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancelFilter" runat="server" />
        <asp:Panel ID="panelFilterBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBackFilter" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Panel ID="panelSegmentContent" runat="server" />
        <asp:Label ID="labelSegmentType" runat="server" />
        <asp:DropDownList ID="listSegmentType" runat="server" />
        <asp:Panel ID="panelSegmentDocTypeFields" runat="server" />
        <asp:Label ID="labelSegmentDocTypeFields" runat="server" />
        <asp:DropDownList ID="listSegmentDocTypeFields" runat="server" />
        <asp:Panel ID="panelSegmentError" runat="server" />
        <asp:Label ID="labelSegmentError" runat="server" />
        <asp:Panel ID="panelSegmentMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApplySegment" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancelSegment" runat="server" />
        <asp:Panel ID="panelSegmentBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBackSegment" runat="server" />
        <asp:Label ID="labelOutputColumnDetails" runat="server" />
        <asp:Label ID="labelOutputColumnType" runat="server" />
        <asp:DropDownList ID="listOutputColumnType" runat="server" />
        <asp:Panel ID="panelOutputContent" runat="server" />
        <asp:MultiView ID="mvOutputColumn" runat="server">
            <asp:View ID="viewOutputColumnReportType" runat="server"></asp:View>
            <asp:View ID="viewOutputColumnSystemFields" runat="server"></asp:View>
            <asp:View ID="viewOutputColumnDocTypeFields" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="labelOutputColumnReportTypeFields" runat="server" />
        <asp:DropDownList ID="listOutputColumnReportTypeFields" runat="server" />
        <asp:Panel ID="panelOutputColumnApprovalProcessStage" runat="server" />
        <asp:Label ID="labelOutputColumnApprovalProcessStage" runat="server" />
        <asp:DropDownList ID="listOutputColumnApprovalProcessStage" runat="server" />
        <asp:Label ID="labelOutputColumnSystemFields" runat="server" />
        <asp:DropDownList ID="listOutputColumnSystemFields" runat="server" />
        <asp:Label ID="labelOutputColumnDocTypeFields" runat="server" />
        <asp:DropDownList ID="listOutputColumnDocTypeFields" runat="server" />
        <asp:Panel ID="panelOutputColumnError" runat="server" />
        <asp:Label ID="labelOutputError" runat="server" />
        <asp:Panel ID="panelOutputColumnMainButtons" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApplyOutputColumn" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancelOutputColumn" runat="server" />
        <asp:Panel ID="panelOutputColumnBackButton" runat="server" />
        <igwebdatainput:WebImageButton ID="ibBackOutputColumn" runat="server" />
    </form>
</body>
</html>
