using System;
using System.IO;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Downloads
{
  /// <summary>
  /// Serves the Direct Scan Agent installer (DirectScanAgent_Setup.exe) from the downloads folder.
  ///
  /// The origin the user reached this server by (scheme, host and non-default port) is encoded
  /// into the download's FILE NAME, so the agent installed from it can tell which server it came
  /// from. When the origin can't be determined the plain installer name is used.
  /// </summary>
  public class DirectScanAgentSetupHandler : IHttpHandler
  {
    private const string InstallerFileName = "DirectScanAgent_Setup.exe";
    private const string OriginMarker = "~ccorigin~";

    public bool IsReusable
    {
      get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
      string installerPath = context.Server.MapPath("~/downloads/DirectScanAgent_Setup.exe");
      if (!File.Exists(installerPath))
      {
        LogHelper.Log("[DirectScanAgentSetup] Installer missing at " + installerPath
                      , System.Diagnostics.TraceEventType.Error, "Content Viewer");
        context.Response.StatusCode = 404;
        context.Response.End();
        return;
      }

      string fileName = InstallerFileName;
      try
      {
        string origin = GetRequestOrigin(context.Request);
        if (!string.IsNullOrEmpty(origin))
        {
          fileName = "DirectScanAgent_Setup" + OriginMarker + EncodeOrigin(origin) + ".exe";
        }
      }
      catch (Exception ex)
      {
        // No origin on the name = the agent falls back to asking the user to approve this server.
        LogHelper.Log("[DirectScanAgentSetup] Could not encode this server's origin into the download name;"
                      + " the agent will have to ask the user to approve this server. " + ex.Message
                      , System.Diagnostics.TraceEventType.Warning, "Content Viewer");
      }

      context.Response.Clear();
      context.Response.ContentType = "application/octet-stream";
      context.Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
      context.Response.AppendHeader("Content-Length", new FileInfo(installerPath).Length.ToString());
      context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
      context.Response.TransmitFile(installerPath);
      context.Response.End();
    }

    /// <summary>
    /// The scheme and (non-default) host[:port] the user reached this server by. Null if it can't
    /// be determined or isn't http/https; the handler then serves the plain installer name.
    /// </summary>
    private static string GetRequestOrigin(HttpRequest request)
    {
      // Behind a reverse proxy the browser connects over https but IIS's own Request.Url sees
      // the internal http hop, so the scheme/host are read back from the proxy's X-Forwarded-*
      // headers. When no forwarded host is present this falls back to Request.Url.
      string authority = FirstForwardedValue(request.Headers["X-Forwarded-Host"]);
      string scheme = FirstForwardedValue(request.Headers["X-Forwarded-Proto"]);
      if (string.IsNullOrEmpty(authority))
      {
        authority = request.Url.Authority;
        scheme = request.Url.Scheme;
      }
      else if (string.IsNullOrEmpty(scheme))
      {
        scheme = "https";
      }
      if (string.IsNullOrEmpty(authority)) return null;

      Uri uri;
      if (!Uri.TryCreate(scheme + "://" + authority, UriKind.Absolute, out uri)) return null;
      if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;  // refuse to name the file after file:// and friends
      return uri.Scheme + "://" + uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port.ToString("D"));
    }

    /// <summary>
    /// The first value of a (possibly comma-separated) X-Forwarded-* header -- "client, proxy1,
    /// proxy2" chains list the original client first, which is the one we want -- or null when
    /// the header isn't present/empty.
    /// </summary>
    private static string FirstForwardedValue(string headerValue)
    {
      if (string.IsNullOrEmpty(headerValue)) return null;
      string firstValue = headerValue.Split(',')[0].Trim();
      return firstValue.Length == 0 ? null : firstValue;
    }

    /// <summary>
    /// URL-safe Base64 (RFC 4648 s5) of the origin's UTF-8 bytes with the padding stripped: only
    /// [A-Za-z0-9_-], so the name survives the download's Content-Disposition header.
    /// </summary>
    private static string EncodeOrigin(string origin)
    {
      string b64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(origin));
      return b64.Replace('+', '-').Replace('/', '_').TrimEnd('=');
    }
  }
}
