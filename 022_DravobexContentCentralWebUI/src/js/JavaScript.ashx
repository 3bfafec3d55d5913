<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.js.JavaScript" %>
