<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items.Email" %>
