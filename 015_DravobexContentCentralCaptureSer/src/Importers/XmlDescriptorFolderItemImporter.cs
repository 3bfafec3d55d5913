/*
 * Imports capture work from a job's watched folder, where each XML descriptor names a document
 * type, field values and one or more content files. ImportNewCaptureItems chooses either a flat
 * pass with GetItemsFromFolder or a depth-first walk with ImportFilesFromFolder, which calls
 * GetItemsFromFolder for each folder it reaches. For each descriptor that validates and whose
 * files can be opened exclusively, the XML and its files are moved or copied into the job
 * processor's working folder. They are then captured either as queued capture items behind a
 * generated QCard (Direct) or straight into a catalog document or the post-scan queue (Express).
 * Failures after the move route the working XML and files through SendXmlAndFilesToUnprocessed,
 * and throttling, the abort check, full capture status and a byte total bound how much one pass
 * handles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt.Collections;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
#pragma warning disable 1591
	/// <summary>
	/// Holds no state of its own; every pass works through the inherited _jobProcessor, whose
	/// CaptureJob, WorkingFolder and unprocessable folder paths decide where files go.
	/// </summary>
	public class XmlDescriptorFolderItemImporter : FolderItemImporter
	{
		public XmlDescriptorFolderItemImporter(JobProcessor jobProcessor) : base(jobProcessor)
		{
		}

		/// <summary>
		/// Runs one import cycle for the job's folder. When the folder does not exist nothing is
		/// imported, yet LastImportTimeUtc is still stamped and the job saved. The boolean results
		/// of the folder methods are discarded here.
		/// </summary>
		public override void ImportNewCaptureItems(bool captureThrottlingEnabled, int throttleSizeInMB)
		{
			if (Directory.Exists(_jobProcessor.CaptureJob.Folder))
			{
				DirectoryInfo dirInfo = new DirectoryInfo(_jobProcessor.CaptureJob.Folder);
				DirectoryInfo[] dirs = dirInfo.GetDirectories();
				// A null ProcessSubfolders counts as false, so only the top folder is scanned.
				if (_jobProcessor.CaptureJob.ProcessSubfolders.GetValueOrDefault())
				{
					ImportFilesFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);
				}
				else
				{
					GetItemsFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);
				}
			}

			_jobProcessor.CaptureJob.LastImportTimeUtc = DateTime.UtcNow;
			_jobProcessor.CaptureJob.Save();
		}

		/// <summary>
		/// Processes the *.xml descriptors directly inside dirInfo, one at a time. Returns false
		/// when it stops early: throttle, abort, the 5 GB total, or an unexpected error before the
		/// XML was moved. Returns true once every descriptor has been handled. Each descriptor ends
		/// in one of three states: left in the hot folder for a later cycle, sent to an
		/// unprocessable folder, or captured and removed.
		/// </summary>
		public bool GetItemsFromFolder(DirectoryInfo dirInfo, bool captureThrottlingEnabled, int throttleSizeInMB)
		{
			LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() BEGIN for {0}", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

			// Only the top level of dirInfo is searched; subfolders are reached through
			// ImportFilesFromFolder.
			FileInfo[] fileInfos = dirInfo.GetFiles("*.xml");
			int fileInfosLength = fileInfos.GetLength(0);
			LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() fileInfosLength = {0} for {1}", fileInfosLength.ToString(), dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
			if (fileInfosLength > 0)
			{
				// The order set by this comparer decides which descriptors get handled before a
				// throttle, abort or size stop ends the pass.
				Array.Sort(fileInfos, FileSystemInfoLastWriteTimeComparer.Default);

				// Sum of bytes queued by Direct processing in this call; the Express paths never
				// add to it. It is compared with the 5 GB limit after each descriptor.
				long totalSize = 0;
				foreach (FileInfo fileInfo in fileInfos)
				{
					// Throttling
					if (captureThrottlingEnabled && throttleSizeInMB > 0)
					{
						// Re-read before every descriptor, so the limit can stop the pass even
						// before the first file. Bytes become whole MB by integer division:
						// 1,610,612,736 bytes gives 1536 MB, and with a limit of 1536 the pass
						// goes on, since only a strictly greater value stops it. A limit of zero
						// or less disables the check.
						long currentBytes = CaptureJobInputItemCollection.GetQueueSize();
						int currentMB = (int)(currentBytes / (1024 * 1024));
						if (currentMB > throttleSizeInMB)
						{
							LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() END for {0}. currentMB is larger than throttleSizeInMB.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
							return false;
						}
					}

					// The working copy keeps the descriptor's file name. Any leftover from an
					// earlier pass is deleted first because File.Move throws when the destination
					// exists; errors from that delete are ignored and would surface at the move.
					string tmpXmlFilePath = GetLengthCompliantPath(Path.Combine(_jobProcessor.WorkingFolder, fileInfo.Name));
					try { File.Delete(tmpXmlFilePath); } catch { }
					// The exclusive open with FileShare.None throws if another process still has
					// the XML open. That lands in the general catch below, which ends the whole
					// pass for this folder, not just this file.
					try
					{
						// When we copy the file, we want to make sure the file is not locked.
						using (FileStream fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
						{
						}

						// Move XML file from the hot import folder to the tmp working folder so if the file is overwritten while we process it bad things won't happen.
						string errorMessage = null;
						// Schema failures go straight from the hot folder to the unprocessable
						// folder with no attached files, which is why the descriptor argument can
						// be null here.
						if (!XmlDescriptor.IsSchemaValid(fileInfo.FullName, out errorMessage))
						{
							SendXmlAndFilesToUnprocessed(fileInfo.FullName, new List<string>(), _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, null, errorMessage);
							continue;
						}

						// Load the descriptor.
						XmlDescriptor descriptor = new XmlDescriptor(_jobProcessor.CaptureJob, fileInfo.FullName, dirInfo.FullName);
						// A null setting skips the catalog/doc-type check entirely, the same as
						// false.
						if (_jobProcessor.CaptureJob.RejectXmlCatalogOrDocTypeMismatch != null)
						{
							if (_jobProcessor.CaptureJob.RejectXmlCatalogOrDocTypeMismatch.Value && !descriptor.CatalogAndDocTypeProvidedAndExist)
							{
								SendXmlAndFilesToUnprocessed(fileInfo.FullName, new List<string>(), _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, null, LocalizedResources.SR_UnprocessedFileMessenger_CatalogDocTypeMissingOrMismatchedInXML);
								continue;
							}
						}

						// Check the existence of the files to be processed.
						bool allSafe = true;
						// Every referenced file must exist and open exclusively. If any one fails,
						// the descriptor is skipped without an error message and stays in the hot
						// folder, so it is retried on a later cycle.
						foreach (string filePath in descriptor.FilePaths)
						{
							if (File.Exists(filePath) == false)
							{
								allSafe = false;
								break;
							}
							else
							{
								try
								{
									using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
									{
									}
								}
								catch
								{
									allSafe = false;
									break;
								}
							}
						}
						if (!allSafe)
						{
							continue;
						}

						// The move happens only after all checks pass; from here on the working
						// copy is the one processed and cleaned up, not the hot-folder file.
						File.Move(fileInfo.FullName, tmpXmlFilePath);
					}
					catch (InvalidPathException ex)
					{
						// An invalid path in the descriptor counts as a descriptor error for this
						// file only, and the pass continues with the next descriptor.
						SendXmlAndFilesToUnprocessed(fileInfo.FullName, new List<string>(), _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, null, ex.Message);
						continue;
					}
					catch (Exception ex)
					{
						// Any other error, including a locked XML, leaves the XML where it is and
						// stops this folder's pass with false.
						LogHelper.Log(
							string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() END for {0}. Issue processing {1}.\r\n{2}", dirInfo.ToString(), fileInfo.ToString(), ex.ToString()),
							System.Diagnostics.TraceEventType.Verbose, "Capture Service");
						return false;
					}

					// Copy/move each file referenced in tthe XML descriptor to the tmp working folder.
					List<string> tmpFilePaths = new List<string>();
					// Re-parsed from the working copy, still resolving against the hot folder's
					// full path; all later steps read this instance.
					XmlDescriptor tmpXmlDescriptor = new XmlDescriptor(_jobProcessor.CaptureJob, tmpXmlFilePath, dirInfo.FullName);
					int index = 0;
					try
					{
						foreach (string filePath in tmpXmlDescriptor.FilePaths)
						{
							index++;
							// Working names are the 1-based position plus the original extension,
							// so a.pdf and b.tif become 1.pdf and 2.tif, and two referenced files
							// with the same name cannot collide. tmpFilePaths keeps the
							// descriptor's order, which SendXmlAndFilesToUnprocessed relies on to
							// restore the original names.
							string tmpFilePath = Path.Combine(_jobProcessor.WorkingFolder, index.ToString("D") + Path.GetExtension(filePath));
							try { File.Delete(tmpFilePath); } catch { }

							// DeleteInputFiles chooses between taking the source away (move) and
							// leaving it in place (copy).
							if (tmpXmlDescriptor.DeleteInputFiles)
							{
								File.Move(filePath, tmpFilePath);
							}
							else
							{
								File.Copy(filePath, tmpFilePath);
							}

							tmpFilePaths.Add(tmpFilePath);
						}
					}
					catch (Exception ex)
					{
						// Only the files already brought into the working folder are sent along
						// with the working XML.
						SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, tmpXmlDescriptor, ex.Message);
						continue;
					}

					// Attempt to do the capture.
					try
					{
						// Passed to every capture item queued for this descriptor.
						Guid transactionId = Guid.NewGuid();

						User user = new User();
						string domain, name;
						User.SplitDomainUserName(tmpXmlDescriptor.DomainUserName, out domain, out name);
						user.LoadByOptionalDomainAndUsername(domain, name);

						// Field values arrive keyed by name and are turned into a map keyed by
						// field id; every later step adds to this map and passes it on.
						Dictionary<Guid, string> effectiveValues = Document.ConvertFieldsByNameToId(tmpXmlDescriptor.DocTypeId, tmpXmlDescriptor.Fields);
						RejectUnsafeFieldValues(effectiveValues.Values);
						// This first validation passes false, false. The Direct and Express paths
						// validate again with true, true once automatic values are filled in, and
						// that later result replaces this one.
						Dictionary<Guid, FieldSelectionValue> selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, false, false);

						// Processing: Direct
						// ---------------------------------------------------
						if (tmpXmlDescriptor.ProcessingType == CaptureProcessingType.Direct)
						{
							// Handle auto-increment here so we don't increment before potential validation / load errors.
							DocTypeFieldCollection autoIncFields = new DocTypeFieldCollection();
							// Only auto-increment fields missing from the XML get a value here; a
							// value given in the XML is kept. The Express new-document path
							// instead always overwrites.
							if (autoIncFields.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem))
							{
								foreach (DocTypeField autoIncField in autoIncFields)
								{
									if (autoIncField.AutoIncrement.Value)
									{
										if (!effectiveValues.ContainsKey(autoIncField.Id.Value))
										{
											effectiveValues.Add(autoIncField.Id.Value, autoIncField.IncrementedValue.ToString());
										}
									}
								}
							}

							// Processing: Direct - Destination: Catalog
							// ---------------------------------------------------

							DocumentVersionFileCB appendReplaceDocVersionFileCB = new DocumentVersionFileCB();
							bool isAppend, isReplace, isAppendReplaceByName, isAppendToBeginning;
							// At most one of append or replace comes back true;
							// GetIsDocumentAppendOrReplace sets the precedence.
							GetIsDocumentAppendOrReplace(tmpXmlDescriptor, out isAppend, out isReplace, out isAppendReplaceByName, out isAppendToBeginning);
							// The lookup runs before the transaction opens, so a missing target is
							// reported without any database work.
							if ((isAppend || isReplace) && !GetExistingDocumentVersionByNameOrDocumentId(tmpXmlDescriptor, isAppendReplaceByName, isAppend, appendReplaceDocVersionFileCB))
							{
								SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.CannotFindExistingFileForAppendOrReplace, tmpXmlDescriptor, null);
								continue;
							}
							// Complete is reached only after the QCard, all capture items and the
							// divider are queued. An exception before it leaves the transaction
							// incomplete and goes to the outer catch.
							using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
							{
								// To get the selections using the new values.
								selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, true, true);
								// Update the choices appropriately (only for new uploads; append documents and replace documents do not use the traditional data entry fields, so they can be safely ignored).
								if (!isAppend && !isReplace)
								{
									DocTypeFieldCollection fields = new DocTypeFieldCollection();
									fields.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
									UpdateImportedFieldChoices(fields, effectiveValues, selections);
								}


								// A new QCard row is created, then shaped by the first matching
								// branch: append, replace, or the descriptor's destination.
								QCard qCard = new QCard();
								qCard.AddNew();
								if (isAppend)
								{
									qCard.SetAppendAtomic(user.Id.Value, tmpXmlDescriptor.DocTypeId, appendReplaceDocVersionFileCB.DocumentId.Value, false, isAppendToBeginning, effectiveValues);
									qCard.SetFieldSelectionSnapshots(selections);
									qCard.Save();
								}
								else if (isReplace)
								{
									qCard.SetReplaceAtomic(user.Id.Value, tmpXmlDescriptor.DocTypeId, appendReplaceDocVersionFileCB.DocumentId.Value, false, effectiveValues);
									qCard.SetFieldSelectionSnapshots(selections);
									qCard.Save();
								}
								else if (tmpXmlDescriptor.Destination == XmlDescriptor.DestinationType.Catalog)
								{
									// The Catalog destination creates a pre-capture QCard that
									// carries the folder and file name overrides; the PostScan
									// branch passes the descriptor's PostScanQueue instead.
									qCard.SetCreatePreCaptureAtomic(null, user.Id.Value, tmpXmlDescriptor.DocTypeId, effectiveValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), 0, _jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml, tmpXmlDescriptor.FolderOverride, tmpXmlDescriptor.FileNameOverride, false);
									qCard.SetFieldSelectionSnapshots(selections);
									qCard.Save();
								}
								else if (tmpXmlDescriptor.Destination == XmlDescriptor.DestinationType.PostScan)
								{
									qCard.SetCreateVersatileAtomic(null, user.Id.Value, tmpXmlDescriptor.DocTypeId, tmpXmlDescriptor.PostScanQueue, effectiveValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), 0, _jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml, false);
									qCard.SetFieldSelectionSnapshots(selections);
									qCard.Save();
								}

								// Items are queued under the database QCard capture job for the
								// QCard's document type, with that job's id and priority, not
								// under the job being imported.
								CaptureJob captureJob = new CaptureJob();
								captureJob.LoadDatabaseQCardCaptureJob(qCard.DocTypeId.Value);

								// Queuing order: the QCard PDF first, then each content file, then
								// the stop divider, all with the same transaction id.
								using (MemoryStream qcardPdfStream = new MemoryStream())
								{
									QCardPdf qCardPdf = new QCardPdf();
									qCardPdf.CreateQCardPdf(qCard, qcardPdfStream, null, AutoPrintQCardOnOpen.NoPrint);
									qcardPdfStream.Position = 0;

									// Named after the working XML, so order.xml gives order.pdf;
									// the divider below reuses the same name.
									string fileName = Path.GetFileNameWithoutExtension(tmpXmlFilePath) + ".pdf";

									// Counts the PDF's bytes toward the 5 GB stop.
									totalSize += qcardPdfStream.Length;
									AddStreamCaptureItem(fileName, fileInfo.LastWriteTimeUtc, captureJob.Id.Value, transactionId, false, qCard.Id, false, qcardPdfStream, null, captureJob.Priority.Value);

								}

								// Each file's size is read from disk just before it is queued and
								// added to the running total.
								foreach (string filePath in tmpFilePaths)
								{
									totalSize += new FileInfo(filePath).Length;
									AddFileCaptureItem(filePath, fileInfo.LastWriteTimeUtc, captureJob.Id.Value, transactionId, false, null, true, null, captureJob.Priority.Value);
								}

								// We need to do the "divider" separately so it doesn't occur for every file.
								using (MemoryStream dividerStream = new MemoryStream())
								{
									QCard dividerQCard = new QCard();
									// The divider is the reserved SystemStop QCard, and it is the
									// only item here queued with the fifth argument set to true.
									dividerQCard.LoadCustom(QCardReserved.SystemStop);

									QCardPdf dividerQCardPdf = new QCardPdf();
									dividerQCardPdf.CreateQCardPdf(dividerQCard, dividerStream, null, AutoPrintQCardOnOpen.NoPrint);
									dividerStream.Position = 0;

									string fileName = Path.GetFileNameWithoutExtension(tmpXmlFilePath) + ".pdf";

									totalSize += dividerStream.Length;
									AddStreamCaptureItem(fileName, fileInfo.LastWriteTimeUtc, captureJob.Id.Value, transactionId, true, dividerQCard.Id, false, dividerStream, null, captureJob.Priority.Value);
								}
								// ---------------------------------------------------

								transaction.Complete();
							}
						}
						// Processing: Express
						// ---------------------------------------------------
						else if (tmpXmlDescriptor.ProcessingType == CaptureProcessingType.Express)
						{
							// Processing: Express - Destination: Catalog
							// ---------------------------------------------------

							if (tmpXmlDescriptor.Destination == XmlDescriptor.DestinationType.Catalog)
							{
								// Express catalog capture uses only the first referenced file. An
								// empty file list throws at this index and is sent to unprocessed
								// by the outer catch.
								string tmpFilePath = tmpFilePaths[0];

								DocumentVersionFileCB appendReplaceDocVersionFileCB = new DocumentVersionFileCB();
								Document appendReplaceDocument = new Document();
								// Holds the path returned by the existing version's GetDocPath;
								// both the PDF check and the copy fallback below read it.
								string sourceFileExtension = null;

								bool isAppend, isReplace, isAppendReplaceByName, isAppendToBeginning;
								GetIsDocumentAppendOrReplace(tmpXmlDescriptor, out isAppend, out isReplace, out isAppendReplaceByName, out isAppendToBeginning);
								if (isAppend || isReplace)
								{
									// Unlike Direct, the target document is loaded here, because
									// Express writes a new version of it directly.
									if (!GetExistingDocumentVersionByNameOrDocumentId(tmpXmlDescriptor, isAppendReplaceByName, isAppend, appendReplaceDocVersionFileCB))
									{
										SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.CannotFindExistingFileForAppendOrReplace, tmpXmlDescriptor, null);
										continue;
									}
									appendReplaceDocument.LoadByPrimaryKey(appendReplaceDocVersionFileCB.DocumentId.Value);
									sourceFileExtension = appendReplaceDocument.CurrentVersionMajor.GetDocPath();

									if (isAppend)
									{
										// Case-insensitive check: both the stored document and the
										// incoming file must end in .pdf, so appending a .tif is
										// rejected.
										if (Path.GetExtension(sourceFileExtension).ToLowerInvariant() != ".pdf" || Path.GetExtension(tmpFilePath).ToLowerInvariant() != ".pdf")
										{
											SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, tmpXmlDescriptor, LocalizedResources.SR_UnprocessedFileMessenger_BothFilesMustBePDF);
											continue;
										}

										// Merge the 'to-be-appended or replaced', 'appender' file (the one referenced in the XML) into a final PDF.
										string finalTmpFilePath = Path.Combine(_jobProcessor.WorkingFolder, "append." + "pdf");

										O2S.Components.PDF4NET.PDFDocument newDocument = null;
										O2S.Components.PDF4NET.PDFDocument sourceDocumentToUse = null;
										try
										{
											try { File.Delete(finalTmpFilePath); } catch { }
											finalTmpFilePath = FilePath.ConstructFilePath(finalTmpFilePath, true);
											sourceDocumentToUse = FileConverter.OpenPdfDocumentWithRepair(sourceFileExtension);
											sourceDocumentToUse.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
											newDocument = FileConverter.OpenPdfDocumentWithRepair(tmpFilePath);
											// Inserting each page at the next index keeps the new
											// pages in their order. An existing 3-page file plus 2
											// new pages becomes new1, new2, old1, old2, old3.
											if (isAppendToBeginning)
											{
												int pageIndex = 0;
												foreach (O2S.Components.PDF4NET.PDFPage page in newDocument.Pages)
												{
													sourceDocumentToUse.Pages.Insert(pageIndex, page);
													pageIndex++;
												}
											}
											else
											{
												foreach (O2S.Components.PDF4NET.PDFPage page in newDocument.Pages)
												{
													sourceDocumentToUse.Pages.Add(page);
												}
											}

											// After the PDF/A conversion the source reference is
											// set to null, so the finally block does not dispose
											// it again.
											if (_jobProcessor.GeneratePDFA)
											{
												PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(sourceDocumentToUse, finalTmpFilePath);
												sourceDocumentToUse = null;
											}
											else
											{
												sourceDocumentToUse.Save(finalTmpFilePath);
											}
											// From here the merged file stands in for the first
											// referenced file; for a replace, tmpFilePath is still
											// that file.
											tmpFilePath = finalTmpFilePath;
										}
										catch (Exception ex)
										{
											try { File.Delete(finalTmpFilePath); } catch { }
											SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, tmpXmlDescriptor, ex.Message);
											continue;
										}
										finally
										{
											if (newDocument != null)
											{
												newDocument.Dispose();
											}
											if (sourceDocumentToUse != null)
											{
												sourceDocumentToUse.Dispose();
											}
										}
									}

									// Get the fields data/selections.
									DocumentVersion.ActionEnum actionEnum = isAppend ? DocumentVersion.ActionEnum.Append : DocumentVersion.ActionEnum.Replace;
									// The same loaded document gets a new major version, recorded
									// under the importing user's name, whose action marks it as an
									// append or a replace.
									Document document = appendReplaceDocument;
									document.AddVersionMajor(user.DomainUserName, actionEnum);

									// Holds Path.GetExtension of the working file. When it is
									// non-empty, the new version's path takes that extension, so a
									// replace can change the stored file type.
									string fileNameAndExtension = Path.GetExtension(tmpFilePath);
									string newFileNameWithExtension = document.CurrentVersionMajor.GetDocPath();
									if (!String.IsNullOrEmpty(fileNameAndExtension))
									{
										newFileNameWithExtension = document.CurrentVersionMajor.ChangeExtension(fileNameAndExtension);
									}
									try
									{
										// If copying the new content fails, the previous version's
										// file is copied into the new version's path instead.
										System.IO.File.Copy(tmpFilePath, newFileNameWithExtension, true);
									}
									catch
									{
										System.IO.File.Copy(sourceFileExtension, newFileNameWithExtension, true);
									}

									// The size comes from the working file even when the fallback
									// copy was used; the page count below reads the copied file.
									FileInfo tmpFileInfo = new FileInfo(tmpFilePath);
									long fileSize = tmpFileInfo.Length;

									// Defaults to 1 and stays 1 for non-PDF files or when the PDF
									// cannot be read.
									int pageCount = 1;
									O2S.Components.PDF4NET.PDFDocument pdfDocument = null;
									if (System.IO.Path.GetExtension(newFileNameWithExtension).ToLowerInvariant() == ".pdf")
									{
										try
										{
											LogHelper.Log("Attemping to read pages from " + newFileNameWithExtension, System.Diagnostics.TraceEventType.Verbose, "PDF");
											pdfDocument = FileConverter.OpenPdfDocumentWithRepair(newFileNameWithExtension);
											if (pdfDocument != null)
											{
												try
												{
													pageCount = pdfDocument.Pages.Count;
												}
												catch
												{
												}
												finally
												{
													pdfDocument.Dispose();
												}
											}
										}
										catch
										{
											LogHelper.Log("Failed to read pages from " + tmpFilePath, System.Diagnostics.TraceEventType.Error, "PDF");
											// ignore... if we can't read the PDF, we just press on...
											if (pdfDocument != null)
											{
												pdfDocument.Dispose();
											}

											pageCount = 1; // at least 1...
										}
									}
									DocType docType = new DocType();
									docType.LoadByPrimaryKey(tmpXmlDescriptor.DocTypeId);

									// To get the selections using the new values.
									selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, true, true);
									// First set all non-selection field data.
									foreach (KeyValuePair<Guid, string> pair in effectiveValues)
									{
										// Fields that have an entry in selections are skipped here
										// and written only as snapshots in the next loop.
										if (!selections.ContainsKey(pair.Key))
										{
											document.SetFieldData(pair.Key, pair.Value);
										}
									}
									// Then set all selection field data.
									foreach (KeyValuePair<Guid, FieldSelectionValue> pair in selections)
									{
										document.SetFieldSelectionSnapshot(pair.Key, pair.Value);
									}

									// Values are read back from the document, line items included,
									// and stored on the version for tracking.
									Dictionary<Guid, string> effectiveFieldValues = document.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
									Document.StoreFieldsInDocumentVersionForTracking(effectiveFieldValues, docType, document);

									document.CurrentVersionMajor.DocumentVersionFile.FileSize = fileSize;
									document.CurrentVersionMajor.PagesCaptured = pageCount;
									document.CurrentVersionMajor.Save();

									document.ModifiedUtc = DateTime.UtcNow;
									document.Save();

									// Queues a catalog service command for the new version rather
									// than updating the catalog inline.
									this.UpdateCatalog(appendReplaceDocVersionFileCB.CatalogId.Value, document.CurrentVersionMajor.Id.Value);

									document.CreateThumbnail(newFileNameWithExtension);
									Document.CopyToDocumentSecondary(newFileNameWithExtension, document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, document.CurrentVersionMajor.DocumentVersionFile.BaseName, document.Id.Value);

									// Express append/replace cleans up and continues here on its
									// own. The shared cleanup, the abort check and the 5 GB check
									// after the capture block are therefore skipped for this
									// descriptor.
									try
									{
										System.IO.File.Delete(tmpXmlFilePath);
									}
									catch { }
									foreach (string tmpFilePath2 in tmpFilePaths)
									{
										try
										{
											File.Delete(tmpFilePath2);
										}
										catch { }
									}
									continue;
								}

								// New document.
								// ---------------------------------------------------
								using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
								{
									// Opened inside the transaction with shared read access, then
									// passed to the capture calls below.
									using (FileStream fileStream = new FileStream(tmpFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
									{
										// Process all DocTypeFieldType.Search fields defined in the DocType for AutoIncrement & AutoCaptureDate.
										DocTypeFieldCollection fields = new DocTypeFieldCollection();
										fields.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
										foreach (DocTypeField field in fields)
										{
											// Auto-capture dates are filled only when the field is
											// missing or empty, using local time in the field's
											// format and the invariant culture.
											if (field.AutoCaptureDate.Value)
											{
												if (effectiveValues.ContainsKey(field.Id.Value))
												{
													if (string.IsNullOrEmpty(effectiveValues[field.Id.Value]))
													{
														effectiveValues[field.Id.Value] = DateTime.Now.ToString(field.Format, System.Globalization.CultureInfo.InvariantCulture);
													}
												}
												else
												{
													effectiveValues.Add(field.Id.Value, DateTime.Now.ToString(field.Format, System.Globalization.CultureInfo.InvariantCulture));
												}
											}
										}
										// fields2 is a separate load of the same field set and is
										// used only for the choice updates below.
										DocTypeFieldCollection fields2 = new DocTypeFieldCollection();
										fields2.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
										DocTypeFieldCollection fields3 = new DocTypeFieldCollection();
										// In this path, auto-increment values always overwrite
										// anything supplied by the XML.
										if (fields3.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem))
										{
											foreach (DocTypeField field in fields3)
											{
												if (field.AutoIncrement.Value)
												{
													if (effectiveValues.ContainsKey(field.Id.Value))
													{
														effectiveValues[field.Id.Value] = field.IncrementedValue.ToString();
													}
													else
													{
														effectiveValues.Add(field.Id.Value, field.IncrementedValue.ToString());
													}
												}
											}
										}

										// Process all external lookups.
										try
										{
											// Lookups run only when the job has not disabled them;
											// the first result set replaces effectiveValues.
											if (!_jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value)
											{
												var externalLookups = new DocTypeFieldExternalLookupCollection();

												// For now, assume non-interactive ONLY... We have no way of logging the results of the lookup & the user ID received in the XML...
												externalLookups.LoadNonWorkflowByDocTypeId(tmpXmlDescriptor.DocTypeId, true);
												effectiveValues = externalLookups.PerformLookupsNoLineItems(effectiveValues, false, false, true)[0];
											}
										}
										catch (Exception ex)
										{
											// The stream still holds the first working file open,
											// so it is closed before the files are moved out.
											fileStream.Close();
											// On failure to connect, send to unprocessed with message.
											SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderInvalidFieldLookup, UnprocessedType.InvalidFieldLookup, tmpXmlDescriptor, ex.Message);
											continue;
										}
										// Defaults are added only for fields still absent after
										// the lookups.
										DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(tmpXmlDescriptor.DocTypeId, effectiveValues, false);

										string destinationBasedir = null;
										// Only a bare backslash or a relative override is applied.
										// It is trimmed of spaces and slashes and placed under the
										// capture base path of the catalog named in the XML, so
										// /Invoices\  becomes Invoices. A lone backslash trims to
										// empty, giving the base path itself, and a rooted
										// override leaves destinationBasedir null.
										if (tmpXmlDescriptor.FolderOverride != null)
										{
											if (tmpXmlDescriptor.FolderOverride == @"\" || Path.IsPathRooted(tmpXmlDescriptor.FolderOverride) == false)
											{
												Catalog catalogOverride = new Catalog();
												catalogOverride.LoadCustom(tmpXmlDescriptor.CatalogName);
												string overRide = tmpXmlDescriptor.FolderOverride.Trim().Trim(new char[] { '/', '\\' }).Trim();
												destinationBasedir = Path.Combine(catalogOverride.CaptureBaseDestinationPath, overRide);
											}
										}

										int? totalPages = null;
										// A TotalPages of -1 or less means none was given and is
										// passed on as null.
										if (tmpXmlDescriptor.TotalPages > -1)
										{
											totalPages = tmpXmlDescriptor.TotalPages;
										}

										DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
										// A capture form is used only when the XML names one that
										// exists for the document type; otherwise the file is
										// captured as a plain electronic document.
										if (!String.IsNullOrEmpty(tmpXmlDescriptor.CaptureForm) && captureForm.LoadByDocTypeAndName(tmpXmlDescriptor.DocTypeId, tmpXmlDescriptor.CaptureForm))
										{
											DocTypeFieldCollection captureFormfields = new DocTypeFieldCollection();
											captureFormfields.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

											Dictionary<string, string> captureValues = new Dictionary<string, string>();
											int minimumAnnotations = 0;
											bool hasAnnotations = false;

											// The form upload can change captureValues,
											// effectiveValues, minimumAnnotations and
											// hasAnnotations through ref, so selections are
											// validated only after it, against the updated values.
											MemoryStream resultStream = DocTypeCaptureForm.ProcessExistingCaptureFormUpload(tmpXmlDescriptor.DocTypeId, captureForm.FormTypeEnum, fileStream, System.IO.Stream.Null, captureFormfields, ref captureValues, ref effectiveValues, captureForm.SubmitButtonName, captureForm.AllowRevisionsByAnnotationsOnly.Value, captureForm.MinimumAnnotations, ref minimumAnnotations, ref hasAnnotations);

											selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, true, true);
											UpdateImportedFieldChoices(fields2, effectiveValues, selections);

											Dictionary<Guid, Guid> documentLineItemIdReferenceTable = new Dictionary<Guid, Guid>();
											Dictionary<Guid, Guid> documentFieldLineItemIdReferenceTable = new Dictionary<Guid, Guid>();

											Document.CaptureFormDocument(null, captureForm.Id.Value, captureForm.NameAsFilename, resultStream, effectiveValues, documentLineItemIdReferenceTable, documentFieldLineItemIdReferenceTable, captureValues, minimumAnnotations, user, "CaptureService", null, QCardCodingTime.PreCapture, totalPages, selections);
										}
										else
										{
											selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, true, true);
											UpdateImportedFieldChoices(fields2, effectiveValues, selections);

											// The stored file name comes from the descriptor's
											// original first path, not from the numbered working
											// name.
											Document.CaptureElectronicDocument(null, tmpXmlDescriptor.DocTypeId, Path.GetFileName(tmpXmlDescriptor.FilePaths[0]), fileStream, effectiveValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), user, "CaptureService", destinationBasedir, tmpXmlDescriptor.FileNameOverride, fileStream.Length, WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, LogEntry.CaptureActionType.CaptureJobXML, QCardCodingTime.PreCapture, _jobProcessor.Edition, true, totalPages, null, true, selections);
										}

										transaction.Complete();
									}
								}
							}
							else if (tmpXmlDescriptor.Destination == XmlDescriptor.DestinationType.PostScan)
							{
								Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders folders = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders();
								string feedPath = folders.PostScanQueue;
								
								// Files go into a per-user folder under the system post-scan
								// queue, named as the domain user name with invalid path
								// characters replaced by _, then _ and the user id; the folder is
								// created on first use.
								feedPath = Path.Combine(feedPath, PathUtility.SubstituteInvalidPathChars(user.DomainUserName, "_") + "_" + user.Id.Value.ToString());
								if (!System.IO.Directory.Exists(feedPath))
								{
									System.IO.Directory.CreateDirectory(feedPath);
								}
								string feedFileName = Path.GetFileName(tmpXmlDescriptor.FilePaths[0]);
								// The final name comes from the document type's file-build rules
								// applied to the field values, starting from the original first
								// file name.
								feedFileName = DocTypeFileBuildItemCollection.BuildFileName(tmpXmlDescriptor.DocTypeId, effectiveValues, feedFileName, null);
								string full = FilePath.ConstructFilePath(Path.Combine(feedPath, feedFileName), true);

								using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
								{
									// A TotalPages of 0 or more from the XML wins. Otherwise a
									// PDF's page count is read, and any read failure leaves 1.
									int pageCount = 1;
									if (tmpXmlDescriptor.TotalPages > -1) { pageCount = tmpXmlDescriptor.TotalPages; }
									else if (System.IO.Path.GetExtension(tmpFilePaths[0]).ToLowerInvariant() == ".pdf")
									{
										try
										{
											O2S.Components.PDF4NET.PDFDocument newDocument = FileConverter.OpenPdfDocumentWithRepair(tmpFilePaths[0]);
											if (newDocument != null)
											{
												try
												{
													pageCount = newDocument.Pages.Count;
												}
												finally
												{
													newDocument.Dispose();
												}
											}
										}
										catch
										{
										}
									}

									// Update the choices appropriately.
									selections = tmpXmlDescriptor.GetValidatedFieldSelections(effectiveValues, true, true);
									DocTypeFieldCollection fields = new DocTypeFieldCollection();
									fields.LoadByDocTypeIdAndFieldType(tmpXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
									fields.UpdateFieldChoicesForSubmittedSelections(selections, effectiveValues);

									PostScanDocument postScanDocument = PostScanDocument.AddDocToPostScanQueue(
										null,
										tmpXmlDescriptor.DocTypeId,
										tmpXmlDescriptor.PostScanQueue,
										user.Id.Value,
										user.Id.Value,
										user.DomainUserName,
										full,
										effectiveValues,
										pageCount,
										WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
										selections);
									postScanDocument.Save();

									WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(postScanDocument.Id.Value, postScanDocument.UpToDocTypeByDocTypeId.CatalogId, postScanDocument.DocTypeId, WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
										postScanDocument.DocumentPath, effectiveValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(),
										postScanDocument.UserId, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, _jobProcessor.Edition);

									// Move the file only after successful queue creation..
									try
									{
										// The file is copied only after the queue entry and the
										// coding-queue command exist. On a copy failure, any
										// partial target is removed and the error rethrown, which
										// leaves the transaction incomplete and sends the
										// descriptor to unprocessed.
										System.IO.File.Copy(tmpFilePaths[0], full);
									}
									catch
									{
										try
										{
											File.Delete(full);
										}
										catch
										{
											// ignore...
										}
										throw;
									}

									// This is done after copying because it closes the stream...
									postScanDocument.CreateThumbnail(full);

									transaction.Complete();
								}

								// The capture log entry is written after the transaction. A
								// failure to save it is ignored and does not affect the import.
								LogEntry logEntry = new LogEntry();
								logEntry.AddNew();
								logEntry.Action = LogEntry.CaptureActionType.CaptureJobXML.ToString();
								logEntry.CodingTimeEnum = QCardCodingTime.PostCapture;
								logEntry.UserId = user.Id.Value;
								logEntry.DomainUserName = user.DomainUserName;
								logEntry.IPAddress = "CaptureService";
								logEntry.DocumentPath = full;
								try
								{
									logEntry.Save();
								}
								catch
								{
								}
							}
						}
					}
					catch (Exception ex)
					{
						// On any exception during capture, send to unprocessed with message.
						SendXmlAndFilesToUnprocessed(tmpXmlFilePath, tmpFilePaths, _jobProcessor.UnprocessableFolderBase, UnprocessedType.XmlDescriptorError, tmpXmlDescriptor, ex.Message);
					}
					// Runs after a successful capture and after the outer catch alike. When the
					// files were already moved to unprocessed, the resulting delete errors are
					// ignored.
					try
					{
						File.Delete(tmpXmlFilePath);
					}
					catch { }
					foreach (string tmpFilePath in tmpFilePaths)
					{
						try
						{
							File.Delete(tmpFilePath);
						}
						catch { }
					}

					// Check for abort / 5GB limit.
					if (_jobProcessor.CheckForAbort())
					{
						LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() END for {0}. Check for abort is true.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
						return false;
					}
					// 5368709120 is 5 × 1024³ bytes. Only Direct captures add to totalSize, and
					// the check runs after each descriptor, so the last one may push the total
					// past the limit.
					if (totalSize > 5368709120)
					{
						LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() END for {0}. 5GB limit reached.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
						return false;
					}
				}
			}

			LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.GetItemsFromFolder() END for {0}.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
			return true;
		}

		/// <summary>
		/// Depth-first walk: checks the stop condition, imports this folder's descriptors, checks
		/// again, then recurses into each subfolder. A false from one folder makes the result false
		/// but does not stop its siblings; only ShouldStopImportCycle ends the walk early.
		/// </summary>
		public bool ImportFilesFromFolder(DirectoryInfo dirInfo, bool captureThrottlingEnabled, int throttleSizeInMB)
		{
			LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.ImportFilesFromFolder() BEGIN for {0}", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

			if (ShouldStopImportCycle())
			{
				return false;
			}

			bool success = GetItemsFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);

			if (ShouldStopImportCycle())
			{
				return false;
			}

			DirectoryInfo[] dirs = dirInfo.GetDirectories();
			foreach (DirectoryInfo di in dirs)
			{
				// Directories that are reparse points, such as junctions or symbolic links, are
				// logged and not entered, so the walk does not follow links into other trees or
				// back into itself.
				if ((di.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
				{
					LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.ImportFilesFromFolder() skipping reparse point {0}", di.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
				}
				else
				{
					if (!ImportFilesFromFolder(di, captureThrottlingEnabled, throttleSizeInMB))
					{
						success = false;
					}

					if (ShouldStopImportCycle())
					{
						return false;
					}
				}
			}

			LogHelper.Log(string.Format("XmlDescriptorFolderItemImporter.ImportFilesFromFolder() END for {0}", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

			return success;
		}

		/// <summary>
		/// True when the job processor reports an abort or the capture status is full. It is
		/// checked between folders so a long tree walk can stop between folders.
		/// </summary>
		private bool ShouldStopImportCycle()
		{
			return (_jobProcessor.CheckForAbort() || (CaptureStatus.IsCaptureStatusFull()));
		}

		/// <summary>
		/// Fills dvfcbForAppendOrReplace and returns whether a version was found. By name, it loads
		/// the oldest match for the doc type and base name. By id, the string must parse as a Guid;
		/// a null or malformed id returns false without loading anything.
		/// </summary>
		private static bool GetExistingDocumentVersionByNameOrDocumentId(XmlDescriptor descriptor, bool isAppendReplaceByName, bool isAppend, DocumentVersionFileCB dvfcbForAppendOrReplace)
		{
			// Lookup by name.
			// ---------------------------------------------------
			bool returnThis = false;
			if (isAppendReplaceByName)
			{
				string documentBaseName = isAppend ? descriptor.DocumentBaseNameForAppend : descriptor.DocumentBaseNameForReplace;
				returnThis = dvfcbForAppendOrReplace.LoadOldestByDocTypeAndBaseName(descriptor.DocTypeId, documentBaseName);
			}
			// Lookup by document ID.
			// ---------------------------------------------------
			else
			{
				string documentId = isAppend ? descriptor.DocumentIdForAppend : descriptor.DocumentIdForReplace;
				Guid docGuid = Guid.Empty;
				bool guidParseFailure = false;
				try
				{
					docGuid = new Guid(documentId);
				}
				catch
				{
					guidParseFailure = true;
				}
				if (!guidParseFailure)
				{
					returnThis = dvfcbForAppendOrReplace.LoadOldestByDocumentId(docGuid);
				}
			}
			return returnThis;
		}
		/// <summary>
		/// Picks at most one of four modes in fixed precedence: append by name, append by id,
		/// replace by name, replace by id. A descriptor that sets both an append base name and a
		/// replace id is treated only as append by name. isAppendToBeginning is true only for an
		/// append whose position reads beginning, in any letter case.
		/// </summary>
		private static void GetIsDocumentAppendOrReplace(XmlDescriptor descriptor, out bool isAppend, out bool isReplace, out bool isByName, out bool isAppendToBeginning)
		{
			// Get/Set values based on the descriptor.
			// ---------------------------------------------------
			bool isAppendByName = !String.IsNullOrEmpty(descriptor.DocumentBaseNameForAppend);
			bool isAppendById = !isAppendByName && !String.IsNullOrEmpty(descriptor.DocumentIdForAppend);
			bool isReplaceByName = !isAppendByName && !isAppendById && !String.IsNullOrEmpty(descriptor.DocumentBaseNameForReplace);
			bool isReplaceById = !isAppendByName && !isAppendById && !isReplaceByName && !String.IsNullOrEmpty(descriptor.DocumentIdForReplace);
			isAppend = isAppendByName || isAppendById;
			isReplace = isReplaceByName || isReplaceById;
			isByName = isAppendByName || isReplaceByName;
			bool isAppendTopWillBeSupported = isAppend && !String.IsNullOrEmpty(descriptor.DocumentPositionForAppend) && descriptor.DocumentPositionForAppend.ToLower() == "beginning";
			isAppendToBeginning = isAppendTopWillBeSupported;
		}

		/// <summary>
		/// Queues a service command that adds or updates one document version in the listing of the
		/// given catalog.
		/// </summary>
		private void UpdateCatalog(Guid catalogId, Guid docVersionId)
		{
			// Update the catalog to show the doc version.
			ServiceCommand catalogCommand = new ServiceCommand();
			catalogCommand.AddNew();
			List<Guid> docVersionIds = new List<Guid>();
			docVersionIds.Add(docVersionId);
			catalogCommand.SetCatalogCommandAddAndUpdateListedAtomic(catalogId, docVersionIds);
			catalogCommand.Save();
		}

		/// <summary>
		/// Plain values, those whose field has no entry in selections, go to
		/// UpdateFieldChoicesForSubmittedValues, and selection values go to
		/// UpdateFieldChoicesForSubmittedSelections. Both calls also receive the full value map.
		/// </summary>
		private static void UpdateImportedFieldChoices(DocTypeFieldCollection fields, IDictionary<Guid, string> effectiveValues, IDictionary<Guid, FieldSelectionValue> selections)
		{
			// Update the choices appropriately.
			fields.UpdateFieldChoicesForSubmittedValues(
				(from pair in effectiveValues
				 where !selections.ContainsKey(pair.Key)
				 select new
				 {
					 Key = pair.Key,
					 Value = pair.Value
				 }).ToDictionary(pair => pair.Key, pair => pair.Value),
				effectiveValues
			);
			fields.UpdateFieldChoicesForSubmittedSelections((IDictionary<Guid, FieldSelectionValue>)selections, effectiveValues);
		}

		/// <summary>
		/// Moves the XML and its files into a folder named after the XML under
		/// unprocessableFolderBase, then sends the message. The XML copy and delete share one
		/// catch, so if the folder cannot be created, destFileName stays the folder path and the
		/// message is still sent with it. Attached files are renamed using xmlDescriptor.FilePaths
		/// in the same order as attachedFilesToSend, so the descriptor may be null only when that
		/// list is empty.
		/// </summary>
		public static void SendXmlAndFilesToUnprocessed(string xmlFileToSend, List<string> attachedFilesToSend, string unprocessableFolderBase, UnprocessedType unprocessedType, XmlDescriptor xmlDescriptor, string errorReason)
		{

			string destinationDirectory = Path.Combine(unprocessableFolderBase, Path.GetFileNameWithoutExtension(xmlFileToSend));
			string destFileName = destinationDirectory;
			try
			{
				if (Directory.Exists(destinationDirectory) == false)
				{
					Directory.CreateDirectory(destinationDirectory);
				}

				destFileName = Path.Combine(destinationDirectory, Path.GetFileName(xmlFileToSend));
				destFileName = FilePath.ConstructFilePath(destFileName, true);
				File.Copy(xmlFileToSend, destFileName, true);
				File.Delete(xmlFileToSend);
			}
			catch { }

			int count = -1;
			foreach (string tmpFilePath in attachedFilesToSend)
			{
				count++;
				// Each file takes the name of the descriptor entry at the same position, so 2.tif
				// becomes b.tif again.
				string fileToUse = Path.Combine(destinationDirectory, Path.GetFileName(xmlDescriptor.FilePaths[count]));
				fileToUse = FilePath.ConstructFilePath(fileToUse, true);
				try
				{
					System.IO.File.Copy(tmpFilePath, fileToUse, true);
					System.IO.File.Delete(tmpFilePath);
				}
				catch { }
			}
			// Sent even when some copies failed.
			UnprocessedFileMessenger.SendMessage(unprocessedType, destFileName, errorReason);
		}
	}
#pragma warning restore 1591
}
