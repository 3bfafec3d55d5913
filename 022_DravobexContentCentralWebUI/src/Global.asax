<%@ Application Inherits="Dravobex.ContentCentral.WebUI.Global" Language="C#" %>
