/*
 * Serves a grid thumbnail by id. The id query value is looked up in a session dictionary that maps
 * Guids to file paths, and an existing file is written as a JPEG. An unknown id, a missing file or
 * any error writes the 1x1t.gif image instead. Without an id or the dictionary, nothing is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;

namespace Dravobex.ContentCentral.WebUI.Actions
{
  public class ShowThumbnail : SecurityBasePage
  {

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (Request.QueryString["id"] != null && Session["parmGlobal_GridThumbnails_dict"] != null)
      {
        try
        {
          // A malformed id makes the Guid constructor throw, which the outer catch turns into the
          // fallback image.
          Guid fileId = new Guid(Request.QueryString["id"]);
          Dictionary<Guid, string> thumbPaths = Session["parmGlobal_GridThumbnails_dict"] as Dictionary<Guid, string>;
          if (thumbPaths.ContainsKey(fileId))
          {
            string thumbPath = thumbPaths[fileId];
            if (File.Exists(thumbPath))
            {
              Context.Response.ContentType = "image/jpeg";
              Context.Response.WriteFile(thumbPath);
            }
            else
            {
              Context.Response.ContentType = "image/gif";
              Context.Response.WriteFile("~/Classic/images/1x1t.gif");
            }
          }
          else
          {
            Context.Response.ContentType = "image/gif";
            Context.Response.WriteFile("~/Classic/images/1x1t.gif");
          }
        }
        catch
        {
          // Writing the fallback is wrapped again, so a failure there cannot escape the page.
          try
          {
            Context.Response.ContentType = "image/gif";
            Context.Response.WriteFile("~/Classic/images/1x1t.gif");
          }
          catch
          { }
        }
      }
    }

    protected override void SetDefaultFramesetUrl()
    {
      _defaultFrameSetUrl = "";
    }

  }

}
