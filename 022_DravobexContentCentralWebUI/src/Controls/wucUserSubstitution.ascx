<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Controls.wucUserSubstitution" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc2" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<asp:MultiView ID="mainView" runat="server">
    <asp:View ID="viewUserDetails" runat="server"></asp:View>
    <asp:View ID="viewAddUser" runat="server"></asp:View>
</asp:MultiView>
<asp:CheckBox ID="checkEnableSubstitute" runat="server" />
<asp:Panel ID="panelSubstitutionMembership" runat="server" />
<asp:Label ID="lblFromDate" runat="server" />
<igeditorcontrols:WebDatePicker ID="wdcFrom" runat="server" />
<igeditorcontrols:WebMonthCalendar ID="WebMonthCalendar1" runat="server" />
<asp:Label ID="lblToDate" runat="server" />
<igeditorcontrols:WebDatePicker ID="wdcTo" runat="server" />
<igeditorcontrols:WebMonthCalendar ID="WebMonthCalendar2" runat="server" />
<cc2:GridViewWithPageInfo ID="gvMembers" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddUser" runat="server" />
<asp:Label ID="labelUsers" runat="server" />
<cc2:GridViewWithPageInfo ID="gvUsers" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddUserApply" runat="server" />
<igwebdatainput:WebImageButton ID="ibAddUserCancel" runat="server" />
