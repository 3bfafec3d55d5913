/*
 * Loads the document behind the current action item, checks that the user may rename it, and
 * carries out the rename. One private method resolves the item either as a post-scan document
 * (coding queues) or as a regular document with its current major version. For regular documents
 * it also verifies rename permission. Both the initial load and the Ajax submit call this method,
 * so the lookup and checks run again at submit time. The initial load fills the view with the
 * current file name. The submit cleans the new name, keeps the original extension, applies the
 * change through the document's own update or move, and logs renames of regular documents.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.IO;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Default presenter for the Action/Rename control.
    /// </summary>
    public class RenamePresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">
        /// A reference to the <see cref="RenameView_I"/> instance for this control.
        /// </param>
        public RenamePresenter(RenameView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;

            if (!isAjax)
            {
                this.InitCurrentItem();
            }
        }

        #region Private Methods

        #region GetDocumentAndVerifyPermission
        /// <summary>
        /// Returns the document as an object together with several out values. The isPostScan flag
        /// tells callers whether to cast it to PostScanDocument or to Document. Every failure
        /// throws an Exception carrying a resource message, which stops both the load and the
        /// submit.
        /// </summary>
        private object GetDocumentAndVerifyPermission(
            out bool isPostScan,
            out Guid? docVersionId,
            out Guid docTypeId,
            out string versionDocPath)
        {
            Guid? contentItemId = GetCurrentActionItemId();

            if (!contentItemId.HasValue)
            {
                throw new Exception(Resources.exception_CannotLoadDocument);
            }

            // Get the document
            Object document;
            // Coding queue items are loaded as post-scan documents keyed by the item id, and they
            // have no version id.
            if (this._localView.ContentLocation.Value == TypeOfGrid.CodingQueue ||
                this._localView.ContentLocation == TypeOfGrid.AdminCodingQueue)
            {
                PostScanDocument doc = new PostScanDocument();

                if (!doc.LoadByPrimaryKey(contentItemId.Value))
                {
                    throw new Exception(Resources.exception_CannotLoadDocument);
                }

                isPostScan = true;
                docVersionId = null;
                docTypeId = doc.DocTypeId.Value;
                versionDocPath = doc.DocumentPath;

                document = doc;
            }
            else
            {
                Document doc = GetDocumentFromIdByContentLocation(contentItemId);

                // Loads the current major version onto the document so that its id and path can be
                // read.
                doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);

                docVersionId = doc.CurrentVersionMajor.Id.Value;

                Document theDoc = new Document();

                DocumentVersion version = new DocumentVersion();

                // The version record supplies the document path used below to find the document
                // that carries the doc type.
                if (!version.LoadByPrimaryKey(docVersionId.Value))
                {
                    throw new Exception(string.Format(Resources.exception_CannotLoadDocumentVersionFormat, docVersionId.Value));
                }

                versionDocPath = version.GetDocPath();

                DocumentVersionFile file = new DocumentVersionFile();

                Guid versionMajorId = version.GetVersionMajorId().Value;

                // The version file must load for the major version id; otherwise the rename is
                // refused with an exception.
                if (!file.LoadByPrimaryKey(versionMajorId))
                {
                    throw new Exception(string.Format(Resources.exception_CannotLoadDocumentVersionFileFormat, versionMajorId));
                }

                // The document is loaded again by path, and its doc type and id drive the
                // permission lookup.
                if (!theDoc.LoadByDocPath(versionDocPath))
                {
                    throw new Exception(string.Format(Resources.exception_CannotLoadDocumentFormat, versionDocPath));
                }

                docTypeId = theDoc.DocTypeId.Value;

                Guid userId = this._currentUser.Id.Value;
                Guid? docId = theDoc.Id.Value;

                DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(
                    docTypeId: docTypeId, 
                    userId: userId,
                    docId: docId,
                    postScanDocId: null,
                    preloadedCreatorPermission: null,
                    preloadedDocCreatedByUserId: null
                );

                // Rename is allowed anywhere by meta-edit permission, or by field-edit permission
                // when the item is in the approval queue. For example, a user with only field-edit
                // rights can rename from the approval queue but not from search.
                bool hasRenamePermission = ((this._localView.ContentLocation == TypeOfGrid.ApprovalQueue
                    && docTypePermission.AllowFieldEditInApprovalQueue.Value == true) ||
                    (docTypePermission.AllowDocMetaEdit.Value == true));

                if (!hasRenamePermission)
                {
                    throw new Exception(Resources.action_rename_NoPermissionError);
                }

                isPostScan = false;
                // The document loaded by path, not the one first looked up, is the one returned to
                // callers.
                document = theDoc;
            }

            return document;
        }
        #endregion GetDocumentAndVerifyPermission

        #region InitCurrentItem
        private void InitCurrentItem()
        {
            bool isPostScan;
            Guid? docVersionId;
            Guid docTypeId;
            string versionDocPath;

            // Throws when the item cannot be loaded or the rename is refused, so the view is never
            // filled in that case.
            Object document = this.GetDocumentAndVerifyPermission(out isPostScan, out docVersionId, out docTypeId, out versionDocPath);

            string fileName;

            if (isPostScan)
            {
                // A post-scan document's name is the last segment of its stored path.
                fileName = System.IO.Path.GetFileName(((PostScanDocument)document).DocumentPath);
            }
            else
            {
                // A regular document takes the base name of its current major version's file.
                fileName = ((Document)document).CurrentVersionMajor.DocumentVersionFile.BaseName;
            }

            this._localView.OriginalDocumentName = fileName;
            // Both fields start with the same name, so the text box opens prefilled with the
            // current name.
            this._localView.NewDocumentName = fileName;
        }
        #endregion InitCurrentItem

        #endregion Private Methods

        #region Public Methods

        #region Ajax_GetContent
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Clean up the new filename and ensure it isn't blank.

            string cleanedNewFileName = PathUtility.SubstituteInvalidFileNameChars(
                this._localView.NewDocumentName.Trim(),
                "_"
            );

            // Invalid characters become underscores rather than being dropped, so only a blank or
            // whitespace-only entry is rejected here.
            if (String.IsNullOrEmpty(cleanedNewFileName))
            {
                throw new Exception(Resources.action_rename_EnterName);
            }

            // Get the currently stored document and do the actual rename.

            string fileExtension = System.IO.Path.GetExtension(this._localView.OriginalDocumentName);

            bool isPostScan;
            Guid? docVersionId;
            Guid docTypeId;
            string versionDocPath;

            // The document and its permission are resolved again, because this Ajax presenter
            // skipped the initial load.
            Object document = this.GetDocumentAndVerifyPermission(out isPostScan, out docVersionId, out docTypeId, out versionDocPath);

            // The original extension always wins. With an original name of report.pdf, both final
            // and final.txt become final.pdf. If the original has no extension, the input is kept
            // as typed.
            if (!String.IsNullOrEmpty(fileExtension))
            {
                cleanedNewFileName = System.IO.Path.ChangeExtension(cleanedNewFileName, fileExtension);
            }

            // A post-scan document is updated with its unchanged doc type and a new path in the
            // same folder.
            if (isPostScan)
            {
                ((PostScanDocument)document).Update(
                    docTypeId,
                    docTypeId,
                    System.IO.Path.Combine(FilePath.GetDirectory(versionDocPath), cleanedNewFileName)
                );
            }
            else
            {
                Document docCasted = (Document)document;
                // The folder of the current major version is reused, so the move keeps the doc
                // type and folder and changes only the file name.
                string versionMajorPath = FilePath.GetDirectory(docCasted.CurrentVersionMajor.GetDocPath());

                docCasted.Move(
                    docTypeId,
                    docTypeId,
                    versionMajorPath,
                    cleanedNewFileName,
                    this._currentUser.Id.Value,
                    new Dictionary<Guid, string>(),
                    this._currentUser.DomainUserName,
                    null, true, true, true, false
                );

                // Log everything
                LogEntry log = new LogEntry();
                // Only regular-document renames get a log entry. It is written after the move, so
                // it records the path as it reads after the move.
                log.AddNew();

                log.Action = LogEntry.ActionType.Rename.ToString();
                log.DocumentPath = docCasted.CurrentVersionMajor.GetDocPath();
                log.DomainUserName = this._currentUser.DomainUserName;
                log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                log.UserId = this._currentUser.Id.Value;

                // A failed log save is swallowed, so the rename itself still reports success.
                try
                {
                    log.Save();
                }
                catch (Exception)
                {
                }
            }

            // Once the dialog closes, the action box reloads this same control.
            string jsAfterClose = this.GetActionBoxReloadScript("~/Action/Rename.ascx");

            // Reports the item as processed and advances document detail, without removing the
            // card.
            return this.GetContentForContentItemEndCycle(
                jsAfterClose,
                currentActionItemWasSuccessfullyProcessed: true,
                removeCardOnProcessSuccess: false,
                advanceDocumentDetailOnProcessSuccess: true,
                actionSourceWasContentCard: false
            );
        }
        #endregion Ajax_GetContent

        #endregion Public Methods

        #region Private Properties
        private RenameView_I _localView { get; set; }
        #endregion Private Properties
    }
}
