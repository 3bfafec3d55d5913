using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Folders;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Brettle.Web.NeatUpload;
using System.IO;
using DragDropBObj = Dravobex.ContentCentral.BusinessObjects.DragDrop;

namespace Dravobex.ContentCentral.WebUI.Capture
{
    public partial class DragDropUpload : System.Web.UI.Page
    {
        DragDropBObj _dragDropSession = new DragDropBObj();
        Guid docTypeId = Guid.Empty;
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.QueryString["test"] != null)
            {
                return;
            }

            //This cleanup will also occur when the user clicks Close on the drag and drop page.  This
            //is also done here just in case something happens where the user doesn't use that button to close.
            System.Threading.ThreadStart del = new System.Threading.ThreadStart(this.CleanUpDragDropSessionsInDB);
            System.Threading.Thread thread = new System.Threading.Thread(del);
            thread.Priority = System.Threading.ThreadPriority.BelowNormal;
            thread.Start();

            try
            {
                //Validate the query string has what we need
                if (Request.QueryString["fi"] == null || Request.QueryString["uploadId"] == null || 
                    Request.QueryString["NeatUpload_PostBackID"] == null || Request.QueryString["userId"] == null ||
                    Request.QueryString["docTypeId"] == null)
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
                    return;
                }


                //Check the drag drop session
                Guid uploadId = new Guid(Request.QueryString["uploadId"]);
                if (!_dragDropSession.LoadByPrimaryKey(uploadId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
                    return;
                }

                //Check the user
                Guid userId = new Guid(Request.QueryString["userId"]);
                User user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
                    return;
                }

                //Check the doctype
                docTypeId = new Guid(Request.QueryString["docTypeId"]);
                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    Response.StatusCode = 400;
                    Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
                    return;
                }

                //Check the folder info
                FoldersInput.FolderInfo folderInfo = FoldersInput.FolderInfo.CreateFromEncrypted(Request.QueryString["fi"]);

                //Find out what the template fields are.
                DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

                //Currently we will wish to set all Auto Capture Date fields to the current time
                Dictionary<Guid, string> lookupValues = new Dictionary<Guid, string>();
                foreach (DocTypeField docTypeField in docTypeFields)
                {
                    if (docTypeField.AutoCaptureDate.Value)
                    {
                        if (lookupValues.ContainsKey((Guid)docTypeField.Id))
                            lookupValues[(Guid)docTypeField.Id] = DateTime.Now.ToString(docTypeField.Format);
                        else
                            lookupValues.Add((Guid)docTypeField.Id, DateTime.Now.ToString(docTypeField.Format));
                    }
                }
                
                //Look up values might be required for fields that feed other fields
                DocTypeFieldExternalLookupCollection extLookups = new DocTypeFieldExternalLookupCollection();
                extLookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
                lookupValues = extLookups.PerformLookupsNoLineItems(lookupValues, false, false, true)[0];

                //Add any non-explicitly set fields with their default values.
                DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(docTypeId, lookupValues, false);

                //The first file will always be the FI file.  Its used for auto incrementing the file name number.
                //We read the file line by line and create a dictionary that we can use later for file refrencing.
                NameObjectCollectionBase.KeysCollection keys = UploadHttpModule.Files.Keys;
                UploadedFile fiFile = UploadHttpModule.Files[keys.Get(0)];
                Dictionary<string, string> fiDictionary = new Dictionary<string, string>();
                using (StreamReader fiStreamReader = new StreamReader(fiFile.OpenRead(), true))
                {
                    string line, fileInfoNumber, fileName;
                    while (!fiStreamReader.EndOfStream)
                    {
                        line = fiStreamReader.ReadLine();
                        fileInfoNumber = line.Substring(0, 4);
                        fileName = line.Substring(4);

                        fiDictionary.Add(fileInfoNumber, fileName);
                    }
                }

                //Start the upload here
                for (int i = 1; i < keys.Count; i++)
                {
                    //Some of the update work that goes on here is very similar to what is done in Document.cs
                    //we must specify our own lookupValues dictionary because we are dealing with multiple files
                    //and we will want to be adding fields like the autonumber separately for each file.

                    //Auto increment is a special case.  We want to update the lookupValues dictionary for every
                    //file it loops through.
                    foreach (DocTypeField docTypeField in docTypeFields)
                    {
                        if (docTypeField.AutoIncrement.Value)
                        {
                            if (lookupValues.ContainsKey((Guid)docTypeField.Id))
                                lookupValues[(Guid)docTypeField.Id] = 
                                    docTypeField.IncrementedValue.ToString();
                            else
                                lookupValues.Add((Guid)docTypeField.Id,
                                    docTypeField.IncrementedValue.ToString());
                        }
                    }

                    UploadedFile file = UploadHttpModule.Files[keys[i]];

                    //Get the file info number then get the full folder path.  We must construct this here
                    //in order for automatic filing to work correctly.
                    String fileInfoNumber = file.FileName.Substring(0, 4);
                    String fileName = file.FileName.Substring(4);
                    String fileFolder = Path.Combine(folderInfo.FullPath, fiDictionary[fileInfoNumber]);

                    using (Stream stream = file.OpenRead())
                    {
                        Document.CaptureElectronicDocument(null, docTypeId, Path.GetFileName(file.FileName),
                        stream, lookupValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(),
                        user, Request.UserHostAddress.ToString(),
                        fileFolder, fileName, file.ContentLength, 
                        WorkflowTrigger.TriggerType.CaptureSourceType.DragAndDropUpload, false, LogEntry.CaptureActionType.CaptureDragAndDrop,
                        QCardCodingTime.PreCapture, new UserLicense().Edition, true, null, null, 
                        true, null);                
                    }
                }
            }
            catch
            {
                Response.StatusCode = 500;
                Response.StatusDescription = GetLocalResourceObject("SR_CaptureFailed").ToString();
            }
        }

        /// <summary>
        /// All drag drop upload sessions more than 12 hours old will be deleted.  This should occur even if an
        /// error is thrown.  If the delete fails, no big deal since the stale data won't be back into the drag drop
        /// session the next time the user performs a drag drop upload.
        /// </summary>
        private void CleanUpDragDropSessionsInDB()
        {
            try
            {
                DateTime dt = DateTime.UtcNow;
                dt = dt.Subtract(new TimeSpan(12, 0, 0));
                DragDropCollection.DeleteOlderThan(dt);
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
            }
        }
    }
}
