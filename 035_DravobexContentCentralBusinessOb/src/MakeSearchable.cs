/*
 * Holds one queue of existing documents that wait to be made searchable, and the static processor
 * that moves queued documents into a capture job. MoveTopToCaptureInput checks the capture backlog
 * and picks the oldest entry for a document type that has not failed in this process. It hands
 * that entry to MoveOneToCaptureInput, which inside one transaction writes three grouped capture
 * input items (a start QCard PDF, the document bytes, a stop QCard PDF) and deletes the entry.
 * Entries that cannot be queued go into a static, lock-guarded set so later calls pass over them.
 * SaveQCardAndDocumentForCapture writes the same three-item group for a QCard and file the caller
 * supplies. Parent entities load lazily, and one cached dynamic query serves the persistence
 * library.
 */
#region Using directives

using System;
using System.IO;
using System.Net.Mail;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;



#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Each row is one queued request to convert an existing document of a document type, with the
	/// action text that chooses how MoveOneToCaptureInput converts it.
	/// </summary>
	[Serializable]
	public class MakeSearchable : esMakeSearchable
	{
	    /// <summary>
	    /// Backing field shared by GetDynamicQuery and the public Query property, so both hand out
	    /// the same query object until QueryReset clears it.
	    /// </summary>
	    private MakeSearchableQuery query;
        
        /// <summary>
        /// Fills defaults after the base creates the row: every link and payload starts null, and
        /// DocTypeId starts at Guid.Empty, so the caller must set a real document type for the
        /// docTypeId filters below to find the entry.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.DocTypeId = Guid.Empty;
            this.ElectronicCaptureDocument = null;
            this.ElectronicCaptureDocumentName = null;
            this.ExistingDocumentId = null;
            this.FieldsXml = null;
            // Stored as the enum member's name. MoveOneToCaptureInput converts only
            // MakeSearchablePdf and StoreOcrInDbCaptureAsIs, so an entry left at this CaptureAsIs
            // default is logged and deleted there instead of being queued.
            this.MakeSearchableAction = global::Dravobex.ContentCentral.BusinessObjects.MakeSearchableAction.CaptureAsIs.ToString();
            this.UserId = null;
            // CreatedUtc is the queue order: both selection queries sort on it ascending, so the
            // earliest-created entry is taken first.
            this.CreatedUtc = DateTime.UtcNow;
		}
        
        public MakeSearchableAction MakeSearchableActionEnum
        {
            get
            {
                // The parse ignores case. A null or unrecognised action string throws here, and
                // inside MoveOneToCaptureInput that exception reaches MoveTopToCaptureInput's
                // catch, which marks the entry as failed.
                return (MakeSearchableAction)Enum.Parse(typeof(MakeSearchableAction), this.MakeSearchableAction, true);
            }
            
            set
            {
                this.MakeSearchableAction = value.ToString();
            }
        }
        
        public QCardCodingTime? CodingTimeEnum
        {
            get
            {
                // A null column maps to a null enum. Any non-null text must name a QCardCodingTime
                // member (case ignored) or the parse throws.
                return (this.CodingTime != null) ? (QCardCodingTime?)Enum.Parse(typeof(QCardCodingTime), this.CodingTime, true) : null;
            }
            
            set
            {
                // Writes the member name, or null to clear the column.
                if (value != null)
                {
                    this.CodingTime = value.ToString();
                }
                else
                {
                    this.CodingTime = null;
                }
            }
        }
        
        public QCardQueueType? QueueTypeEnum
        {
            get
            {
                // Same mapping as CodingTimeEnum: null stays null, and any other text must parse
                // as a QCardQueueType member.
                return (this.QueueType != null) ? (QCardQueueType?)Enum.Parse(typeof(QCardQueueType), this.QueueType, true) : null;
            }
            
            set
            {
                if (value != null)
                {
                    this.QueueType = value.ToString();
                }
                else
                {
                    this.QueueType = null;
                }
            }
        }

        // Threshold: number of pending CaptureJobSinglePageImageItem rows considered "full"
        private static int PageThreshold = 50;

        // Entries that failed in this app session; in-memory only. It resets when the app pool recycles.
        private static readonly HashSet<Guid> _idsFailedThisRun = new HashSet<Guid>();
        /// <summary>
        /// Lock object for the static failed-id set. The set is shared by every caller in the
        /// process, so each read, add and count goes through this lock.
        /// </summary>
        private static readonly object _failedLock = new object();

        /// <summary>
        /// True when the queue entry id was recorded as failed earlier in this process.
        /// </summary>
        private static bool HasFailedThisRun(Guid id)
        {
            lock (_failedLock) { return _idsFailedThisRun.Contains(id); }
        }

        /// <summary>
        /// Adding an id that is already present leaves the set unchanged.
        /// </summary>
        private static void RecordFailedThisRun(Guid id)
        {
            lock (_failedLock) { _idsFailedThisRun.Add(id); }
        }

        /// <summary>
        /// Read by LoadTopIdNotAlreadyFailed to size its lookahead.
        /// </summary>
        public static int FailedThisRunCount
        {
            get { lock (_failedLock) { return _idsFailedThisRun.Count; } }
        }

        /// <summary>
        /// Loads into this instance the oldest entry for the document type that has an
        /// ExistingDocumentId, and returns false when there is none. It builds on this entity's
        /// cached Query object.
        /// </summary>
        public bool LoadTopForCatalogMakeSearchable(Guid docTypeId)
        {
            MakeSearchableQuery query = this.Query;
            query.es.Top = 1; // Effectively "TOP 1"
            query.Where(
                query.DocTypeId == docTypeId &
                query.ExistingDocumentId.IsNotNull()
            );
            query.OrderBy(query.CreatedUtc.Ascending);

            return query.Load();
        }

        /// <summary>
        /// Selects the oldest MakeSearchable row for the catalog that has not already failed this run, ordered by CreatedUtc ascending.
        /// A null result means no selectable row exists.
        /// </summary>
        private static Guid? LoadTopIdNotAlreadyFailed(Guid docTypeId)
        {
            // Fetches one row more than the number of ids recorded as failed, so a selectable row
            // appears among them when one exists. Example: 3 failed ids fetch the 4 oldest rows,
            // and at most 3 of those can be skipped. From 200 failures on, only the 200 oldest
            // rows are examined.
            int top = Math.Min(FailedThisRunCount + 1, 200);

            MakeSearchableCollection coll = new MakeSearchableCollection();
            MakeSearchableQuery query = coll.Query;
            query.es.Top = top;
            // Only Id and CreatedUtc are selected. The caller reloads the full row by primary key
            // before using it.
            query.Select(query.Id, query.CreatedUtc);
            query.Where(
                query.DocTypeId == docTypeId &
                query.ExistingDocumentId.IsNotNull()
            );
            query.OrderBy(query.CreatedUtc.Ascending);

            if (!query.Load())
            {
                return null;
            }

            // Rows arrive oldest first, so the first id not in the failed set is the oldest
            // selectable entry.
            foreach (MakeSearchable row in coll)
            {
                Guid? id = row.Id;

                if (id != null && !HasFailedThisRun(id.Value))
                {
                    return id.Value;
                }
            }

            // Reached when every fetched row is already recorded as failed.
            return null;
        }

        /// <summary>
        /// Writes one log line for a queue outcome, adding only the parts that were given. Example:
        /// what "queued a document for conversion", a queue id and a file give "Make Searchable:
        /// queued a document for conversion QueueId=… File=…". The "D" format writes each Guid as
        /// hyphenated hex.
        /// </summary>
        private static void LogQueueOutcome(
            System.Diagnostics.TraceEventType severity,
            string what,
            Guid? queueId,
            Guid? documentId,
            string filePath,
            string detail)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Make Searchable: ").Append(what);

                if (queueId != null)
                {
                    sb.Append(" QueueId=").Append(queueId.Value.ToString("D"));
                }

                if (documentId != null)
                {
                    sb.Append(" DocumentId=").Append(documentId.Value.ToString("D"));
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    sb.Append(" File=").Append(filePath);
                }

                if (!string.IsNullOrEmpty(detail))
                {
                    sb.Append(" -- ").Append(detail);
                }

                // Every outcome is logged under the "Capture Service" category with the severity
                // the caller chose.
                LogHelper.Log(sb.ToString(), severity, "Capture Service");
            }
            catch
            {
                // Logging must never break the queue processor
            }
        }

        /// <summary>
        /// Processes at most one entry for the document type. Returns false when there is nothing
        /// to do now: more than PageThreshold (50) single-page image items are pending, or no
        /// selectable entry exists. Returns true whenever an entry was taken: moved, skipped as
        /// failed, removed, or vanished before reload. With exactly 50 pending items it still
        /// proceeds; with 51 it stops.
        /// </summary>
        public static bool MoveTopToCaptureInput(Guid docTypeId)
        {
            // Check whether there's enough capacity
            if (CaptureJobSinglePageImageItemCollection.GetCount() > PageThreshold)
            {
                return false;
            }

            Guid? idOfTopEntry = LoadTopIdNotAlreadyFailed(docTypeId);

            if (idOfTopEntry == null)
            {
                return false;
            }

            Guid id = idOfTopEntry.Value;

            MakeSearchable msTop = new MakeSearchable();

            // The entry was deleted between the id query and this reload. Nothing is recorded, and
            // true is returned.
            if (!msTop.LoadByPrimaryKey(id))
            {
                return true;
            }

            // Read before the attempt so the error log can still name the document if the attempt
            // throws.
            Guid? docIdForLog = msTop.ExistingDocumentId;

            try
            {
                // Any exception from the move, including a bad action string or missing parent
                // rows, lands in the catch below.
                return MoveOneToCaptureInput(docTypeId, msTop);
            }
            catch (Exception ex)
            {
                // The entry stays in the table but is passed over by LoadTopIdNotAlreadyFailed for
                // the rest of this process.
                RecordFailedThisRun(id);

                LogQueueOutcome(
                    System.Diagnostics.TraceEventType.Error,
                    "could not queue a document for conversion; skipping it and continuing",
                    id,
                    docIdForLog,
                    null,
                    ex.ToString());

                return true;
            }
        }

        /// <summary>
        /// Turns one queue entry into three capture input items grouped under the entry's id, then
        /// deletes the entry in the same transaction. Problems it detects itself (missing file, no
        /// user) record the entry as failed, complete the transaction without writing, and return
        /// true. An unsupported action deletes the entry. The method returns true in every path.
        /// </summary>
        private static bool MoveOneToCaptureInput(Guid docTypeId, MakeSearchable msTop)
        {
            bool moved = false;

            Guid idOfTopEntryLocal = msTop.Id.Value;
            Guid? existingDocumentId = msTop.ExistingDocumentId;

            using (DatabaseTransactionScope txn = new DatabaseTransactionScope())
            {
                // Get the actual Document and verify it exists
                Document existingDoc = msTop.UpToDocumentByExistingDocumentId;
                // ExistingDocumentId is non-null here because both selection queries filter on IS
                // NOT NULL. This loads the current major version whose path is checked next.
                existingDoc.CurrentVersionMajor.LoadCurrentMajor(msTop.ExistingDocumentId.Value);

                string docPath = existingDoc.CurrentVersionMajor.GetDocPath();

                // The entry is not deleted in this branch. Recording it as failed is what keeps
                // the next call from picking the same entry again.
                if (!System.IO.File.Exists(docPath))
                {
                    RecordFailedThisRun(idOfTopEntryLocal);
                    LogQueueOutcome(
                        System.Diagnostics.TraceEventType.Error,
                        "the document file could not be found or could not be read by the Capture Service account",
                        idOfTopEntryLocal,
                        existingDocumentId,
                        docPath,
                        "The entry stays queued. If the path is on a network share, check that the Dravobex Content Central Capture Service account can reach it -- a mapped drive letter is not visible to it.");

                    txn.Complete();
                    return true;
                }

                // Prepare for creating a CaptureJobInputItem
                CaptureJob cJob = new CaptureJob();
                // Loads the QCard capture job for the document type. Its Id and Priority are
                // stamped on all three input items.
                cJob.LoadDatabaseQCardCaptureJob(docTypeId);

                // Date part comes from the stored UTC value and time part from its local-time
                // conversion, giving a name in the form yyyy-MM-dd_HH-mm-ss.
                string jobName = msTop.CreatedUtc.Value.ToString("yyyy-MM-dd")
                    + "_" + msTop.CreatedUtc.Value.ToLocalTime().ToString("HH-mm-ss");

                // Resolve the user as in SavePostPage
                User userDefault = new User();
                // First choice is the document type's non-QCard user. failed becomes true when
                // that id is null or no user row loads for it.
                bool failed = msTop.UpToDocTypeByDocTypeId.NonQCardUser == null
                    || !userDefault.LoadByPrimaryKey(msTop.UpToDocTypeByDocTypeId.NonQCardUser.Value);

                if (failed)
                {
                    Group groupAdmins = new Group();
                    // Fallback is the first membership row of the group named "Administrators". It
                    // applies only when that group loads and has at least one member.
                    groupAdmins.LoadCustom("Administrators");

                    GroupMembershipCollection gmc = new GroupMembershipCollection();

                    if (groupAdmins.Id != null && gmc.LoadByGroup(groupAdmins.Id.Value) && gmc.Count > 0)
                    {
                        userDefault = new User();
                        // failed stays true when the first member has no UserId or that user
                        // cannot be loaded.
                        failed = !(gmc[0].UserId != null && userDefault.LoadByPrimaryKey(gmc[0].UserId.Value));
                    }
                }

                if (failed)
                {
                    RecordFailedThisRun(idOfTopEntryLocal);
                    LogQueueOutcome(
                        System.Diagnostics.TraceEventType.Error,
                        "no user could be found to convert this document as",
                        idOfTopEntryLocal,
                        existingDocumentId,
                        docPath,
                        "The document type has no non-QCard user and the Administrators group has no members. Set a non-QCard user on the document type, or add a member to Administrators. The entry stays queued.");

                    txn.Complete();
                    return true;
                }

                // Get the QCard
                QCard qcDoc = new QCard();

                // The action picks which QCard setup runs for the resolved user, document type and
                // document. Any other action, including the CaptureAsIs default, goes to the else
                // branch.
                if (msTop.MakeSearchableActionEnum == global::Dravobex.ContentCentral.BusinessObjects.MakeSearchableAction.MakeSearchablePdf)
                {
                    qcDoc.SetMakeSearchablePdfAtomic(userDefault.Id.Value, docTypeId, existingDoc.Id.Value, true, false);
                }
                else if (msTop.MakeSearchableActionEnum == global::Dravobex.ContentCentral.BusinessObjects.MakeSearchableAction.StoreOcrInDbCaptureAsIs)
                {
                    qcDoc.SetMakeSearchableAsIsStoreOcrAtomic(userDefault.Id.Value, docTypeId, existingDoc.Id.Value, true, false);
                }
                else
                {
                    LogQueueOutcome(
                        System.Diagnostics.TraceEventType.Warning,
                        "removed a queue entry whose action cannot be converted",
                        idOfTopEntryLocal,
                        existingDocumentId,
                        docPath,
                        "Action=" + (msTop.MakeSearchableAction ?? "(none)"));

                    // An unsupported entry is deleted, not recorded as failed, so it leaves the
                    // queue for good.
                    msTop.MarkAsDeleted();
                    msTop.Save();

                    txn.Complete();
                    return true;
                }

                // Saved before its Id is written to the first input item and before its PDF is
                // rendered.
                qcDoc.Save();

                // 1st: Create a CaptureJobInputItem for the QCardPdf
                CaptureJobInputItem inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                // The queue entry id is the group key for all three items, and only the third sets
                // LastItemInGroup.
                inputItem.ItemGroup = msTop.Id;
                inputItem.LastItemInGroup = false;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                inputItem.Name = jobName + ".pdf";
                inputItem.QCardId = qcDoc.Id;
                inputItem.Priority = cJob.Priority.Value;

                // Get the bytes of the document that was previously stored
                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                {
                    QCardPdf qcpdf = new QCardPdf();
                    // Renders the start QCard as a PDF into memory. The position is reset to 0 so
                    // the reader copies the whole stream from its start.
                    qcpdf.CreateQCardPdf(qcDoc, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    memStream.Position = 0;
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream))
                    {
                        // Set the ItemData
                        inputItem.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }

                inputItem.Save();

                // 2: Create a CaptureJobInputItem for the Document itself
                inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                inputItem.DirectScanLastPage = false;
                inputItem.ItemGroup = msTop.Id;
                inputItem.LastItemInGroup = false;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                // The middle item is named after the stored file's base name and carries no
                // QCardId.
                inputItem.Name = existingDoc.CurrentVersionMajor.DocumentVersionFile.BaseName;
                inputItem.Priority = cJob.Priority.Value;

                // Set the ItemData
                inputItem.CaptureJobInputItemData.ItemData = Dravobex.ContentCentral.BusinessObjects.Utility.FileBytes.ReadAll(docPath);

                inputItem.Save();

                // 3: Create a CaptureJobInputItem for the ending QCard

                // Prepare for creating the ending QCard
                QCard qcEnd = new QCard();
                // The reserved SystemStop QCard closes every group.
                qcEnd.LoadCustom(QCardReserved.SystemStop);

                inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                inputItem.DirectScanLastPage = false;
                inputItem.ItemGroup = msTop.Id;
                // Marks this stop-card item as the end of the group.
                inputItem.LastItemInGroup = true;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                inputItem.Name = jobName + ".pdf";
                inputItem.QCardId = qcEnd.Id;
                inputItem.Priority = cJob.Priority.Value;

                // Get the bytes of the document that was previously stored
                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                {
                    QCardPdf qcpdf = new QCardPdf();
                    qcpdf.CreateQCardPdf(qcEnd, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    memStream.Position = 0;
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream))
                    {
                        // Set the ItemData
                        inputItem.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }

                inputItem.Save();

                // Now remove this MakeSearchable entry
                msTop.MarkAsDeleted();
                // Deleting the entry in the same transaction as the three inserts means the entry
                // leaves the queue together with its items.
                msTop.Save();

                // Log this
                LogQueueOutcome(
                    System.Diagnostics.TraceEventType.Verbose,
                    "queued a document for conversion",
                    idOfTopEntryLocal,
                    existingDocumentId,
                    docPath,
                    null);

                moved = true;
                txn.Complete();
            }

            return moved;
        }

        /// <summary>
        /// Writes the same start-card, document, stop-card group for a QCard and file the caller
        /// supplies, without any queue entry. Example: docName "report.docx" gives items
        /// "report.pdf", "report_doc.docx" and "report_StopQCard.pdf".
        /// </summary>
        public static void SaveQCardAndDocumentForCapture(QCard qc, string docName, byte[] docBytes)
        {
            // Prepare for creating a CaptureJobInputItem
            CaptureJob cJob = new CaptureJob();
            // qc.DocTypeId.Value throws when the QCard has no document type. The job is loaded
            // before the transaction opens.
            cJob.LoadDatabaseQCardCaptureJob(qc.DocTypeId.Value);

            // Get a GUID we can use as a group key for our input items
            Guid itemGroupGuid = Guid.NewGuid();
            int conversionCounter = 0;

            using (DatabaseTransactionScope txn = new DatabaseTransactionScope())
            {
                #region 1 of 3: QCard Beginning

                // Create our CaptureJobInputItem
                CaptureJobInputItem inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                inputItem.ItemGroup = itemGroupGuid;
                inputItem.LastItemInGroup = false;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                inputItem.Name = Path.GetFileNameWithoutExtension(docName) + ".pdf";
                inputItem.QCardId = qc.Id;
                inputItem.Priority = cJob.Priority.Value;

                // 1 of 3: QCard
                conversionCounter++;

                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                {
                    QCardPdf qcpdf = new QCardPdf();
                    qcpdf.CreateQCardPdf(qc, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    memStream.Position = 0;
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream))
                    {
                        // Set the ItemData
                        inputItem.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }

                inputItem.Save();

                #endregion

                #region 2 of 3: Saved document

                // Calculate the name of the document
                string ext = Path.GetExtension(docName);
                // Splits the name so "_doc" goes before the original extension.
                string docNameWithoutExtension = Path.GetFileNameWithoutExtension(docName);

                // 2 of 3: Create a CaptureJobInputItem for the Document itself
                string newDocName = docNameWithoutExtension + "_doc" + ext;

                inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                inputItem.ItemGroup = itemGroupGuid;
                inputItem.LastItemInGroup = false;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                inputItem.Name = newDocName;
                inputItem.Priority = cJob.Priority.Value;

                // Set the ItemData
                inputItem.CaptureJobInputItemData.ItemData = docBytes;

                // The caller's bytes are stored as given, with no read from disk.
                inputItem.Save();

                #endregion

                #region 3 of 3: QCard ending

                // 3 of 3: Create a CaptureJobInputItem for the ending QCard

                // Prepare for creating the ending QCard
                QCard qcEnd = new QCard();
                qcEnd.LoadCustom(QCardReserved.SystemStop);

                inputItem = new CaptureJobInputItem();
                inputItem.AddNew();
                inputItem.CaptureJobId = cJob.Id;
                inputItem.ItemGroup = itemGroupGuid;
                // Only the stop-card item ends the group.
                inputItem.LastItemInGroup = true;
                inputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                inputItem.Name = Path.GetFileNameWithoutExtension(docName) + "_StopQCard.pdf";
                inputItem.QCardId = qcEnd.Id;
                inputItem.Priority = cJob.Priority.Value;

                conversionCounter++;

                // Get the bytes of the document that was previously stored
                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                {
                    QCardPdf qcpdf = new QCardPdf();
                    qcpdf.CreateQCardPdf(qcEnd, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    memStream.Position = 0;
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream))
                    {
                        // Set the ItemData
                        inputItem.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }

                inputItem.Save();

                #endregion

                // Completed only after all three items have saved.
                txn.Complete();
            }
        }

