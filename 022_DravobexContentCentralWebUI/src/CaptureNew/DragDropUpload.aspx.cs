/*
 * Receives a batch of files posted through NeatUpload by the drag-and-drop uploader. It either
 * captures each file as a document or parks the files on disk for a later step. Each request first
 * starts a background clean-up, then checks the upload session and user from the query string.
 * With the ah flag, the files are saved to App_Data/UploadTemp and listed in session under the
 * upload id. Otherwise the doc type, permission and encrypted folder are checked, index values are
 * auto-captured once, and every file is captured with those values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using System.Threading;
using Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.CaptureNew 
{
	/// <summary>
	/// This page handles uploads of a document or documents from the Drag&amp;Drop applet.
	/// </summary>
	public class DragDropUpload : System.Web.UI.Page
	{
        #region Protected members that are automatically bound


        #endregion //Protected members that are automatically bound


        #region Protected methods

        /// <summary>
        /// Rejected parameters answer 400 with a status description, while exceptions answer 500
        /// with a message in the body. Success sets no status and leaves the default.
        /// </summary>
        protected override void OnLoad(EventArgs e) 
		{
            base.OnLoad(e);

            // A test parameter ends the request before any clean-up or validation, with the
            // default status.
            if(Request.QueryString["test"] != null)
            {
                return;
            }

            #region Parameter validation

            // Set up clean up upload directory thread
            ParameterizedThreadStart cleanUpThreadStart = new ParameterizedThreadStart(CleanUp);
            // The clean-up runs on its own thread so the upload does not wait for it. It starts on
            // every request, before validation, so rejected requests also trigger it.
            Thread cleanUpThread = new Thread(cleanUpThreadStart);

            // Below-normal priority keeps the sweep from competing with request threads.
            cleanUpThread.Priority = ThreadPriority.BelowNormal;
            // The physical path is read here and passed in, because HttpContext.Current is not
            // available on a manually started thread.
            cleanUpThread.Start(HttpContext.Current.Request.PhysicalApplicationPath);

            // Verify query string parameters
            Guid uploadId;
            Guid userId;
            User user;
            try
            {
                // NeatUpload_PostBackID is only checked for presence; its value is not read below.
                if(Request.QueryString["NeatUpload_PostBackID"] == null ||
                    Request.QueryString["uploadId"] == null ||
                    Request.QueryString["userId"] == null)
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_UnknownError;
                    return;
                }

                // Verify upload ID is legit
                uploadId = new Guid(Request.QueryString["uploadId"]);
                // A malformed uploadId makes the Guid constructor throw FormatException, which
                // lands in the catch and gives 500. A well-formed id with no matching
                // drag-and-drop row gives 400.
                if(!_dragDropSession.LoadByPrimaryKey(uploadId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_UnknownError;
                    return;
                }
                // Verify user ID is legit
                userId = new Guid(Request.QueryString["userId"]);
                user = new User();
                // Same pattern for the user: a bad format gives 500 and an unknown id gives 400.
                // The loaded user is later passed as the capturing user.
                if(!user.LoadByPrimaryKey(userId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_UnknownError;
                    return;
                }
            }
            catch
            {
                // Any exception during validation is reported with the generic text and is not
                // logged.
                Response.StatusCode = 500;
                Response.Write(Properties.Resources.dragdropupload_UnknownError);
                return;
            }

            // Save files in ad-hoc mode
            if(Request.QueryString["ah"] != null)
            {
                // Ad-hoc mode needs no doc type or folder, so it branches off before those checks
                // and skips capture entirely.
                SetAsideAdHocUploadedFilesForLaterRetrieval(uploadId);
                return;
            }

            #endregion //Parameter validation

            try
            {
                #region Parameter validation

                // These checks run inside the outer try, so a malformed docTypeId ends in the
                // generic catch with the capture-failed text rather than a 400.
                if(Request.QueryString["fi"] == null ||
                    Request.QueryString["docTypeId"] == null)
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_UnknownError;
                    return;
                }

                // Verify doc type ID is legit
                docTypeId = new Guid(Request.QueryString["docTypeId"]);
                var docType = new DocType();
                if(!docType.LoadByPrimaryKey(docTypeId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_UnknownError;
                    return;
                }

                // Verify that user has permissions to doc type
                if(!VerifyPermissions(docTypeId, userId))
                {
                    // A missing add right still answers 400, with a description of its own.
                    Response.StatusCode = 400;
                    Response.StatusDescription = Properties.Resources.dragdropupload_NoPermission;
                    return;
                }

                // Get encrypted folder info from query string
                var folder = FolderInfo.CreateFromEncrypted(Request.QueryString["fi"]);

                #endregion //Parameter validation

                #region Auto-capture

                // Built once for the whole request, so every file in the batch receives the same
                // index values, including the same incremented number.
                var autoCaptureFieldValues = new Dictionary<Guid, string>();

                // Autocapture date fields
                var fields = new DocTypeFieldCollection();
                fields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
                foreach(var field in fields)
                {
                    // Dates use the field's own format with invariant culture; for example, format
                    // yyyyMMdd yields an eight-digit date string.
                    if(field.AutoCaptureDate.Value)
                    {
                        // Capture indexes for fields using today's date in the field's format
                        autoCaptureFieldValues[field.Id.Value] = DateTime.Now.ToString(field.Format, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                // Autocapture increment fields
                foreach(var field in fields)
                {
                    // This pass runs after the date pass, so a field flagged for both ends up with
                    // the incremented value in place of the date. Both branches below store the
                    // same value under the field id.
                    if(field.AutoIncrement.Value)
                    {
                        // Cover the possibility that two fields are auto-capture date and auto-increment for that date
                        if(autoCaptureFieldValues.ContainsKey(field.Id.Value))
                        {
                            autoCaptureFieldValues[field.Id.Value] = field.IncrementedValue.ToString();
                        }
                        else
                        {
                            autoCaptureFieldValues.Add(field.Id.Value, field.IncrementedValue.ToString());
                        }
                    }
                }

                // External lookups
                var externalLookups = new DocTypeFieldExternalLookupCollection();
                externalLookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
                // Lookups receive the values gathered so far, and the first element of the
                // returned collection becomes the new value set.
                autoCaptureFieldValues = externalLookups.PerformLookupsNoLineItems(autoCaptureFieldValues, false, false, true)[0];

                // Get any defaults that weren't filled in, for insertion
                DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(docTypeId, autoCaptureFieldValues, false);

                #endregion //Auto-capture

                #region File extension check

                // Runs before any file is captured, so one rejected file stops the whole batch,
                // and its own catch below handles it. It is given the keys of the upload
                // collection, which include the metadata file's key.
                UploadHelper.CheckFilesAgainstBlackList(UploadHttpModule.Files.Keys.Cast<string>().ToList());

                #endregion //File extension check


                #region Process uploaded files

                // Each file's folder is the decrypted target folder joined with the path from its
                // metadata. Path.Combine returns the second part alone when that part is rooted.
                foreach(var uploadedFileAndMetadata in GetUploadedFiles())
                {
                    var uploadedFile = uploadedFileAndMetadata.UploadedFile;

                    // Determine target directory
                    var directoryOrFilePath = Path.Combine(folder.FullPath, uploadedFileAndMetadata.Metadata.Path);

                    // Capture
                    using(var contents = uploadedFile.OpenRead())
                    {
                        // Path.GetFileName strips any client directory from the input name, while
                        // fileNameOverride carries the name from the metadata. Because the loop
                        // sits inside the try, a failure on one file aborts the remaining files,
                        // and earlier files have already been passed to capture.
                        Document.CaptureElectronicDocument(
                            reservedDocumentId: null,
                            docTypeId: docTypeId,
                            inputFileName: Path.GetFileName(uploadedFile.FileName),
                            inputFileContents: contents,
                            fieldsAndValues: autoCaptureFieldValues,
                            approvalProcesses: new Dictionary<Guid, Guid>(),
                            approvalProcessUsers: new Dictionary<Guid, Guid>(),
                            currentUser: user,
                            ipAddressOrSource: Request.UserHostAddress.ToString(),
                            folderOverrideRootedPath: directoryOrFilePath,
                            fileNameOverride: uploadedFileAndMetadata.Metadata.FileName,
                            fileSize: uploadedFile.ContentLength,
                            captureSource: TriggerType.CaptureSourceType.DragAndDropUpload,
                            skipWorkflowEvent: false,
                            logActionType: LogEntry.CaptureActionType.CaptureDragAndDrop,
                            logCodingTime: null,
                            ccEdition: new UserLicense().Edition,
                            indexNow: true,
                            totalPages: null,
                            createdFromCaptureFormTemplateId: null,
                            ensureImageOnlyPdfSearchable: true);

                    }
                }


                #endregion //Process uploaded files

            }
            catch(UploadHelper.FileTypeRejectedException ex)
            {
                // Give a useful error message and log this
                Base.Utility.Utility.LogException(ex);
                // Only rejected file types are logged, and their message is returned to the
                // client.
                Response.StatusCode = 500;
                Response.Write(ex.Message);
            }
            catch
            {
                // Give a useful error message
                Response.StatusCode = 500;
                // Every other exception, including a malformed docTypeId, gets the generic
                // capture-failed text without logging.
                Response.Write(Properties.Resources.dragdropupload_CaptureFailed);
            }
		}

        #endregion //Protected methods


        #region Private members

        /// <summary>
        /// Filled by LoadByPrimaryKey during validation. As an instance field, each page request
        /// has its own copy.
        /// </summary>
        private DragDrop _dragDropSession = new DragDrop();
        /// <summary>
        /// Set from the query string in OnLoad, and still Guid.Empty in ad-hoc mode, which returns
        /// before that assignment.
        /// </summary>
        private Guid docTypeId = Guid.Empty;

        private IEnumerable<UploadHelper.UploadedFileWithMetadata> GetUploadedFiles()
        {
            // Read the JSON metadata file
            var uploadedFiles = UploadHttpModule.Files;
            var keys = uploadedFiles.Keys;
            // keys.Get(0) assumes at least one file was posted and that the metadata listing is
            // the first key.
            var jsonFile = uploadedFiles[keys.Get(0)];

            var metadataDictionary = new Dictionary<string, string>();

            // The true flag lets the reader detect a byte-order mark to choose the encoding.
            using(var jsonReader = new StreamReader(jsonFile.OpenRead(), true))
            {
                while(!jsonReader.EndOfStream)
                {
                    string nextLine = jsonReader.ReadLine();
                    // A line shorter than four characters makes Substring throw, and a repeated id
                    // makes Add throw, so ids must be unique within the listing.
                    string guidString = nextLine.Substring(0, 4);   
                    string jsonString = nextLine.Substring(4);

                    metadataDictionary.Add(guidString, jsonString);
                }
            }

            // Pair up the uploaded files with their metadata
            var uploadedFilesWithMetadata = new List<UploadHelper.UploadedFileWithMetadata>(metadataDictionary.Count);

            // Skip key 0, which corresponds to the JSON file
            for(int i = 1; i < keys.Count; i++)
            {
                // Peel off the guid part
                var uploadedFile = uploadedFiles[keys[i]];
                // A file name shorter than four characters throws here, and a prefix missing from
                // the listing makes the lookup below throw KeyNotFoundException.
                var fileNameId = uploadedFile.FileName.Substring(0, 4);
                var fileNameGenericClientFileName = uploadedFile.FileName.Substring(4);

                // Look up metadata
                var json = metadataDictionary[fileNameId];

                // The metadata text goes in as the path argument. Callers read Metadata.Path and
                // Metadata.FileName from the resulting object.
                uploadedFilesWithMetadata.Add(new UploadHelper.UploadedFileWithMetadata(
                                                uploadedFile: uploadedFile,
                                                number: fileNameId,
                                                fileName: fileNameGenericClientFileName,
                                                path: json,
                                                length: uploadedFile.ContentLength));
            }

            // All parsing and pairing finish before this return, so a bad listing fails the call
            // before any file is processed.
            return uploadedFilesWithMetadata;
        }

        /// <summary>
        /// Saves each file under a fresh GUID name with no extension in the temp directory. It then
        /// records each file's metadata file name, saved path and length in session under uploadId
        /// for a later request.
        /// </summary>
        private void SetAsideAdHocUploadedFilesForLaterRetrieval(Guid uploadId)
        {
            try
            {
                var tempUploadDirectory = GetUploadTempDirectory(HttpContext.Current.Request.PhysicalApplicationPath);

                var savePathsFilesizes = new List<UploadHelper.UploadedFileMetadata>();

                foreach(var uploadedFileAndMetadata in GetUploadedFiles())
                {
                    var uploadedFile = uploadedFileAndMetadata.UploadedFile;

                    // GUID names keep files from different uploads apart; the client's name
                    // survives only in the session record.
                    var savePath = Path.Combine(tempUploadDirectory.FullName, Guid.NewGuid().ToString());
                    uploadedFile.SaveAs(savePath);

                    savePathsFilesizes.Add(new UploadHelper.UploadedFileMetadata(
                        fileName: uploadedFileAndMetadata.Metadata.FileName,
                        path: savePath,
                        length: uploadedFile.ContentLength));
                }

                // Save in session so it can be retrieved later
                UploadHelper.AddUploadToSession(Session, uploadId, savePathsFilesizes.ToArray());
            }
            catch(Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
                // Files saved before the failure stay in the temp directory until a later clean-up
                // removes them as older than 11 minutes.
                Response.StatusCode = 500;
                Response.Write(Properties.Resources.dragdropupload_UploadFailed);
            }
        }

        /// <summary>
        /// Returns App_Data/UploadTemp under the application folder, creating it when missing, and
        /// returns null on any failure. Only a newly created directory gets the write test: a
        /// one-byte file opened with DeleteOnClose, which is gone when the using block ends. A
        /// write failure there also yields null.
        /// </summary>
        private static DirectoryInfo GetUploadTempDirectory(string physicalApplicationPath)
        {
            try
            {
                var applicationDirectory = new DirectoryInfo(physicalApplicationPath);

                var appTempPath = Path.Combine(applicationDirectory.FullName, "App_Data", @"UploadTemp");
                var tempDirectory = new DirectoryInfo(appTempPath);
                if(!tempDirectory.Exists)
                {
                    tempDirectory = applicationDirectory.CreateSubdirectory(appTempPath);

                    // Write a test file to see if we have r/w permissions
                    using(var file = File.Create(Path.Combine(tempDirectory.FullName, "test.file"), 1, FileOptions.DeleteOnClose))
                    {
                        file.WriteByte(0);
                    }
                }

                return tempDirectory;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Passes the four optional arguments as null. The caller treats a false AllowDocAdd as no
        /// permission.
        /// </summary>
        private static bool VerifyPermissions(Guid docTypeId, Guid userId)
        {
            var perms = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, null, null, null, null);
            return perms.AllowDocAdd.Value;
        }

        /// <summary>
        /// Entry point of the background thread; the path arrives as an object because
        /// ParameterizedThreadStart takes a single object argument.
        /// </summary>
        private void CleanUp(object physicalApplicationPath)
        {
            CleanUpDragDropSessionsInDB();
            CleanUpOldDragDropUploadTempFiles((string)physicalApplicationPath);
        }

        private void CleanUpDragDropSessionsInDB()
        {
            try
            {
                // Clean up any drag & drop sessions older than 12 hours (UTC)
                var expirationDateUtc = DateTime.UtcNow;
                // Sessions last 12 hours: for a run at 18:00 UTC, rows older than 06:00 UTC that
                // day are deleted. Errors are logged and never reach the upload request, since
                // this runs on the other thread.
                expirationDateUtc = expirationDateUtc.Subtract(TimeSpan.FromHours(12));
                DragDropCollection.DeleteOlderThan(expirationDateUtc);
            }
            catch(Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
            }
        }

        private void CleanUpOldDragDropUploadTempFiles(string physicalApplicationPath)
        {
            try
            {
                // A null directory makes GetFiles throw, and the empty catch swallows that, so a
                // missing or unwritable temp folder just skips this pass.
                var tempDirectory = GetUploadTempDirectory(physicalApplicationPath);

                // Any file older than 11 minutes at this point is old (Neat can serve requests for 10 minutes)
                var expirationDateUtc = DateTime.UtcNow.AddMinutes(-11);

                // Files are compared by last write time in UTC: at 12:20, a file written at 12:08
                // is removed and one written at 12:10 is kept. ToArray gathers the list before any
                // file is deleted.
                foreach(string filePath in tempDirectory
                                 .GetFiles()
                                 .Where(x => x.LastWriteTimeUtc < expirationDateUtc)
                                 .Select(x => x.FullName)
                                 .ToArray())
                {
                    UploadHelper.RemoveUploadedFile(filePath);
                }
            }
            catch
            {
                // Ignore
            }
        }

        #endregion //Private members
    }
}
