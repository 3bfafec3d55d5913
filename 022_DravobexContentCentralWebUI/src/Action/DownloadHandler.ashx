<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.Action.DownloadHandler" %>
