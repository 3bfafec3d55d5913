<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.FolderBrowser.FolderBrowser" MasterPageFile="~/Master.master" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
    <asp:ScriptManager runat="server" />
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <input type="hidden" id="folderbrowser_upload_constants_ErrorMessageTitle" runat="server" />
    <input type="hidden" id="folderbrowser_upload_constants_UploadFailedMessage" runat="server" />
    <input type="hidden" id="folderbrowser_upload_constants_CloseButtonText" runat="server" />
    <input type="hidden" id="folderbrowser_hidden_initializeDragAndDrop" runat="server" />
    <div id="div_dragAndDropSettingsJavaScript" runat="server"></div>
    <ecx:ContentAddButton ID="contentaddbutton" runat="server" />
</asp:Content>
