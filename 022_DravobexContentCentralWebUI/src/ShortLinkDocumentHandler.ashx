<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.ShortLinkDocumentHandler" %>
