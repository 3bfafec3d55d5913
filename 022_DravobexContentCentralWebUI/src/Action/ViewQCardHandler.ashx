<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.Action.ViewQCardHandler" %>
