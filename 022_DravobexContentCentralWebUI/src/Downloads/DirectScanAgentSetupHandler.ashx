<%@ WebHandler Language="C#" Class="Dravobex.ContentCentral.WebUI.Downloads.DirectScanAgentSetupHandler" %>
