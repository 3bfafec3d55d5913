<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.Security.SSO.SingleSignOnHandler" %>
