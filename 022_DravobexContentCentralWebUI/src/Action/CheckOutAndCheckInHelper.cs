/*
 * Checks documents out, checks them in, undoes check-outs and sends check-in requests for them.
 * CheckOutDocument, CheckInDocument and UndoCheckOut each start with
 * EnsurePermissionsOnDocumentCheckedOut. That check throws when the user may not act, and its out
 * flag says whether the user holds the current check-out. Check-out state is a DocumentCheckedOut
 * row looked up by document id: check-out adds one, check-in hands it to Document.ReplaceDocument
 * with a callback that marks it deleted, and undo deletes it. Check-out and undo read the client
 * address from HttpContext.Current, so they need a live web request.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using static Dravobex.ContentCentral.WebUI.Base.UploadHelper;
using Dravobex.ContentCentral.WebUI.Security;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    static class CheckOutAndCheckInHelper
    {
        /// <summary>
        /// Edit rights come from AllowDocEdit, or from AllowDocEditInApprovalQueue when the grid is
        /// the approval queue. With rights and no check-out row, it throws only if settings forbid
        /// check-out and the document has approval steps. With a row held by the current user, it
        /// sets the out flag. With a row held by someone else, it passes silently for
        /// administrators and doc type admins and throws for everyone else.
        /// </summary>
        static private void EnsurePermissionsOnDocumentCheckedOut(DocIdDocInfo docInfo, User currentUser, GridColumn.TypeOfGrid? gridType, out bool ownsDocumentCheckedOut)
        {
            // Stays false on every path that returns normally except the current user's own
            // check-out, so callers read false as "not the holder".
            ownsDocumentCheckedOut = false;
            Guid documentId = docInfo.DocId;
            Guid docTypeId = docInfo.DocTypeId;

            // Permissions are unified for this user and doc type and scoped to this one document
            // id.
            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(docTypeId, currentUser.Id.Value, new Guid?(documentId));

            // See if this document is checked out  
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            bool wasDocCheckedOut = docCheckedOut.LoadCustom(documentId);

            // Example: on the ApprovalQueue grid with AllowDocEditInApprovalQueue true and
            // AllowDocEdit false, userCanUpdateContent is true. On any other grid, or a null
            // gridType, only AllowDocEdit counts.
            bool bypassPermissionCheck = gridType == GridColumn.TypeOfGrid.ApprovalQueue && (bool)permissions.AllowDocEditInApprovalQueue;
            bool userCanUpdateContent = bypassPermissionCheck || (bool)permissions.AllowDocEdit;
            if (userCanUpdateContent)
            {
                if (!wasDocCheckedOut)
                {
                    ApprovalProcessSettings xmlSetting = new ApprovalProcessSettings();

                    // Only when settings forbid check-out during approval does any approval step
                    // (count of 1 or more) block a document that is not checked out.
                    if (xmlSetting.AllowCheckOut == false)
                    {
                        int count = ApprovalProcessStepCollection.GetCountByDocument(documentId);
                        if (count > 0)
                        {
                            throw new DocumentOnApprovalProcessException(Resources.action_checkout_DocumentOnApprovalProcess);
                        }
                    }
                }
                else if (docCheckedOut.UserId == currentUser.Id)
                {
                    // Nullable id comparison; a holder id equal to the current user's id marks
                    // ownership, which UndoCheckOut uses to pick a normal rather than a forced
                    // undo.
                    ownsDocumentCheckedOut = true;
                }
                else if (currentUser.IsAdministrator() || (bool)permissions.AllowDocTypeAdmin)
                {
                    // Administrators may force an undo of another user's check out
                }
                else
                {
                    // The document is held by another user and the current user is neither an
                    // administrator nor a doc type admin.
                    throw new CheckOutNotPermittedException(Resources.action_checkoutin_NoPermissionError);
                }
            }
            else
            {
                // Reached when neither edit permission applies, whether or not the document is
                // checked out.
                throw new CheckOutNotPermittedException(Resources.action_checkoutin_NoPermissionError);
            }
        }

        static public void CheckOutDocument(DocIdDocInfo docInfo, User currentUser, GridColumn.TypeOfGrid? gridType)
        {
            bool ownsDocCheckedOut;
            EnsurePermissionsOnDocumentCheckedOut(docInfo, currentUser, gridType, out ownsDocCheckedOut);

            Guid documentId = docInfo.DocId;

            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            // Any existing check-out row, held by this user or by another that an admin let
            // through, ends the call with no new row, version or log entry.
            if (docCheckedOut.LoadCustom(documentId))
            {
                return;
            }

            DocType docType = new DocType();
            // Loaded only to supply CatalogId and Id to the workflow trigger parameters below.
            docType.LoadByPrimaryKey(docInfo.DocTypeId);

            docCheckedOut.AddNew();
            docCheckedOut.UserId = currentUser.Id;
            docCheckedOut.DocumentId = documentId;

            try
            {
                // The version bump, workflow trigger and log entry below still run when this save
                // throws.
                docCheckedOut.Save();
            }
            catch (Exception)
            {
                // It is already checked out (multiple clicks).  Don't worry about it, we are good.
            }

            // Increment the minor version of the document and add a versions history record
            docCheckedOut.UpToDocumentByDocumentId.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOut, false);

            // Add "Content Check Out" workflow process step
            var triggerType = new Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.ContentCheckOut.DocType(null, false);
            // Guids are formatted with "N", which gives 32 hex digits without hyphens.
            triggerType.CreateServiceCommand(documentId, true, false, new Dictionary<string, string>()
            {
                { "CatalogId", docType.CatalogId.Value.ToString("N") },
                { "DocTypeId", docType.Id.Value.ToString("N") },
                { "UserId", currentUser.Id.Value.ToString("N") }
            });

            // LOG ENTRY
            LogEntry entry = new LogEntry();
            entry.AddNew();
            entry.UserId = currentUser.Id.Value;
            entry.DomainUserName = currentUser.DomainUserName;
            // Reads the current request, so this fails outside an HTTP request context.
            entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            entry.Action = LogEntry.ActionType.CheckOut.ToString();
            entry.DocumentPath = docInfo.DocPath;
            try
            {
                // A failed log save leaves the check-out, version and trigger in place.
                entry.Save();
            }
            catch(Exception)
            {
                // Suppress the error
            }
        }

        /// <summary>
        /// The permission check runs, and can throw, before the null fileData return. The file then
        /// replaces the document only when a check-out row is found for this document and the
        /// current user id. The two callbacks are handed to Document.ReplaceDocument: one marks the
        /// row deleted and one creates the check-in workflow command.
        /// </summary>
        static public void CheckInDocument(DocIdDocInfo docInfo, User currentUser, GridColumn.TypeOfGrid? gridType, UploadedFileMetadata fileData)
        {
            bool ownsDocCheckedOut;
            EnsurePermissionsOnDocumentCheckedOut(docInfo, currentUser, gridType, out ownsDocCheckedOut);

            if (fileData == null)
            {
                return;
            }

            Guid documentId = docInfo.DocId;

            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            // This lookup also passes the current user's id. When it returns false, nothing is
            // replaced and no error is raised.
            if (!docCheckedOut.LoadCustom(documentId, currentUser.Id.Value))
            {
                return;
            }

            Document.ReplaceDocument_CustomAction<DocumentCheckedOut> deleteCheckedOutRow = (dcoLocal, docId, docTypeId, catalogId) => 
            {
                dcoLocal.MarkAsDeleted();
            };

            Document.ReplaceDocument_CustomAction<DocumentCheckedOut> createServiceCommand = (dcoLocal, docId, docTypeId, catalogId) =>
            {
                var triggerType = new Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.ContentCheckIn.DocType(null, false);
                // Catalog and doc type ids come from the callback arguments supplied by
                // ReplaceDocument, so no DocType load is needed here.
                triggerType.CreateServiceCommand(docId, true, false, new Dictionary<string, string>()
                {
                    { "CatalogId", catalogId.ToString("N") },
                    { "DocTypeId", docTypeId.ToString("N") },
                    { "UserId", currentUser.Id.Value.ToString("N") }
                });
            };
            
            // Passes the uploaded file's path, name and length, with CheckIn as the version action
            // and as the log action text, and the client address.
            Document.ReplaceDocument(docCheckedOut, currentUser, fileData.Path, fileData.FileName, fileData.Length, null, deleteCheckedOutRow, createServiceCommand,
                DocumentVersion.ActionEnum.CheckIn, HttpContext.Current.Request.UserHostAddress.ToString(), LogEntry.CheckInActionType.CheckIn.ToString());
        }

        /// <summary>
        /// The else branch is also reached when the document is not checked out at all;
        /// ForceUndoCheckOutInternal then finds no row and does nothing.
        /// </summary>
        static public void UndoCheckOut(DocIdDocInfo docInfo, User currentUser, GridColumn.TypeOfGrid? gridType)
        {
            bool ownsDocCheckedOut;
            EnsurePermissionsOnDocumentCheckedOut(docInfo, currentUser, gridType, out ownsDocCheckedOut);
            if (ownsDocCheckedOut)
            {
                // Undo your own check out
                UndoCheckOutInternal(docInfo, currentUser);
            }
            else
            {
                // Force undo checkout because the user has good permissions
                ForceUndoCheckOutInternal(docInfo, currentUser);
            }
        }

        /// <summary>
        /// Deletes the current user's own check-out row, records a CheckOutUndo minor version and
        /// logs CheckInUndo. It returns early when no row matches this document and user.
        /// </summary>
        static private void UndoCheckOutInternal(DocIdDocInfo docInfo, User currentUser)
        {
            Guid documentId = docInfo.DocId;
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            if (!docCheckedOut.LoadCustom(documentId, currentUser.Id.Value))
            {
                return;
            }

            try
            {
                docCheckedOut.MarkAsDeleted();
                docCheckedOut.Save();
            }
            catch (Exception)
            {
                // It was already undone (multiple clicks).  Don't worry about it, we are good.
            }

            // Decrement the minor version of the document and add a versions history record
            bool matchKeyFieldSettings = false;
            Document doc = new Document();
            // The version record is skipped when the document row cannot be loaded; the log entry
            // is still written.
            if (doc.LoadByPrimaryKey(documentId))
            {
                doc.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOutUndo, matchKeyFieldSettings);
            }

            // LOG ENTRY
            LogEntry entry = new LogEntry();
            entry.AddNew();
            entry.UserId = currentUser.Id.Value;
            entry.DomainUserName = currentUser.DomainUserName;
            entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            entry.Action = LogEntry.CheckInActionType.CheckInUndo.ToString();
            entry.DocumentPath = docInfo.DocPath;
            try
            {
                entry.Save();
            }
            catch (Exception)
            {
                // Suppress the error
            }
        }

        /// <summary>
        /// Loads the check-out row by document id alone, whoever holds it. It notifies with the
        /// acting user's name, then deletes the row. Notification and delete share one try block,
        /// so a notification failure also skips the delete, while the version and the CheckInForce
        /// log entry still follow.
        /// </summary>
        static private void ForceUndoCheckOutInternal(DocIdDocInfo docInfo, User currentUser)
        {
            Guid documentId = docInfo.DocId;
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            if (docCheckedOut.LoadCustom(documentId))
            {
                try
                {
                    // Notify affected users
                    docCheckedOut.SendForcedCheckInNotification(currentUser.DomainUserName);
    
                    docCheckedOut.MarkAsDeleted();
                    docCheckedOut.Save();
                }
                catch (Exception)
                {
                    // It was already undone (multiple clicks).  Don't worry about it, we are good.
                }
    
                // Decrement the minor version of the document and add a versions history record
                bool matchKeyFieldSettings = false;
                Document doc = new Document();
                if (doc.LoadByPrimaryKey(documentId))
                {
                    doc.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOutUndo, matchKeyFieldSettings);
                }
    
                // LOG ENTRY
                LogEntry entry = new LogEntry();
                entry.AddNew();
                entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                entry.UserId = currentUser.Id.Value;
                entry.DomainUserName = currentUser.DomainUserName;
                // CheckInForce separates a forced undo from the holder's own CheckInUndo in the
                // log.
                entry.Action = LogEntry.CheckInActionType.CheckInForce.ToString();
                entry.DocumentPath = docInfo.DocPath;
                try
                {
                    entry.Save();
                }
                catch (Exception)
                {
                    // Suppress
                }
            }
        }

        /// <summary>
        /// Runs no permission check. Each request is sent only when a check-out row exists, and
        /// both can be sent in one call.
        /// </summary>
        static public void SendCheckOutRequestsForDocument(DocIdDocInfo docInfo, User currentUser, bool requestUserCheckIn, bool requestAdminCheckIn)
        {
            Guid documentId = docInfo.DocId;
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            bool docWasCheckedOut = docCheckedOut.LoadCustom(documentId);

            if (requestUserCheckIn && docWasCheckedOut)
            {
                docCheckedOut.SendUserCheckInRequest(currentUser.DomainUserName);
            }

            if (requestAdminCheckIn && docWasCheckedOut)
            {
                docCheckedOut.SendAdminCheckInRequest(currentUser.DomainUserName);
            }
        }
        
        /// <summary>
        /// The form data carries the check-out row's id, so the CheckIn.ascx action box that the
        /// card action loads works on that row.
        /// </summary>
        public static void AddCheckInDynamicActionToCard(ContentCard card, DocumentCheckedOut dco)
        {
            string formData = KeyValueUtility.GetFormDataForContentItemId(dco.Id.Value);
            string colName = Core.Ajax_GetLoadActionBoxUserControlString("~/CheckedOut/CheckIn.ascx", formData);
            card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_checkin.svg", Resources.md_ContentCard_Action_CheckIn, colName));
        }
    }
}
