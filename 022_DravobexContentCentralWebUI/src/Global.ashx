<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.Global" %>