#region Related Tables

		/// <summary>
		/// Gets the parent <see cref="DocType"/>
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public DocType UpToDocTypeByDocTypeId
		{
			// Loads the parent document type on first access when DocTypeId is set, and caches it.
			// When DocTypeId is null it returns null.
			get
			{
				if (null == this._UpToDocTypeByDocTypeId)
				{
					if(this.DocTypeId != null)
					{
						this._UpToDocTypeByDocTypeId = new DocType();
						// The parent uses this entity's connection name, so it reads from the same
						// database.
						this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						// Registering the parent lets ApplyPreSaveKeys copy its Id into DocTypeId
						// before this entity saves.
						this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
						this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						this._UpToDocTypeByDocTypeId.Query.Load();
					}
				}
	
				return this._UpToDocTypeByDocTypeId;
			}
			
			// Setting null clears both the cache and DocTypeId. Setting a value copies its Id into
			// DocTypeId and registers it again for pre-save.
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");
	
				// Compares references, so assigning the same cached object raises no change
				// notification.
				bool changed = this._UpToDocTypeByDocTypeId != value;

				if (null == value)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Gets the parent <see cref="Document"/>
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public Document UpToDocumentByExistingDocumentId
		{
			// Lazily loads and caches the document named by ExistingDocumentId, and returns null
			// when that id is null. MoveOneToCaptureInput reads the document path through it.
			get
			{
				if (null == this._UpToDocumentByExistingDocumentId)
				{
					if(this.ExistingDocumentId != null)
					{
						this._UpToDocumentByExistingDocumentId = new Document();
						this._UpToDocumentByExistingDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentByExistingDocumentId", this._UpToDocumentByExistingDocumentId);
						this._UpToDocumentByExistingDocumentId.Query.Where(this._UpToDocumentByExistingDocumentId.Query.Id == this.ExistingDocumentId);
						this._UpToDocumentByExistingDocumentId.Query.Load();
					}
				}
	
				return this._UpToDocumentByExistingDocumentId;
			}
			
			// Keeps ExistingDocumentId in step with the assigned document, as the DocType setter
			// does.
			set
			{
				this.RemovePreSave("UpToDocumentByExistingDocumentId");
	
				bool changed = this._UpToDocumentByExistingDocumentId != value;

				if (null == value)
				{
					this.ExistingDocumentId = null;
					this._UpToDocumentByExistingDocumentId = null;
				}
				else
				{
					this.ExistingDocumentId = value.Id;
					this._UpToDocumentByExistingDocumentId = value;
					this.SetPreSave("UpToDocumentByExistingDocumentId", this._UpToDocumentByExistingDocumentId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocumentByExistingDocumentId");
				}
			}
		}
		
		/// <summary>
		/// Gets the parent <see cref="User"/>
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public User UpToUserByUserId
		{
			// Lazily loads and caches the user named by UserId, and returns null when UserId is
			// null.
			get
			{
				if (null == this._UpToUserByUserId)
				{
					if(this.UserId != null)
					{
						this._UpToUserByUserId = new User();
						this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
						this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
						this._UpToUserByUserId.Query.Load();
					}
				}
	
				return this._UpToUserByUserId;
			}
			
			// Clears or sets UserId together with the cached user.
			set
			{
				this.RemovePreSave("UpToUserByUserId");
	
				bool changed = this._UpToUserByUserId != value;

				if (null == value)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		

		
		/// <summary>
		/// No child collections are exposed for hierarchical data binding.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
	
		/// <summary>
		/// Before save, copies the Id of each cached parent into its foreign key, so a parent whose
		/// Id was set after assignment is still linked.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// A row being deleted keeps its foreign keys unchanged.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocumentByExistingDocumentId != null)
			{
				this.ExistingDocumentId = this._UpToDocumentByExistingDocumentId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		/// <summary>
		/// No keys need copying back after save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
#endregion

		public MakeSearchable()
		{
		}
	
		/// <summary>
		/// Builds an entity from a row already loaded, as the collection does for each result row.
		/// </summary>
		public MakeSearchable(System.Data.DataRow row) : base(row)
		{
		}
	
		protected override IMetadata Meta
		{
			get {return MakeSearchableMetadata.Meta();}
		}

		/// <summary>
		/// Library hook that returns the same cached query as the Query property.
		/// </summary>
		protected override esMakeSearchableQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new MakeSearchableQuery();
				this.InitQuery(this.query);
			}
	
			return this.query;
		}
		
		#region Query Logic

        /// <summary>
        /// Created on first use. Conditions added through it stay on this object until QueryReset
        /// or Load replaces it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public MakeSearchableQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new MakeSearchableQuery();
                    base.InitQuery(this.query);
                }

                return this.query;
            }
        }
        
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query, initialises it for this entity, and runs it.
        /// </summary>
        public bool Load(MakeSearchableQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
}
}
