<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CodingQueueWidget" %>
