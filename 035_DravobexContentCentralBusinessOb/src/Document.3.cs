/*
 * Moves a document to a new folder and possibly a new document type, and provides lookup and
 * capture helpers for documents. `Move` copies matching field values into the new type's fields,
 * detaches approval processes that belong to other types, and relocates each version file and
 * thumbnail inside a `DocumentMoveTransaction`. After that it queues search-index commands in
 * separate transactions, schedules or defers removal of emptied folders, and raises a workflow
 * event. The capture wrappers both delegate to `CaptureElectronicDocumentCore`; the owned variant
 * also reports which primary file path was handed over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Xml.Linq;
using System.IO;
using Dravobex.ASPNET.Controls;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Data;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.NetExt;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using System.Web.Configuration;
#pragma warning disable CS0105

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
    {
        public void Move(Guid oldDocTypeId, Guid newDocTypeId, string destDirectory,
            string baseFileName, Guid? actingUserId, Dictionary<Guid, string> mergedFields,
            string domainUserName, DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker,
            bool incrementMinorVersion, bool updateSearchIndex,
            bool processSubfoldersWhenEmptyingDeletedFolders, bool isWorkflowAction,
            bool deferEmptyFolderCleanup, DocumentMoveTransaction moveTransaction)
        {
            // Deferral is accepted only inside an ambient `Required` or `RequiresNew` scope, and
            // the check runs before anything is loaded or changed, so a rejected call leaves no
            // partial move.
            if (deferEmptyFolderCleanup)
            {
                var scopeOption = esTransactionScope.GetCurrentTransactionScopeOption();
                if (scopeOption != esTransactionScopeOption.Required &&
                    scopeOption != esTransactionScopeOption.RequiresNew)
                {
                    throw new InvalidOperationException(
                        "Deferred cleanup requires an existing save transaction.");
                }
            }

            // The cross-tree cleanup command is queued only when cleanup is deferred and the
            // folder settings enable `DeleteEmpty`. When cleanup is deferred but `DeleteEmpty` is
            // off, neither this batch nor the immediate cleanup at the end is scheduled.
            var deferCrossTreeBatch = deferEmptyFolderCleanup &&
                new XmlKeyedSection.FolderSettings().DeleteEmpty;
            DeferredFolderCleanupRequest deferredCleanupRequest = null;

            var originalFilePath = "";
            // Read while `DocTypeId` still refers to the old type. It is later passed to
            // `MoveDocumentSecondary` as the original catalog root.
            var originalCatalogCaptureBaseDestinationPath = this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath;

            // Version ids gathered here go to the new catalog's add-and-update command. The file
            // paths in the next list go to the old catalog's remove command.
            List<Guid> docsToRemoveFromListed = new List<Guid>();
            List<string> docFilesForDeleteFromListed = new List<string>();

            DocType newDt = new DocType();
            newDt.LoadByPrimaryKey(newDocTypeId);
            DocType oldDt = new DocType();
            oldDt.LoadByPrimaryKey(oldDocTypeId);

            var detachedApprovalGroups = new List<string>();

            // File moves and the after-commit callback are registered on this transaction, so they
            // are tied to the outcome of the saves made inside it.
            using (var tran = DocumentMoveTransaction.ForMove(moveTransaction))
            {
                // Field projection and approval detachment run only when the type actually
                // changes; a same-type move only relocates files.
                if (newDocTypeId != oldDocTypeId)
                {
                    //First, move the data from the fields that are in common
                    //between the old and new document types
                    Dictionary<Guid, string> projectedValues =
                        new Dictionary<Guid, string>();
                    Dictionary<Guid, FieldSelectionValue> projectedSelections =
                        new Dictionary<Guid, FieldSelectionValue>();

                    DocTypeFieldCollection existingDtfc = new DocTypeFieldCollection();
                    existingDtfc.LoadByDocTypeIdAndFieldType(oldDocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);
                    DocTypeFieldCollection newDtfc = new DocTypeFieldCollection();
                    newDtfc.LoadByDocTypeIdAndFieldType(newDocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);
                    // For each old search field, `newDtfc` is narrowed to like-named fields and
                    // the first match receives the projected value. A selection result is kept as
                    // a selection. A scalar is kept only when the caller has not supplied a merged
                    // value for that field.
                    foreach (DocTypeField existingDtf in existingDtfc)
                    {
                        newDtfc.FilterToLikeNamed(existingDtf);
                        if (newDtfc.Count > 0)
                        {
                            DocTypeField newDtf = newDtfc[0];
                            var projected = CrossCatalogTransfer.ProjectValue(this, existingDtf, newDtf);
                            if (projected.Selections != null)
                                projectedSelections.Add(newDtf.Id.Value, projected.Selections);
                            else if (!mergedFields.ContainsKey(newDtf.Id.Value))
                                projectedValues.Add(newDtf.Id.Value, projected.Scalar);
                        }

                        // The document's field collection is filtered to the old field's row so it
                        // can be deleted and saved. The previous filter is restored in `finally`,
                        // so later code sees the collection as it was.
                        String oldFilter = DocumentFieldCollectionByDocumentId.Filter;
                        try
                        {
                            // The column name and GUID value both pass through the
                            // `DataViewExpression` escape helpers before being placed in the
                            // filter string.
                            DocumentFieldCollectionByDocumentId.Filter = string.Format("{0} = '{1}'",
                                SQLHelper.DataViewExpression.EscapeColumnName("DocTypeFieldId"),
                                SQLHelper.DataViewExpression.EscapeStringValue(existingDtf.Id.Value.ToString()));
                            if (DocumentFieldCollectionByDocumentId.Count > 0)
                            {
                                var docField = DocumentFieldCollectionByDocumentId[0];
                                docField.MarkAsDeleted();
                                DocumentFieldCollectionByDocumentId.Save();
                            }
                        }
                        finally
                        {
                            DocumentFieldCollectionByDocumentId.Filter = oldFilter;
                        }
                    }
                    // The last `FilterToLikeNamed` call left `newDtfc` narrowed. Clearing the
                    // filter lets the merged-field loop below visit every field of the new type.
                    newDtfc.Filter = "";
                    existingDtfc.Save();

                    //Remove the approval process related to the old doc type
                    foreach (DocumentApprovalProcess dap in
                        DocumentApprovalProcessCollectionByDocumentId.Cast<DocumentApprovalProcess>().ToList())
                    {
                        // An approval process is kept only if its group belongs to the new type.
                        // Removed groups are named in the move's version details, with fixed text
                        // used when a group has no name.
                        var existingAppGroup = dap.UpToApprovalProcessGroupByApprovalProcessGroupId;
                        if (existingAppGroup.DocTypeId != newDocTypeId)
                        {
                            detachedApprovalGroups.Add(existingAppGroup.Name ?? "Unavailable approval group");
                            dap.MarkAsDeleted();
                        }
                    }

                    // The type is switched after the old field rows are deleted and before the
                    // projected values are applied.
                    DocTypeId = newDt.Id;

                    //Add any new fields from the doc type fields
                    foreach (DocTypeField newDtf in newDtfc)
                    {
                        string mergedFieldValue;
                        // A merged value replaces a projected selection unless the selection's
                        // `Projection` matches it exactly (ordinal). For example, a projected
                        // selection "Red" with a merged value "red" is dropped, and "red" is
                        // stored as a scalar.
                        if (mergedFields.TryGetValue(newDtf.Id.Value, out mergedFieldValue))
                        {
                            FieldSelectionValue projectedSelection;
                            if (!projectedSelections.TryGetValue(newDtf.Id.Value, out projectedSelection) ||
                                !string.Equals(projectedSelection.Projection, mergedFieldValue, StringComparison.Ordinal))
                            {
                                projectedSelections.Remove(newDtf.Id.Value);
                                projectedValues[newDtf.Id.Value] = mergedFieldValue;
                            }
                        }
                    }

                    // Scalars and selection snapshots are applied only after all fields have been
                    // projected and merged, so a merged value has already overridden any
                    // conflicting selection.
                    if (projectedValues.Count > 0)
                    {
                        foreach (var projected in projectedValues)
                        {
                            this.SetFieldData(projected.Key, projected.Value);
                        }
                    }
                    foreach (var selection in projectedSelections)
                    {
                        this.SetFieldSelectionSnapshot(selection.Key, selection.Value);
                    }
                }
                // The modified time is stamped and the document saved even when the type is
                // unchanged.
                ModifiedUtc = DateTime.UtcNow;
                Save();

                DocumentVersionFileCollection docVersionFileColl = new DocumentVersionFileCollection();

                docVersionFileColl.LoadCustom(Id.Value);

                // In deferred mode, the folder identity is taken from the last file enumerated.
                // For example, with three version files the third one's folder and path are used.
                if (deferCrossTreeBatch)
                {
                    DocumentVersionFile sourceFolderIdentity = null;
                    foreach (DocumentVersionFile identityFile in docVersionFileColl)
                    {
                        sourceFolderIdentity = identityFile;
                    }

                    // A move with no version files queues no deferred cleanup. Otherwise, a
                    // missing folder id, a missing version id or an unloadable path throws, and
                    // the surrounding transaction is not completed.
                    if (sourceFolderIdentity != null)
                    {
                        if (!sourceFolderIdentity.DocumentFolderId.HasValue ||
                            !sourceFolderIdentity.DocumentVersionId.HasValue)
                        {
                            throw new InvalidOperationException(
                                "Original cleanup folder identity required.");
                        }

                        var originalPath = new DocumentPath();
                        if (!originalPath.LoadByDocumentVersion(
                            sourceFolderIdentity.DocumentVersionId.Value))
                        {
                            throw new InvalidOperationException(
                                "Original cleanup path required.");
                        }

                        var ascendantId = sourceFolderIdentity.DocumentFolderId.Value;
                        // Parent folders are captured from the old directory against the old
                        // type's catalog, before the files move, so the queued request still
                        // describes the source tree.
                        var ascendants = CaptureDeferredCleanupParents(
                            FilePath.GetDirectory(originalPath.DocPath),
                            oldDt.UpToCatalogByCatalogId);
                        deferredCleanupRequest = new DeferredFolderCleanupRequest(
                            ascendantId,
                            FilePath.GetDirectory(originalPath.DocPath),
                            oldDocTypeId,
                            processSubfoldersWhenEmptyingDeletedFolders,
                            0,
                            null,
                            null,
                            false,
                            ascendants,
                            -1);
                        // The cleanup command is saved inside the move transaction and targets the
                        // old catalog.
                        var td = new ServiceCommand();
                        td.SetFolderCommandRemoveEmptyFoldersAfterMoveAtomic(
                            oldDt.CatalogId.Value,
                            deferredCleanupRequest);
                        td.Save();
                    }
                }

                //Make a new folder structure for the new location
                DocumentFolder df = DocumentFolder.AddFolderAndParents(destDirectory, folderTracker);

                // `df` above is the destination folder, created with its parents, and assigned to
                // every file that actually moves. `destFilePath` and `originalBaseName` keep the
                // last file's values after the loop.
                String destFilePath = null;
                String originalBaseName = null;
                // Each file's target path is first built with the `false` flag and compared to its
                // current path. Only on a mismatch is the path rebuilt with `true`, the folder,
                // base name and file name updated, the directory created, and the move registered
                // on the transaction.
                foreach (DocumentVersionFile dvf in docVersionFileColl)
                {
                    DocumentPath dp = new DocumentPath();
                    dp.LoadByDocumentVersion(dvf.DocumentVersionId.Value);

                    originalFilePath = dp.DocPath;
                    originalBaseName = dp.BaseName;

                    destFilePath = FilePath.ConstructFilePath(Path.Combine(destDirectory, baseFileName),
                        dvf.UpToDocumentVersion.VersionMajor.Value, false);
                    if (destFilePath != originalFilePath)
                    {
                        destFilePath = FilePath.ConstructFilePath(Path.Combine(destDirectory, baseFileName),
                            dvf.UpToDocumentVersion.VersionMajor.Value, true);
                        dvf.DocumentFolderId = df.Id.Value;

                        dvf.BaseName = baseFileName;

                        dvf.DocName = Path.GetFileName(destFilePath);

                        var destinationLocationDir = FilePath.GetDirectory(destFilePath);
                        if (!Directory.Exists(destinationLocationDir))
                        {
                            Directory.CreateDirectory(destinationLocationDir);
                        }

                        tran.MoveFile(originalFilePath, destFilePath);
                    }

                    // The original path is always sent for removal from the old catalog. When the
                    // catalogs differ, the destination path is sent as well. If the file did not
                    // move, both entries are the same path.
                    docFilesForDeleteFromListed.Add(originalFilePath);
                    if (newDt.CatalogId.Value != oldDt.CatalogId.Value)
                    {
                        docFilesForDeleteFromListed.Add(destFilePath);
                    }

                    docsToRemoveFromListed.Add(dvf.DocumentVersionId.Value);

                    //Now deal with the thumbnail, if any
                    String srcThumbNailPath = dvf.DocumentVersionThumbnail.ThumbnailPath;
                    // The thumbnail's new path is built from the file's destination and saved. The
                    // thumbnail file is moved only if it still exists on disk.
                    if (!String.IsNullOrEmpty(srcThumbNailPath))
                    {
                        string destThumbNailPath =
                            dvf.DocumentVersionThumbnail.ConstructAndSaveThumbnailPath(destFilePath,
                            Path.GetExtension(srcThumbNailPath), false);
                        if (File.Exists(srcThumbNailPath))
                        {
                            tran.MoveFile(srcThumbNailPath, destThumbNailPath);
                        }
                    }
                }

                // Persists the folder, base name and file name changes made in the loop.
                docVersionFileColl.Save();

                //Now add a major version for the doc and save it
                if (incrementMinorVersion)
                {
                    // A minor version records the move only when requested. Its details name the
                    // old and new catalog and type and, if any were detached, append a list such
                    // as "Approval assignments removed: Finance, Legal."
                    DocumentVersion dv = AddVersionMinor(domainUserName,
                        DocumentVersion.ActionEnum.Move, isWorkflowAction);
                    var moveDetails = string.Format(
                        ResourceFiles.LocalizedResources.SR_Document_Move_Details,
                        oldDt.UpToCatalogByCatalogId.Name,
                        oldDt.Name,
                        newDt.UpToCatalogByCatalogId.Name,
                        newDt.Name);
                    if (detachedApprovalGroups.Count > 0)
                    {
                        moveDetails += " Approval assignments removed: " +
                            string.Join(", ", detachedApprovalGroups) + ".";
                    }

                    dv.XmlKeyValuePairs = DetailsToXml(moveDetails);
                    dv.Save();
                }

                // The comparison ignores case and uses the last file's paths. The new catalog root
                // and the document id are read now and captured, and `MoveDocumentSecondary` runs
                // only after the transaction commits.
                if (string.Compare(originalFilePath, destFilePath, true) != 0)
                {
                    var secondaryCatalogRoot =
                        newDt.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                    var secondaryDocumentId = Id.Value;
                    tran.AfterCommit(() =>
                    {
                        MoveDocumentSecondary(originalFilePath, destFilePath,
                            originalCatalogCaptureBaseDestinationPath,
                            secondaryCatalogRoot, originalBaseName, baseFileName,
                            secondaryDocumentId);
                    });
                }
                // Reached only when every step above succeeded. An exception anywhere earlier
                // skips it.
                tran.Complete();
            }

            // Index updates run after the move transaction, each in its own scope and timed under
            // its own diagnostics stage. Removal uses file paths against the old catalog; addition
            // uses version ids against the new catalog. The scopes are completed even when
            // `updateSearchIndex` is false.
            using (Diagnostics.BulkPropertySaveTiming.Measure(Diagnostics.BulkPropertySaveStage.MoveCatalogRemove))
            {
                using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
                {
                    if (updateSearchIndex)
                    {
                        ServiceCommand sc = new ServiceCommand();
                        sc.SetCatalogCommandRemoveListedAtomic(oldDt.CatalogId.Value, docFilesForDeleteFromListed);
                        sc.Save();
                    }
                    ts.Complete();
                }
            }

            using (Diagnostics.BulkPropertySaveTiming.Measure(Diagnostics.BulkPropertySaveStage.MoveCatalogAdd))
            {
                using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
                {
                    if (updateSearchIndex)
                    {
                        ServiceCommand sc = new ServiceCommand();
                        sc.SetCatalogCommandAddAndUpdateListedAtomic(newDt.CatalogId.Value, docsToRemoveFromListed);
                        sc.Save();
                    }
                    ts.Complete();
                }
            }

            //Finally, set the service to delete whatever folders are left empty
            using (Diagnostics.BulkPropertySaveTiming.Measure(Diagnostics.BulkPropertySaveStage.EmptyFolderCleanup))
            {
                // Immediate cleanup is attached to `moveTransaction`'s commit and starts from the
                // last original file path. In deferred mode, cleanup relies on the command queued
                // earlier instead.
                if (!deferEmptyFolderCleanup) // If not false, then we are deferring
                {
                    DocumentMoveTransaction.AfterCommit(moveTransaction, () =>
                    {
                        DocumentFolder.DeleteEmptyFolderByDeletedFile(originalFilePath,
                            processSubfoldersWhenEmptyingDeletedFolders, oldDocTypeId);
                    });
                }
            }

            // The workflow event is raised only for the Professional and Hosting editions and only
            // when the type changed.
            UserLicense ul = new UserLicense();
            if (ul.Edition == ContentCentralEdition.Professional ||
                ul.Edition == ContentCentralEdition.Hosting)
            {
                //Queue a new doc management workflow event if this is enabled

                if (oldDocTypeId != newDocTypeId)
                {
                    // The identifiers are written with the "N" format, 32 hex digits without
                    // hyphens. `UserId` is added only when an acting user is known.
                    // `CaptureFormat` is the extension of `baseFileName`, including its dot.
                    var eventEntry = new WorkflowTrigger.ContentDocTypeChange.DocType(null, false);

                    var buildProps = new Dictionary<string, string>();
                    buildProps.Add("CatalogId", UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
                    buildProps.Add("DocTypeId", DocTypeId.Value.ToString("N"));
                    if (actingUserId.HasValue)
                    {
                        buildProps.Add("UserId", actingUserId.Value.ToString("N"));
                    }
                    buildProps.Add("CaptureFormat", Path.GetExtension(baseFileName));
                    buildProps.Add("DocTypeFieldValues", this.FieldsAndSelectionsByIdToXml());

                    Dictionary<Guid, Guid> approvalProcessUsers;
                    var approvalProcesses = this.GetApprovalProcesses(out approvalProcessUsers);

                    buildProps.Add("ApprovalProcesses", ApprovalProcessesToXml(
                        approvalProcesses, approvalProcessUsers));

                    eventEntry.CreateServiceCommand(Id.Value, true, false, buildProps);
                }
            }
        }

        /// <summary>
        /// It takes the document types numeric field format and returns how that number should appear as a string.
        /// ie. if doc types new number format is 'N0' then the number would take the (nnn,nnn,nnn) appearance.
        /// </summary>
        /// <param name="newDtf">Doctype Field</param>
        internal static string GetNumericFieldFormat(DocTypeField newDtf)
        {
            // `DecimalLength` null or zero counts as no decimals. With group separators: 2 gives
            // "N2", none gives "N0". Without separators: 3 gives "0" plus ".000", which is
            // "0.000", and none gives "0".
            var format = "";
            if (newDtf.UseNumberGroupSeparator == true)
            {
                format = "N";
                if (newDtf.DecimalLength > 0)
                {
                    format += newDtf.DecimalLength;
                }
                else
                {
                    format += "0";
                }
            }
            else
            {
                format = "0";
                if (newDtf.DecimalLength > 0)
                {
                    format += ".".PadRight(newDtf.DecimalLength.Value + 1, '0');
                }
            }

            return format;
        }

        /// <summary>
        /// Adds the specified document to a catalog. Does NOT save the record though.
        /// </summary>
        public static Document AddDocToCatalog(Guid? reservedDocumentId,
            Guid docTypeId, String baseFileName, String filePath, Boolean importDocFieldDataIfNewToCatalog,
            User createdByUser, DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            Document doc = new Document();
            DocType dt = new DocType();
            dt.LoadByPrimaryKey(docTypeId);

            // A document already recorded at `filePath` is returned as loaded, with none of the
            // setup below. Only a new record gets ids, timestamps, creator and version file data.
            if (!doc.LoadByDocPath(filePath))
            {
                doc.AddNew();

                // A reserved id is used only when present and not `Guid.Empty`; otherwise the id
                // from `AddNew` stays.
                if (reservedDocumentId.HasValue &&
                    reservedDocumentId.Value != Guid.Empty)
                {
                    doc.Id = reservedDocumentId.Value;
                }

                doc.ImportDocFieldData = importDocFieldDataIfNewToCatalog;
                doc.CreatedUtc = DateTime.UtcNow;
                doc.ModifiedUtc = DateTime.UtcNow;
                doc.DocTypeId = dt.Id.Value;
                // Creator fields are set only for a user with a non-empty id, and the same domain
                // name is stamped on the current major version.
                if (createdByUser != null)
                {
                    if (createdByUser.Id.HasValue == true)
                    {
                        if (createdByUser.Id.Value != Guid.Empty)
                        {
                            doc.CreatedByUserId = createdByUser.Id.Value;
                            doc.CreatedByDomainUserName = createdByUser.DomainUserName;
                            doc.CurrentVersionMajor.DomainUserName = createdByUser.DomainUserName;
                        }
                    }
                }

                //This will dig through the file path and find/create the DocumentFolder records and their DocumentProperyValue records.
                //It also tracks the current DocumentFolderId and when it finds itself in the path it will record this Id as the
                //Document's.CurrentVersionMajor.DocumentFolder so that when it tries to remove empty folders it can
                //stop at the Document's.CurrentVersionMajor.DocumentFolder.
                doc.CurrentVersionMajor.SetDocPath(filePath, folderTracker);

                // The new version file starts with empty full text, marked as not ready for
                // indexing, and its creation time matches the document's.
                doc.CurrentVersionMajor.NewVersionFile.BaseName = baseFileName;
                doc.CurrentVersionMajor.NewVersionFile.DocumentVersionFullText.FullText = "";
                doc.CurrentVersionMajor.NewVersionFile.FullTextForIndex = false;
                doc.CurrentVersionMajor.CreatedUtc = doc.CreatedUtc;
            }

            return doc;
        }

        public static Guid? GetDocumentId(String docPath)
        {
            Document doc = new Document();
            // Returns null when no document is recorded at the path.
            if (doc.LoadByDocPath(docPath))
            {
                return doc.Id;
            }

            return null;
        }

        public static Guid? GetDocCurrentVersionMajorId(Guid docId)
        {
            Document doc = new Document();
            // Returns null when the document does not exist; otherwise the id of its current major
            // version.
            if (doc.LoadByPrimaryKey(docId))
            {
                return doc.CurrentVersionMajor.Id;
            }

            return null;
        }

        public static string GetDocPathByDocId(Guid docId)
        {
            // The document must exist: reading `.Value` on a null result throws
            // `InvalidOperationException`. An empty string is returned when the version has no
            // path record.
            var id = GetDocCurrentVersionMajorId(docId).Value;
            DocumentPath docPath = new DocumentPath();
            if (docPath.LoadByDocumentVersion(id))
            {
                return docPath.DocPath;
            }

            return "";
        }

        public static Boolean Exists(Guid docId)
        {
            // Counts matching rows rather than loading the entity; any count above zero means the
            // document exists.
            DocumentQuery docQuery = new DocumentQuery();
            docQuery.Where(docQuery.Id == docId);
            docQuery.es.CountAll = true;
            if ((int)docQuery.ExecuteScalar() > 0)
            {
                return true;
            }
            return false;
        }

        public static Document CaptureElectronicDocument(Guid? reservedDocumentId, Guid docTypeId,
            String inputFileName, Stream inputFileContents,
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<Guid, Guid> approvalProcesses,
            Dictionary<Guid, Guid> approvalProcessUsers,
            User currentUser, String ipAddressOrSource,
            string folderOverrideRootedPath, string fileNameOverride, long fileSize,
            WorkflowTrigger.TriggerType.CaptureSourceType captureSource,
            Boolean skipWorkflowEvent,
            LogEntry.CaptureActionType logActionType, QCardCodingTime? logCodingTime,
            ContentCentralEdition ccEdition,
            bool indexNow, int? totalPages,
            Guid? createdFromCaptureFormTemplateId = null,
            bool ensureImageOnlyPdfSearchable = true,
            IDictionary<Guid, FieldSelectionValue> fieldSelections = null)
        {
            // Both primary-file callbacks are passed as null, so no ownership handover takes
            // place. `ensureImageOnlyPdfSearchable` and `fieldSelections` are forwarded as given.
            return CaptureElectronicDocumentCore(reservedDocumentId, docTypeId, inputFileName,
                inputFileContents, fieldsAndValues, approvalProcesses, approvalProcessUsers,
                currentUser, ipAddressOrSource, folderOverrideRootedPath, fileNameOverride,
                fileSize, captureSource, skipWorkflowEvent, logActionType, logCodingTime,
                ccEdition, indexNow, totalPages, createdFromCaptureFormTemplateId,
                ensureImageOnlyPdfSearchable, null, null, fieldSelections);
        }

        /// <summary>
        /// Captures a document while transferring primary-file ownership on the
        /// request thread so deferred web-publication artifacts survive both
        /// immediate and background indexing.
        /// </summary>
        internal static Document CaptureElectronicDocumentOwned(Guid? reservedDocumentId,
            Guid docTypeId, String inputFileName, Stream inputFileContents,
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<Guid, Guid> approvalProcesses,
            Dictionary<Guid, Guid> approvalProcessUsers,
            User currentUser, String ipAddressOrSource,
            string folderOverrideRootedPath, string fileNameOverride, long fileSize,
            WorkflowTrigger.TriggerType.CaptureSourceType captureSource,
            Boolean skipWorkflowEvent,
            LogEntry.CaptureActionType logActionType, QCardCodingTime? logCodingTime,
            ContentCentralEdition ccEdition,
            bool indexNow, int? totalPages,
            Guid? createdFromCaptureFormTemplateId,
            Action<string, string> primaryFileWillCreate,
            Action<string, string, FileStream> primaryFileOwned,
            out string ownedPrimaryFilePath)
        {
            // Always passes `true` for `ensureImageOnlyPdfSearchable` and no field selections. The
            // caller's `primaryFileOwned` callback is wrapped so the owned path is recorded before
            // the callback runs.
            string ownedPath = null;
            try
            {
                return CaptureElectronicDocumentCore(reservedDocumentId, docTypeId,
                    inputFileName, inputFileContents, fieldsAndValues, approvalProcesses,
                    approvalProcessUsers, currentUser, ipAddressOrSource,
                    folderOverrideRootedPath, fileNameOverride, fileSize, captureSource,
                    skipWorkflowEvent, logActionType, logCodingTime, ccEdition, indexNow,
                    totalPages, createdFromCaptureFormTemplateId, true, primaryFileWillCreate,
                    (path, root, stream) =>
                    {
                        // Stored before the caller's callback runs, so the path is reported even
                        // if that callback throws.
                        ownedPath = path;
                        if (primaryFileOwned != null)
                            primaryFileOwned(path, root, stream);
                    }, null);
            }
            finally
            {
                // Assigned in `finally` so the out parameter is set on both success and failure.
                // It stays null if the core never handed over a primary file.
                ownedPrimaryFilePath = ownedPath;
            }
        }


    }

}
