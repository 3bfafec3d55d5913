<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.AdminThemev7Details" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc6" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:MultiView ID="mainView" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="checkMakeActive" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textThemeName" runat="server" />
        <asp:DropDownList ID="listThemeComponents" runat="server" />
        <asp:MultiView ID="themeComponents" runat="server" />
        <asp:Label ID="Label31" runat="server" />
        <asp:DropDownList ID="listGeneralPrimaryColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralPrimaryColor" runat="server" />
        <asp:Label ID="Label32" runat="server" />
        <asp:DropDownList ID="listGeneralAccentColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralAccentColor" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:Label ID="labelGeneralLogoImageOnFile" runat="server" />
        <asp:Panel ID="panelGeneralLogoImageUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnGeneralLogoImageUploadNew" runat="server" />
        <asp:Panel ID="panelGeneralLogoImageUploader" runat="server" />
        <upload:InputFile ID="inputFileGeneralLogoImage" runat="server" />
        <upload:ProgressBar ID="progressBarGeneralLogoImage" runat="server" />
        <igwebdatainput:WebImageButton ID="btnGeneralLogoImageUpload" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <cc6:GridViewWithPageInfo ID="gvMembers" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUser" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <igwebdatainput:WebImageButton ID="ibApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibCancel" runat="server" />
        <asp:Label ID="labelUsers" runat="server" />
        <cc6:GridViewWithPageInfo ID="gvUsers" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUserApply" runat="server" />
        <igwebdatainput:WebImageButton ID="ibAddUserCancel" runat="server" />
        <asp:MultiView runat="server">
            <asp:View ID="viewTheme" runat="server"></asp:View>
            <asp:View ID="viewGeneral" runat="server"></asp:View>
            <asp:View ID="viewMembership" runat="server"></asp:View>
            <asp:View ID="viewAddUser" runat="server"></asp:View>
        </asp:MultiView>
    </form>
</body>
</html>
