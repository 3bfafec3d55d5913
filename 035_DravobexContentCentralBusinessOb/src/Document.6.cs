/*
 * Handles a document's related records, replaces its file and queues its workflow commands. Each
 * child-collection property lazily loads the rows whose DocumentId matches this document, shares
 * the document's connection name and registers with the post-save list, so saving the document
 * also saves what was loaded; assigning null drops the cache. ReplaceDocumentCore creates a new
 * major version, moves the replacement file into place, can import PDF form fields, backs up the
 * file, saves, builds a thumbnail, queues a catalog command and writes an audit entry. With no
 * move transaction, most failures are only logged; with one, they are rethrown and follow-up work
 * waits for AfterCommit. The workflow method compares original and current field and approval
 * values to build the command parameters, and the folder method splits the document folder below
 * its catalog root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dravobex.ASPNET.Controls;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
	{
		#region Collections

		/// <summary>
		/// The getter builds the collection on first access only and caches it, so later gets run
		/// no query. Setting the connection name and registering the post-save come before the
		/// load, so the collection is saved with the document even when nothing was loaded. For an
		/// unsaved document (null Id) the collection stays empty and gets no DocumentId foreign-key
		/// entry.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCompletionCollection ApprovalProcessCompletionCollectionByDocumentId
        {
			get
			{
				if (_ApprovalProcessCompletionCollectionByDocumentId == null)
				{
					_ApprovalProcessCompletionCollectionByDocumentId = new ApprovalProcessCompletionCollection();
					_ApprovalProcessCompletionCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCompletionCollectionByDocumentId", _ApprovalProcessCompletionCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_ApprovalProcessCompletionCollectionByDocumentId.Query.Where(_ApprovalProcessCompletionCollectionByDocumentId.Query.DocumentId == this.Id);
						_ApprovalProcessCompletionCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessCompletionCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _ApprovalProcessCompletionCollectionByDocumentId;
			}
		
			set
			{
				// The setter accepts only null, which drops the cache. Removing the post-save
				// entry stops the collection from being saved with the document, and the next get
				// reloads from the database. When nothing is cached, the call does nothing and
				// raises no change notification.
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_ApprovalProcessCompletionCollectionByDocumentId != null)
				{
					this.RemovePostSave("ApprovalProcessCompletionCollectionByDocumentId");
					_ApprovalProcessCompletionCollectionByDocumentId = null;
					
					this.OnPropertyChanged("ApprovalProcessCompletionCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Built the same way as the completion collection: lazily queried by DocumentId, saved
		/// with the document, with the foreign-key entry added only once Id is known.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessStatusCollection ApprovalProcessStatusCollectionByDocumentId
        {
			get
			{
				if (_ApprovalProcessStatusCollectionByDocumentId == null)
				{
					_ApprovalProcessStatusCollectionByDocumentId = new ApprovalProcessStatusCollection();
					_ApprovalProcessStatusCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStatusCollectionByDocumentId", _ApprovalProcessStatusCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_ApprovalProcessStatusCollectionByDocumentId.Query.Where(_ApprovalProcessStatusCollectionByDocumentId.Query.DocumentId == this.Id);
						_ApprovalProcessStatusCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStatusCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _ApprovalProcessStatusCollectionByDocumentId;
			}
		
			set
			{
				// Any non-null value throws. Null only forgets the cached collection and its
				// post-save link; pending unsaved changes in it are then no longer saved with the
				// document.
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_ApprovalProcessStatusCollectionByDocumentId != null)
				{
					this.RemovePostSave("ApprovalProcessStatusCollectionByDocumentId");
					_ApprovalProcessStatusCollectionByDocumentId = null;
					
					this.OnPropertyChanged("ApprovalProcessStatusCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Lazily loads the step rows for this document on first get. The cached instance is
		/// returned after that, even if rows are later added in the database.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessStepCollection ApprovalProcessStepCollectionByDocumentId
        {
			get
			{
				if (_ApprovalProcessStepCollectionByDocumentId == null)
				{
					_ApprovalProcessStepCollectionByDocumentId = new ApprovalProcessStepCollection();
					_ApprovalProcessStepCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepCollectionByDocumentId", _ApprovalProcessStepCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_ApprovalProcessStepCollectionByDocumentId.Query.Where(_ApprovalProcessStepCollectionByDocumentId.Query.DocumentId == this.Id);
						_ApprovalProcessStepCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStepCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _ApprovalProcessStepCollectionByDocumentId;
			}
		
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_ApprovalProcessStepCollectionByDocumentId != null)
				{
					this.RemovePostSave("ApprovalProcessStepCollectionByDocumentId");
					_ApprovalProcessStepCollectionByDocumentId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Step history rows for this document, loaded once and saved together with the document
		/// through the post-save registration.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessStepHistoryCollection ApprovalProcessStepHistoryCollectionByDocumentId
        {
			get
			{
				if (_ApprovalProcessStepHistoryCollectionByDocumentId == null)
				{
					_ApprovalProcessStepHistoryCollectionByDocumentId = new ApprovalProcessStepHistoryCollection();
					_ApprovalProcessStepHistoryCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepHistoryCollectionByDocumentId", _ApprovalProcessStepHistoryCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_ApprovalProcessStepHistoryCollectionByDocumentId.Query.Where(_ApprovalProcessStepHistoryCollectionByDocumentId.Query.DocumentId == this.Id);
						_ApprovalProcessStepHistoryCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStepHistoryCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _ApprovalProcessStepHistoryCollectionByDocumentId;
			}
		
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_ApprovalProcessStepHistoryCollectionByDocumentId != null)
				{
					this.RemovePostSave("ApprovalProcessStepHistoryCollectionByDocumentId");
					_ApprovalProcessStepHistoryCollectionByDocumentId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepHistoryCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Unlike the collections, this is a single related entity. It is registered with
		/// SetPostOneSave, and no foreign-key entry is added, so a new unsaved document gets an
		/// empty DocumentS whose DocumentId is not filled in here.
		/// </summary>
		[XmlIgnore]
		public DocumentS DocumentS
        {
			get
			{
				if (_DocumentS == null)
				{
					_DocumentS = new DocumentS();
					_DocumentS.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentS", _DocumentS);
					
					if (this.Id != null)
					{
						_DocumentS.Query.Where(_DocumentS.Query.DocumentId == this.Id);
						_DocumentS.Query.Load();
					}
				}
				
				return _DocumentS;
			}
			
			set
			{
				// Only null is allowed; it removes the one-to-one post-save link and clears the
				// cached entity so the next get queries again.
				if (value != null) throw new Exception("'value' Must be null");
					
				if (_DocumentS != null)
				{ 
					this.RemovePostOneSave("DocumentS");
					_DocumentS = null;
					
					this.OnPropertyChanged("DocumentS");
				}
			} 		
		}

		/// <summary>
		/// Lazily loaded approval-process assignments of this document, sharing its connection and
		/// saved after it.
		/// </summary>
		[XmlIgnore]
		public DocumentApprovalProcessCollection DocumentApprovalProcessCollectionByDocumentId
        {
			get
			{
				if (_DocumentApprovalProcessCollectionByDocumentId == null)
				{
					_DocumentApprovalProcessCollectionByDocumentId = new DocumentApprovalProcessCollection();
					_DocumentApprovalProcessCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentApprovalProcessCollectionByDocumentId", _DocumentApprovalProcessCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_DocumentApprovalProcessCollectionByDocumentId.Query.Where(_DocumentApprovalProcessCollectionByDocumentId.Query.DocumentId == this.Id);
						_DocumentApprovalProcessCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_DocumentApprovalProcessCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _DocumentApprovalProcessCollectionByDocumentId;
			}
		
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_DocumentApprovalProcessCollectionByDocumentId != null)
				{
					this.RemovePostSave("DocumentApprovalProcessCollectionByDocumentId");
					_DocumentApprovalProcessCollectionByDocumentId = null;
					
					this.OnPropertyChanged("DocumentApprovalProcessCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Checked-out records for this document, loaded on first get. Clearing it with null is the
		/// only way to force a fresh query.
		/// </summary>
		[XmlIgnore]
		public DocumentCheckedOutCollection DocumentCheckedOutCollectionByDocumentId
        {
			get
			{
				if (_DocumentCheckedOutCollectionByDocumentId == null)
				{
					_DocumentCheckedOutCollectionByDocumentId = new DocumentCheckedOutCollection();
					_DocumentCheckedOutCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentCheckedOutCollectionByDocumentId", _DocumentCheckedOutCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_DocumentCheckedOutCollectionByDocumentId.Query.Where(_DocumentCheckedOutCollectionByDocumentId.Query.DocumentId == this.Id);
						_DocumentCheckedOutCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_DocumentCheckedOutCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _DocumentCheckedOutCollectionByDocumentId;
			}
		
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_DocumentCheckedOutCollectionByDocumentId != null)
				{
					this.RemovePostSave("DocumentCheckedOutCollectionByDocumentId");
					_DocumentCheckedOutCollectionByDocumentId = null;
					
					this.OnPropertyChanged("DocumentCheckedOutCollectionByDocumentId");
				}
			} 
		}

		/// <summary>
		/// Field-value rows of this document, loaded lazily by DocumentId and saved with the
		/// document.
		/// </summary>
		[XmlIgnore]
		public DocumentFieldCollection DocumentFieldCollectionByDocumentId
        {
			get
			{
				if (_DocumentFieldCollectionByDocumentId == null)
				{
					_DocumentFieldCollectionByDocumentId = new DocumentFieldCollection();
					_DocumentFieldCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentFieldCollectionByDocumentId", _DocumentFieldCollectionByDocumentId);
					
					if (this.Id != null)
					{
						_DocumentFieldCollectionByDocumentId.Query.Where(_DocumentFieldCollectionByDocumentId.Query.DocumentId == this.Id);
						_DocumentFieldCollectionByDocumentId.Query.Load();

						// Auto-hookup Foreign Keys
						_DocumentFieldCollectionByDocumentId.fks.Add("DocumentId", this.Id);
					}
				}

				return _DocumentFieldCollectionByDocumentId;
			}
		
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (_DocumentFieldCollectionByDocumentId != null)
				{
					this.RemovePostSave("DocumentFieldCollectionByDocumentId");
					_DocumentFieldCollectionByDocumentId = null;
					
					this.OnPropertyChanged("DocumentFieldCollectionByDocumentId");
				}
			} 
		}

		#endregion		

        /// <summary>
        /// Replaces the file of the document behind documentRelated. With owner null, it works
        /// directly and turns most failures into log entries. With an owner transaction, the file
        /// move runs through the owner, most failures are rethrown, and the backup, thumbnail and
        /// pre-catalog action are deferred to AfterCommit. expectedCurrentMajorId must have a value
        /// whenever owner is given, because .Value on a null Guid? throws
        /// InvalidOperationException.
        /// </summary>
        static void ReplaceDocumentCore<T>(T documentRelated, User currentUser, string filePathToMove, string fileName, long fileSize,
            Action<string> postFileMoveCustomAction, ReplaceDocument_CustomAction<T> preSaveCustomAction, ReplaceDocument_CustomAction<T> preCatalogCommandCustomAction,
            DocumentVersion.ActionEnum documentVersionAction, string logIPAddress, string logAction, DocumentMoveTransaction owner, Guid? expectedCurrentMajorId) where T : IRelatedToDocument
        {
            // Without a transaction the document adds its own major version. With one,
            // DocumentVersion.AddNewMajor gets the owner and the expected current major id, and
            // the result becomes the current major version.
            if (owner == null)
            {
                documentRelated.UpToDocumentByDocumentId.AddVersionMajor(currentUser.DomainUserName, documentVersionAction);
            }
            else
            {
                documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor = DocumentVersion.AddNewMajor(documentRelated.DocumentId.Value, currentUser.DomainUserName, documentVersionAction, owner, expectedCurrentMajorId.Value);
            }
            // The new version's file record, with its size, is saved before the file is moved. If
            // the move later fails, this record still exists without content, as the log message
            // below states.
            documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.FileSize = fileSize;
            documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.Save();

            string docPath = documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.GetDocPath();
            // Change extension to be that of the replacement document file
            string extension = System.IO.Path.GetExtension(fileName);
            // The compare is ordinal and case-sensitive. For example, a docPath ending ".pdf" and
            // a fileName "scan.PDF" give ".PDF", which differs, so ChangeExtension is called, and
            // docPath then takes its returned path.
            if (System.IO.Path.GetExtension(docPath) != extension)
            {
                // Change the document version file extension to match that of the document being used
                docPath = documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.ChangeExtension(extension);
            }

            // Move the file to its new location
            try
            {
                if (owner == null)
                {
                    File.Move(filePathToMove, docPath);
                }
                else
                {
                    // from within the move transaction it has to happen immediately
                    owner.MoveFile(filePathToMove, docPath);
                }
                // The custom action gets the final docPath and runs inside the try, so an
                // exception it throws is treated like a failed move.
                if (postFileMoveCustomAction != null) postFileMoveCustomAction(docPath);
            }
            catch (Exception fileMoveEx)
            {
                // Without an owner, execution continues after logging. The form import, save and
                // audit steps below still run, against a path that may hold no file.
                if (owner != null) throw; // the enclosing move transaction owns the outcome; do not swallow
                // Best-effort by design: the new version has already been saved, so the failed move
                // is logged rather than rethrown.
                try
                {
                    LogHelper.Log(string.Format(
                        "Document.ReplaceDocument() - failed to move the replacement file into place for document {0} ('{1}' -> '{2}'); the new document version has no file content. Exception: {3}",
                        documentRelated.DocumentId, filePathToMove, docPath, fileMoveEx.Message),
                        TraceEventType.Error, "Imaging");
                }
                catch { /* logging is best-effort; never replace the primary path with a logger exception */ }
            }

            // Extract fields from form
            if (documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.IsCaptureForm.Value)
            {
                // When the move failed, opening docPath fails here too. That exception is
                // swallowed unless an owner is present.
                try
                {
                    using (PDFDocument pdfDocument = new PDFDocument(docPath))
                    {
                        pdfDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";
                        // The form's fields come back keyed by field name. The doc type and the
                        // version form's FormTypeEnum decide how they are read.
                        Dictionary<string, string> fieldsFromForm = DocTypeCaptureForm.GetFormFields(pdfDocument,
                            documentRelated.UpToDocumentByDocumentId.DocTypeId.Value, documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                        // This check runs before the signature count or any field value is written
                        // to the document or its version form.
                        DocTypeCaptureForm.RejectUnsafeFormFieldValues(fieldsFromForm);

                        int signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDocument);
                        documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;

                        // Only Search-type, non-line-item doc-type fields are candidates for
                        // matching form field names.
                        DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                        docTypeFields.LoadByDocTypeIdAndFieldType(documentRelated.UpToDocumentByDocumentId.DocTypeId.Value, DocTypeFieldType.Search,
                            DocTypeFieldLineItemType.NonLineItem);

                        // Starts from all current values (line items included), so fields the form
                        // does not mention keep their existing values.
                        Dictionary<Guid, string> dFields = documentRelated.UpToDocumentByDocumentId.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                        foreach (KeyValuePair<string, string> kvp in fieldsFromForm)
                        {
                            // Names match case-insensitively, and the first match wins. For
                            // example, form entry "invoice no" = "42" and a doc-type field
                            // "Invoice No" with Id G set dFields[G] = "42". Form entries with no
                            // matching field are skipped here.
                            DocTypeField docTypeField = docTypeFields.FirstOrDefault(x =>
                                string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                            if (docTypeField != null) dFields[docTypeField.Id.Value] = kvp.Value;
                        }
                        documentRelated.UpToDocumentByDocumentId.SetFieldsAndValues(dFields);

                        // The XML stores every field read from the form, including names that
                        // matched no doc-type field.
                        documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = FieldsByNameToXml(fieldsFromForm);

                        // Only the version form is saved here; the document and its new field
                        // values are saved later, in the update block.
                        documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.Save();
                    }
                }
                catch
                {
                    // Best-effort import for normal callers; inside a move transaction
                    // the failure is not swallowed.
                    if (owner != null) throw;
                }
            }

            // Backup the document
            if (owner == null)
            {
                // Without a transaction, the backup copy to the catalog's capture base path is
                // made at once, and any exception it throws is not caught here.
                CopyToDocumentSecondary(docPath, documentRelated.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                    documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName, documentRelated.DocumentId.Value);
            }
            else
            {
                // Inside a transaction, the copy is deferred until commit and wrapped so that its
                // failure is only logged as a warning.
                owner.AfterCommit(() => RunOptionalReplacementAction(() => CopyToDocumentSecondary(docPath,
                    documentRelated.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                    documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName, documentRelated.DocumentId.Value)));
            }

            try
            {
                // Update
                documentRelated.UpToDocumentByDocumentId.ModifiedUtc = DateTime.UtcNow;
                // The document is saved before the related object, and the ids handed to the
                // custom actions are read after that save.
                documentRelated.UpToDocumentByDocumentId.Save();
                Guid documentId = documentRelated.DocumentId.Value;
                Guid docTypeId = documentRelated.UpToDocumentByDocumentId.DocTypeId.Value;
                Guid catalogId = documentRelated.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value;
                if (preSaveCustomAction != null) preSaveCustomAction(documentRelated, documentId, docTypeId, catalogId);
                // The pre-save action has already run, so whatever it changed on documentRelated
                // is stored by this save.
                documentRelated.Save();

                // Create a thumbnail
                if (owner == null)
                {
                    // The thumbnail is built from the file at docPath after the save. Failures
                    // here fall through to the outer catch and are logged.
                    documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath, false);
                }
                else
                {
                    owner.AfterCommit(() => RunOptionalReplacementAction(() => documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath, false)));
                }

                // Perform the custom action prior to queueing the catalog command
                if (preCatalogCommandCustomAction != null)
                {
                    if (owner == null)
                    {
                        preCatalogCommandCustomAction(documentRelated, documentId, docTypeId, catalogId);
                    }
                    else
                    {
                        // Deferred actions capture documentRelated and the ids read above. They
                        // run after commit and do not roll back the replace.
                        owner.AfterCommit(() => RunOptionalReplacementAction(() => preCatalogCommandCustomAction(documentRelated, documentId, docTypeId, catalogId)));
                    }
                }
                // Queues one catalog add-and-update command naming only the new current major
                // version of this document.
                try
                {
                    ServiceCommand serviceCommand = new ServiceCommand();
                    serviceCommand.AddNew();
                    List<Guid> listedAtomicDocumentMajorVersionIds = new List<Guid>();
                    listedAtomicDocumentMajorVersionIds.Add(documentRelated.UpToDocumentByDocumentId.CurrentVersionMajor.Id.Value);
                    serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(documentRelated.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value,
                        listedAtomicDocumentMajorVersionIds);
                    serviceCommand.Save();
                }
                catch
                {
                    // Without an owner, a failure to queue is ignored silently; no log entry is
                    // written for it.
                    if (owner != null) throw;
                    // Best-effort by design: failing to queue the catalog command must not fail the replace.
                }
            }
            catch (Exception postMoveSaveEx)
            {
                // This catch also covers exceptions thrown by the pre-save and pre-catalog custom
                // actions, and by the thumbnail step when no owner is present.
                if (owner != null) throw; // the enclosing move transaction owns the outcome; do not swallow
                // Best-effort by design: the new version file is already in place, so the failed
                // save is logged rather than rethrown.
                try
                {
                    LogHelper.Log(string.Format(
                        "Document.ReplaceDocument() - failed to save the replaced document {0}; its metadata, thumbnail, or re-index command may not reflect the new version. Exception: {1}",
                        documentRelated.DocumentId, postMoveSaveEx.Message),
                        TraceEventType.Error, "Imaging");
                }
                catch { /* logging is best-effort */ }
            }

            // Without an owner, the audit entry is written even after the earlier steps failed and
            // were only logged. Its DocumentPath is the final docPath, after any extension change.
            LogEntry logEntry = new LogEntry();
            logEntry.AddNew();
            logEntry.IPAddress = logIPAddress;
            logEntry.UserId = currentUser.Id.Value;
            logEntry.DomainUserName = currentUser.DomainUserName;
            logEntry.Action = logAction;
            logEntry.DocumentPath = docPath;
            try
            {
                logEntry.Save();
            }
            catch (Exception logSaveEx)
            {
                // Without an owner, a failed audit save is written to the log without a category,
                // unlike the other messages, which use "Imaging".
                if (owner != null) throw; // enclosing move transaction owns the overall outcome; do not mask it
                // Best-effort by design: the document replace has already succeeded, so failing
                // to record the audit-trail entry must not surface as an error to the user.
                try
                {
                    LogHelper.Log(string.Format(
                        "Document.ReplaceDocument() - failed to save the audit-trail LogEntry for document {0} (action {1}, path {2}); the replace will not appear in the audit trail. Exception: {3}",
                        documentRelated.DocumentId, logAction, docPath, logSaveEx.Message),
                        TraceEventType.Error);
                }
                catch { /* logging is best-effort */ }
            }
        }

        /// <summary>
        /// Runs deferred post-commit work. Any exception it throws is logged as a warning and never
        /// propagated, and a failure inside logging is swallowed too.
        /// </summary>
        static void RunOptionalReplacementAction(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                try { LogHelper.Log(ex, TraceEventType.Warning, "Imaging"); }
                catch { /* logging is best-effort */ }
            }
        }

		/// <summary>
		/// Convenience overload that passes requireWorkflowQueueSuccess = false, so failing to
		/// queue either workflow command is not reported to the caller.
		/// </summary>
		public static void AddContentFieldAndApprovalProcessQueryWorkflowAction(Document doc,
			User currentUser, Dictionary<Guid, string> dFieldsOriginal = null,
			Dictionary<Guid, string> dFieldsFromDoc = null, Dictionary<Guid, Guid> dApprovalProcessesOriginal = null,
			Dictionary<Guid, Guid> approvalProcessesFromUi = null, Dictionary<Guid, Guid> approvalProcessUsersFromUi = null,
			System.Collections.Generic.IDictionary<Guid, FieldSelectionValue> originalFieldSelections = null)
		{
			AddContentFieldAndApprovalProcessQueryWorkflowAction(doc, currentUser, dFieldsOriginal, dFieldsFromDoc,
				dApprovalProcessesOriginal, approvalProcessesFromUi, approvalProcessUsersFromUi, originalFieldSelections, false);
		}

        /// <summary>
        /// Queues two workflow commands for the document, one for content-field changes and one for
        /// approval-process assignment. Any argument left null is filled from the document's
        /// current state, so passing no originals makes every current value count as unchanged.
        /// </summary>
        public static void AddContentFieldAndApprovalProcessQueryWorkflowAction(Document doc,
            User currentUser, Dictionary<Guid, string> dFieldsOriginal, 
            Dictionary<Guid, string> dFieldsFromDoc, Dictionary<Guid, Guid> dApprovalProcessesOriginal,
            Dictionary<Guid, Guid> approvalProcessesFromUi, Dictionary<Guid, Guid> approvalProcessUsersFromUi,
			System.Collections.Generic.IDictionary<Guid, FieldSelectionValue> originalFieldSelections, bool requireWorkflowQueueSuccess)
        {
			// The original values include line-item fields, while the current values default to
			// non-line-item fields only.
			dFieldsOriginal = dFieldsOriginal ?? doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
			dFieldsFromDoc = dFieldsFromDoc ?? doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
            if (dApprovalProcessesOriginal == null)
            {
                Dictionary<Guid, Guid> approvalProcessUsers;
                // Only the process map is kept; the user map returned through out is not used.
                dApprovalProcessesOriginal = doc.GetApprovalProcesses(out approvalProcessUsers);
            }

            WorkflowTrigger.ContentField.Update wfContentFieldUpdate = new WorkflowTrigger.ContentField.Update(null, false);
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
				// When original selection values are given, they are merged into the XML by field
				// id; otherwise the XML holds plain values only.
				parameters.Add("OriginalDocTypeFieldValues", originalFieldSelections == null
					? FieldsByIdToXml(dFieldsOriginal)
					: FieldSelectionXml.AddById(FieldsByIdToXml(dFieldsOriginal), originalFieldSelections));
                parameters.Add("DocTypeFieldValues", FieldSelectionXml.AddById(FieldsByIdToXml(dFieldsFromDoc), doc.GetFieldSelectionValues()));
                Dictionary<Guid, string> dFieldsUpdated = new Dictionary<Guid, string>();
                // A field counts as updated when it is new or its text differs. For example,
                // original {A:"1"} and current {A:"2", B:"x"} give updated {A:"2", B:"x"}. Fields
                // present only in the original are not reported.
                foreach (KeyValuePair<Guid, string> kvp in dFieldsFromDoc)
                {
                    if (!dFieldsOriginal.ContainsKey(kvp.Key) || (dFieldsOriginal.ContainsKey(kvp.Key) && dFieldsOriginal[kvp.Key] != kvp.Value))
                        dFieldsUpdated.Add(kvp.Key, kvp.Value);
                }
                // A field whose selection changed is also reported when its text is equal, but
                // only if it exists in the current values and was not added already.
                if (originalFieldSelections != null)
                {
                    foreach (KeyValuePair<Guid, FieldSelectionValue> selection in doc.GetFieldSelectionValues())
                    {
                        FieldSelectionValue originalSelection;
                        if (!originalFieldSelections.TryGetValue(selection.Key, out originalSelection)
                            || !FieldSelectionValue.ContentEquals(originalSelection, selection.Value))
                        {
                            if (dFieldsFromDoc.ContainsKey(selection.Key) && !dFieldsUpdated.ContainsKey(selection.Key))
                                dFieldsUpdated.Add(selection.Key, dFieldsFromDoc[selection.Key]);
                        }
                    }
                }
				parameters.Add("paramDocTypeFieldsUpdated", FieldSelectionXml.AddById(FieldsByIdToXml(dFieldsUpdated), doc.GetFieldSelectionValues()));
                parameters.Add("UserId", currentUser.Id.Value.ToString("N"));
                // A false result throws only when success is required; otherwise execution
                // continues to the approval command.
                if (!wfContentFieldUpdate.TryCreateServiceCommand(doc.Id.Value,
					true, false, parameters) && requireWorkflowQueueSuccess)
				{
					throw new InvalidOperationException("The required field-update workflow command could not be queued.");
				}
            }

            WorkflowTrigger.ApprovalProcessQuery.AssignmentUpdate wfApprovalProcessQueryAssignmentUpdate = new WorkflowTrigger.ApprovalProcessQuery.AssignmentUpdate(null, false);
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // With choices from the client, the full UI set is sent together with just the
                // entries whose process differs from the original or is new. Each changed entry
                // takes its user from the UI user map when one is there.
                if (approvalProcessesFromUi != null)
                {
					parameters.Add("ApprovalProcesses", ApprovalProcessesToXml(approvalProcessesFromUi, approvalProcessUsersFromUi));
                    Dictionary<Guid, Guid> dApprovalProcessesUpdated = new Dictionary<Guid, Guid>();
                    Dictionary<Guid, Guid> dApprovalProcessUsersUpdated = new Dictionary<Guid, Guid>();
                    foreach (KeyValuePair<Guid, Guid> kvp in approvalProcessesFromUi)
                    {
						if (!dApprovalProcessesOriginal.ContainsKey(kvp.Key)
							|| (dApprovalProcessesOriginal.ContainsKey(kvp.Key) && dApprovalProcessesOriginal[kvp.Key] != kvp.Value))
						{
							dApprovalProcessesUpdated.Add(kvp.Key, kvp.Value);
							// approvalProcessUsersFromUi is read with no null check whenever
							// approvalProcessesFromUi is non-null.
							if (approvalProcessUsersFromUi.ContainsKey(kvp.Key))
								dApprovalProcessUsersUpdated.Add(kvp.Key, approvalProcessUsersFromUi[kvp.Key]);
						}
                    }
					parameters.Add("paramApprovalProcessesUpdated", ApprovalProcessesToXml(dApprovalProcessesUpdated, dApprovalProcessUsersUpdated));
                }
                else
                {
                    // No selections from client, default UI down to sending user & 1st approval process found
                    Dictionary<Guid, Guid> selectedApprovalProcessesForSend = new Dictionary<Guid, Guid>();
                    Dictionary<Guid, Guid> selectedApprovalProcessUsersForSend = new Dictionary<Guid, Guid>();
                    // This branch loads the approval groups of the document's doc type. Each
                    // process loaded for a group is keyed by the group id and paired with the
                    // current user. No "paramApprovalProcessesUpdated" parameter is added on this
                    // path.
                    ApprovalProcessGroupCollection approvalProcessGroups = new ApprovalProcessGroupCollection();
                    approvalProcessGroups.LoadByDocType(doc.DocTypeId.Value);
                    foreach (ApprovalProcessGroup approvalProcessGroup in approvalProcessGroups)
                    {
                        ApprovalProcessCollection approvalProcesses = new ApprovalProcessCollection();
                        approvalProcesses.LoadByAssignmentGroup(approvalProcessGroup.Id.Value);
                        foreach (ApprovalProcess approvalProcess in approvalProcesses)
                        {
                            selectedApprovalProcessesForSend.Add(approvalProcessGroup.Id.Value, approvalProcess.Id.Value);
                            selectedApprovalProcessUsersForSend.Add(approvalProcessGroup.Id.Value, currentUser.Id.Value);
                        }
                    }
                    parameters.Add("ApprovalProcesses", ApprovalProcessesToXml(selectedApprovalProcessesForSend, selectedApprovalProcessUsersForSend));
                    // This branch also queues a catalog add-and-update command for the document's
                    // current major version before the workflow command.
                    ServiceCommand serviceCommand = new ServiceCommand();
                    List<Guid> listedAtomicDocumentMajorVersionIds = new List<Guid>();
                    listedAtomicDocumentMajorVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
                    serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value,
                        listedAtomicDocumentMajorVersionIds);
                    serviceCommand.Save();
                }
                parameters.Add("UserId", currentUser.Id.Value.ToString("N"));
                // As with the field command, a false result becomes an exception only when
                // requireWorkflowQueueSuccess is true.
                if (!wfApprovalProcessQueryAssignmentUpdate.TryCreateServiceCommand(doc.Id.Value,
                    true, false, parameters) && requireWorkflowQueueSuccess)
				{
					throw new InvalidOperationException("The required approval-assignment workflow command could not be queued.");
				}
            }
        }

        /// <summary>
        /// Returns the document folder's segments below the matching catalog root. When the catalog
        /// has several roots, the root's last folder name is prepended, optionally with its full
        /// path. With nullSafe, a document whose folder is unset or under no catalog root gives an
        /// empty path instead of an exception.
        /// </summary>
        public string[] GetLogicalRelativeFolderPathStartingBelowRoot(bool includeFolderPathInRootWhenMultipleRoots = false, bool nullSafe = false)
        {
            // Reading DocumentS may load the one-to-one record on first access. The catalog
            // folders come through its catalog reference.
            string docFolder = DocumentS.DocFolder;

            CatalogFolderToCatalogCollection catalogFolders = DocumentS.UpToCatalogByCatalogId.CatalogFolderToCatalogCollectionByCatalogId;
            // The first root that prefixes the folder case-insensitively is used; unless nullSafe,
            // First throws InvalidOperationException if no root matches.
            if (nullSafe && docFolder == null)
                return new string[0];
            // The comparison is a case-insensitive string prefix test on the raw folder text, and
            // catalog folders are tried in collection order.
            CatalogFolderToCatalog catalogFolder = nullSafe
                ? catalogFolders.FirstOrDefault(x => docFolder.StartsWith(x.Folder, StringComparison.InvariantCultureIgnoreCase))
                : catalogFolders.First(x => docFolder.StartsWith(x.Folder, StringComparison.InvariantCultureIgnoreCase));
            // Only reachable with nullSafe, when FirstOrDefault found no matching root.
            if (catalogFolder == null)
                return new string[0];
            string rootFolder = catalogFolder.Folder;
            string relative = FilePath.GetRelativePath(rootFolder, docFolder);
            // The relative path is split on the platform separator, dropping empty segments. For
            // example, on Windows, root "C:\Root" and folder "C:\Root\A\B" give ["A", "B"] if
            // GetRelativePath returns "A\B".
            List<string> relativeArray = new List<string>(relative.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries));
            bool multipleRoots = catalogFolders.Count > 1;
            if (multipleRoots)
            {
                // Empty entries are removed, so a trailing separator is ignored. "C:\Root\" gives
                // "Root", and with the flag set it becomes "Root (C:\Root\)", which turns the
                // example into ["Root (C:\Root\)", "A", "B"].
                string dirRoot = rootFolder.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
                if (includeFolderPathInRootWhenMultipleRoots) dirRoot += $" ({catalogFolder.Folder})";
                relativeArray.Insert(0, dirRoot);
            }
            return relativeArray.ToArray();
        }
	}
}
