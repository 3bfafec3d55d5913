<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.Upload" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<ecx:Button ID="button_upload_chooseFile" runat="server" />
<img id="img_forSettingUpDragAndDrop" runat="server" />
