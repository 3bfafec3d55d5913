<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Capture.CaptureInput" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.EditorControls" TagPrefix="igeditorcontrols" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="igui" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="Form1" runat="server">
        <asp:Literal ID="literalPagePostBack" runat="server" />
        <igui:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:TextBox ID="TextBox2" runat="server" />
        <asp:Panel ID="panelError" runat="server" />
        <asp:Label ID="labelError" runat="server" />
        <asp:Panel ID="panelContent" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="dropCaptureType" runat="server" />
        <div id="divSelectCodingTimeLabel" runat="server"></div>
        <asp:Label ID="Label3" runat="server" />
        <div id="divSelectCodingTimeCombo" runat="server"></div>
        <asp:DropDownList ID="dropCodingTime" runat="server" />
        <div id="divSelectCatalogLabel" runat="server"></div>
        <asp:Label ID="Label1" runat="server" />
        <div id="divSelectCatalogCombo" runat="server"></div>
        <asp:DropDownList ID="dropCatalogs" runat="server" />
        <div id="divSelectDocTypeLabel" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        <div id="divSelectDocTypeCombo" runat="server"></div>
        <asp:DropDownList ID="dropDocTypes" runat="server" />
        <asp:Label ID="labelDocTypesHidden" runat="server" />
        <div id="divSelectPacketLabel" runat="server"></div>
        <asp:Label ID="Label9" runat="server" />
        <div id="divSelectPacketCombo" runat="server"></div>
        <asp:DropDownList ID="dropPackets" runat="server" />
        <div id="divSelectCaptureFormLabel" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        <div id="divSelectCaptureFormCombo" runat="server"></div>
        <asp:DropDownList ID="dropCaptureForms" runat="server" />
        <div id="divSelectQueueTypeLabel" runat="server"></div>
        <asp:Label ID="Label6" runat="server" />
        <div id="divSelectQueueTypeCombo" runat="server"></div>
        <asp:DropDownList ID="dropQueueType" runat="server" />
        <div id="hrFieldsSeparatorTop" runat="server"></div>
        <asp:Table ID="tblFields" runat="server" />
        <div id="divKeyFieldLookup" runat="server"></div>
        <asp:Image ID="keyImage" runat="server" />
        <asp:LinkButton ID="lbKeyFieldLookup" runat="server" />
        <asp:Label ID="lblODBCError" runat="server" />
        <asp:Panel ID="panelAPGroups" runat="server" />
        <div id="hrFieldsSeparatorMiddle" runat="server"></div>
        <asp:Table ID="tblAPGroups" runat="server" />
        <div id="hrFieldsSeparatorBottom" runat="server"></div>
        <div id="divFixedPageCountCheckBox" runat="server"></div>
        <asp:CheckBox ID="checkFixedPageCount" runat="server" />
        <div id="divFixedPageCountNumber" runat="server"></div>
        <igeditorcontrols:WebNumericEditor ID="ignumPagesPerDoc" runat="server" />
        <asp:Label ID="label4" runat="server" />
        <div id="divEndOfDocCheckBox" runat="server"></div>
        <asp:CheckBox ID="checkPerformODBCLookup" runat="server" />
        <asp:CheckBox ID="checkEndOfDoc" runat="server" />
        <div id="divFileUploadLabel" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        <div id="divFileUploadControl" runat="server"></div>
        <upload:InputFile ID="inputFile1" runat="server" />
        <asp:Label ID="spanUploadInProgressLabel" runat="server" />
        <div id="divButtons" runat="server"></div>
        <igwebdatainput:WebImageButton ID="igwibContinue" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibCreateQCard" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibUploadDoc" runat="server" />
        <asp:LinkButton ID="lbClearTemplateFields" runat="server" />
        <asp:Panel ID="panelErrorBottom" runat="server" />
        <asp:Label ID="labelErrorBottom" runat="server" />
    </form>
</body>
</html>
