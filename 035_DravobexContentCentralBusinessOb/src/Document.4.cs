using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.LoaderProvider;
using Dravobex.NetExt;
using Intuit.Ipp.LinqExtender;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using System.IO;
using System.Security.Cryptography;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Transaction = Intuit.Ipp.Data.Transaction;
using System.Net;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Dravobex.ContentCentral.BusinessObjects.Google;
using System.DirectoryServices;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Imaging;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class Document : esDocument, IIndexFieldData
	{
		/// <summary>
		/// Captures one uploaded file into its DocType's catalog. Fields are completed and split
		/// first, then the path is built, then the document rows and the file are written in one
		/// transaction. Indexing, secondary copy, audit, workflow and OCR queueing run after the
		/// commit.
		/// </summary>
		static Document CaptureElectronicDocumentCore(Guid? reservedDocumentId, Guid docTypeId, string inputFileName, Stream inputFileContents,
									Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, Guid> approvalProcesses, Dictionary<Guid, Guid> approvalProcessUsers, User currentUser,
									string ipAddressOrSource, string folderOverrideRootedPath, string fileNameOverride,
									long fileSize, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool skipWorkflowEvent,
									LogEntry.CaptureActionType logActionType, QCardCodingTime? logCodingTime
									, Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition ccEdition
									, bool indexNow
									, int? totalPages
									, Guid? createdFromCaptureFormTemplateId
									, bool ensureImageOnlyPdfSearchable
									, Action<string, string> primaryFileWillCreate
									, Action<string, string, FileStream> primaryFileOwned
									// Caller-supplied typed field selections, keyed by field id.
									// Optional (null/empty = no selection fields in this capture).
									, IDictionary<Guid, FieldSelectionValue> fieldSelections = null
									)
		{
			DocType upToDocTypeByDocTypeId = new DocType();
			upToDocTypeByDocTypeId.LoadByPrimaryKey(docTypeId);

			#region Check input for empty fields

			// Selections only add a value for a field the caller left out. A value already in
			// fieldsAndValues is kept, and the selection is matched against it further down.
			if (fieldSelections != null)
			{
				foreach (var sel in fieldSelections)
				{
					if (!fieldsAndValues.ContainsKey(sel.Key))
					{
						fieldsAndValues.Add(sel.Key, sel.Value.Projection);
					}
				}
			}

			Dictionary<Guid, string> lineItemFieldsAndValues;
			// Line item fields are split out before folder and file names are built. Only regular
			// fields can then drive the path, placeholders and version tracking. The returned
			// dictionary replaces the caller's one.
			fieldsAndValues = SeparateRegularAndLineItemFields(docTypeId, fieldsAndValues, out lineItemFieldsAndValues);

			// DWG content is made seekable so the extractor below can read it and the
			// file can still be written out afterwards.
			if (DwgAttributeExtractor.IsDwgFile(inputFileName) && inputFileContents != null && !inputFileContents.CanSeek)
			{
				// The whole stream is buffered in memory. A large DWG from a non-seekable source
				// therefore costs its full size in RAM.
				var seekable = new MemoryStream();
				inputFileContents.CopyTo(seekable);
				seekable.Position = 0;
				inputFileContents = seekable;
			}

			// PDF metadata extraction: populates searchable fields matching standard
			// PDF metadata keys. Unreadable streams never block the capture.
			if (PdfMetadataExtractor.IsPdfFile(inputFileName) && inputFileContents != null)
			{
				try
				{
					// The extractors read the same stream in turn and the file is copied from it
					// afterwards. No Position reset is visible here, so a reader that leaves the
					// stream at its end would make the copy write fewer bytes.
					var metadata = PdfMetadataExtractor.ExtractMetadata(inputFileContents, inputFileName);
					PdfMetadataExtractor.PopulateMatchingFields(docTypeId, fieldsAndValues, metadata, inputFileName);
				}
				catch { } // extraction is best-effort; capture must never fail over it
			}
			
			// CAD/DWG attribute extraction: populates searchable fields matching
			// standard DWG metadata keys. Unreadable streams never block the capture.
			if (DwgAttributeExtractor.IsDwgFile(inputFileName) && inputFileContents != null)
			{
				try
				{
					var attributes = DwgAttributeExtractor.ExtractAttributes(inputFileContents, inputFileName);
					DwgAttributeExtractor.PopulateMatchingFields(docTypeId, fieldsAndValues, attributes, inputFileName);
				}
				catch { } // extraction is best-effort; capture must never fail over it
			}

			// Office file extraction (.docx / .xlsx / .pptx): populates searchable
			// fields matching standard document property keys. Unreadable streams
			// never block the capture.
			if (OfficeMetadataExtractor.IsOfficeFile(inputFileName) && inputFileContents != null)
			{
				try
				{
					var officeMetadata = OfficeMetadataExtractor.ExtractMetadata(inputFileContents, inputFileName);
					OfficeMetadataExtractor.PopulateMatchingFields(docTypeId, fieldsAndValues, officeMetadata, inputFileName);
				}
				catch { } // extraction is best-effort; capture must never fail over it
			}

			// Match the caller-supplied selections against the effective field values.
			fieldSelections = FieldSelectionSnapshotTransfer.MatchEffectiveValues(fieldSelections, fieldsAndValues);

			#endregion

			#region Create Folders And Copy To Capture Directory

			string fileName = "";
			string destinationDirectory = ""; 

			//Build a folder path
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker newFolderBuilderTracker = null;
			// Folder building uses the regular field values only. The DocType id and catalog base
			// path come from the DocType loaded above, so an unknown docTypeId fails here on
			// Id.Value.
			var builtUpFolder = DocTypeFolderBuildItemCollection.BuildFolderPath(upToDocTypeByDocTypeId.Id.Value,
																				 fieldsAndValues,
																				 upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
																				 folderOverrideRootedPath,
																				 true,
																				 out newFolderBuilderTracker);

			//Add the file name
			string inputFileNameWithoutPath = Path.GetFileName(inputFileName);

			fileName = DocTypeFileBuildItemCollection.BuildFileName(upToDocTypeByDocTypeId.Id.Value, fieldsAndValues, inputFileNameWithoutPath, fileNameOverride);

			// The name as built, before any suffix added for uniqueness, is what AddDocToCatalog
			// receives. destinationDirectory holds the full file path despite its name.
			var possiblyNonUniqueFileName = fileName;
			destinationDirectory = Path.Combine(builtUpFolder, fileName);
			// ConstructFilePath is given a start value of 1. The unique result is the path that is
			// written, logged and indexed below.
			destinationDirectory = FilePath.ConstructFilePath(destinationDirectory, upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1);

	#endregion
			
			Document doc = null;
			// The document rows and the primary file are created together. If the copy throws,
			// Complete is skipped and the database work is rolled back.
			using(DatabaseTransactionScope c = new DatabaseTransactionScope())
			{
				//Add Document
				doc = AddDocToCatalog(reservedDocumentId, upToDocTypeByDocTypeId.Id.Value, possiblyNonUniqueFileName, destinationDirectory, false, currentUser, newFolderBuilderTracker);

				// Placeholders for non-capture fields are added before values are set, so those
				// fields get rows too. Because of ref, fieldsAndValues now also holds them for
				// version tracking and the workflow command.
				DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref fieldsAndValues, doc.DocTypeId.Value);
				
				foreach (var fieldAndValue in fieldsAndValues)
				{
					if (fieldSelections != null)
					{
						if (fieldSelections.ContainsKey(fieldAndValue.Key))
						{
							// Fields that have a selection get no plain field data here. They are
							// written as a snapshot further down instead.
							continue;
						}
					}
					doc.SetFieldData(fieldAndValue.Key, fieldAndValue.Value);
				}

				if (lineItemFieldsAndValues.Count > 0)
				{
					foreach (var kvp in lineItemFieldsAndValues)
					{
						doc.SetFieldData(kvp.Key, kvp.Value);
					}
				}
				

				doc.ModifiedUtc = DateTime.UtcNow;
				// The caller's selection values are stored as snapshots.
				if (fieldSelections != null)
				{
					foreach (var sel in fieldSelections)
					{
						doc.SetFieldSelectionSnapshot(sel.Key, sel.Value);
					}
				}

				foreach (var approvalProcessKvp in approvalProcesses)
				{
					Guid? domainUserId = null;
					if(approvalProcessUsers.ContainsKey(approvalProcessKvp.Key))
					{
						domainUserId = approvalProcessUsers[approvalProcessKvp.Key]; 
					}
                    doc.SetApprovalProcess(approvalProcessKvp.Key, approvalProcessKvp.Value, domainUserId);	
				}

				// Passing false means the approval processes set just above are also written into
				// the version's tracking xml.
				StoreFieldsAndApprovalProcessesInDocumentVersionForTracking(fieldsAndValues, upToDocTypeByDocTypeId, doc, false);
				doc.CurrentVersionMajor.DomainUserName = currentUser.DomainUserName;
				doc.CurrentVersionMajor.NewVersionFile.FileSize = fileSize;
				doc.CreatedFromCaptureFormTemplateId = createdFromCaptureFormTemplateId;

				if (totalPages.HasValue)
				{
					doc.CurrentVersionMajor.PagesCaptured = totalPages;
				}

				// The save happens before the file is created, so the document and version rows
				// exist when the callbacks run.
				doc.Save();

				// Called before the file exists. The destination path and catalog base path are
				// passed.
				primaryFileWillCreate?.Invoke(destinationDirectory, upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath);
				// CreateNewVersionFileMode.CreateNew throws if a file already exists at the path,
				// so an existing file is never overwritten. The throw also rolls back the
				// transaction.
				using(FileStream fs = new FileStream(destinationDirectory, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read))
				{
					// The callback receives the open stream before any bytes are written.
					primaryFileOwned?.Invoke(destinationDirectory, upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, fs);
					int size = 4096;
					byte[] arrayBuffer = new byte[size];
					int count = 0;

					// The copy starts from the stream's current position. Nothing here rewinds the
					// stream.
					while((count = inputFileContents.Read(arrayBuffer, 0, size)) > 0)
					{
						fs.Write(arrayBuffer, 0, count);
					}
					fs.Flush();
					fs.Close();
				}
				
				c.Complete();
			}
			//Create thumbnail
			doc.CreateThumbnail(destinationDirectory);

			//Add to service command
			if (indexNow)
			{
				try
				{
					var serviceCommand = new ServiceCommand();

					serviceCommand.AddNew();

					var docUpdateIds = new List<Guid>();
					docUpdateIds.Add(doc.CurrentVersionMajor.Id.Value);
					// The version id is queued, not the document id, so the index command points
					// at this exact major version.
					serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(upToDocTypeByDocTypeId.CatalogId.Value, docUpdateIds);

					serviceCommand.Save();
				}
				catch (Exception e)
				{
					// A failed index ServiceCommand must not fail a document that captured OK,
					// but it is logged so it stays visible.
					try
					{
						LogHelper.Log(string.Format("Document capture - failed to create the catalog index ServiceCommand for document {0} (catalog {1}); the document will not be indexed for search. Exception: {2}", doc.Id, upToDocTypeByDocTypeId.CatalogId, e.Message), TraceEventType.Error, "Search");
					}
					catch
					{
					}
				}
			}

			// The secondary copy and everything after it run outside the transaction. A failure in
			// them cannot undo the capture.
			CopyToDocumentSecondary(destinationDirectory, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
									doc.CurrentVersionMajor.DocumentVersionFile.BaseName, doc.Id.Value);

			//Log
			var logEntry = new LogEntry();
			logEntry.AddNew();
			logEntry.UserId = currentUser.Id.Value;
			logEntry.DomainUserName = currentUser.DomainUserName;
			// A null source is stored as an empty string.
			logEntry.IPAddress = string.IsNullOrEmpty(ipAddressOrSource) ? string.Empty : ipAddressOrSource;
			logEntry.Action = logActionType.ToString();
			logEntry.CodingTimeEnum = logCodingTime;
			logEntry.DocumentPath = destinationDirectory;
			try
			{
				logEntry.Save();
			}
			catch (Exception e)
			{
				// A failed audit-trail write must not be invisible: the capture succeeds
				// but its audit entry is lost.
				try
				{
					LogHelper.Log(string.Format("Document capture - failed to save the audit-trail LogEntry (action {0}, user {1}, path {2}); the capture will not appear in the audit trail. Exception: {3}", logEntry.Action, logEntry.DomainUserName, destinationDirectory, e.Message), TraceEventType.Error);
				}
				catch
				{
				}
			}

			//Create Service Command For Workflow Event
			if(doc != null)
			{
				WorkflowTrigger.CreateContentCaptureServiceCommand(doc.Id.Value, doc.UpToDocTypeByDocTypeId.CatalogId.Value, doc.DocTypeId.Value, captureSource,
																	fileName, fieldsAndValues, approvalProcesses, approvalProcessUsers, currentUser.Id.Value, skipWorkflowEvent,
																	ccEdition);
			}

			if (ensureImageOnlyPdfSearchable)
			{
				QueueImageOnlyPdfForOcrIfNeeded(doc, inputFileName, destinationDirectory);
			}

			return doc;
		}

		/// <summary>
		/// Queues an image-only PDF for OCR when the PDF capture policy asks for it.
		/// Failures are logged, not allowed to invalidate a committed capture.
		/// </summary>
		private static void QueueImageOnlyPdfForOcrIfNeeded(
			Document doc, string inputFileName, string filePath)
		{
			// This may be reached with a doc that was never saved. Without ids there is nothing to
			// key the queue row on.
			if (doc == null || doc.Id == null || doc.DocTypeId == null)
				return;

			try
			{
				var searchSettings = new XmlKeyedSection.SearchSettings();
				var pdfSettings = new XmlKeyedSection.PdfCaptureSettings();
				// CaptureAsIs is the default action, so the policy decides from the file name, the
				// settings and the written file. Only StoreOcrInDbCaptureAsIs leads to queueing.
				var searchable = ElectronicPdfCaptureSearchabilityPolicy.ResolveActionFromPath(
					MakeSearchableAction.CaptureAsIs, inputFileName, searchSettings.SemanticSearchEnabled,
					pdfSettings.PdfCaptureMakeSearchableOriginalForm, filePath);
				if (searchable !=
				    MakeSearchableAction.StoreOcrInDbCaptureAsIs)
					return;

				var existing = new MakeSearchable();
				existing.Query.es.CountAll = true;
				existing.Query.Where(existing.Query.ExistingDocumentId == doc.Id.Value);
				// At most one queue row per document. A second capture path for the same document
				// will not queue it twice.
				if (Convert.ToInt32(existing.Query.ExecuteScalar()) > 0)
					return;

				var queued = new MakeSearchable();
				queued.AddNew();
				queued.DocTypeId = doc.DocTypeId.Value;
				queued.ExistingDocumentId = doc.Id.Value;
				queued.MakeSearchableActionEnum =
					MakeSearchableAction.StoreOcrInDbCaptureAsIs;
				queued.Save();

				LogHelper.Log(
					$"Document capture queued image-only PDF document {doc.Id.Value} for OCR so it remains eligible for Search.",
					TraceEventType.Information, "Search");
			}
			catch (Exception e)
			{
				LogHelper.Log(
					$"Document capture could not queue image-only PDF document {doc.Id.Value} for OCR; the capture succeeded but Search may not contain its body text. Exception: {e.Message}",
					TraceEventType.Error, "Search");
			}
		}

		/// <summary>
		/// Splits the given field values: values of the DocType's line item fields go in
		/// <paramref name="lineItemFieldsAndValues"/>; everything else is returned.
		/// </summary>
		private static Dictionary<Guid, string> SeparateRegularAndLineItemFields(
			Guid docTypeId, Dictionary<Guid, string> allFieldsAndValues,
			out Dictionary<Guid, string> lineItemFieldsAndValues)
		{
			var docTypeFieldCollection = new DocTypeFieldCollection();
			docTypeFieldCollection.LoadByDocTypeIdAndFieldType(docTypeId,
					DocTypeFieldType.Search, DocTypeFieldLineItemType.LineItem);

			// Only DocType fields flagged IsLineItem count. Any field id not found there,
			// including ids from another DocType, is treated as regular.
			var lineItemFieldIds = new HashSet<Guid>(docTypeFieldCollection
					.Where(docTypeField => docTypeField.IsLineItem.Value)
					.Select(docTypeField => docTypeField.Id.Value));
			
			var regularFieldsAndValues = new Dictionary<Guid, string>();
			lineItemFieldsAndValues = new Dictionary<Guid, string>();

			foreach (var fieldAndValue in allFieldsAndValues)
			{
				if (lineItemFieldIds.Contains(fieldAndValue.Key))
				{
					// Add throws on a duplicate key, but the source is itself a dictionary, so
					// keys are unique.
					lineItemFieldsAndValues.Add(fieldAndValue.Key, fieldAndValue.Value);
				}
				else
				{
					regularFieldsAndValues.Add(fieldAndValue.Key, fieldAndValue.Value);
				}
			}
			return regularFieldsAndValues;
		}

		/// <summary>
		/// Ensures the given Document's current version file is a valid PDF that contains fields matching
		/// those of the given DocTypeCaptureForm, and if it is not, creates a new version major, filled with
		/// a valid Capture Form PDF instead.
		/// Note that the document must be saved before calling this method, but not after.
		/// Also note that it's not possible for this to produce a completely accurate figure for the Document's "Pages Captured" value,
		/// since CA 10.1 always returns a total number of pages of 1 (it doesn't reflect the amount in the HTML), so we can't count
		/// them, which is also why I don't bother to do it.  Not available at capture.
		/// </summary>
		/// <param name="dtcf"></param>
		/// <param name="currentUser"></param>
		/// <param name="appDataDirectory">indicate a directory into which it is safe to write the DocTypeCaptureForm HTML for converting to PDF</param>
		/// <param name="originalFieldValues">Optional. The Document Type Capture Form's field values *at the last
		/// capture config timestamp* (ie. when we started capturing into this doc type)  This is
		/// used to determine whether we actually need to regenerate the Form PDF.</param>
		/// <returns>True if the doc version was created *or* this is new Document and the form Pdf should be created</returns>
		public bool CreateNewVersionFromCaptureFormTemplateIfNeeded(DocTypeCaptureForm dtcf, User currentUser, string appDataDirectory,
			Dictionary<Guid, string> originalFieldValues)
		{
			// Exits come in a fixed order: Never, then signed-while-UntilSigned, then no changed
			// non-line-item fields. Only then is the policy consulted.
			var mode = dtcf.RegenerateFromTemplateModeEnum;

			//Some documents may never be regenerated regardless.
			if (mode == DocTypeCaptureForm.RegenerateFromTemplateModeType.Never)
			{
				return false;
			}

			// We don't launch into regeneration if the user is editing until signed and this document
			// has been signed.  They're supposed to capture a new replacement form if required
			var docHasBeenSigned = mode == DocTypeCaptureForm.RegenerateFromTemplateModeType.UntilSigned && HasSignatureVersion();
			if (docHasBeenSigned)
			{
				return false;
			}



			// A null originalFieldValues marks a new document. The changed-field check is then
			// skipped, and an empty template field list is passed.
			var isNotNewDoc = originalFieldValues != null;
			var fieldsThatChangedAcrossTimes = new List<string>();

			if (isNotNewDoc)
			{
				// Finds fields that changed (were added or modified)
				//(Doesn't keep track of deletion currently)
				//We don't want to refresh due to Line Item fields being added/modified because those
				//don't get displayed in the Document Type Capture Form.

				var allChangedFields = CaptureFormTemplateRegenerationPolicy.ChangedFieldIds(originalFieldValues,
					GetFieldsAndValues(DocTypeFieldLineItemType.Both));

				foreach (var guid in allChangedFields)
				{
					var docTypeField = new DocTypeField();
					// Ids that do not load as a DocTypeField are ignored rather than counted as
					// changes.
					if (docTypeField.LoadByPrimaryKey(guid))
					{
						if (!docTypeField.IsLineItem.GetValueOrDefault())
						{
							fieldsThatChangedAcrossTimes.Add(docTypeField.Name);
						}
					}
				}

				//No fields changed (doc type's fields didn't change), so do nothing.
				if (fieldsThatChangedAcrossTimes.Count == 0)
				{
					return false;
				}
			}

			var templateFields = isNotNewDoc ? dtcf.GetTemplateFieldNames() : Enumerable.Empty<string>();
			if (!CaptureFormTemplateRegenerationPolicy.ShouldRegenerate(
					mode, docHasBeenSigned, isNotNewDoc, fieldsThatChangedAcrossTimes, templateFields))
			{
				return false;
			}

			CreateNewVersionFromCaptureFormTemplate(dtcf, currentUser, appDataDirectory);
			return true;
		}

		/// <summary>
		/// Note that the document must be saved before calling this method, but not after.
		/// </summary>
		/// <returns></returns>
		public bool HasSignatureVersion()
		{
			var verCollection = new DocumentVersionCollection();
			var verQuery = verCollection.Query;
			verQuery.Select(verQuery.Id); //select just the id field, not everything

			verQuery.Where(verQuery.DocumentId == Id.Value //in document
							&&
							//and is one of the signature types
							verQuery.ActionType.In(
								DocumentVersion.ActionEnum.SignatureSubmission.ToString(),
								DocumentVersion.ActionEnum.SignatureCompletion.ToString())
							);

			// Top 1 makes this an existence check. Load returns true if any signature version row
			// was found.
			verQuery.es.Top = 1;

			return verQuery.Load();
		}

		void CreateNewVersionFromCaptureFormTemplate(DocTypeCaptureForm dtcf, User currentUser, string appDataDirectory)
		{
			if (dtcf != null)
			{
				// This is overwritten by TryGetFlattenedPdf. The 1 only matters if the call does
				// not set it.
				var pagecount = 1;

				using (var memStream = dtcf.TryGetFlattenedPdf(GetFieldsAndValues(DocTypeFieldLineItemType.Both), out pagecount))
				{
					if (memStream != null && memStream.Length > 0)
					{
						//Create a new version
						//Write out the PDF bytes
						var tempPdfPath = Path.Combine(appDataDirectory, CurrentVersionMajor.Id.Value.ToString("N") + ".pdf");
						using (var fsStaging = new FileStream(tempPdfPath, FileMode.Create, FileAccess.Write))
						{
							memStream.WriteTo(fsStaging);
						}

						//Create a new capture form version major
						AddVersionMajor(currentUser.DomainUserName, DocumentVersion.ActionEnum.Replace);
						var dstPath = CurrentVersionMajor.GetDocPath();
						// File.Move throws if dstPath already exists, after the version has been
						// added. The temp PDF is then left in appDataDirectory.
						File.Move(tempPdfPath, dstPath);
						CurrentVersionMajor.PagesCaptured = pagecount;
						CurrentVersionMajor.Save();

						//Create the PDF thumbnail
						try
						{
							CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(dstPath, false); 
						}
						catch
						{
							//Ignore the exception, we can create the thumbnail at any time, it's not a dependency item for the
							//regenerate/recreate form action to complete
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates or ensures a major version for use in storing tracking information, then saves the relevant info
		/// in the new version major.
		/// </summary>
		/// <param name="fieldsAndValues">names and values of fields to store, names must match the actual field names (not lowercase, etc.)</param>
		/// <param name="doc"></param>
		public static void StoreFieldsInDocumentVersionForTracking(Dictionary<Guid, string> fieldsAndValues,
				DocType docType, Document doc)
		{
			StoreFieldsAndApprovalProcessesInDocumentVersionForTracking(fieldsAndValues, docType, doc, true);
		}
		
		/// <summary>
		/// Creates or ensures a major version for use in storing tracking information, then saves the relevant info
		/// in the new version major. Also caches the approval processes and their assigned users to the version.
		/// </summary>
		/// <param name="fieldsAndValues"></param>
		/// <param name="docType"></param>
		/// <param name="doc"></param>
		/// <param name="bypassApprovalLogic">Don't save the approval process and user associations (we know this is a doc with no process assigned)</param>
		public static void StoreFieldsAndApprovalProcessesInDocumentVersionForTracking(Dictionary<Guid, string> fieldsAndValues,
				DocType docType, Document doc, bool bypassApprovalLogic)
		{
			//Save to major version
			Dictionary<string, string> nonIdKeyedFields = ConvertFieldsByIdToName(fieldsAndValues);

			//Save the doc type, which might not have been specified explicitly
			if (!nonIdKeyedFields.ContainsKey("Document Type"))
			{
				// A caller-supplied "Document Type" entry wins over the DocType name.
				nonIdKeyedFields.Add("Document Type", docType.Name);
			}

			if (!bypassApprovalLogic)
			{
				//Save the approval processes and users
				foreach (var appProcess in doc.DocumentApprovalProcessCollectionByDocumentId)
				{
					//We know that the first and second are not null since it is part of the db constraints, so they need not be checked for null
					if (!nonIdKeyedFields.ContainsKey(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name))
					{
						nonIdKeyedFields.Add(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name,
							appProcess.UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.UpToApprovalProcessByApprovalProcessId.Name);
					}

					//Add the user if an actual user was assigned
					if (appProcess.ApprovalProcessGroupMemberUserId.HasValue)
					{
						// This checks the user name as a key, but the key added is "<group>
						// <User>". A second process in the same group with a user can therefore
						// hit a duplicate-key Add and throw.
						if (!nonIdKeyedFields.ContainsKey(appProcess.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName))
						{
							nonIdKeyedFields.Add(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name
								 + " " + LocalizedResources.SR_User, appProcess.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName);
						}
					}
				}
			}

			// The typed field selections are stored in the version's xml as well.
			doc.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(FieldsByNameToXml(nonIdKeyedFields), doc.GetFieldSelectionValuesByName());
		}

		/// <summary>
		/// Capture a document that has an attached Capture Form Template (DocTypeCaptureForm)
		/// </summary>
		/// <param name="fileStream">The PDF file generated as part of this form.</param>
		/// <param name="docFieldsAndValues"></param>
		/// <param name="docApprovalProcesses"></param>
		/// <param name="docApprovalProcessUsers"></param>
		/// <param name="formFieldsAndValues">The raw form's user-entered fields and values only.  No padding is required</param>
		/// <param name="docTypeCaptureFormId"></param>
		public static Document CaptureFormDocument(Guid? reservedDocumentId, Guid docTypeCaptureFormId, string inputFileName,
				Stream fileStream, Dictionary<Guid, string> docFieldsAndValues, Dictionary<Guid, Guid> docApprovalProcesses,
				Dictionary<Guid, Guid> docApprovalProcessUsers, Dictionary<string, string> formFieldsAndValues, int signatureCount, 
				User currentUser, string ipAddressOrSource, string fullPathOverride, QCardCodingTime? logCodingTime
				, int? totalPages
				// Caller-supplied typed field selections, keyed by field id; see the capture above.
				, IDictionary<Guid, FieldSelectionValue> fieldSelections = null
				)
		{
			//=== Sort out file paths, and save file to prop location ===================

			//Get Capture LibraryForm
			var docTypeCaptureForm = new DocTypeCaptureForm();
			// The DocType comes from the capture form, not the caller. An unknown form id leaves
			// upToDocTypeByDocTypeId unusable.
			docTypeCaptureForm.LoadByPrimaryKey(docTypeCaptureFormId);

			var upToDocTypeByDocTypeId = docTypeCaptureForm.UpToDocTypeByDocTypeId;

			// Caller-supplied selections fill in missing field values and are matched
			// against the effective values.
			if (fieldSelections != null)
			{
				foreach (var sel in fieldSelections)
				{
					if (!docFieldsAndValues.ContainsKey(sel.Key))
					{
						docFieldsAndValues.Add(sel.Key, sel.Value.Projection);
					}
				}
			}
			fieldSelections = FieldSelectionSnapshotTransfer.MatchEffectiveValues(fieldSelections, docFieldsAndValues);

			#region Calculate paths (create directories) and save file to location

			//Create Folders And Copy To Capture Directory
			string fileName = "";
			string fullDestPath = "";
			bool createTheFileExplicitly = true;

			//Check if an alternate path was given, and if it is allowed (in one of the root folders)
			//We want to set these values here otherwise one of the if's below might
			//happen and set these to empty strings again!
			if (!String.IsNullOrEmpty(fullPathOverride))
			{
				// The override is only honoured when its directory lies under one of the catalog's
				// root folders. A trailing backslash is added to both sides so "C:\Docs" does not
				// match "C:\Docs2".
				string fullDestDirOverride = Path.GetFullPath(FilePath.GetDirectory(fullPathOverride));
				string fullDestFileOverride = Path.GetFileName(fullPathOverride);
				fileName = fullDestFileOverride;
				// The path is made unique before the bounds check. When the override is rejected,
				// both fileName and fullDestPath are overwritten by the built path below.
				fullDestPath = FilePath.ConstructFilePath(Path.Combine(fullDestDirOverride, fullDestFileOverride), 1);

				//Check to see that this directory is within Catalog bounds
				//if not then this is an unauthorized destination PATH
				string tempDestDir = fullDestDirOverride.EndsWith("\\") ? fullDestDirOverride : fullDestDirOverride + "\\";
				foreach (var catToCat in upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CatalogFolderToCatalogCollectionByCatalogId)
				{
					string tempCatRootPath = catToCat.Folder.EndsWith("\\") ? catToCat.Folder : catToCat.Folder + "\\";
					if (tempDestDir.StartsWith(tempCatRootPath, StringComparison.InvariantCultureIgnoreCase))
					{
						createTheFileExplicitly = false;
						if (Directory.Exists(fullDestDirOverride) == false)
							Directory.CreateDirectory(fullDestDirOverride);
						break;
					}
				}		 
			}
			//If not, create the folders
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker newFolderBuilderTracker = null;
			// createTheFileExplicitly is true when there is no override or when it falls outside
			// every catalog root. In both cases the path is built from fields, and
			// newFolderBuilderTracker stays null on an accepted override.
			if (createTheFileExplicitly)
			{
				//Build a folder path
				var builtUpFolder = DocTypeFolderBuildItemCollection.BuildFolderPath(upToDocTypeByDocTypeId.Id.Value,
																					 docFieldsAndValues,
																					 upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
																					 null,
																					 true,
																					 out newFolderBuilderTracker);

				//Add the file name
				string inputFileNameWithoutPath = Path.GetFileName(inputFileName);
				string builtUpFileName = DocTypeFileBuildItemCollection.BuildFileName(
											upToDocTypeByDocTypeId.Id.Value, docFieldsAndValues, inputFileNameWithoutPath, null);
				fileName = builtUpFileName;
				fullDestPath = FilePath.ConstructFilePath(Path.Combine(builtUpFolder, builtUpFileName)
																, upToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1);
			}
			#endregion

			//Add Document And Version, and Commit the document and write the PDF to disk (transacted so no orphans)
			Document doc = null;
			using (DatabaseTransactionScope c = new DatabaseTransactionScope())
			{
				// When the override is used, fileName is the override's name, not the unique name
				// ConstructFilePath may have produced.
				doc = AddDocToCatalog(reservedDocumentId, upToDocTypeByDocTypeId.Id.Value, fileName, fullDestPath, false, currentUser, newFolderBuilderTracker);
				DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref docFieldsAndValues, doc.DocTypeId.Value);	// Placeholders for (unset) Non-Capture Fields
				var docFieldsAndValuesIterator = docFieldsAndValues.GetEnumerator();
				var capturedFields = new Dictionary<Guid, string>();
				while (docFieldsAndValuesIterator.MoveNext())
				{
					var rawValue = docFieldsAndValuesIterator.Current.Value;
					// A caller-selected projection wins over the raw value.
					if (fieldSelections != null
						&& fieldSelections.TryGetValue(docFieldsAndValuesIterator.Current.Key, out var selection))
					{
						// The snapshot is set before the projection is recorded, so the version
						// xml and the workflow both see the projection, not the raw value.
						doc.SetFieldSelectionSnapshot(docFieldsAndValuesIterator.Current.Key, selection);
						capturedFields.Add(docFieldsAndValuesIterator.Current.Key, selection.Projection);
						continue;
					}
					var tmpField = new DocTypeField();
					if (tmpField.LoadByPrimaryKey(docFieldsAndValuesIterator.Current.Key))
					{
						if (tmpField.DataTypeEnum == DocTypeFieldDataType.Numeric)
						{
							if (tmpField.AutoIncrement.HasValue)
							{
								if (tmpField.AutoIncrement.Value == true) //Auto Increment enabled
								{
									// Only a value already used by another document is replaced by
									// IncrementedValue. An unused manual value is kept, even if it
									// skips numbers.
									var prevValueCount = DocumentFieldCollection.GetExistingValueCount(tmpField, rawValue, null, new List<Guid>());
									if (prevValueCount > 0)
									{
										// Must increment!  We know this work because if the match count was zero for this value, regardless of
										// incremented value, that would mean the user entered the last value + 2, or some such, manually, so we wouldn't
										// have to possibly overwrite whatever value they entered with something that was incremented.
										rawValue = tmpField.IncrementedValue.ToString();
									}
								}
							}
						}
					}
					doc.SetFieldData(docFieldsAndValuesIterator.Current.Key, rawValue);
					capturedFields.Add(docFieldsAndValuesIterator.Current.Key, rawValue);
				}

				// From here on the captured values, including auto-incremented and projected ones,
				// replace the caller's values for tracking and workflow.
				docFieldsAndValues = capturedFields;

				doc.ModifiedUtc = DateTime.UtcNow;

                var appProcessesIterator = docApprovalProcesses.GetEnumerator();
                while (appProcessesIterator.MoveNext())
                {
					Guid? user = null;
					if (docApprovalProcessUsers.ContainsKey(appProcessesIterator.Current.Key))
					{
						user = docApprovalProcessUsers[appProcessesIterator.Current.Key];
					}
                    doc.SetApprovalProcess(appProcessesIterator.Current.Key, appProcessesIterator.Current.Value, user);
                }

				// Line item fields are left out of the tracked values from here on.
				docFieldsAndValues = SeparateRegularAndLineItemFields(upToDocTypeByDocTypeId.Id.Value, docFieldsAndValues, out var lineItemFieldValues);
				
				//Store retrieve some field names and store them in the version
				var xlatedFields = ConvertFieldsByIdToName(docFieldsAndValues);

				//Save the doc type, which might not have been specified explicitly
				if (!xlatedFields.ContainsKey("Document Type"))
				{
					xlatedFields.Add("Document Type", upToDocTypeByDocTypeId.Name);
				}

				//Save the approval processes and users
				foreach (var appProcess in doc.DocumentApprovalProcessCollectionByDocumentId)
				{
					//We know that the first and second are not null since it is part of the db constraints, so they need not be checked for null
					if (!xlatedFields.ContainsKey(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name))
					{
						xlatedFields.Add(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name,
							appProcess.UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.UpToApprovalProcessByApprovalProcessId.Name);
					}

					//Add the user if an actual user was assigned
					if (appProcess.ApprovalProcessGroupMemberUserId.HasValue)
					{
						// This is the same key mismatch as in
						// StoreFieldsAndApprovalProcessesInDocumentVersionForTracking: the check
						// is on the user name but the add uses the group plus User.
						if (!xlatedFields.ContainsKey(appProcess.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName))
						{
							xlatedFields.Add(appProcess.UpToApprovalProcessGroupByApprovalProcessGroupId.Name
								 + " " + LocalizedResources.SR_User, appProcess.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName);
						}
					}
				}


				// The selected projections are stored as snapshots...
				if (fieldSelections != null)
				{
					foreach (var sel in fieldSelections)
					{
						doc.SetFieldSelectionSnapshot(sel.Key, sel.Value);
					}
				}

				// ...and stored in the version's xml as well.
				doc.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(FieldsByNameToXml(xlatedFields), doc.GetFieldSelectionValuesByName());
				doc.CurrentVersionMajor.DomainUserName = currentUser.DomainUserName;
				// Length requires a seekable stream, and it is the full length, not the bytes left
				// from the current position.
				doc.CurrentVersionMajor.NewVersionFile.FileSize = fileStream.Length;
				
				if (totalPages.HasValue)
				{
					doc.CurrentVersionMajor.PagesCaptured = totalPages.Value;
				}

				// This must run before doc.Save so the form record is saved with the version.
				CreateDocumentVersionFormRecord(ref doc.CurrentVersionMajor, docTypeCaptureForm, xlatedFields, signatureCount); //signatures etc

				doc.Save();

				// FileMode.Create overwrites. An override path that ConstructFilePath left
				// unchanged, or a racing file, is replaced instead of failing as in the electronic
				// capture.
				using (FileStream fs = new FileStream(fullDestPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
				{
					int buffSize = 4096;
					byte[] arrayBuffer = new byte[buffSize];
					int count = 0;

					while ((count = fileStream.Read(arrayBuffer, 0, buffSize)) > 0)
					{
						fs.Write(arrayBuffer, 0, count);
					}
					fs.Flush();
					fs.Close();
				}
				
				c.Complete();
			}
			doc.CreateThumbnail(fullDestPath);


			//Add to service command
			try
			{
				var serviceCommand = new ServiceCommand();

				serviceCommand.AddNew();

				var docUpdateIds = new List<Guid>();
				docUpdateIds.Add(doc.CurrentVersionMajor.Id.Value);
				serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(upToDocTypeByDocTypeId.CatalogId.Value, docUpdateIds);

				serviceCommand.Save();
			}
			catch (Exception e)
			{
				// The document is captured and kept; only its search-index entry failed.
				// This must not surface as a capture failure, but it is logged.
				try
				{
					LogHelper.Log(string.Format("Capture-form submission - failed to create the catalog index ServiceCommand for document {0} (catalog {1}); the document will not be indexed for search. Exception: {2}", doc.Id, upToDocTypeByDocTypeId.CatalogId, e.Message), TraceEventType.Error, "Search");
				}
				catch
				{
				}
			}

			CopyToDocumentSecondary(fullDestPath, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
									doc.CurrentVersionMajor.DocumentVersionFile.BaseName, doc.Id.Value);

			//Log

			var logEntry = new LogEntry();
			logEntry.AddNew();
			logEntry.UserId = currentUser.Id.Value;
			logEntry.DomainUserName = currentUser.DomainUserName;
			// Unlike the electronic capture, a null source is stored as is.
			logEntry.IPAddress = ipAddressOrSource;
			logEntry.Action = LogEntry.CaptureActionType.CaptureForm.ToString();
			logEntry.CodingTimeEnum = logCodingTime;
			logEntry.DocumentPath = fullDestPath;
			try
			{
				logEntry.Save();
			}
			catch (Exception e)
			{
				// A failed audit-trail write must not be invisible: the capture succeeds
				// but its audit entry is lost.
				try
				{
					LogHelper.Log(string.Format("Capture-form submission - failed to save the audit-trail LogEntry (user {0}, path {1}); the submission will not appear in the audit trail. Exception: {2}", logEntry.DomainUserName, fullDestPath, e.Message), TraceEventType.Error);
				}
				catch
				{
				}
			}
			
			//Create Service Command For Workflow Event
			if (doc != null)
			{
				WorkflowTrigger.CreateContentCaptureServiceCommand(doc.Id.Value, doc.UpToDocTypeByDocTypeId.CatalogId.Value, doc.DocTypeId.Value,
					WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission, fileName, docFieldsAndValues, docApprovalProcesses, docApprovalProcessUsers,  currentUser.Id.Value, false,
					new UserLicense().Edition);
			}

			return doc;
		}
	}
}
