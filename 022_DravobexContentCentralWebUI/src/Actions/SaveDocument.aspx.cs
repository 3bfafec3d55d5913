/*
 * Sends one or more stored documents to the browser as a download, after checking that the current
 * user may view each one. The query-string id resolves to a list of document infos. With more than
 * one entry, each distinct major version that the user can view and that exists on disk is
 * appended to an in-memory Chilkat zip, and a View log entry is saved for it. If any files were
 * denied or missing, their names are reported in a JavaScript alert and no zip is sent. With a
 * single entry, permission and existence each raise their own alert; otherwise the file is sent as
 * is, or zipped when zip=1, and one View entry is logged.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using Chilkat;

namespace Dravobex.ContentCentral.WebUI.Actions
{
  public class SaveDocument : SecurityBasePage
  {

    #region " controls "

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    #endregion

    #region " form life events "

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      System.Collections.Generic.List<DocInfo> alDocInfos = myUtil.GetDocInfoListByQueryStringId(this);
      // When the id resolves to nothing, the method returns before the response is ended, so the
      // page renders normally.
      if (alDocInfos == null || alDocInfos.Count < 1) return;

      // The grid type stays null if the session holds no value or a value that does not cast to
      // TypeOfGrid; it is only passed on to CanView.
      Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid? gridType = null;
      if (Session[Base.WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType] != null)
      {
        try
        { gridType = (Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid)Session[Base.WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType]; }
        catch { }
      }

      bool doResponseEnd = true; //for response.end
      // Two or more entries take the zip path; exactly one takes the single-file path.
      bool multipleDocs = (alDocInfos.Count > 1);
      BusinessObjects.User currentUser = myUtil.GetCurrentUser(this);

      if (multipleDocs)
      {

        // This name is fixed into the archive by NewZip below; the variable is then reused in the
        // loop to hold each file name for the alert lists.
        string zipFilename = GetLocalResourceObject("SR_DocumentsZip").ToString() + ".zip";

        Chilkat.Zip cryptZip = new Zip();

        bool success = cryptZip.UnlockComponent("CHILKAT_UNLOCK_CODE");

        // Set the temp dir.
        cryptZip.TempDir = System.IO.Path.Combine(Server.MapPath("~/"), "App_Data");
        cryptZip.NewZip(zipFilename);

        StringCollection missingDocs = new StringCollection();
        StringCollection noPermissionDocs = new StringCollection();
        // keep track of the doc ids we actually add to the zip, so we don't have duplicates under different versions...
        System.Collections.Generic.List<Guid> addedDocVersionMajorIds = new System.Collections.Generic.List<Guid>();
        foreach (DocIdDocInfo docInfo in alDocInfos)
        {
          // The major version id is read with .Value, so a null lookup result throws
          // InvalidOperationException here and stops the whole request.
          Guid? docVersionMajorId = BusinessObjects.DocumentVersion.GetVersionMajorIdByVersionId(docInfo.DocVersionId);
          // The path comes from the major version id, so selected versions that share a major
          // version resolve to the same file.
          string filePath = BusinessObjects.DocumentVersion.GetDocPathByDocVersionId(docVersionMajorId.Value);

          //only add it if we didn't already add it...
          if (!addedDocVersionMajorIds.Contains(docVersionMajorId.Value))
          {
            addedDocVersionMajorIds.Add(docVersionMajorId.Value);

            BusinessObjects.DocTypePermission unifiedPermission = BusinessObjects.DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, currentUser.Id.Value, docInfo.DocId, null, null, null);

            // Only the file-name part of DocPath is kept, because it is used just for the
            // user-facing alert lists.
            zipFilename = System.IO.Path.GetFileName(docInfo.DocPath);
            // Permission is tested before existence, so a file that is both denied and missing is
            // listed only as denied.
            if (!DocumentLookup.CanView(docInfo, unifiedPermission, currentUser, gridType, _edition))
              noPermissionDocs.Add(zipFilename);
            else if (!System.IO.File.Exists(filePath))
              missingDocs.Add(zipFilename);
            else
            {
              cryptZip.AppendOneFileOrDir(filePath, false);
              // One View log entry is written per file actually added; Save failures are swallowed
              // so logging cannot block the download.
              BusinessObjects.LogEntry logEntry = new BusinessObjects.LogEntry();
              logEntry.AddNew();
              logEntry.UserId = currentUser.Id.Value;
              logEntry.DomainUserName = currentUser.DomainUserName;
              logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
              logEntry.Action = BusinessObjects.LogEntry.ActionType.View.ToString();
              logEntry.DocumentPath = filePath;
              try
              { logEntry.Save(); }
              catch (Exception) { }
            }
          }
        }

        #region " handle errors "

        // With a.pdf denied and b.pdf missing, the text becomes the no-permission message, "
        // <a.pdf> ", a CRLF, then the missing message and " <b.pdf> ".
        string alert = "";
        if (noPermissionDocs.Count > 0)
        {
          alert = GetLocalResourceObject("SR_NoPermissionDocs").ToString() + " ";
          foreach (string doc in noPermissionDocs)
            alert += "<" + doc + "> ";
          alert.Trim();
        }
        if (missingDocs.Count > 0)
        {
          if (alert.Length > 0) alert += "\r\n";
          alert += GetLocalResourceObject("SR_MissingDocs").ToString() + " ";
          foreach (string doc in missingDocs)
            alert += "<" + doc + "> ";
          alert.Trim();
        }
        if (alert.Length > 0)
        {
          // JavaScriptStringEncode escapes quotes and the CRLF so the text fits inside the
          // single-quoted alert literal; returning here means a partly filled archive is never
          // sent.
          alert = "alert('" + System.Web.HttpUtility.JavaScriptStringEncode(alert) + "');";
          ClientScript.RegisterStartupScript(GetType(), "error", alert, true);
          return;
        }

        #endregion

        // The archive exists only in memory and is sent under the file name that was given to
        // NewZip.
        byte[] zipBytes = cryptZip.WriteToMemory();

        Response.AppendHeader("Content-Disposition", "attachment;filename=\"" +
          cryptZip.FileName + "\"");
        Response.ContentType = "application/octet-stream";
        // Clear discards any page output already buffered, so only the zip bytes make up the body.
        Response.Clear();
        Response.BinaryWrite(zipBytes);
        doResponseEnd = true;
        cryptZip.Dispose();
      }
      else
      {
        DocIdDocInfo docInfo = (DocIdDocInfo)alDocInfos[0];
        Guid? docVersionMajorId_Single = BusinessObjects.DocumentVersion.GetVersionMajorIdByVersionId(docInfo.DocVersionId);
        string filePath_Single = BusinessObjects.DocumentVersion.GetDocPathByDocVersionId(docVersionMajorId_Single.Value);

        BusinessObjects.DocTypePermission unifiedPermission_Single = BusinessObjects.DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, currentUser.Id.Value, docInfo.DocId, null, null, null);
        // Permission and existence are checked in that order; each failure registers its own alert
        // and returns before anything is logged.
        if (!DocumentLookup.CanView(docInfo, unifiedPermission_Single, currentUser, gridType, _edition))
        {
          string alert = GetLocalResourceObject("SR_NoPermissionDoc").ToString();
          alert = "alert('" + System.Web.HttpUtility.JavaScriptStringEncode(alert) + "');";
          ClientScript.RegisterStartupScript(GetType(), "noview", alert, true);
          return;
        }
        else if (!System.IO.File.Exists(filePath_Single))
        {
          string alert = GetLocalResourceObject("SR_MissingDoc").ToString();
          alert = "alert('" + System.Web.HttpUtility.JavaScriptStringEncode(alert) + "');";
          ClientScript.RegisterStartupScript(GetType(), "nofind", alert, true);
          return;
        }
        else if (Request.QueryString["zip"] != null && Request.QueryString["zip"] == "1")
        {
          // For example, report.pdf is offered as report.zip, holding the original file.
          string zipFilename = System.IO.Path.GetFileName(filePath_Single);
          zipFilename = System.IO.Path.ChangeExtension(zipFilename, ".zip");

          Response.AppendHeader("Content-Disposition", "attachment;filename=\"" + zipFilename + "\"");
          Response.ContentType = "application/octet-stream";

          Chilkat.Zip cryptZip = new Zip();
          bool success = cryptZip.UnlockComponent("CHILKAT_UNLOCK_CODE");

          // Set the temp dir.
          cryptZip.TempDir = System.IO.Path.Combine(Server.MapPath("~/"), "App_Data");
          cryptZip.NewZip(zipFilename);
          cryptZip.AppendOneFileOrDir(filePath_Single, false);

          byte[] zipBytes = cryptZip.WriteToMemory();
          Response.Clear();
          Response.BinaryWrite(zipBytes);
          doResponseEnd = true;
          cryptZip.Dispose();
        }
        else
        {
          // Without zip=1 the file is transmitted unchanged as a binary attachment.
          myUtil.TransmitFile(Context, filePath_Single, "application/octet-stream", true);
          doResponseEnd = true;
        }
        // One View entry is logged whichever send path ran; the alert paths returned earlier and
        // log nothing.
        BusinessObjects.LogEntry logEntry2 = new BusinessObjects.LogEntry();
        logEntry2.AddNew();
        logEntry2.UserId = currentUser.Id.Value;
        logEntry2.DomainUserName = currentUser.DomainUserName;
        logEntry2.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
        logEntry2.Action = BusinessObjects.LogEntry.ActionType.View.ToString();
        logEntry2.DocumentPath = filePath_Single;
        try
        { logEntry2.Save(); }
        catch (Exception) { }
      }

      if (doResponseEnd)
      {
        // End stops page processing after the flush, so no page markup is appended to the
        // downloaded bytes; only the send paths reach this point.
        Response.Flush();                // send it to the client to download
        Response.End();
      }
    }

    protected override void SetDefaultFramesetUrl()
    {
      _defaultFrameSetUrl = "";
    }

    #endregion

  }

}
