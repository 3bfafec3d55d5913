<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Classic.Admin.AdminThemeDetails" %>
<%@ Register Assembly="Dravobex.ContentCentral.WebUI" Namespace="Dravobex.ContentCentral.WebUI.Controls" TagPrefix="cc6" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Src="~/Classic/Admin/wucAdminTop.ascx" TagPrefix="uc" TagName="wucAdminTop" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <uc:wucAdminTop ID="WucAdminTop1" runat="server" />
        <asp:MultiView ID="mainView" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="checkMakeActive" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="textThemeName" runat="server" />
        <asp:DropDownList ID="listThemeComponents" runat="server" />
        <asp:MultiView ID="themeComponents" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="checkLoginPageBodyColor" runat="server" />
        <asp:Panel ID="panelLoginPageBodyColor" runat="server" />
        <asp:DropDownList ID="listLoginPageBodyColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textLoginPageBodyColor" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="checkLoginPageBodyImage" runat="server" />
        <asp:Label ID="labelLoginPageBodyImageOnFile" runat="server" />
        <asp:Panel ID="panelLoginPageBodyUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnLoginPageBodyUploadNew" runat="server" />
        <asp:Panel ID="panelLoginPageBodyUploader" runat="server" />
        <upload:InputFile ID="inputFileLoginPageBody" runat="server" />
        <upload:ProgressBar ID="progressBarLoginPageBody" runat="server" />
        <igwebdatainput:WebImageButton ID="btnLoginPageBodyUpload" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <div id="divLoginPageBodyImageOptions" runat="server"></div>
        <asp:Label ID="labelLoginPageBodyTileMethod" runat="server" />
        <asp:DropDownList ID="listLoginPageBodyTileMethod" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:CheckBox ID="checkLoginPageIslandColor" runat="server" />
        <asp:Panel ID="panelLoginPageIslandColor" runat="server" />
        <asp:DropDownList ID="listLoginPageIslandColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textLoginPageIslandColor" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:CheckBox ID="checkLoginPageIslandImage" runat="server" />
        <asp:Label ID="labelLoginPageIslandImageOnFile" runat="server" />
        <asp:Panel ID="panelLoginPageIslandUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnLoginPageIslandUploadNew" runat="server" />
        <asp:Panel ID="panelLoginPageIslandUploader" runat="server" />
        <upload:InputFile ID="inputFileLoginPageIsland" runat="server" />
        <upload:ProgressBar ID="progressBarLoginPageIsland" runat="server" />
        <igwebdatainput:WebImageButton ID="btnLoginPageIslandUpload" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <div id="divLoginPageIslandImageOptions" runat="server"></div>
        <asp:Label ID="labelLoginPageIslandTileMethod" runat="server" />
        <asp:DropDownList ID="listLoginPageIslandTileMethod" runat="server" />
        <asp:Label ID="label21" runat="server" />
        <asp:Label ID="labelLoginPageIslandAlignment" runat="server" />
        <asp:DropDownList ID="listLoginPageIslandAlignment" runat="server" />
        <asp:Label ID="label24" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textLoginPageIslandWidth" runat="server" />
        <asp:Label ID="label27" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textLoginPageIslandHeight" runat="server" />
        <asp:Label ID="label28" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textLoginPageIslandTopMargin" runat="server" />
        <asp:Label ID="label9" runat="server" />
        <asp:Label ID="label12" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textLoginPageIslandInputPositionLeft" runat="server" />
        <asp:Label ID="label11" runat="server" />
        <igeditorcontrols:WebNumericEditor ID="textLoginPageIslandInputPositionTop" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:CheckBox ID="checkMainMenuColor" runat="server" />
        <asp:Panel ID="panelMainMenuColor" runat="server" />
        <asp:DropDownList ID="listMainMenuColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textMainMenuColor" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:CheckBox ID="checkMainMenuLogoImage" runat="server" />
        <asp:Label ID="labelMainMenuLogoImageOnFile" runat="server" />
        <asp:Panel ID="panelMainMenuLogoUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnMainMenuLogoUploadNew" runat="server" />
        <asp:Panel ID="panelMainMenuLogoUploader" runat="server" />
        <upload:InputFile ID="inputFileMainMenuLogo" runat="server" />
        <upload:ProgressBar ID="progressBarMainMenuLogo" runat="server" />
        <igwebdatainput:WebImageButton ID="btnMainMenuLogoUpload" runat="server" />
        <asp:Label ID="Label19" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:CheckBox ID="checkMainMenuImage" runat="server" />
        <asp:Label ID="labelMainMenuImageOnFile" runat="server" />
        <asp:Panel ID="panelMainMenuUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnMainMenuUploadNew" runat="server" />
        <asp:Panel ID="panelMainMenuUploader" runat="server" />
        <upload:InputFile ID="inputFileMainMenu" runat="server" />
        <upload:ProgressBar ID="progressBarMainMenu" runat="server" />
        <igwebdatainput:WebImageButton ID="btnMainMenuUpload" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        <div id="divMainMenuImageOptions" runat="server"></div>
        <asp:Label ID="label17" runat="server" />
        <asp:DropDownList ID="listMainMenuTileMethod" runat="server" />
        <asp:Label ID="Label18" runat="server" />
        <asp:CheckBox ID="checkSideBarColor" runat="server" />
        <asp:Panel ID="panelSideBarColor" runat="server" />
        <asp:DropDownList ID="listSideBarColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textSideBarColor" runat="server" />
        <asp:Label ID="Label20" runat="server" />
        <asp:CheckBox ID="checkSideBarLogoImage" runat="server" />
        <asp:Label ID="labelSideBarLogoImageOnFile" runat="server" />
        <asp:Panel ID="panelSideBarLogoUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSideBarLogoUploadNew" runat="server" />
        <asp:Panel ID="panelSideBarLogoUploader" runat="server" />
        <upload:InputFile ID="inputFileSideBarLogo" runat="server" />
        <upload:ProgressBar ID="progressBarSideBarLogo" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSideBarLogoUpload" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:CheckBox ID="checkSideBarImage" runat="server" />
        <asp:Label ID="labelSideBarImageOnFile" runat="server" />
        <asp:Panel ID="panelSideBarUploadNew" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSideBarUploadNew" runat="server" />
        <asp:Panel ID="panelSideBarUploader" runat="server" />
        <upload:InputFile ID="inputFileSideBar" runat="server" />
        <upload:ProgressBar ID="progressBarSideBar" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSideBarUpload" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <div id="divSideBarImageOptions" runat="server"></div>
        <asp:Label ID="label26" runat="server" />
        <asp:DropDownList ID="listSideBarTileMethod" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="listResultsRowColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textResultsRowColor" runat="server" />
        <asp:Label ID="Label29" runat="server" />
        <asp:DropDownList ID="listResultsAlternateRowColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textResultsAlternateRowColor" runat="server" />
        <asp:Label ID="Label30" runat="server" />
        <asp:DropDownList ID="listResultsSelectedRowColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textResultsSelectedRowColor" runat="server" />
        <asp:Label ID="Label31" runat="server" />
        <asp:DropDownList ID="listGeneralFontColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralFontColor" runat="server" />
        <asp:Label ID="Label32" runat="server" />
        <asp:DropDownList ID="listGeneralFontHighlightColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralFontHighlightColor" runat="server" />
        <asp:Label ID="Label33" runat="server" />
        <asp:DropDownList ID="listGeneralMenuFontColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralMenuFontColor" runat="server" />
        <asp:Label ID="Label34" runat="server" />
        <asp:DropDownList ID="listGeneralMenuBackgroundColorPresets" runat="server" />
        <igeditorcontrols:WebMaskEditor ID="textGeneralMenuBackgroundColor" runat="server" />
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
            <asp:View ID="viewLoginPageBody" runat="server"></asp:View>
            <asp:View ID="viewLoginPageIsland" runat="server"></asp:View>
            <asp:View ID="viewMainMenu" runat="server"></asp:View>
            <asp:View ID="viewSideBar" runat="server"></asp:View>
            <asp:View ID="viewResults" runat="server"></asp:View>
            <asp:View ID="viewGeneral" runat="server"></asp:View>
            <asp:View ID="viewMembership" runat="server"></asp:View>
            <asp:View ID="viewAddUser" runat="server"></asp:View>
        </asp:MultiView>
    </form>
</body>
</html>
