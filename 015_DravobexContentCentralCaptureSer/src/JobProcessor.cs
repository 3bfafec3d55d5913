/*
 * Runs one capture job through its processing stages. Process builds the working and unprocessable
 * folder paths, then imports new items (email jobs are paced by a schedule shared by all
 * instances), and then either splits image items into single pages or builds documents directly,
 * checking for abort between stages. For image jobs, BuildDocumentWhenImagesOcredAndQCardsDetected
 * is the later step: it renumbers build order, gives doc-type QCards to follow-on items, runs
 * zonal detection, deletes blank leftover pages and then builds documents. Exceptions from each
 * stage are written to the event log and not rethrown. The folder properties hold empty strings
 * until PrepareFolders has run inside Process.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders;
using Dravobex.ContentCentral.CaptureService.JobProcessors.Importers;
using Dravobex.ContentCentral.CaptureService.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System.IO;
using Dravobex.ContentCentral.OcrPlugins;
using Dravobex.NetExt.IO;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;

using System.Data; using System.Data.SqlClient; using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Holds one capture job plus its collaborators and hands itself to the importer, document
	/// builder and zonal detector, which can read its folder paths and settings.
	/// </summary>
	public class JobProcessor
	{
		#region Constructor

		/// <summary>
		/// Static, so every JobProcessor shares one pacing state, keyed by job id rather than by
		/// processor instance.
		/// </summary>
		private static readonly EmailCheckSchedule EmailChecks = new EmailCheckSchedule();

		/// <summary>
		/// Lets the caller prune the shared schedule to the given enabled job ids without needing
		/// an instance; it only delegates to EmailChecks.
		/// </summary>
		internal static void RetainEmailSchedules(IEnumerable<Guid> enabledJobIds)
		{
			EmailChecks.RetainJobs(enabledJobIds);
		}

		internal static void ResetEmailSchedules()
		{
			EmailChecks.ResetAll();
		}
		/// <summary>
		/// The job, plugin, edition and delegates are assigned before the three factory calls that
		/// receive this, so those factories can already read them; _BlankCcitGroup4Size is assigned
		/// last and still reads 0 during those calls.
		/// </summary>
		public JobProcessor(CaptureJob cj, ContentCentralEdition edition, OcrPlugin ocrPlugin, CheckForAbortDelegate checkForAbort, WriteEventLogEntryDelegate writeEvent, long blankCcitGroup4Size, bool generatePDFA)
		{
			_captureJob = cj; _ocrPlugin = ocrPlugin; _edition = edition; _checkForAbort = checkForAbort; _writeEvent = writeEvent; _generatePDFA = generatePDFA; _itemImporter = ItemImporterBase.CreateInstance(this); _documentBuilder = DocumentBuilderBase.CreateInstance(this); _ZonalDetector = new ZonalDetector(this); _BlankCcitGroup4Size = blankCcitGroup4Size;
		}
		#endregion

		#region Fields

		private ItemImporterBase _itemImporter;
		private DocumentBuilderBase _documentBuilder;
		private ZonalDetector _ZonalDetector;
		/// <summary>
		/// Byte-length threshold for CCITT Group 4 page data; in cleanup, a page whose data is this
		/// long or shorter and that has no zonals is deleted.
		/// </summary>
		private long _BlankCcitGroup4Size;

		#endregion

		#region Properties

		public CaptureJob CaptureJob
		{
			get { return _captureJob; }
		}
		private CaptureJob _captureJob;
		public OcrPlugin OcrPlugin
		{
			get { return _ocrPlugin; }
		}
		private OcrPlugin _ocrPlugin;
		public ContentCentralEdition Edition
		{
			get { return _edition; }
		}
		private ContentCentralEdition _edition;
		public WriteEventLogEntryDelegate WriteEvent
		{
			get { return _writeEvent; }
		}
		private WriteEventLogEntryDelegate _writeEvent;
		public CheckForAbortDelegate CheckForAbort
		{
			get { return _checkForAbort; }
		}
		private CheckForAbortDelegate _checkForAbort;
		public bool GeneratePDFA
		{
			get { return _generatePDFA; }
		}
		private bool _generatePDFA;
		public string WorkingFolder
		{
			get { return _workingFolder; }
			set { _workingFolder = value; }
		}
		/// <summary>
		/// Stays "" until PrepareFolders sets it at the start of Process.
		/// </summary>
		private string _workingFolder = "";
		public string UnprocessableFolderBase
		{
			get { return _unprocessableFolderBase; }
			set { _unprocessableFolderBase = value; }
		}
		private string _unprocessableFolderBase = "";
		public string UnprocessableFolderNoQCard
		{
			get { return _unprocessableFolderNoQCard; }
			set { _unprocessableFolderNoQCard = value; }
		}
		private string _unprocessableFolderNoQCard = "";
		public string UnprocessableFolderInvalidQCard
		{
			get { return _unprocessableFolderInvalidQCard; }
			set { _unprocessableFolderInvalidQCard = value; }
		}
		private string _unprocessableFolderInvalidQCard = "";
		public string UnprocessableFolderInvalidDestination
		{
			get { return _unprocessableFolderInvalidDestination; }
			set { _unprocessableFolderInvalidDestination = value; }
		}
		private string _unprocessableFolderInvalidDestination = "";
		public string UnprocessableFolderNoZonal
		{
			get { return _unprocessableFolderNoZonal; }
			set { _unprocessableFolderNoZonal = value; }
		}
		private string _unprocessableFolderNoZonal = "";
		public string UnprocessableFolderInvalidFieldLookup
		{
			get { return _unprocessableFolderInvalidFieldLookup; }
			set { _unprocessableFolderInvalidFieldLookup = value; }
		}
		private string _unprocessableFolderInvalidFieldLookup = "";

		#endregion

		#region Mailbox Pacing

		/// <summary>
		/// 是否到了該與此任務的 e-mail 伺服器通訊的時間。
		/// </summary>
		private bool IsImportDue()
		{
			// 僅對電子郵件任務作節流。
			if (_captureJob.InputSourceEnum != CaptureInputSource.Email)
			{
				// Non-email jobs clear any pacing entry for their id and are always due, so a job
				// switched away from email does not keep stale timing.
				EmailChecks.Reset(this._captureJob.Id.Value);
				return true;
			}

			// Email jobs pass their check interval, the current UTC time and a fingerprint of the
			// email configuration; the shared schedule's answer decides whether this pass talks to
			// the mail server.
			return EmailChecks.TryBeginCheck(
				this._captureJob.Id.Value,
				this._captureJob.EmailCheckIntervalSeconds,
				DateTime.UtcNow,
				this._captureJob.GetEmailCheckConfigurationFingerprint());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Stage order matters: folders must exist before import, and the image path stops after
		/// splitting, because for image jobs in this file BuildDocuments is reached only through
		/// BuildDocumentWhenImagesOcredAndQCardsDetected. The caller never sees a failure, because
		/// exceptions are logged here and swallowed.
		/// </summary>
		public void Process(ImageSplitProcessor splitProcessor, ImageCaptureSettings imageCaptureSettings, OcrSettings ocrSettings)
		{
			LogHelper.Log(String.Format("JobProcessor.Process() BEGIN for CaptureJob {0}", this._captureJob.Id.Value.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

			// PrepareFolders is inside the try, so a folder that cannot be created is logged as an
			// error and the rest of the pass is skipped.
			try
			{
				//準備資料夾，以供捕捉使用
				PrepareFolders();

				//僅在到期時匯入新項目(電子郵件任務依檢查間隔節流)。
				if (IsImportDue())
				{
					LogHelper.Log(String.Format("JobProcessor.Process() call to _itemImporter.ImportNewCaptureItems() for CaptureJob {0}", this._captureJob.Id.Value.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
					// The global throttling flag and size come from the image capture settings and
					// are passed through unchanged.
					_itemImporter.ImportNewCaptureItems(imageCaptureSettings.EnableCaptureThrottling, imageCaptureSettings.ThrottleSize);
				}
				else
				{
					LogHelper.Log(String.Format(
						"JobProcessor.Process() mailbox check not due yet (every {0} s) for CaptureJob {1}",
						this._captureJob.EmailCheckIntervalSeconds,
						this._captureJob.Id.Value.ToString()),
						TraceEventType.Verbose, "Capture Service");
				}

				//檢查我們是否該中止
				if (this.CheckForAbort())
					return;

				//分割圖片文件
				if (this.CaptureJob.ProcessingTypeEnum == CaptureProcessingType.Image)
				{
					LogHelper.Log(String.Format("JobProcessor.Process() - Go to splitProcessor.SplitCaptureItemsToSinglePageImages for CaptureJob {0}", this._captureJob.Id.Value.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
					// After splitting, the pass also returns when capture status reports full, so
					// no further files are produced beyond the runtime limit.
					splitProcessor.SplitCaptureItemsToSinglePageImages(this);

					//檢查我們是否該中止
					if (this.CheckForAbort())
						return;

					//如果產生超過【執行期限制】的檔案，則不建置檔案
					if (CaptureStatus.IsCaptureStatusFull())
						return;
				}
				else //if it's just a normal item
				{
					LogHelper.Log(String.Format("JobProcessor.Process() - Non image processing - Go to BuildDocuments() for CaptureJob {0}", this._captureJob.Id.Value.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
					_documentBuilder.BuildDocuments();
				}

				//檢查我們是否該中止
				if (this.CheckForAbort())
					return;

				// Logged only when no abort check ended the pass early.
				LogHelper.Log(String.Format("JobProcessor.Process() END for CaptureJob {0}", this._captureJob.Id.Value.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
			}
			catch (Exception e)
			{
				// Builds one event-log message with a section for the outer exception and one per
				// inner exception; an exception with a single inner exception gives two sections.
				string message = LocalizedResources.SR_CaptureService_UnexpectedError;
				message += Environment.NewLine + Environment.NewLine;
				message += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
				message += e.ToString() + Environment.NewLine + Environment.NewLine;
				while (e.InnerException != null)
				{
					e = e.InnerException;
					message += "== " + LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
					message += e.ToString() + Environment.NewLine + Environment.NewLine;
				}
				this.WriteEvent(message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Does nothing for non-image jobs. The QCard step and the zonal/cleanup/build step have
		/// separate try blocks, so a failure in the first is logged and the second still runs,
		/// except through the early return when the build-order load finds nothing.
		/// </summary>
		public void BuildDocumentWhenImagesOcredAndQCardsDetected()
		{
			if (this.CaptureJob.ProcessingTypeEnum == CaptureProcessingType.Image)
			{
				//Get a list of the image items that are OCRed and/or contain a QCard and reset
				//our buildorder field to make sure it is 0 indexed and contains no gaps.
				//Then run create qcards on the docType-QCard items as necessary.
				try
				{
					CaptureJobSinglePageImageItemCollection workingImageItems = new CaptureJobSinglePageImageItemCollection();
					// True only for folder input whose descriptor is QCard or Zonal; the flag is
					// passed into the build-order load.
					bool tempImageItemTestRecognizeZonals = ((this._captureJob.InputSourceEnum == CaptureInputSource.Folder) && (this._captureJob.DescriptorTypeEnum == CaptureDescriptorType.QCard || this._captureJob.DescriptorTypeEnum == CaptureDescriptorType.Zonal));
					// This return leaves the whole method, not just the try, so zonal detection,
					// cleanup and document building are all skipped when the load returns false.
					if (workingImageItems.LoadByCaptureJobForBuildOrder(this.CaptureJob.Id.Value, tempImageItemTestRecognizeZonals) == false)
						return;

					#region Update build order

					//reset the build order on the image items
					int iBuildOrder = 0;
					// Renumbers in collection order from zero with no gaps; items with build
					// orders 3, 7, 8 become 0, 1, 2.
					foreach (CaptureJobSinglePageImageItem tempImageItem in workingImageItems)
					{
						tempImageItem.BuildOrder = iBuildOrder++;
					}
					workingImageItems.Save();

					#endregion

					CaptureJobSinglePageImageItemCollection completedImageItems = new CaptureJobSinglePageImageItemCollection();
					if (completedImageItems.LoadDocTypeQCardItemsByCaptureJob(this.CaptureJob.Id.Value) == true)
					{
						//如果流程圖像輸入類型是docType-QCard，那麼QCard中的 DocTypeID 只設定到每個流程單的第一個QCard。
						//其他QCards在它之上會默認成為DocType 作為他們的DocType ID。
						//所以我想設定其它QCard的DocType，使他們有相同的DocType作為最初的一個。

						foreach (CaptureJobSinglePageImageItem completedImageItem in completedImageItems)
						{
							// Each doc-type QCard item takes its settings from the previous create
							// QCard in its item group; with none found, it gets the reserved
							// NoQCard id instead.
							QCard prevCreateQCard = completedImageItem.GetPreviousCreateQCardWithinItemGroup((Guid)completedImageItem.CaptureJobId);
							if (prevCreateQCard == null)
							{
								QCard noQCard = new QCard();
								noQCard.LoadCustom(QCardReserved.NoQCard);
								completedImageItem.QCardId = (int)noQCard.Id;
							}
							else
							{
								// The clone keeps the earlier QCard's settings but has no action
								// and no approval processes, and takes the doc type of the item's
								// own QCard.
								QCard clonedQCard = prevCreateQCard.Clone(false);
								clonedQCard.ActionEnum = QCardAction.None;
								clonedQCard.ApprovalProcessesXml = "";
								clonedQCard.DocTypeId = ((Guid)completedImageItem.UpToQCardByQCardId.DocTypeId);
								// For shared-folder sources with a known doc type, the folder
								// override is dropped when the new doc type belongs to a different
								// catalog than the earlier one.
								if (prevCreateQCard.CaptureSourceEnum == Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.SharedFolder)
								{
									if (prevCreateQCard.DocTypeId != null)
									{
										if (completedImageItem.UpToQCardByQCardId.UpToDocTypeByDocTypeId.CatalogId !=
											prevCreateQCard.UpToDocTypeByDocTypeId.CatalogId)
											clonedQCard.FolderOverride = null;
									}
								}

								#region Update fields to match new doctype

								///////////////////////////////////////////////////
								// Convert fields to match new DOCTYPE
								// 將欄位轉換為匹配新的 DOCTYPE

								Dictionary<Guid, string> valuesById = Document.XmlToFieldsById(prevCreateQCard.FieldsXml);
								// Field values move between doc types by field name: id-keyed
								// values become name-keyed, then are mapped to the new doc type's
								// field ids.
								Dictionary<string, string> valuesByName = Document.ConvertFieldsByIdToName(valuesById);
								Dictionary<Guid, string> newValuesById = Document.ConvertFieldsByNameToId((Guid)completedImageItem.UpToQCardByQCardId.DocTypeId, valuesByName);
								clonedQCard.FieldsXml = Document.FieldsByIdToXml(newValuesById);

								///////////////////////////////////////////////////

								#endregion

								#region Update selection snapshots to match new doctype

								/////////////////////////////////////////////
								// Translate Selection snapshots from the old
								// DocType to the new DocType.
								// 將選取快照從舊 DocType 轉換為新 DocType

								Dictionary<Guid, FieldSelectionValue> newFieldSelectionSnapshots =
									new Dictionary<Guid, FieldSelectionValue>();

								// The cast needs prevCreateQCard.DocTypeId to be non-null, or it
								// throws into the catch below. Only snapshots whose old field
								// loads and whose name exists in the new doc type are kept; the
								// rest are dropped.
								foreach (System.Collections.Generic.KeyValuePair<Guid, FieldSelectionValue> fieldSelectionPair
										in prevCreateQCard.GetFieldSelectionSnapshots((Guid)prevCreateQCard.DocTypeId))
								{
									DocTypeField oldDocTypeField = new DocTypeField();
									DocTypeField newDocTypeField = new DocTypeField();

									if (oldDocTypeField.LoadByPrimaryKey(fieldSelectionPair.Key))
									{
										if (newDocTypeField.LoadByDocTypeAndName((Guid)clonedQCard.DocTypeId, oldDocTypeField.Name))
										{
											// Dictionary.Add throws on a duplicate key, so two old
											// fields mapping to the same new field id would end
											// this step through the catch.
											newFieldSelectionSnapshots.Add((Guid)newDocTypeField.Id, fieldSelectionPair.Value);
										}
									}
								}

								clonedQCard.SetFieldSelectionSnapshots(newFieldSelectionSnapshots);

								/////////////////////////////////////////////

								#endregion

								#region Save items here

								clonedQCard.Save();
								// The clone is saved before its Id is copied to the item, and each
								// clone is saved on its own while the items are saved together
								// after the loop, so an exception partway leaves saved clones
								// whose items were not updated.
								completedImageItem.QCardId = (int)clonedQCard.Id;

								#endregion
							}
						}
						completedImageItems.Save();
					}
				}
				catch (Exception e)
				{
					string message = LocalizedResources.SR_CaptureService_UnexpectedError;
					message += Environment.NewLine + Environment.NewLine;
					message += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
					message += e.ToString() + Environment.NewLine + Environment.NewLine;
					while (e.InnerException != null)
					{
						e = e.InnerException;
						message += "== " + LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
						message += e.ToString() + Environment.NewLine + Environment.NewLine;
					}
					this.WriteEvent(message, EventLogEntryType.Error);
				}

				//run zonal detection & delete imagefiles without any zonals
				try
				{
					//Recognize any qcards that need it
					//識別任何需要它的qcard
					if (this.CaptureJob.DescriptorTypeEnum == CaptureDescriptorType.Zonal)
					{
						DocTypeFieldRecognitionZoneCollection docTypeFieldRecognitionZoneCollection = new DocTypeFieldRecognitionZoneCollection();
						// Zones are loaded for the job's doc type, and detection runs only when
						// that load reports true.
						if (docTypeFieldRecognitionZoneCollection.LoadZonalsByDocType((Guid)this.CaptureJob.DocTypeId, true, true) == true)
						{
							this._ZonalDetector.DetectZonals(docTypeFieldRecognitionZoneCollection);
						}
					}

					//Cleanup CaptureJobSinglePageImageItems without zonals
					//清理 CaptureJobSinglePageImageItems 沒有區域
					bool useFirstItem = true;
					// Only ids are loaded here, and each item is reloaded in full by primary key.
					// The first loaded item is kept if it has a QCard; any other item, including a
					// first item with no QCard, is deleted when its CCITT data exists, is no
					// longer than the blank size and has no zonals. With a blank size of 1000, an
					// 800-byte page with no zonals is deleted and a 1200-byte page is kept.
					CaptureJobSinglePageImageItemCollection completedImageItems = new CaptureJobSinglePageImageItemCollection();
					completedImageItems.LoadIdsForCaptureJobId((Guid)this.CaptureJob.Id);
					foreach (CaptureJobSinglePageImageItem imageItem in completedImageItems)
					{
						CaptureJobSinglePageImageItem workingImageItem = new CaptureJobSinglePageImageItem();
						if (workingImageItem.LoadByPrimaryKey((Guid)imageItem.Id) == true)
						{
							// useFirstItem turns false after the first loaded item either way, so
							// only that one item can be exempted.
							if (workingImageItem.QCardId != null && useFirstItem == true)
							{
								useFirstItem = false;
								//do nothing
							}
							else
							{
								useFirstItem = false;

								if (workingImageItem.CaptureJobSinglePageImageItemData != null)
								{
									if (workingImageItem.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4 != null)
									{
										if (workingImageItem.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4.Length <= this._BlankCcitGroup4Size)
										{
											if (workingImageItem.CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.Count <= 0)
											{
												//file is empty.  this was the blank item we inserted
												//after the last file to make sure final file printed correctly
												workingImageItem.MarkAsDeleted();
												// Each deletion is saved at once, so deletions made
												// before an exception stay in effect even though
												// BuildDocuments below is then skipped.
												workingImageItem.Save();
											}
										}
									}
								}
							}
						}
					}

					//Build final image file
					this._documentBuilder.BuildDocuments();
				}
				catch (Exception e)
				{
					string message = LocalizedResources.SR_CaptureService_UnexpectedError;
					message += Environment.NewLine + Environment.NewLine;
					message += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
					message += e.ToString() + Environment.NewLine + Environment.NewLine;
					while (e.InnerException != null)
					{
						e = e.InnerException;
						message += "== " + LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
						message += e.ToString() + Environment.NewLine + Environment.NewLine;
					}
					this.WriteEvent(message, EventLogEntryType.Error);
				}
			}
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Working folder becomes CommonAppPath\CaptureTemp\&lt;catalog&gt;\&lt;doctype&gt;, and
        /// the unprocessable folders become &lt;Unprocessable&gt;\&lt;catalog&gt;\&lt;doctype&gt;\
        /// with NoQCard, InvalidQCard, InvalidDestination, NoZonal and InvalidFieldLookup under it.
        /// Catalog and doc-type names are sanitized with "_" before joining, and each full path is
        /// sanitized again.
        /// </summary>
        private void PrepareFolders()
        {
            //准备(建立资料夹，如不存在的话)
            string catalogFolderName = PathUtility.SubstituteInvalidFileNameChars(this._captureJob.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name, "_");
            string docTypeFolderName = PathUtility.SubstituteInvalidFileNameChars(this._captureJob.UpToDocTypeByDocTypeId.Name, "_");

            this._workingFolder = TheSystem.CommonAppPath;
            this._workingFolder = Path.Combine(this._workingFolder, "CaptureTemp");
            this._workingFolder = Path.Combine(this._workingFolder, catalogFolderName);
            this._workingFolder = Path.Combine(this._workingFolder, docTypeFolderName);
            this._workingFolder = SubstituteInvalidPathChars(this._workingFolder);

            SystemFolders systemFolders = new SystemFolders();
            string unprocessableFolder = systemFolders.Unprocessable;
            this._unprocessableFolderBase = Path.Combine(unprocessableFolder, catalogFolderName);
            this._unprocessableFolderBase = Path.Combine(this._unprocessableFolderBase, docTypeFolderName);
            this._unprocessableFolderBase = SubstituteInvalidPathChars(this._unprocessableFolderBase);

            this._unprocessableFolderNoQCard = Path.Combine(this._unprocessableFolderBase, "NoQCard");
            this._unprocessableFolderNoQCard = SubstituteInvalidPathChars(this._unprocessableFolderNoQCard);

            this._unprocessableFolderInvalidQCard = Path.Combine(this._unprocessableFolderBase, "InvalidQCard");
            this._unprocessableFolderInvalidQCard = SubstituteInvalidPathChars(this._unprocessableFolderInvalidQCard);

            this._unprocessableFolderInvalidDestination = Path.Combine(this._unprocessableFolderBase, "InvalidDestination");
            this._unprocessableFolderInvalidDestination = SubstituteInvalidPathChars(this._unprocessableFolderInvalidDestination);

            this._unprocessableFolderNoZonal = Path.Combine(this._unprocessableFolderBase, "NoZonal");
            this._unprocessableFolderNoZonal = SubstituteInvalidPathChars(this._unprocessableFolderNoZonal);

            this._unprocessableFolderInvalidFieldLookup = Path.Combine(this._unprocessableFolderBase, "InvalidFieldLookup");
            this._unprocessableFolderInvalidFieldLookup = SubstituteInvalidPathChars(this._unprocessableFolderInvalidFieldLookup);

            // The base unprocessable folder is never created directly; Directory.CreateDirectory
            // also creates missing parent folders, so creating the subfolders creates it.
            if (Directory.Exists(this._workingFolder) == false)
            {
                Directory.CreateDirectory(this._workingFolder);
            }
            if (Directory.Exists(this._unprocessableFolderNoQCard) == false)
            {
                Directory.CreateDirectory(this._unprocessableFolderNoQCard);
            }
            if (Directory.Exists(this._unprocessableFolderInvalidQCard) == false)
            {
                Directory.CreateDirectory(this._unprocessableFolderInvalidQCard);
            }
            if (Directory.Exists(this._unprocessableFolderInvalidDestination) == false)
            {
                Directory.CreateDirectory(this._unprocessableFolderInvalidDestination);
            }
            if (Directory.Exists(this._unprocessableFolderNoZonal) == false)
            {
                Directory.CreateDirectory(this._unprocessableFolderNoZonal);
            }
            if (Directory.Exists(this._unprocessableFolderInvalidFieldLookup) == false)
            {
                Directory.CreateDirectory(this._unprocessableFolderInvalidFieldLookup);
            }
        }

        /// <summary>
        /// Fixes "_" as the replacement so every path built in PrepareFolders is sanitized the same
        /// way.
        /// </summary>
        private string SubstituteInvalidPathChars(string path)
        {
            return PathUtility.SubstituteInvalidPathChars(path, "_");
        }

        #endregion
    }
}
