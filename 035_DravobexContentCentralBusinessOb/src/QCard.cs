/*
 * Wraps one QCard row: its barcode, the action it triggers, that action's settings, and its parent
 * and child records. A scanned image is matched to a row by reading its barcode with QCardReader
 * and then loading the row by that text. Saving writes the row first and then derives the barcode
 * from the database identity Id, saving a second time inside the same transaction scope. Each
 * Set*Atomic method first resets the action-specific fields through
 * SetActionSpecificPropertiesToDefault and then sets the fields of one action, so those fields
 * never keep values from a previous action. Typed enum properties convert to and from the string
 * columns, and the Hierarchical region lazily loads related rows and keeps foreign keys in step
 * around saves.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class QCard : esQCard
    {
        /// <summary>
        /// Version tag set by AddNew and by every Set*Atomic method through SetCommonAtomic; it is
        /// also the version written into detection log messages.
        /// </summary>
        public const string QCardVersionCurrent = "ACC001";
        /// <summary>
        /// Width that Save left-pads the base-16 barcode to, using zeros; text already this long or
        /// longer is left unchanged.
        /// </summary>
        public const int BarcodeIdLength = 8;
        /// <summary>
        /// Upper bound on the length of the relative path ToFolderOverride will return; any longer
        /// result yields null.
        /// </summary>
        private const int FolderOverrideMaxLength = 260;

        /// <summary>
        /// Child collections cached by the Hierarchical properties; each is null until first read
        /// and is reset to null by assigning null to its property.
        /// </summary>
        private CaptureFormSessionCollection _CaptureFormSessionCollectionByQCardId;
        private CaptureJobSinglePageImageItemCollection _CaptureJobSinglePageImageItemCollectionByQCardId;
        private DirectScanCollection _DirectScanCollectionByQCardId;
        /// <summary>
        /// Query object shared by Query, GetDynamicQuery and Load(QCardQuery); QueryReset clears it
        /// so the next access builds a fresh one.
        /// </summary>
        private QCardQuery query;

        /// <summary>
        /// Adds a barcode equality filter to the shared Query and loads it, returning whether a row
        /// was found; the text has to match the stored form, which Save writes as zero-padded
        /// uppercase base-16 text.
        /// </summary>
        public bool LoadCustom(string barcode)
        {
            // QCard barcodes are unique
            Query.Where(Query.Barcode.Equal(barcode));
            return Query.Load();
        }

        public bool LoadCustom(QCardReserved reservedQCard)
        {
            // Loads the row whose Id equals the numeric value of the reserved enum member and
            // returns the load result.
            return LoadByPrimaryKey((int)reservedQCard);
        }

        /// <summary>
        /// The attribute lets the catch below also receive corrupted-state exceptions, such as
        /// access violations, on .NET Framework, so they are logged and reported as IsNotQCard
        /// instead of ending the process.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public QCardDetectBarcodeResult LoadCustomDetectBarcode(System.IO.Stream imageStream, WriteEventLogEntryDelegate writeEvent)
        {
            // Results: IsQCard only when a barcode was read and a matching row was loaded into
            // this instance; IsQCardButNotInDB when a card was recognised but its text was
            // unreadable or unknown; IsNotQCard when no card was seen or anything threw.
            try
            {
                bool isQCard = false;
                var qcardBarcode = "";
                var reader = new QCardReader();
                // The first pass uses the BestQuality scan mode; the BestSpeed pass runs only if
                // that pass finds no card, and only after PreferFastProfile is turned off.
                isQCard = reader.IsQCard(imageStream, out qcardBarcode, GdImage.ScanMode.BestQuality);
                if (!isQCard)
                {
                    reader.PreferFastProfile = false;
                    isQCard = reader.IsQCard(imageStream, out qcardBarcode, GdImage.ScanMode.BestSpeed);
                }

                if (isQCard)
                {
                    // Composite format string: the barcode and the current version are filled in
                    // later, once it is known which case applies.
                    string message = "QCard: {0}" + System.Environment.NewLine;
                    message += LocalizedResources.SR_QCard_LoadCustomDetectBarcode_Version;
                    // A card can be recognised without its barcode text being read; one more
                    // BestSpeed pass tries to recover the text before the code treats it as
                    // unknown.
                    if (string.IsNullOrEmpty(qcardBarcode))
                    {
                        reader.PreferFastProfile = false;
                        reader.IsQCard(imageStream, out qcardBarcode, GdImage.ScanMode.BestSpeed);
                    }
                    if (!string.IsNullOrEmpty(qcardBarcode))
                    {
                        message = string.Format(message, qcardBarcode, QCardVersionCurrent);
                        // On success the QCard fields are loaded into this instance, so the caller
                        // can read them after receiving IsQCard.
                        if (LoadCustom(qcardBarcode))
                        {
                            message = LocalizedResources.SR_QCard_LoadCustomDetectBarcode_QCardDetected + System.Environment.NewLine +
                                System.Environment.NewLine + message;
                            writeEvent(message, System.Diagnostics.EventLogEntryType.Information);
                            return QCardDetectBarcodeResult.IsQCard;
                        }
                        // The card was recognised and read, but no row has this barcode; this is
                        // logged as a warning and reported as IsQCardButNotInDB.
                        message = LocalizedResources.SR_QCard_LoadCustomDetectBarcode_QCardDetectedNotFoundInDB + System.Environment.NewLine +
                            System.Environment.NewLine + message;
                        writeEvent(message, System.Diagnostics.EventLogEntryType.Warning);
                    }
                    else
                    {
                        // The text could not be read, so the barcode slot of the message receives
                        // the localized Unknown text.
                        message = string.Format(message, LocalizedResources.SR_QCard_LoadCustomDetectBarcode_Unknown, 0, QCardVersionCurrent);
                        message = LocalizedResources.SR_QCard_LoadCustomDetectBarcode_QCardDetectedCouldNotDetermineId + System.Environment.NewLine +
                            System.Environment.NewLine + message;
                        writeEvent(message, System.Diagnostics.EventLogEntryType.Warning);
                    }
                    // Both warning cases end here with IsQCardButNotInDB.
                    return QCardDetectBarcodeResult.IsQCardButNotInDB;
                }
                else
                {
                    return QCardDetectBarcodeResult.IsNotQCard;
                }
            }
            catch (Exception ex)
            {
                // Builds one log entry that holds the outer exception and then each inner
                // exception in turn, outermost first, each under its own localized heading.
                string error =
                    LocalizedResources.SR_QCardDetection_UnexpectedError;
                error += System.Environment.NewLine + System.Environment.NewLine;
                error += "== " + LocalizedResources.SR_Exception + " ==" + System.Environment.NewLine;
                error += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    error += "== " + LocalizedResources.SR_InnerException + " ==" + System.Environment.NewLine;
                    error += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                }
                writeEvent(error, System.Diagnostics.EventLogEntryType.Error);
                // Failures are never rethrown; the caller sees IsNotQCard, and only the Error
                // event log entry records the cause.
                return QCardDetectBarcodeResult.IsNotQCard;
            }
        }

        public override void Save()
        {
            // Both saves run inside this one DatabaseTransactionScope, and Complete is reached
            // only when neither save threw.
            using (var ts = new DatabaseTransactionScope())
            {
                // 1.) The ID "incrementer" (identity) is only known after we do a base save()
                base.Save();

                // 2.) Update the barcode field now that we know the ID.  
                var barcode = BaseConverter.ToBase((int)Id, 16).ToUpper();
                // Example: an Id whose base-16 text is "3E8" (1000) becomes "000003E8".
                barcode = barcode.PadLeft(QCard.BarcodeIdLength, '0');
                // RECURSIVE
                if (String.Compare(Barcode, barcode) != 0)
                {
                    Barcode = barcode;
                    // The nested Save calls base.Save again to store the new barcode. On that pass
                    // the recomputed text equals Barcode, so the recursion stops after one level.
                    // A card from AddNew starts with an empty Barcode, which makes this second
                    // save happen once.
                    Save();
                }
                ts.Complete();
            }
        }

        // Overloaded Save reseeds the database as needed to ensure reserved ID's are not used.
        public void Save(int barcodeId)
        {
            // Steers the identity column so the row saved here receives barcodeId as its Id, then
            // moves the identity seed back above the highest Id in the table. getLast loads one Id
            // only to learn whether the table holds any row.
            var getLast = new QCardCollection();
            getLast.Query.Select(getLast.Query.Id);
            getLast.Query.es.Top = 1;
            if (getLast.Query.Load() && getLast.Count > 0)
            {
                // After DBCC CHECKIDENT with RESEED, SQL Server issues seed plus increment next
                // once the table has held rows, but the seed itself on a table that never has. The
                // decrement aims the next Id at barcodeId in the first case: barcodeId 500 reseeds
                // to 499, so with an increment of one the next insert gets 500.
                --barcodeId;               
            }
            var qcard = new QCard();
            // The table name comes from the entity's es.Source and is bracketed into the command
            // text, while the seed is passed as the @id parameter.
            string cmd = "DBCC CHECKIDENT (" + "[" + qcard.es.Source + "]" +  ", RESEED, @id)";
            EntitySpaces.Interfaces.esParameters p = new EntitySpaces.Interfaces.esParameters();
            p.Add("id", barcodeId);
            qcard.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, cmd, p);

            // Save inserts this card under the reseeded identity and then derives its barcode from
            // that Id, so the barcode matches the requested Id.
            Save();

            // If, this fires when we Save()... then we have reserved ranges that are being case because 
            // our "incrementing from max ID" is "stuck".  The code block assumes, as the case above
            // we the database was reserved and the user is starting from "scratch", and subsequent
            // Saves will cause this block to evaluate the highest ID in the database
            // and then reseed the database to start from there (avoid uniqueness db error 
            // caused by L1-L2 cached DB entities being out-of-synch with the actual DB)
            qcard = new QCard();
            qcard.Query.Select(qcard.Query.Id);
            qcard.Query.es.Top = 1;
            // Unlike getLast, this query orders by Id descending, so Top 1 yields the highest Id.
            qcard.Query.OrderBy(qcard.Query.Id.Descending);
            // The reseed value is never below 1000. With an increment of one, a highest Id of 5000
            // reseeds to 5000 and the next insert gets 5001, while a highest Id of 900 reseeds to
            // 1000 and the next insert gets 1001.
            int id = 1000;
            if (qcard.Query.Load())
            {
                id = Math.Max((int)qcard.Id, id);
            }

            qcard = new QCard();
            cmd = "DBCC CHECKIDENT (" + "[" + qcard.es.Source + "]" + ", RESEED, @id)";
            p = new EntitySpaces.Interfaces.esParameters();
            p.Add("id", id);
            qcard.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, cmd, p);
        }

        /// <summary>
        /// After base.AddNew prepares a new row, the defaults set the action to Stop, clear the
        /// action settings and stamp CreatedUtc. The empty Barcode is what makes Save rewrite it
        /// once the Id is known.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            SetActionSpecificPropertiesToDefault();
            this.Barcode = "";
            this.QCardVersion = QCard.QCardVersionCurrent;
            this.Disabled = false;
        }

        /// <summary>
        /// Copies the action settings into a fresh QCard. Id, Barcode, CreatedUtc and LastUsedUtc
        /// are not copied, so a saved clone gets its own identity and barcode from Save.
        /// CaptureSource travels through CaptureSourceEnum, so text that does not parse arrives in
        /// the clone as All. With saveToDB false the copy is returned unsaved.
        /// </summary>
        public QCard Clone(bool saveToDB)
        {
            var qcard = new QCard();
            qcard.ActionEnum = ActionEnum;
            qcard.ApprovalProcessesXml = ApprovalProcessesXml;
            qcard.BaseNameOverride = BaseNameOverride;
            qcard.CaptureSourceEnum = CaptureSourceEnum;
            qcard.CodingTimeEnum = CodingTimeEnum;
            qcard.Disabled = Disabled;
            qcard.DocTypeId = DocTypeId;
            qcard.DocumentId = DocumentId;
            qcard.FieldsXml = FieldsXml;
            qcard.FixedPageCount = FixedPageCount;
            qcard.FolderOverride = FolderOverride;
            qcard.QCardVersion = QCardVersion;
            qcard.QueueTypeEnum = QueueTypeEnum;
            qcard.ReservedDocumentId = ReservedDocumentId;
            qcard.SkipOdbcLookup = SkipOdbcLookup;
            qcard.UserId = UserId;

            if (saveToDB)
                qcard.Save();

            return qcard;
        }

        #region "Atomic Operations"

        // WARNING: DO NOT MAKE PUBLIC!

        private void SetActionSpecificPropertiesToDefault()
        {
            // Every Set*Atomic calls this first, so the fields listed here never keep values from
            // an earlier action, and CreatedUtc is restamped with the current UTC time on each
            // call. ApprovalProcessesXml, SkipWorkflowProcessing and CaptureSource are not touched
            // here and keep earlier values unless the caller sets them.
            this.ActionEnum = QCardAction.Stop;
            this.UserId = null;
            this.DocTypeId = null;
            this.DocumentId = null;
            this.QueueTypeEnum = null;
            this.FieldsXml = null;
            this.FixedPageCount = 0;
            this.CodingTimeEnum = null;
            this.CreatedUtc = DateTime.UtcNow;
            this.LastUsedUtc = null;
            this.FolderOverride = null;
            this.BaseNameOverride = null;
            this.SkipOdbcLookup = false;
            this.ReservedDocumentId = null;
        }

        /// <summary>
        /// Merges per-field selection snapshots, keyed by field Id, into the existing FieldsXml.
        /// Null or empty input does nothing, and an empty FieldsXml throws because there is nothing
        /// to attach the selections to.
        /// </summary>
        public void SetFieldSelectionSnapshots(System.Collections.Generic.IDictionary<Guid, FieldSelectionValue> values)
        {
            if (values == null || values.Count == 0) return;
            if (String.IsNullOrEmpty(FieldsXml)) throw new InvalidOperationException("QCard fields must be assigned before attaching selections.");
            FieldsXml = FieldSelectionXml.AddById(FieldsXml, values);
        }

        /// <summary>
        /// Reads the snapshots keyed by field Id. docTypeId is used only when FieldsXml turns out
        /// to be keyed by field name, which ReadById signals with a FormatException.
        /// </summary>
        public System.Collections.Generic.Dictionary<Guid, FieldSelectionValue> GetFieldSelectionSnapshots(Guid docTypeId)
        {
            try
            {
                return FieldSelectionXml.ReadById(FieldsXml);
            }
            catch (FormatException)
            {
                // Fallback: each field name is looked up in the document type and mapped to that
                // field's Id. A name that no longer exists aborts the whole read, and two names
                // that resolve to one Id make Dictionary.Add throw.
                var names = FieldSelectionXml.ReadByName(FieldsXml);
                var values = new System.Collections.Generic.Dictionary<Guid, FieldSelectionValue>();
                foreach (var item in names)
                {
                    var field = new DocTypeField();
                    if (!field.LoadByDocTypeAndName(docTypeId, item.Key)) throw new InvalidOperationException("A QCard collection field no longer exists in the destination document type.");
                    values.Add(field.Id.Value, item.Value);
                }
                return values;
            }
        }

        /// <summary>
        /// Shared tail of every Set*Atomic; each passes QCardVersionCurrent, so calling any of them
        /// sets QCardVersion to the current tag.
        /// </summary>
        private void SetCommonAtomic(string qcardVersion, bool disabled)
        {
            this.QCardVersion = qcardVersion;
            this.Disabled = disabled;
        }

        /// <summary>
        /// Turns the card into a plain Stop card with every reset field cleared, keeping only the
        /// disabled flag given.
        /// </summary>
        public void SetStopAtomic(bool disabled)
        {
            SetActionSpecificPropertiesToDefault();
            this.ActionEnum = QCardAction.Stop;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Same as SetStopAtomic except that the action is SystemStop.
        /// </summary>
        public void SetSystemStopAtomic(bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.SystemStop;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// insertAtBeginningOfDoc chooses Prepend over Append. FieldsXml is replaced only when
        /// fieldsAndValues is given, serialised by field Id through Document.FieldsByIdToXml;
        /// otherwise it stays null from the reset.
        /// </summary>
        public void SetAppendAtomic(Guid userId, Guid docTypeId, Guid documentId, bool disabled, bool insertAtBeginningOfDoc, System.Collections.Generic.Dictionary<Guid, string> fieldsAndValues = null)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = insertAtBeginningOfDoc ? QCardAction.Prepend : QCardAction.Append;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.DocumentId = documentId;

            // Fields Override
            if (fieldsAndValues != null)
                this.FieldsXml = Document.FieldsByIdToXml(fieldsAndValues);

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Targets an existing document like SetAppendAtomic, with the Replace action and the same
        /// optional field override.
        /// </summary>
        public void SetReplaceAtomic(Guid userId, Guid docTypeId, Guid documentId, bool disabled, System.Collections.Generic.Dictionary<Guid, string> fieldsAndValues = null)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.Replace;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.DocumentId = documentId;
            
            // Fields Override
            if (fieldsAndValues != null)
                this.FieldsXml = Document.FieldsByIdToXml(fieldsAndValues);

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Turns folderPath into a path relative to captureBaseDestinationPath, or returns null
        /// when it cannot. folderPath is resolved against the catalog folders in order and the
        /// first one that accepts it wins. The listed argument, IO and security exceptions all
        /// yield null instead of escaping.
        /// </summary>
        public static string ToFolderOverride(string captureBaseDestinationPath, System.Collections.Generic.IEnumerable<string> catalogFolders, string folderPath)
        {
            if (String.IsNullOrWhiteSpace(captureBaseDestinationPath) || catalogFolders == null || String.IsNullOrWhiteSpace(folderPath)) return null;
            try
            {
                // A relative base path is rejected outright, since GetFullPath below would
                // otherwise resolve it against the process's current directory.
                if (!System.IO.Path.IsPathRooted(captureBaseDestinationPath)) return null;
                string resolved = null;
                foreach (var folder in catalogFolders)
                    try { resolved = FilingRuleEvaluator.ResolveContainedPath(folder, folderPath); break; }
                    catch (ArgumentException) { }
                if (resolved == null) return null;
                var result = FilingRuleEvaluator.RelativeFolderPath(System.IO.Path.GetFullPath(captureBaseDestinationPath), resolved);
                // Rejects results longer than FolderOverrideMaxLength and any result with leading
                // or trailing whitespace, slashes or backslashes. For example, "\Invoices" and
                // "Invoices " fail because trimming changes them, while "Invoices\Paid" passes.
                return result == null || result.Length > FolderOverrideMaxLength || result != result.Trim().Trim('/', '\\').Trim() ? null : result;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException) { return null; }
        }

        /// <summary>
        /// Create card whose fields are coded before capture. It carries the document type, field
        /// values and approval processes, and it is the only Create variant that sets
        /// FolderOverride and BaseNameOverride. reservedDocumentId may be null.
        /// </summary>
        public void SetCreatePreCaptureAtomic(Guid? reservedDocumentId, Guid userId, Guid docTypeId, System.Collections.Generic.Dictionary<Guid, string> fieldsAndValues,
            System.Collections.Generic.Dictionary<Guid, Guid> approvalProcesses, System.Collections.Generic.Dictionary<Guid, Guid> approvalProcessUsers,
            int fixedPageCount, bool skipOdbcLookup, bool skipWorkflowProcessing, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, string folderOverride,
            string baseNameOverride, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.Create;
            this.CodingTimeEnum = QCardCodingTime.PreCapture;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            // Specific (optionals)
            this.FieldsXml = Document.FieldsByIdToXml(fieldsAndValues);
            // Both approval dictionaries are combined into one XML value by
            // Document.ApprovalProcessesToXml.
            this.ApprovalProcessesXml = Document.ApprovalProcessesToXml(approvalProcesses, approvalProcessUsers);
            this.FixedPageCount = fixedPageCount;
            this.SkipOdbcLookup = skipOdbcLookup;
            this.SkipWorkflowProcessing = skipWorkflowProcessing;
            // The capture source is stored as the enum member's name, which CaptureSourceEnum
            // later parses back.
            this.CaptureSource = captureSource.ToString();
            this.FolderOverride = folderOverride;
            this.BaseNameOverride = baseNameOverride;
            this.ReservedDocumentId = reservedDocumentId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Create card coded after capture: no document type or fields are set, and QueueTypeEnum
        /// is User.
        /// </summary>
        public void SetCreatePostCaptureAtomic(Guid? reservedDocumentId, Guid userId, int fixedPageCount, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.Create;
            this.CodingTimeEnum = QCardCodingTime.PostCapture;
            this.UserId = userId;
            this.QueueTypeEnum = QCardQueueType.User;
            // Specific (optionals)
            this.FixedPageCount = fixedPageCount;
            this.CaptureSource = captureSource.ToString();
            this.ReservedDocumentId = reservedDocumentId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Create card with coding time Versatile. Like the pre-capture variant it carries the
        /// document type, fields and approvals, but the queue type comes from the caller and no
        /// folder or base-name override is set.
        /// </summary>
        public void SetCreateVersatileAtomic(Guid? reservedDocumentId, Guid userId, Guid docTypeId, QCardQueueType queueType, System.Collections.Generic.Dictionary<Guid, string> fieldsAndValues,
            System.Collections.Generic.Dictionary<Guid, Guid> approvalProcesses, System.Collections.Generic.Dictionary<Guid, Guid> approvalProcessUsers,
            int fixedPageCount, bool skipOdbcLookup, bool skipWorkflowProcessing, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.Create;
            this.CodingTimeEnum = QCardCodingTime.Versatile;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.QueueTypeEnum = queueType;
            // Specific (optionals)
            this.FieldsXml = Document.FieldsByIdToXml(fieldsAndValues);
            this.ApprovalProcessesXml = Document.ApprovalProcessesToXml(approvalProcesses, approvalProcessUsers);
            this.FixedPageCount = fixedPageCount;
            this.SkipOdbcLookup = skipOdbcLookup;
            this.SkipWorkflowProcessing = skipWorkflowProcessing;
            this.CaptureSource = captureSource.ToString();
            this.ReservedDocumentId = reservedDocumentId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Create card with coding time OcrOnly that sets only the document type, page count and
        /// capture source; fields, approvals and queue stay cleared.
        /// </summary>
        public void SetCreateOcrOnlyAtomic(Guid? reservedDocumentId, Guid userId, Guid docTypeId, int fixedPageCount, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.Create;
            this.CodingTimeEnum = QCardCodingTime.OcrOnly;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.FixedPageCount = fixedPageCount;
            this.CaptureSource = captureSource.ToString();
            this.ReservedDocumentId = reservedDocumentId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Acts on an existing document. The capture source is fixed to ElectronicUpload instead of
        /// coming from the caller, and CodingTimeEnum stays null.
        /// </summary>
        public void SetMakeSearchablePdfAtomic(Guid userId, Guid docTypeId, Guid documentId, bool skipOdbcLookup, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.MakeSearchablePdf;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.DocumentId = documentId;
            this.SkipOdbcLookup = skipOdbcLookup;
            this.CaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload.ToString();

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Post-capture variant of MakeSearchablePdf; like SetCreatePostCaptureAtomic it has no
        /// document or document type and uses the User queue.
        /// </summary>
        public void SetMakeSearchablePostCaptureAtomic(Guid? reservedDocumentId, Guid userId, int fixedPageCount, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.MakeSearchablePdf;
            this.CodingTimeEnum = QCardCodingTime.PostCapture;
            this.UserId = userId;
            this.QueueTypeEnum = QCardQueueType.User;
            // Specific (optionals)
            this.FixedPageCount = fixedPageCount;
            this.CaptureSource = captureSource.ToString();
            this.ReservedDocumentId = reservedDocumentId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Same shape as SetMakeSearchablePdfAtomic, with the MakeSearchableAsIsStoreOcr action.
        /// </summary>
        public void SetMakeSearchableAsIsStoreOcrAtomic(Guid userId, Guid docTypeId, Guid documentId, bool skipOdbcLookup, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.MakeSearchableAsIsStoreOcr;
            this.UserId = userId;
            this.DocTypeId = docTypeId;
            this.DocumentId = documentId;
            this.SkipOdbcLookup = skipOdbcLookup;
            this.CaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload.ToString();

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        /// <summary>
        /// Only the user and the target document type are set; DocumentId stays null from the
        /// reset.
        /// </summary>
        public void SetChangeDocTypeAtomic(Guid userId, Guid docTypeId, bool disabled)
        {
            SetActionSpecificPropertiesToDefault();

            // Specific
            this.ActionEnum = QCardAction.ChangeDocType;
            this.UserId = userId;
            this.DocTypeId = docTypeId;

            // Common
            SetCommonAtomic(QCard.QCardVersionCurrent, disabled);
        }

        #endregion

        /// <summary>
        /// Parses Action ignoring case; a null or unrecognised Action throws from Enum.Parse, so
        /// rows must hold a QCardAction name. The setter stores the member name, for example
        /// Prepend as "Prepend".
        /// </summary>
        public QCardAction ActionEnum
        {
            get { return (QCardAction)Enum.Parse(typeof(QCardAction), this.Action, true); }
            set { this.Action = value.ToString(); }
        }
        /// <summary>
        /// Null maps to null in both directions; otherwise the member name is stored and parsed
        /// back ignoring case.
        /// </summary>
        public QCardCodingTime? CodingTimeEnum
        {
            get { return this.CodingTime == null ? (QCardCodingTime?)null : (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), this.CodingTime, true); }
            set { if (value != null) this.CodingTime = value.ToString(); else this.CodingTime = null; }
        }
        /// <summary>
        /// Same null-preserving, case-insensitive mapping as CodingTimeEnum, applied to the
        /// QueueType column.
        /// </summary>
        public QCardQueueType? QueueTypeEnum
        {
            get { return this.QueueType == null ? (QCardQueueType?)null : (QCardQueueType)Enum.Parse(typeof(QCardQueueType), this.QueueType, true); }
            set { if (value != null) this.QueueType = value.ToString(); else this.QueueType = null; }
        }
        /// <summary>
        /// This parse is case-sensitive and never throws: null, empty or unknown text all read as
        /// All, so a stored "electronicupload" reads as All.
        /// </summary>
        public WorkflowTrigger.TriggerType.CaptureSourceType CaptureSourceEnum
        {
            get
            {
                try
                {
                    return (WorkflowTrigger.TriggerType.CaptureSourceType)Enum.Parse(typeof(WorkflowTrigger.TriggerType.CaptureSourceType), this.CaptureSource);
                }
                catch
                {
                    return WorkflowTrigger.TriggerType.CaptureSourceType.All;
                }
            }
            set { this.CaptureSource = value.ToString(); }
        }

        #region Hierarchical

        /// <summary>
        /// Created on first read with this card's connection name and registered as a post-save
        /// child, so it is saved after the card. Rows are loaded only when the card already has an
        /// Id; on a new card the collection starts empty, and ApplyPostSaveKeys gives its added
        /// rows the QCardId once the card is saved.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CaptureFormSessionCollection CaptureFormSessionCollectionByQCardId
        {
            get
            {
                if (this._CaptureFormSessionCollectionByQCardId == null)
                {
                    this._CaptureFormSessionCollectionByQCardId = new CaptureFormSessionCollection();
                    this._CaptureFormSessionCollectionByQCardId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CaptureFormSessionCollectionByQCardId", this._CaptureFormSessionCollectionByQCardId);

                    if (this.Id.HasValue)
                    {
                        this._CaptureFormSessionCollectionByQCardId.Query.Where(this._CaptureFormSessionCollectionByQCardId.Query.QCardId == this.Id);
                        this._CaptureFormSessionCollectionByQCardId.Query.Load();

                        // Hook up the foreign key for rows added later
                        this._CaptureFormSessionCollectionByQCardId.fks.Add("QCardId", this.Id);
                    }
                }
                return this._CaptureFormSessionCollectionByQCardId;
            }
            set
            {
                // Only null is accepted. It drops the cached collection and its post-save
                // registration so the next read reloads from the database; when nothing is cached,
                // it changes nothing.
                if (value != null) throw new Exception("'value' Must be null");

                if (this._CaptureFormSessionCollectionByQCardId != null)
                {
                    this.RemovePostSave("CaptureFormSessionCollectionByQCardId");
                    this._CaptureFormSessionCollectionByQCardId = null;
                    this.OnPropertyChanged("CaptureFormSessionCollectionByQCardId");
                }
            }
        }

        /// <summary>
        /// Same lazy load, post-save registration and foreign-key wiring as
        /// CaptureFormSessionCollectionByQCardId, applied to single page image items.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CaptureJobSinglePageImageItemCollection CaptureJobSinglePageImageItemCollectionByQCardId
        {
            get
            {
                if (this._CaptureJobSinglePageImageItemCollectionByQCardId == null)
                {
                    this._CaptureJobSinglePageImageItemCollectionByQCardId = new CaptureJobSinglePageImageItemCollection();
                    this._CaptureJobSinglePageImageItemCollectionByQCardId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CaptureJobSinglePageImageItemCollectionByQCardId", this._CaptureJobSinglePageImageItemCollectionByQCardId);

                    if (this.Id.HasValue)
                    {
                        this._CaptureJobSinglePageImageItemCollectionByQCardId.Query.Where(this._CaptureJobSinglePageImageItemCollectionByQCardId.Query.QCardId == this.Id);
                        this._CaptureJobSinglePageImageItemCollectionByQCardId.Query.Load();

                        // Hook up the foreign key for rows added later
                        this._CaptureJobSinglePageImageItemCollectionByQCardId.fks.Add("QCardId", this.Id);
                    }
                }
                return this._CaptureJobSinglePageImageItemCollectionByQCardId;
            }
            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if (this._CaptureJobSinglePageImageItemCollectionByQCardId != null)
                {
                    this.RemovePostSave("CaptureJobSinglePageImageItemCollectionByQCardId");
                    this._CaptureJobSinglePageImageItemCollectionByQCardId = null;
                    this.OnPropertyChanged("CaptureJobSinglePageImageItemCollectionByQCardId");
                }
            }
        }

        /// <summary>
        /// Same lazy load, post-save registration and foreign-key wiring, applied to direct scans.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DirectScanCollection DirectScanCollectionByQCardId
        {
            get
            {
                if (this._DirectScanCollectionByQCardId == null)
                {
                    this._DirectScanCollectionByQCardId = new DirectScanCollection();
                    this._DirectScanCollectionByQCardId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DirectScanCollectionByQCardId", this._DirectScanCollectionByQCardId);

                    if (this.Id.HasValue)
                    {
                        this._DirectScanCollectionByQCardId.Query.Where(this._DirectScanCollectionByQCardId.Query.QCardId == this.Id);
                        this._DirectScanCollectionByQCardId.Query.Load();

                        // Hook up the foreign key for rows added later
                        this._DirectScanCollectionByQCardId.fks.Add("QCardId", this.Id);
                    }
                }
                return this._DirectScanCollectionByQCardId;
            }
            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if (this._DirectScanCollectionByQCardId != null)
                {
                    this.RemovePostSave("DirectScanCollectionByQCardId");
                    this._DirectScanCollectionByQCardId = null;
                    this.OnPropertyChanged("DirectScanCollectionByQCardId");
                }
            }
        }

        /// <summary>
        /// Parent DocType, loaded on first read when DocTypeId is set and registered as a pre-save
        /// so it is saved before this card; it is null while DocTypeId is null. A cached object is
        /// returned without rechecking, so changing DocTypeId afterwards does not reload it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            get
            {
                if (this._UpToDocTypeByDocTypeId == null && this.DocTypeId.HasValue)
                {
                    this._UpToDocTypeByDocTypeId = new DocType();
                    this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                    this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                    this._UpToDocTypeByDocTypeId.Query.Load();
                }
                return this._UpToDocTypeByDocTypeId;
            }
            set
            {
                // Assigning a DocType copies its Id into DocTypeId and re-registers it as a
                // pre-save, while null clears both; PropertyChanged fires only when a different
                // object reference is assigned.
                this.RemovePreSave("UpToDocTypeByDocTypeId");

                bool changed = !object.ReferenceEquals(this._UpToDocTypeByDocTypeId, value);

                if (value == null)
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
                    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
            }
        }

        /// <summary>
        /// Same lazy parent pattern and setter rules as UpToDocTypeByDocTypeId, for the Document
        /// named by DocumentId.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Document UpToDocumentByDocumentId
        {
            get
            {
                if (this._UpToDocumentByDocumentId == null && this.DocumentId.HasValue)
                {
                    this._UpToDocumentByDocumentId = new Document();
                    this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                    this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                    this._UpToDocumentByDocumentId.Query.Load();
                }
                return this._UpToDocumentByDocumentId;
            }
            set
            {
                this.RemovePreSave("UpToDocumentByDocumentId");

                bool changed = !object.ReferenceEquals(this._UpToDocumentByDocumentId, value);

                if (value == null)
                {
                    this.DocumentId = null;
                    this._UpToDocumentByDocumentId = null;
                }
                else
                {
                    this.DocumentId = value.Id;
                    this._UpToDocumentByDocumentId = value;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                }

                if (changed)
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
            }
        }

        /// <summary>
        /// Same lazy parent pattern and setter rules as UpToDocTypeByDocTypeId, for the User named
        /// by UserId.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                if (this._UpToUserByUserId == null && this.UserId.HasValue)
                {
                    this._UpToUserByUserId = new User();
                    this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                    this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                    this._UpToUserByUserId.Query.Load();
                }
                return this._UpToUserByUserId;
            }
            set
            {
                this.RemovePreSave("UpToUserByUserId");

                bool changed = !object.ReferenceEquals(this._UpToUserByUserId, value);

                if (value == null)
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
                    this.OnPropertyChanged("UpToUserByUserId");
            }
        }

        /// <summary>
        /// Lists the three child collections as hierarchical properties, each with a sample entity
        /// of its row type; the parent references are not included.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            var props = new System.Collections.Generic.List<esPropertyDescriptor>();
            props.Add(new esPropertyDescriptor(this, "CaptureFormSessionCollectionByQCardId", typeof(CaptureFormSessionCollection), new CaptureFormSession()));
            props.Add(new esPropertyDescriptor(this, "CaptureJobSinglePageImageItemCollectionByQCardId", typeof(CaptureJobSinglePageImageItemCollection), new CaptureJobSinglePageImageItem()));
            props.Add(new esPropertyDescriptor(this, "DirectScanCollectionByQCardId", typeof(DirectScanCollection), new DirectScan()));
            return props;
        }

        /// <summary>
        /// Runs before the card is saved and copies each cached parent's Id into its foreign key
        /// column. This covers a parent that was new and got its Id only on its own pre-save. It is
        /// skipped for a deleted card.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
            {
                this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
            }
            if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
            {
                this.DocumentId = this._UpToDocumentByDocumentId.Id;
            }
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }

        /// <summary>
        /// Runs after the card is saved. Only rows still marked as added receive this card's Id as
        /// QCardId, so a card inserted together with new children links them to its newly issued
        /// Id.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
            if (this._CaptureFormSessionCollectionByQCardId != null)
            {
                foreach (CaptureFormSession session in this._CaptureFormSessionCollectionByQCardId)
                {
                    if (session.es.IsAdded)
                        session.QCardId = this.Id;
                }
            }
            if (this._CaptureJobSinglePageImageItemCollectionByQCardId != null)
            {
                foreach (CaptureJobSinglePageImageItem item in this._CaptureJobSinglePageImageItemCollectionByQCardId)
                {
                    if (item.es.IsAdded)
                        item.QCardId = this.Id;
                }
            }
            if (this._DirectScanCollectionByQCardId != null)
            {
                foreach (DirectScan scan in this._DirectScanCollectionByQCardId)
                {
                    if (scan.es.IsAdded)
                        scan.QCardId = this.Id;
                }
            }
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion

        public QCard()
        {
        }

        public QCard(System.Data.DataRow row)
            : base(row)
        {
        }

        protected override IMetadata Meta
        {
            get { return QCardMetadata.Meta(); }
        }

        /// <summary>
        /// Returns the same lazily created query as Query, so filters added through either one are
        /// shared.
        /// </summary>
        protected override esQCardQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new QCardQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public QCardQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new QCardQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// After the reset, filters added earlier, such as the barcode filter from
        /// LoadCustom(string), do not carry into the next load.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query as this card's query and initialises it before loading; it
        /// stays the Query used by later calls until QueryReset.
        /// </summary>
        public bool Load(QCardQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
