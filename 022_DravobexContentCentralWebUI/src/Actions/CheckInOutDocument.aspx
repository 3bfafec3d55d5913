<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Actions.CheckInOutDocument" %>
<%@ Register Assembly="Infragistics4.WebUI.WebDataInput" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igwebdatainput" %>
<%@ Register Assembly="Brettle.Web.NeatUpload" Namespace="Brettle.Web.NeatUpload" TagPrefix="upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body id="body" runat="server">
    <form id="form1" runat="server">
        <asp:MultiView ID="MultiView1" runat="server">
            <asp:View ID="viewCheckOut" runat="server"></asp:View>
            <asp:View ID="viewCheckIn" runat="server"></asp:View>
            <asp:View ID="viewCheckedOut" runat="server"></asp:View>
            <asp:View ID="viewOnApprovalProcess" runat="server"></asp:View>
            <asp:View ID="viewNoPermission" runat="server"></asp:View>
            <asp:View ID="viewLimitReached" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Localize ID="Localize1" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibCheckOutHelp" runat="server" />
        <asp:Label ID="labelDocName1" runat="server" />
        <igwebdatainput:WebImageButton ID="btnCheckOut" runat="server" />
        <igwebdatainput:WebImageButton ID="btnCheckOutDownload" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose" runat="server" />
        <asp:Localize ID="Localize2" runat="server" />
        <igwebdatainput:WebImageButton ID="igwibCheckInHelp" runat="server" />
        <asp:Label ID="labelDocName2" runat="server" />
        <igwebdatainput:WebImageButton ID="btnUndoCheckOut" runat="server" />
        <igwebdatainput:WebImageButton ID="btnDownload" runat="server" />
        <upload:InputFile ID="inputFile1" runat="server" />
        <upload:ProgressBar ID="progressBar1" runat="server" />
        <igwebdatainput:WebImageButton ID="btnUpload" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="lblCheckedOutBy" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton1" runat="server" />
        <asp:Label ID="labelDocName3" runat="server" />
        <asp:CheckBox ID="checkRequestUserCheckIn" runat="server" />
        <asp:CheckBox ID="checkRequestAdminCheckIn" runat="server" />
        <igwebdatainput:WebImageButton ID="btnSendCheckInRequest" runat="server" />
        <span id="spanForceSeparator" runat="server"></span>
        <igwebdatainput:WebImageButton ID="btnForceCheckIn" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose3" runat="server" />
        <asp:Label ID="lblCheckedOutResponse" runat="server" />
        <asp:Localize ID="Localize3" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton3" runat="server" />
        <asp:Label ID="labelDocName4" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton4" runat="server" />
        <asp:Localize ID="Localize4" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton2" runat="server" />
        <asp:Label ID="labelDocName5" runat="server" />
        <igwebdatainput:WebImageButton ID="btnClose4" runat="server" />
        <asp:Localize ID="Localize5" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton5" runat="server" />
        <asp:Label ID="label1" runat="server" />
        <igwebdatainput:WebImageButton ID="WebImageButton6" runat="server" />
    </form>
</body>
</html>
