/*
 * Manages queued work items for several background services. Each row holds a Service name,
 * optional catalog, document and post-scan links, a CreatedUtc time that orders the queue, and an
 * XML payload in CommandXml. Producers call a Set...Atomic method, which resets the row through
 * SetDefaults, chooses the service and serializes the payload, and then save it. Consumers call a
 * Load...Top method to fetch the oldest eligible row and read its payload through a lazily built
 * typed view such as CatalogCommand or SemanticCommand. The semantic queue also uses the Service
 * values SemanticProcessing and SemanticDeadLetter, and this class moves such rows back to
 * Semantic. Its payload is rebuilt in full whenever the cursor, attempt count or run id changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Entity for the ServiceCommand table. The Set...Atomic methods overwrite every column through
    /// SetDefaults before writing their own, so calling one on a loaded row repurposes that row
    /// rather than amending it. Only the static Create..., Recover, Release and Retry helpers save
    /// anything. Instance mutators such as AdvanceSemanticBackfillCursor or RecordSemanticFailure
    /// change the row in memory and need a later Save by the caller.
    /// </summary>
    [Serializable]
    public class ServiceCommand : esServiceCommand
    {
        /// <summary>
        /// Element names of the semantic payload, written by BuildSemanticCommandXml and read by
        /// SemanticServiceCommand. The root and Action names also appear literally inside the LIKE
        /// patterns of CreateSemanticBackfillCommands and HasSemanticBackfillWork. Renaming them
        /// here without updating those strings stops the duplicate checks and the pending-work
        /// check from matching any row.
        /// </summary>
        private const string SemanticCommandRoot = "SemanticServiceCommand";
        private const string SemanticActionElement = "Action";
        private const string SemanticDocumentVersionElement = "DocumentVersionId";
        private const string SemanticAfterVersionElement = "AfterDocumentVersionId";
        private const string SemanticReconciliationElement = "ReconciliationId";
        private const string SemanticCatalogElement = "CatalogId";
        private const string SemanticDocumentElement = "DocumentId";
        /// <summary>
        /// CatalogInventory wraps a list of child elements that use SemanticCatalogElement as their
        /// name. Delete commands use the same name for their top-level CatalogId. The reader looks
        /// only at direct children of the root when it fills CatalogId, so inventory entries never
        /// populate that property.
        /// </summary>
        private const string SemanticCatalogInventoryElement = "CatalogInventory";
        private const string SemanticCatalogInventoryStartedElement = "InventoryStartedAtUtc";
        private const string SemanticAttemptCountElement = "AttemptCount";
        private const string SemanticLastErrorCodeElement = "LastErrorCode";
        private const string SemanticBackfillElement = "Backfill";
        /// <summary>
        /// Upper bound on distinct catalog ids in one inventory payload. It is enforced when the
        /// payload is built, both in CreateSemanticBackfillCommands and in
        /// SetSemanticReconcileCatalogInventoryAtomic, and again when the payload is parsed. A
        /// stored row with 10001 distinct ids therefore fails to load.
        /// </summary>
        private const int SemanticCatalogInventoryMaximum = 10000;

        /// <summary>
        /// Root element names written by the per-service XML builders. The nested readers below
        /// never check the root name; they only look up its child elements.
        /// </summary>
        private const string XmlCaptureServiceCommand = "CaptureServiceCommand";
        private const string XmlCatalogServiceCommand = "CatalogServiceCommand";
        private const string XmlFolderServiceCommand = "FolderServiceCommand";
        private const string XmlThumbnailServiceCommand = "ThumbnailServiceCommand";
        private const string XmlWorkflowServiceCommand = "WorkflowServiceCommand";
        private const string XmlPacketCompletionUpdateCommand = "PacketCompletionUpdateCommand";
        private const string XmlSignatureSessionCompletionCommand = "SignatureSessionCompletionCommand";

        /// <summary>
        /// Child element names shared by the non-semantic builders and readers. Catalog, capture
        /// and folder payloads always contain a Parameters element, even an empty one. The catalog
        /// and capture readers iterate that element without a null check.
        /// </summary>
        private const string XmlAction = "Action";
        private const string XmlTriggerType = "TriggerType";
        private const string XmlTriggerSubType = "TriggerSubType";
        private const string XmlObjectToProcess = "ObjectToProcess";
        private const string XmlParameters = "Parameters";
        private const string XmlParameter = "Parameter";
        private const string XmlForceReindex = "ForceReindex";

        /// <summary>
        /// Typed views of CommandXml, created on first access by the matching property. Each view
        /// parses CommandXml once when it is built, so a later change to CommandXml on the same
        /// instance does not show up in a view that already exists.
        /// </summary>
        ServiceCommand.CaptureServiceCommand _captureCommand;
        ServiceCommand.CatalogServiceCommand _catalogCommand;
        ServiceCommand.ThumbnailServiceCommand _thumbnailCommand;
        ServiceCommand.FolderServiceCommand _folderCommand;
        ServiceCommand.WorkflowServiceCommand _workflowCommand;
        ServiceCommand.PacketCompletionUpdateCommand _packetCompletionCommand;
        ServiceCommand.SignatureSessionCompletionServiceCommand _signaturesCompletionCommand;

        public ServiceCommand()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow through the base class instead of starting an empty row.
        /// </summary>
        public ServiceCommand(System.Data.DataRow row) : base(row)
        {
        }

        /// <summary>
        /// retrieves the earliest pending command without changing how any holder claims it.
        /// </summary>
        public bool LoadSemanticServiceTop()
        {
            // Reads the single oldest due semantic row without changing its Service, so this
            // method does not mark the row as taken and two callers can load the same row. The
            // CreatedUtc filter hides rows pushed into the future by DeferSemanticBackfill.
            // Ordering by Id after CreatedUtc breaks ties between rows with equal timestamps, so
            // the pick is deterministic.
            Query.es.Top = 1;
            Query.Where(Query.Service == ServiceEnum.Semantic.ToString());
            Query.Where(Query.CreatedUtc <= DateTime.UtcNow);
            Query.OrderBy(Query.CreatedUtc.Ascending, Query.Id.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Returns rows left in the processing state by an interrupted holder.
        /// </summary>
        public static void RecoverSemanticProcessingCommands()
        {
            // Moves every row whose Service is SemanticProcessing back to Semantic, with no
            // per-holder filter, in one collection save. If there are no such rows, the load
            // returns false and nothing is saved. CreatedUtc is left unchanged, so recovered rows
            // keep their original place in the oldest-first order of LoadSemanticServiceTop.
            ServiceCommandCollection commands = new ServiceCommandCollection();
            commands.Query.Where(commands.Query.Service == "SemanticProcessing");
            if (!commands.Query.Load())
            {
                return;
            }

            foreach (ServiceCommand command in commands)
            {
                command.Service = ServiceEnum.Semantic.ToString();
            }

            commands.Save();
        }

        /// <summary>
        /// Returns one row only if this holder still owns it exclusively.
        /// </summary>
        public static void ReleaseSemanticProcessingCommand(Guid commandId)
        {
            // The row is loaded fresh by primary key and compared ordinally, so Service must be
            // exactly SemanticProcessing in that case. A row that is missing, dead-lettered or
            // already back in Semantic is left untouched, and the call returns silently. Only the
            // Service column changes; CreatedUtc keeps the row's earlier position.
            ServiceCommand command = new ServiceCommand();
            if (!command.LoadByPrimaryKey(commandId)
                || !string.Equals(command.Service, "SemanticProcessing", StringComparison.Ordinal))
            {
                return;
            }

            command.Service = ServiceEnum.Semantic.ToString();
            command.Save();
        }

        /// <summary>
        /// Prepares an index command and its immutable payload.
        /// </summary>
        public void SetSemanticIndexDocumentAtomic(
            Guid catalogId,
            Guid documentId,
            Guid documentVersionId,
            bool isBackfill = false)
        {
            // SetDefaults clears every column and stamps CreatedUtc with the current time, so the
            // command is due at once. The catalog and document ids go into the columns. The
            // version id and the optional backfill flag go only into the payload, and the attempt
            // count starts at 0. The flag is what lets HasSemanticBackfillWork and
            // DeferSemanticBackfill treat this index as backfill work.
            SetDefaults();
            ServiceEnum = ServiceEnum.Semantic;
            CatalogId = catalogId;
            DocumentId = documentId;
            CommandXml = BuildSemanticCommandXml(
                SemanticServiceCommandAction.IndexDocument,
                documentVersionId,
                null,
                null,
                null,
                null,
                null,
                null,
                0,
                null,
                isBackfill);
        }

        /// <summary>
        /// Queues document deletion with its immutable identity.
        /// </summary>
        public void SetSemanticDeleteDocumentAtomic(Guid catalogId, Guid documentId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Semantic;
            // Unlike the other semantic setters, this one keeps the ids out of the CatalogId and
            // DocumentId columns. They are written only into the payload, where
            // BuildSemanticCommandXml emits them for DeleteDocument alone.
            // LoadSemanticSourceFailures falls back to that payload DocumentId when it lists such
            // rows.
            CatalogId = null;
            DocumentId = null;
            CommandXml = BuildSemanticCommandXml(
                SemanticServiceCommandAction.DeleteDocument,
                null,
                null,
                null,
                catalogId,
                documentId,
                null,
                null,
                0,
                null);
        }

        /// <summary>
        /// Prepares an immutable catalog backfill start.
        /// </summary>
        public void SetSemanticBackfillCatalogAtomic(Guid catalogId)
        {
            // Each call mints a fresh reconciliation id with Guid.NewGuid, so two starts for one
            // catalog carry different run ids. CreateSemanticBackfillCommands checks for a pending
            // start before queuing another. No AfterDocumentVersionId is written here;
            // AdvanceSemanticBackfillCursor adds one later and keeps this run id.
            SetDefaults();
            ServiceEnum = ServiceEnum.Semantic;
            CatalogId = catalogId;
            CommandXml = BuildSemanticCommandXml(
                SemanticServiceCommandAction.BackfillCatalog,
                null,
                null,
                Guid.NewGuid(),
                null,
                null,
                null,
                null,
                0,
                null);
        }

        /// <summary>
        /// Queues one deterministic catalog reconciliation command.
        /// </summary>
        public void SetSemanticReconcileCatalogAtomic(Guid catalogId, Guid reconciliationId)
        {
            // The caller supplies the run id, so queuing the same id twice produces identical
            // payloads. Guid.Empty is rejected before SetDefaults runs, so a rejected call leaves
            // the row exactly as it was.
            if (reconciliationId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(reconciliationId));
            }

            SetDefaults();
            ServiceEnum = ServiceEnum.Semantic;
            CatalogId = catalogId;
            CommandXml = BuildSemanticCommandXml(
                SemanticServiceCommandAction.ReconcileCatalog,
                null,
                null,
                reconciliationId,
                null,
                null,
                null,
                null,
                0,
                null);
        }

        /// <summary>
        /// Queues one immutable catalog inventory comparison.
        /// </summary>
        public void SetSemanticReconcileCatalogInventoryAtomic(
            DateTime inventoryStartedAtUtc, IEnumerable<Guid> catalogIds)
        {
            // All checks run before SetDefaults, so a rejected call leaves the row unchanged. Only
            // DateTimeKind.Utc is accepted, which keeps the round-trip o text ending in Z so it
            // reads back as UTC. Duplicates are removed before the limit is checked: 12000 ids
            // holding only 9000 distinct values pass, and any Guid.Empty among them fails.
            if (inventoryStartedAtUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException(
                    "The catalog inventory timestamp must be UTC.", nameof(inventoryStartedAtUtc));
            }
            if (catalogIds == null)
            {
                throw new ArgumentNullException(nameof(catalogIds));
            }

            Guid[] ids = catalogIds.Distinct().ToArray();
            if (ids.Any(id => id == Guid.Empty) || ids.Length > SemanticCatalogInventoryMaximum)
            {
                throw new ArgumentOutOfRangeException(nameof(catalogIds));
            }

            SetDefaults();
            ServiceEnum = ServiceEnum.Semantic;
            // Both id columns stay null. The catalog list lives only in the payload's
            // CatalogInventory element, and one inventory row can name up to 10000 catalogs.
            CatalogId = null;
            DocumentId = null;
            CommandXml = BuildSemanticCommandXml(
                SemanticServiceCommandAction.ReconcileCatalogInventory,
                null,
                null,
                null,
                null,
                null,
                inventoryStartedAtUtc,
                ids,
                0,
                null);
        }

        /// <summary>
        /// Queues one start or missing-catalog comparison for every catalog.
        /// </summary>
        public static int CreateSemanticBackfillCommands()
        {
            // The inventory timestamp is taken before the catalogs are loaded, so it is no later
            // than the moment the catalog list was read. The inventory covers every catalog that
            // has an id, including catalogs skipped below because work is already queued. The size
            // check runs before the transaction opens, so an oversized inventory queues nothing.
            DateTime inventoryStartedAtUtc = DateTime.UtcNow;
            CatalogCollection catalogs = new CatalogCollection();
            catalogs.LoadAll();
            Guid[] inventoryIds = catalogs.Cast<Catalog>().Where(catalog => catalog.Id.HasValue)
                .Select(catalog => catalog.Id.Value).Distinct().ToArray();
            if (inventoryIds.Length > SemanticCatalogInventoryMaximum)
            {
                throw new InvalidOperationException(
                    "Search catalog inventory exceeds the supported maximum.");
            }
            // Inside one transaction, each catalog gets a new BackfillCatalog row unless a
            // Semantic row already has a BackfillCatalog or ReconcileCatalog payload for it. The
            // ReconcileCatalog pattern needs the closing Action tag right after the name, so
            // ReconcileCatalogInventory rows do not match it. Only rows whose Service is currently
            // Semantic count as already queued.
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                ServiceCommandCollection commands = new ServiceCommandCollection();
                int queuedCatalogCount = 0;
                foreach (Catalog catalog in catalogs)
                {
                    if (!catalog.Id.HasValue)
                    {
                        continue;
                    }
                    ServiceCommandCollection existingStart = new ServiceCommandCollection();
                    existingStart.Query.es.Top = 1;
                    existingStart.Query.Where(
                        existingStart.Query.Service == ServiceEnum.Semantic.ToString(),
                        existingStart.Query.CatalogId == catalog.Id.Value,
                        existingStart.Query.CommandXml.Like(
                            "<SemanticServiceCommand><Action>BackfillCatalog</Action>%"));
                    bool startAlreadyQueued = existingStart.Query.Load();
                    if (startAlreadyQueued)
                    {
                        continue;
                    }
                    ServiceCommandCollection existingReconciliation =
                        new ServiceCommandCollection();
                    existingReconciliation.Query.es.Top = 1;
                    existingReconciliation.Query.Where(
                        existingReconciliation.Query.Service
                            == ServiceEnum.Semantic.ToString(),
                        existingReconciliation.Query.CatalogId == catalog.Id.Value,
                        existingReconciliation.Query.CommandXml.Like(
                            "<SemanticServiceCommand><Action>ReconcileCatalog</Action>%"));
                    bool reconciliationAlreadyQueued = existingReconciliation.Query.Load();
                    if (reconciliationAlreadyQueued)
                    {
                        continue;
                    }
                    ServiceCommand command = commands.AddNew();
                    command.SetSemanticBackfillCatalogAtomic(catalog.Id.Value);
                    queuedCatalogCount++;
                }
                // One inventory row is always added, even when every catalog was skipped or no
                // catalog exists. All new rows are saved together before the scope completes.
                // Example: three catalogs, one of which already has a pending start, give two new
                // starts plus the inventory row, and the method returns 2, because it counts
                // starts only.
                ServiceCommand inventoryCommand = commands.AddNew();
                inventoryCommand.SetSemanticReconcileCatalogInventoryAtomic(
                    inventoryStartedAtUtc, inventoryIds);
                commands.Save();
                scope.Complete();
                return queuedCatalogCount;
            }
        }

        /// <summary>
        /// Returns a bounded source failure record list from the local command set.
        /// </summary>
        public static IReadOnlyList<SemanticSourceFailureRecord>
            LoadSemanticSourceFailures(int take)
        {
            ServiceCommandCollection commands = new ServiceCommandCollection();
            // take is clamped to the range 1 to 200: 0 or a negative value reads one row, and 500
            // reads 200. Dead-letter rows come newest first by CreatedUtc, which
            // RecordSemanticFailure sets to the failure time, and then by descending Id.
            commands.Query.es.Top = Math.Max(1, Math.Min(200, take));
            commands.Query.Where(commands.Query.Service == "SemanticDeadLetter");
            commands.Query.OrderBy(
                commands.Query.CreatedUtc.Descending, commands.Query.Id.Descending);
            if (!commands.Query.Load())
            {
                return Array.Empty<SemanticSourceFailureRecord>();
            }
            return commands.Cast<ServiceCommand>()
                .Where(command => command.Id.HasValue).Select(command =>
                {
                    // A payload that fails to parse does not abort the listing. The row still
                    // appears, with AttemptCount 0 and the error code source_command_invalid.
                    // DocumentId comes from the column first, then from the payload value that
                    // delete commands carry, then Guid.Empty. A missing CreatedUtc falls back to
                    // the current time.
                    SemanticServiceCommand semantic;
                    try { semantic = command.SemanticCommand; }
                    catch { semantic = null; }
                    return new SemanticSourceFailureRecord
                    {
                        CommandId = command.Id.Value,
                        DocumentId = command.DocumentId ?? semantic?.DocumentId
                            ?? Guid.Empty,
                        AttemptCount = semantic?.AttemptCount ?? 0,
                        ErrorCode = semantic?.LastErrorCode
                            ?? "source_command_invalid",
                        UpdatedAtUtc = command.CreatedUtc ?? DateTime.UtcNow
                    };
                }).ToArray();
        }

        /// <summary>
        /// Indicates whether any deterministic backfill work is still queued.
        /// </summary>
        public static bool HasSemanticBackfillWork()
        {
            // Returns true when at least one Semantic row is a backfill start, a catalog
            // reconciliation, an inventory comparison, or an IndexDocument whose payload has a
            // Backfill element containing True. The IndexDocument pattern relies on
            // BuildSemanticCommandXml writing Backfill after Action with bool.TrueString. Rows in
            // SemanticProcessing or SemanticDeadLetter are not counted. Deferred rows with a
            // future CreatedUtc still count.
            ServiceCommandCollection commands = new ServiceCommandCollection();
            commands.Query.es.Top = 1;
            commands.Query.Where(commands.Query.Service == ServiceEnum.Semantic.ToString());
            commands.Query.Where(commands.Query.Or(
                commands.Query.CommandXml.Like(
                    "<SemanticServiceCommand><Action>BackfillCatalog</Action>%"),
                commands.Query.CommandXml.Like(
                    "<SemanticServiceCommand><Action>ReconcileCatalog</Action>%"),
                commands.Query.CommandXml.Like(
                    "<SemanticServiceCommand><Action>ReconcileCatalogInventory</Action>%"),
                commands.Query.CommandXml.Like(
                    "<SemanticServiceCommand><Action>IndexDocument</Action>%" +
                    "<Backfill>True</Backfill>%")));
            return commands.Query.Load();
        }

        /// <summary>
        /// Recreates operator-selected source failure rows with fresh queued state.
        /// </summary>
        public static int RetrySemanticSourceFailures(IEnumerable<Guid> commandIds)
        {
            if (commandIds == null)
            {
                throw new ArgumentNullException(nameof(commandIds));
            }
            // Empty ids are dropped and duplicates collapsed before the first 200 are taken, so
            // 250 distinct ids retry at most 200. The ids are matched as strings in an IN list,
            // and only rows whose Service is still SemanticDeadLetter are touched.
            Guid[] ids = commandIds.Where(id => id != Guid.Empty)
                .Distinct().Take(200).ToArray();
            if (ids.Length == 0)
            {
                return 0;
            }
            ServiceCommandCollection commands = new ServiceCommandCollection();
            commands.Query.Where(commands.Query.Service == "SemanticDeadLetter",
                commands.Query.Id.In(ids.Select(id => id.ToString()).ToArray()));
            if (!commands.Query.Load())
            {
                return 0;
            }
            int retried = 0;
            foreach (ServiceCommand command in commands)
            {
                SemanticServiceCommand stored;
                // A row whose payload no longer parses is skipped. It stays dead-lettered and is
                // not counted in the returned total.
                try { stored = command.SemanticCommand; }
                catch { continue; }
                command.Service = ServiceEnum.Semantic.ToString();
                // The payload is rebuilt from its stored fields with attempt count 0 and no error
                // code. The backfill cursor, run id, flag and inventory are kept, so a retried
                // backfill keeps its recorded cursor. CreatedUtc is set to now, which makes the
                // row due at once in LoadSemanticServiceTop. All changed rows are saved in a
                // single call.
                command.CommandXml = BuildSemanticCommandXml(
                    stored.Action,
                    stored.DocumentVersionId,
                    stored.AfterDocumentVersionId,
                    stored.ReconciliationId,
                    stored.CatalogId,
                    stored.DocumentId,
                    stored.InventoryStartedAtUtc,
                    stored.CatalogIds,
                    0,
                    null,
                    stored.IsBackfill);
                command.CreatedUtc = DateTime.UtcNow;
                retried++;
            }
            if (retried > 0)
            {
                commands.Save();
            }
            return retried;
        }

        /// <summary>
        /// Advances its cursor and creation timestamp atomically in memory.
        /// </summary>
        public void AdvanceSemanticBackfillCursor(Guid afterDocumentVersionId)
        {
            if (afterDocumentVersionId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(afterDocumentVersionId));
            }

            // Reading SemanticCommand parses the current payload, so a missing or malformed
            // payload throws before anything changes. The rebuilt payload drops DocumentVersionId,
            // replaces the cursor, and keeps the run id, attempts and last error. Setting
            // CreatedUtc to now moves the row behind older due rows in the load order. Nothing is
            // stored until the caller saves.
            SemanticServiceCommand semanticCommand = SemanticCommand;
            if (semanticCommand.Action != SemanticServiceCommandAction.BackfillCatalog)
            {
                throw new InvalidOperationException(
                    "Only semantic backfill commands have a page cursor.");
            }

            CommandXml = BuildSemanticCommandXml(
                semanticCommand.Action,
                null,
                afterDocumentVersionId,
                semanticCommand.ReconciliationId,
                semanticCommand.CatalogId,
                semanticCommand.DocumentId,
                semanticCommand.InventoryStartedAtUtc,
                semanticCommand.CatalogIds,
                semanticCommand.AttemptCount,
                semanticCommand.LastErrorCode,
                semanticCommand.IsBackfill);
            CreatedUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Returns the command's immutable run id, recording a legacy command once.
        /// </summary>
        public Guid EnsureSemanticReconciliationId()
        {
            // A stored non-empty run id is returned unchanged; Guid.Empty counts as missing.
            // Otherwise a new id is written into the payload and CreatedUtc is reset to now. The
            // caller must save the row, or a later call on a freshly loaded copy mints a different
            // id.
            SemanticServiceCommand semanticCommand = SemanticCommand;
            if (semanticCommand.Action != SemanticServiceCommandAction.BackfillCatalog)
            {
                throw new InvalidOperationException(
                    "Only semantic backfill commands have a reconciliation identifier.");
            }
            if (semanticCommand.ReconciliationId.HasValue
                && semanticCommand.ReconciliationId.Value != Guid.Empty)
            {
                return semanticCommand.ReconciliationId.Value;
            }
            Guid reconciliationId = Guid.NewGuid();
            CommandXml = BuildSemanticCommandXml(
                semanticCommand.Action,
                semanticCommand.DocumentVersionId,
                semanticCommand.AfterDocumentVersionId,
                reconciliationId,
                semanticCommand.CatalogId,
                semanticCommand.DocumentId,
                semanticCommand.InventoryStartedAtUtc,
                semanticCommand.CatalogIds,
                semanticCommand.AttemptCount,
                semanticCommand.LastErrorCode,
                semanticCommand.IsBackfill);
            CreatedUtc = DateTime.UtcNow;
            return reconciliationId;
        }

        /// <summary>
        /// Increments the immutable payload attempt count and records a safe error code.
        /// </summary>
        public int RecordSemanticFailure(string safeErrorCode)
        {
            SemanticServiceCommand semanticCommand = SemanticCommand;
            // The checked block makes the increment throw OverflowException at int.MaxValue
            // instead of wrapping to a negative count, which the reader would reject. Example: a
            // payload with AttemptCount 2 becomes 3, and 3 is returned. A null, empty or
            // whitespace code is not written, so the reader reports an empty LastErrorCode and any
            // earlier code is lost.
            int attempts = checked(semanticCommand.AttemptCount + 1);
            CommandXml = BuildSemanticCommandXml(
                semanticCommand.Action,
                semanticCommand.DocumentVersionId,
                semanticCommand.AfterDocumentVersionId,
                semanticCommand.ReconciliationId,
                semanticCommand.CatalogId,
                semanticCommand.DocumentId,
                semanticCommand.InventoryStartedAtUtc,
                semanticCommand.CatalogIds,
                attempts,
                safeErrorCode,
                semanticCommand.IsBackfill);
            CreatedUtc = DateTime.UtcNow;
            return attempts;
        }

        /// <summary>
        /// The original immutable command fields for retry-safe recovery.
        /// </summary>
        public SemanticServiceCommand SemanticCommand
        {
            // Parses CommandXml on every read and returns a new object each time, unlike the
            // cached typed views. It throws InvalidOperationException for an empty payload or a
            // wrong root, and parse exceptions for malformed content.
            get { return new SemanticServiceCommand(CommandXml); }
        }

        private static string BuildSemanticCommandXml(
            SemanticServiceCommandAction action,
            Guid? documentVersionId,
            Guid? afterDocumentVersionId,
            Guid? reconciliationId,
            Guid? catalogId,
            Guid? documentId,
            DateTime? inventoryStartedAtUtc,
            IEnumerable<Guid> catalogIds,
            int attemptCount,
            string lastErrorCode,
            bool isBackfill = false)
        {
            // XmlResolver is null, so no external resources are fetched. The root is created with
            // no XML declaration and Action as its first child. The LIKE patterns in this class
            // match exactly that leading text, so the order must not change.
            XmlDocument document = new XmlDocument
            {
                XmlResolver = null
            };
            XmlElement root = document.CreateElement(SemanticCommandRoot);
            document.AppendChild(root);
            Append(document, root, SemanticActionElement, action.ToString());
            // DocumentVersionId is written for any action that supplies it. Guids use the D
            // format: 36 characters with hyphens.
            if (documentVersionId.HasValue)
            {
                Append(document, root, SemanticDocumentVersionElement,
                    documentVersionId.Value.ToString("D"));
            }
            // Each remaining optional element is written only for the actions that use it. The
            // cursor is for BackfillCatalog, the Backfill flag for IndexDocument, the run id for
            // BackfillCatalog and ReconcileCatalog, and the catalog and document ids for
            // DeleteDocument. Values passed for other actions are dropped, so
            // RetrySemanticSourceFailures can pass every stored field without changing the shape.
            if (action == SemanticServiceCommandAction.BackfillCatalog
                && afterDocumentVersionId.HasValue)
            {
                Append(document, root, SemanticAfterVersionElement,
                    afterDocumentVersionId.Value.ToString("D"));
            }
            if (action == SemanticServiceCommandAction.IndexDocument && isBackfill)
            {
                Append(document, root, SemanticBackfillElement,
                    bool.TrueString);
            }
            if ((action == SemanticServiceCommandAction.BackfillCatalog
                || action == SemanticServiceCommandAction.ReconcileCatalog)
                && reconciliationId.HasValue)
            {
                Append(document, root, SemanticReconciliationElement,
                    reconciliationId.Value.ToString("D"));
            }
            if (action == SemanticServiceCommandAction.DeleteDocument && catalogId.HasValue)
            {
                Append(document, root, SemanticCatalogElement,
                    catalogId.Value.ToString("D"));
            }
            if (action == SemanticServiceCommandAction.DeleteDocument && documentId.HasValue)
            {
                Append(document, root, SemanticDocumentElement,
                    documentId.Value.ToString("D"));
            }
            // The inventory timestamp is required for ReconcileCatalogInventory and must have Kind
            // Utc, so its round-trip o text ends in Z. A null id list produces an empty
            // CatalogInventory element. The ids are written in the given order, with no further
            // checks here.
            if (action == SemanticServiceCommandAction.ReconcileCatalogInventory)
            {
                if (!inventoryStartedAtUtc.HasValue
                    || inventoryStartedAtUtc.Value.Kind != DateTimeKind.Utc)
                {
                    throw new InvalidOperationException(
                        "Semantic catalog inventory timestamp is missing or invalid.");
                }
                Append(document, root, SemanticCatalogInventoryStartedElement,
                    inventoryStartedAtUtc.Value.ToString(
                        "o", System.Globalization.CultureInfo.InvariantCulture));
                XmlElement inventory = document.CreateElement(
                    SemanticCatalogInventoryElement);
                root.AppendChild(inventory);
                foreach (Guid id in catalogIds ?? Enumerable.Empty<Guid>())
                {
                    Append(document, inventory, SemanticCatalogElement,
                        id.ToString("D"));
                }
            }
            // AttemptCount is always written, in invariant culture, so even a new payload carries
            // an explicit 0.
            Append(document, root, SemanticAttemptCountElement, attemptCount.ToString(
                System.Globalization.CultureInfo.InvariantCulture));
            if (!string.IsNullOrWhiteSpace(lastErrorCode))
            {
                Append(document, root, SemanticLastErrorCodeElement, lastErrorCode);
            }
            return document.OuterXml;
        }

        /// <summary>
        /// Setting InnerText escapes markup characters, so an error code containing a less-than
        /// sign or an ampersand is stored as text, not as child elements.
        /// </summary>
        private static void Append(XmlDocument document, XmlElement parent,
            string name, string value)
        {
            XmlElement child = document.CreateElement(name);
            child.InnerText = value;
            parent.AppendChild(child);
        }

        /// <summary>
        /// Defers a backfill command until the given UTC time.
        /// </summary>
        public void DeferSemanticBackfill(DateTime nextCheckUtc)
        {
            // Sets CreatedUtc to the given time, which keeps the row out of LoadSemanticServiceTop
            // until that moment. Only BackfillCatalog rows and IndexDocument rows carrying the
            // Backfill flag qualify. Non-UTC times are rejected to match the UtcNow comparison in
            // that query. The caller must save the row.
            if (nextCheckUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException(
                    "The next backfill check must use UTC.", nameof(nextCheckUtc));
            }
            if (!SemanticCommand.IsBackfillWork)
            {
                throw new InvalidOperationException(
                    "Only Search backfill commands can be deferred.");
            }
            CreatedUtc = nextCheckUtc;
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadCaptureServiceTop()
        {
            // Returns the oldest Capture row that has a catalog, with no time filter. As in the
            // other Load...Top methods, the conditions are added to this instance's cached Query.
            // Loading twice on one instance therefore combines both sets of conditions unless
            // QueryReset is called first.
            ServiceCommandQuery query = Query;

            query.es.Top = 1;
            query.Where(query.Service == ServiceEnum.Capture.ToString() & query.CatalogId.IsNotNull());
            query.OrderBy(query.CreatedUtc.Ascending);
                
            return query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadCatalogServiceTop(List<Guid> whereCatalogIdIsNotInThisList)
        {
            Query.es.Top = 1;

            // Each excluded catalog adds one CatalogId not-equal condition; a null or empty list
            // excludes nothing. The IsNotNull condition means rows without a catalog are never
            // returned.
            if (whereCatalogIdIsNotInThisList != null)
            {
                foreach (Guid catalogId in whereCatalogIdIsNotInThisList)
                {
                    Query.Where(Query.And(Query.CatalogId.NotEqual(catalogId)));
                }
            }

            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.Catalog.ToString()),
                                  Query.CatalogId.IsNotNull()));
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadThumbnailServiceTop(List<Guid> whereCatalogIdIsNotInThisList)
        {
            // Same shape as LoadCatalogServiceTop, applied to Thumbnail rows: excluded catalogs
            // are skipped, catalog-less rows are ignored, and the oldest row wins.
            Query.es.Top = 1;

            if (whereCatalogIdIsNotInThisList != null)
            {
                foreach (Guid catalogId in whereCatalogIdIsNotInThisList)
                {
                    Query.Where(Query.And(Query.CatalogId.NotEqual(catalogId)));
                }
            }

            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.Thumbnail.ToString()),
                                  Query.CatalogId.IsNotNull()));
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadFolderServiceTop(List<Guid> whereCatalogIdIsNotInThisList)
        {
            Query.es.Top = 1;

            if (whereCatalogIdIsNotInThisList != null)
            {
                foreach (Guid catalogId in whereCatalogIdIsNotInThisList)
                {
                    Query.Where(Query.And(Query.CatalogId.NotEqual(catalogId)));
                }
            }

            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.Folder.ToString()),
                                  Query.CatalogId.IsNotNull()));
            // Unlike the catalog and thumbnail loaders, folder rows are also filtered by time. A
            // row with a null CreatedUtc, or one at or before now, is due, so a future CreatedUtc
            // postpones it.
            Query.Where(Query.Or(Query.CreatedUtc.IsNull(), Query.CreatedUtc.LessThanOrEqual(DateTime.UtcNow)));
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadWorkflowServiceTop(List<Guid> whereDocumentIdIsNotInThisList,
                                           List<Guid> wherePostScanDocumentIdIsNotInThisList)
        {
            // Delegates with no command-id exclusions.
            return LoadWorkflowServiceTop(whereDocumentIdIsNotInThisList, wherePostScanDocumentIdIsNotInThisList, null);
        }

        /// <summary>
        /// Retrieves the command with the greatest priority, excluding commands whose ids are in
        /// whereIdIsNotInThisList.
        /// </summary>
        public bool LoadWorkflowServiceTop(List<Guid> whereDocumentIdIsNotInThisList,
                                           List<Guid> wherePostScanDocumentIdIsNotInThisList,
                                           List<Guid> whereIdIsNotInThisList)
        {
            Query.es.Top = 1;

            // Each excluded document adds a condition that DocumentId differs or is null. Without
            // the null branch, a SQL comparison with NULL is unknown, and every row lacking a
            // document would be filtered out. The post-scan list works the same way on
            // PostScanDocumentId.
            if (whereDocumentIdIsNotInThisList != null)
            {
                foreach (Guid docId in whereDocumentIdIsNotInThisList)
                {
                    Query.Where(Query.Or(Query.DocumentId.NotEqual(docId), Query.DocumentId.IsNull()));
                }
            }

            if (wherePostScanDocumentIdIsNotInThisList != null)
            {
                foreach (Guid docId in wherePostScanDocumentIdIsNotInThisList)
                {
                    Query.Where(Query.Or(Query.PostScanDocumentId.NotEqual(docId), Query.PostScanDocumentId.IsNull()));
                }
            }

            // Command ids are the primary key and never null, so a plain not-equal condition is
            // enough here.
            if (whereIdIsNotInThisList != null)
            {
                foreach (Guid cmdId in whereIdIsNotInThisList)
                {
                    Query.Where(Query.And(Query.Id.NotEqual(cmdId)));
                }
            }

            // Workflow rows have no catalog or time filter; the oldest remaining Workflow row
            // wins.
            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.Workflow.ToString())));
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadPacketCompletionUpdateTop()
        {
            // Returns the oldest PacketCompletionUpdate row, with no exclusions and no time
            // filter.
            Query.es.Top = 1;
            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.PacketCompletionUpdate.ToString())));
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        /// <summary>
        /// Retrieves the command with the greatest priority
        /// </summary>
        public bool LoadSignatureSessionCompletionTop() {
            return LoadSignatureSessionCompletionTop(null);
        }

        /// <summary>
        /// Retrieves the command with the greatest priority, excluding commands whose ids are in
        /// whereIdIsNotInThisList.
        /// </summary>
        public bool LoadSignatureSessionCompletionTop(List<Guid> whereIdIsNotInThisList)
        {
            Query.es.Top = 1;
            Query.Where(Query.And(Query.Service.Equal(ServiceEnum.SignatureSessionCompletion.ToString())));
            if (whereIdIsNotInThisList != null)
            {
                // Cap the exclusion list so a large monitored set cannot blow up the generated SQL
                // (SQL Server caps at ~2100 parameters; one Query.Where call per id compounds the cost).
                const int maxExclusions = 1000;
                int exclusionsAdded = 0;
                foreach (Guid cmdId in whereIdIsNotInThisList)
                {
                    // Ids past the first 1000 in list order are not excluded. With 1500 ids, the
                    // last 500 commands stay eligible, and one of them can be returned.
                    if (exclusionsAdded >= maxExclusions)
                    {
                        break;
                    }
                    Query.Where(Query.And(Query.Id.NotEqual(cmdId)));
                    exclusionsAdded++;
                }
            }
            Query.OrderBy(Query.CreatedUtc.Ascending);

            return Query.Load();
        }

        public override void AddNew()
        {
            // Defaults are applied after base.AddNew, so the new row starts with null links, an
            // empty Service and CreatedUtc set to now.
            base.AddNew();
            SetDefaults();
        }
        /// <summary>
        /// Resets every command column. Service becomes empty, so ServiceEnum cannot be read until
        /// a setter assigns a service. The CreatedUtc set here places a new command at the back of
        /// the oldest-first queues.
        /// </summary>
        private void SetDefaults()
        {
            CatalogId = null;
            DocumentId = null;
            PostScanDocumentId = null;
            Service = "";
            CommandXml = "";
            CreatedUtc = DateTime.UtcNow;
        }

        public void SetCatalogCommandAddAndUpdateAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.AddAndUpdate, null);
        }

        public void SetCatalogCommandUpdateModifiedAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.UpdateModified, null);
        }

        /// <summary>
        /// Atomically creates a catalog command to catalog the specific document versions.
        /// </summary>
        public void SetCatalogCommandAddAndUpdateListedAtomic(Guid catalogId, List<Guid> docVersionIds)
        {
            SetCatalogCommandAddAndUpdateListedAtomic(catalogId, docVersionIds, false);
        }

        /// <summary>
        /// Creates a catalog command that can explicitly force fresh extraction
        /// for already seen document versions.
        /// </summary>
        public void SetCatalogCommandAddAndUpdateListedAtomic(
            Guid catalogId, List<Guid> docVersionIds, bool forceReindex)
        {
            // A normal command may list no versions, which yields an empty Parameters element. A
            // forced reindex needs a non-empty catalog and at least one non-empty version id.
            // CatalogServiceCommand.ReadXml applies the same rule when reading, so a forced
            // payload written here passes that check. Ids are written with Guid.ToString, in the
            // hyphenated D format.
            if (docVersionIds is null)
            {
                throw new ArgumentNullException(nameof(docVersionIds));
            }
            if (forceReindex)
            {
                if (catalogId == Guid.Empty || docVersionIds.Count == 0
                            || docVersionIds.Contains(Guid.Empty))
                {
                    throw new ArgumentException(
                        "A forced reindex requires a catalog and at least one valid document version.");
                }
            }

            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            List<string> paths = new List<string>(docVersionIds.Count);
            foreach (Guid id in docVersionIds)
            {
                paths.Add(id.ToString());
            }
            SetCatalogCommandXml(
                CatalogServiceCommandAction.AddAndUpdateListed, paths, forceReindex);
        }

        /// <summary>
        /// Writes removed file paths into a catalog command so the catalog
        /// can delete only those selected entries.
        /// </summary>
        public void SetCatalogCommandRemoveListedAtomic(Guid catalogId, List<string> removeFilePaths)
        {
            // The paths become Parameter elements in list order; a null list gives an empty
            // Parameters element. No check is made on the catalog id or on the paths.
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.RemoveListed, removeFilePaths);
        }

        public void SetCatalogCommandCompressAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.Compress, null);
        }

        public void SetCatalogCommandClearAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.Clear, null);
        }

        /// <summary>
        /// Creates a command that triggers a catalog verification.
        /// </summary>
        public void SetCatalogCommandVerifyAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Catalog;
            CatalogId = catalogId;
            SetCatalogCommandXml(CatalogServiceCommandAction.Verify, null);
        }

        public void SetThumbnailCommandCreateAllAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Thumbnail;
            CatalogId = catalogId;
            SetThumbnailCommandXml(ThumbnailServiceCommandAction.CreateAll);
        }

        public void SetThumbnailCommandCreateMissingAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Thumbnail;
            CatalogId = catalogId;
            SetThumbnailCommandXml(ThumbnailServiceCommandAction.CreateMissing);
        }

        public void SetFolderCommandRemoveEmptyFoldersAfterMoveAtomic(
            Guid catalogId, DeferredFolderCleanupRequest request)
        {
            // Unlike the other folder setter, this one takes the whole payload from
            // request.ToCommandXml. FolderServiceCommand later reads that payload's Action element
            // and, for RemoveEmptyFoldersAfterMove, passes the same XML to
            // DeferredFolderCleanupRequest.Parse. The checks run before SetDefaults, so a rejected
            // call leaves the row unchanged.
            if (catalogId == Guid.Empty || request == null)
            {
                throw new ArgumentException("Cleanup catalog and request required.");
            }
            SetDefaults();
            ServiceEnum = ServiceEnum.Folder;
            CatalogId = catalogId;
            CommandXml = request.ToCommandXml();
        }

        public void SetFolderCommandRemoveEmptyFoldersAtomic(Guid catalogId)
        {
            SetDefaults();
            ServiceEnum = ServiceEnum.Folder;
            CatalogId = catalogId;
            SetFolderCommandXml(FolderServiceCommandAction.RemoveEmptyFolders, null);
        }

        /// <summary>
        /// A null catalog is ignored. Within one transaction, the method optionally flags documents
        /// of every doc type in the catalog for indexing. It then queues AddAndUpdate when
        /// scanDocumentFolders is true and UpdateModified otherwise, plus a Clear command if asked.
        /// The one or two rows are saved together.
        /// </summary>
        public static void CreateCatalogUpdateCommands(
            Catalog catalog,
            bool scanDocumentFolders,
            bool recatalogAllDocs,
            bool updateDocsModifiedDate,
            bool clearCatalog)
        {
            Catalog cat = catalog;

            if (cat == null)
            {
                return;
            }

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                if (recatalogAllDocs)
                {
                    // docType.Id.Value and cat.Id.Value are read without checks, so the catalog
                    // and its doc types must already have ids, or Nullable.Value throws.
                    foreach (DocType docType in cat.DocTypeCollectionByCatalogId)
                    {
                        DocumentCollection.SetRequiresIndexingForDocs(
                            docType.Id.Value, updateDocsModifiedDate);
                    }
                }

                ServiceCommandCollection serviceCommands = new ServiceCommandCollection();

                ServiceCommand serviceCommand = null;

                if (scanDocumentFolders)
                {
                    serviceCommand = serviceCommands.AddNew();
                    serviceCommand.SetCatalogCommandAddAndUpdateAtomic(cat.Id.Value);
                }
                else
                {
                    serviceCommand = serviceCommands.AddNew();
                    serviceCommand.SetCatalogCommandUpdateModifiedAtomic(cat.Id.Value);
                }

                if (clearCatalog)
                {
                    serviceCommand = serviceCommands.AddNew();
                    serviceCommand.SetCatalogCommandClearAtomic(cat.Id.Value);
                }

                serviceCommands.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// The queued command targets the doc type's catalog, not the doc type itself, and always
        /// uses UpdateModified. A null doc type is ignored, and its CatalogId must have a value.
        /// </summary>
        public static void CreateDocTypeUpdateCommands(DocType docType,
                                                       bool recatalogAllDocs,
                                                       bool updateDocsModifiedDate)
        {
            DocType doc = docType;

            if (doc == null)
            {
                return;
            }

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                if (recatalogAllDocs)
                {
                    DocumentCollection.SetRequiresIndexingForDocs(docType.Id.Value, updateDocsModifiedDate);
                }

                ServiceCommand serviceCommand = new ServiceCommand();
                // AddNew on a standalone entity prepares a new row and applies SetDefaults before
                // the setter runs.
                serviceCommand.AddNew();
                serviceCommand.SetCatalogCommandUpdateModifiedAtomic(doc.CatalogId.Value);
                serviceCommand.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// A null catalog is ignored. The thumbnail reset runs before and outside the transaction
        /// scope, so it stays in effect even if saving the CreateAll command fails.
        /// </summary>
        public static void CreateThumbnailCreateAllCommand(Catalog catalog)
        {
            Catalog cat = catalog;

            if (cat == null)
            {
                return;
            }

            // reset status: no thumbs

            DocumentVersionThumbnailCollection.ResetThumbnailsForCatalog(cat.Id.Value);

            // begin update thumb command

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                ServiceCommand serviceCommand = new ServiceCommand();

                serviceCommand.SetThumbnailCommandCreateAllAtomic(cat.Id.Value);

                serviceCommand.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// Queues one CreateMissing thumbnail command in its own transaction. Unlike
        /// CreateThumbnailCreateAllCommand, it does not reset existing thumbnail state first.
        /// </summary>
        public static void CreateThumbnailCreateMissingCommand(Catalog catalog)
        {
            Catalog cat = catalog;

            if (cat == null)
            {
                return;
            }

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                ServiceCommand serviceCommand = new ServiceCommand();

                serviceCommand.SetThumbnailCommandCreateMissingAtomic(cat.Id.Value);

                serviceCommand.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// Queues one RemoveEmptyFolders command with no parameters in its own transaction; a null
        /// catalog is ignored.
        /// </summary>
        public static void CreateRemoveEmptyFoldersCommand(Catalog catalog)
        {
            Catalog cat = catalog;

            if (cat == null)
            {
                return;
            }

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                ServiceCommand serviceCommand = new ServiceCommand();

                serviceCommand.SetFolderCommandRemoveEmptyFoldersAtomic(cat.Id.Value);

                serviceCommand.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// Writes a CaptureServiceCommand root holding an Action element and a Parameters element
        /// with one Parameter child per list entry. This is the shape CaptureServiceCommand.ReadXml
        /// reads back, and Parameters is present even when the list is null.
        /// </summary>
        private void SetCaptureCommandXml(CaptureServiceCommandAction action,
                                          List<string> parameters)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlCaptureServiceCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            XmlNode node = doc.CreateElement(XmlAction);
            node = doc.DocumentElement.AppendChild(node);
            XmlText text = doc.CreateTextNode(action.ToString());
            node.AppendChild(text);

            node = doc.CreateElement(XmlParameters);
            XmlNode parentNode = doc.DocumentElement.AppendChild(node);

            if (parameters != null)
            {
                foreach (string parameter in parameters)
                {
                    node = doc.CreateElement(XmlParameter);
                    text = doc.CreateTextNode(parameter);
                    node.AppendChild(text);
                    node = parentNode.AppendChild(node);
                }
            }

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Overload without the reindex flag, used by every catalog setter except the listed
        /// add-and-update one.
        /// </summary>
        private void SetCatalogCommandXml(CatalogServiceCommandAction action,
                                          List<string> parameters)
        {
            SetCatalogCommandXml(action, parameters, false);
        }

        private void SetCatalogCommandXml(
            CatalogServiceCommandAction action, List<string> parameters,
            bool forceReindex)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlCatalogServiceCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            XmlNode node = doc.CreateElement(XmlAction);
            node = doc.DocumentElement.AppendChild(node);
            XmlText text = doc.CreateTextNode(action.ToString());
            node.AppendChild(text);

            node = doc.CreateElement(XmlParameters);
            XmlNode parentNode = doc.DocumentElement.AppendChild(node);

            if (parameters != null)
            {
                foreach (string parameter in parameters)
                {
                    node = doc.CreateElement(XmlParameter);
                    text = doc.CreateTextNode(parameter);
                    node.AppendChild(text);
                    node = parentNode.AppendChild(node);
                }
            }
            // ForceReindex is appended after Parameters only when it is true. Payloads without a
            // forced reindex have no such element and read back as false.
            if (forceReindex)
            {
                node = doc.CreateElement(XmlForceReindex);
                node.InnerText = bool.TrueString;
                doc.DocumentElement.AppendChild(node);
            }

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Same shape as the catalog payload without the reindex flag: a FolderServiceCommand root
        /// with Action and a possibly empty Parameters element.
        /// </summary>
        private void SetFolderCommandXml(
            FolderServiceCommandAction action,
            List<string> parameters)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlFolderServiceCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            XmlNode node = doc.CreateElement(XmlAction);
            node = doc.DocumentElement.AppendChild(node);
            XmlText text = doc.CreateTextNode(action.ToString());
            node.AppendChild(text);

            node = doc.CreateElement(XmlParameters);
            XmlNode parentNode = doc.DocumentElement.AppendChild(node);

            if (parameters != null)
            {
                foreach (string parameter in parameters)
                {
                    node = doc.CreateElement(XmlParameter);
                    text = doc.CreateTextNode(parameter);
                    node.AppendChild(text);
                    node = parentNode.AppendChild(node);
                }
            }

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// The payload holds TriggerType, TriggerSubType and ObjectToProcess elements, then a
        /// Parameters element. WorkflowServiceCommand requires all four elements when reading. A
        /// null or empty subtype is written as an empty element. objectToProcess is converted with
        /// ToString unconditionally, so it must not be null.
        /// </summary>
        public void SetWorkflowCommandXml(string triggerType,
                                          string triggerSubType,
                                          object objectToProcess,
                                          Dictionary<string,string> parameters)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlWorkflowServiceCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            // trigger type
            XmlNode node = doc.CreateElement(XmlTriggerType);
            node = doc.DocumentElement.AppendChild(node);
            XmlText text = doc.CreateTextNode(triggerType);
            node.AppendChild(text);
           
            // trigger sub type
            if (String.IsNullOrEmpty(triggerSubType))
            {
                triggerSubType = "";
            }

            node = doc.CreateElement(XmlTriggerSubType);
            node = doc.DocumentElement.AppendChild(node);
            text = doc.CreateTextNode(triggerSubType);
            node.AppendChild(text);

            // object to process
            string objToProcessStr = "";

            objToProcessStr = objectToProcess.ToString();

            node = doc.CreateElement(XmlObjectToProcess);
            node = doc.DocumentElement.AppendChild(node);
            text = doc.CreateTextNode(objToProcessStr);
            node.AppendChild(text);

            // parameters
            node = doc.CreateElement(XmlParameters);
            XmlNode parentNode = doc.DocumentElement.AppendChild(node);
   
            if (parameters != null)
            {
                foreach (KeyValuePair<string,string> item in parameters)
                {
                    // Each key becomes an element name and its value the element's text, so keys
                    // must be valid XML names or CreateElement throws. The reader rebuilds the
                    // dictionary from these element names.
                    XmlNode parameterNode = doc.CreateElement(item.Key);
                    text = doc.CreateTextNode(item.Value);
                    parameterNode.AppendChild(text);
                    parameterNode = node.AppendChild(parameterNode);
                }
            }

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Sets the CommandXml for this ServiceCommand
        /// </summary>
        public void SetPacketCompletionUpdateCommandXml(Guid packetTemplateId)
        {
            // The template id is written in N format, 32 hex digits without hyphens, as the single
            // Parameter child. PacketCompletionUpdateCommand reads it with the Guid string
            // constructor, which accepts that format.
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlPacketCompletionUpdateCommand);
            nodeRoot = doc.AppendChild(nodeRoot);
     
            XmlNode node = doc.CreateElement(XmlParameter);
            XmlText text = doc.CreateTextNode(packetTemplateId.ToString("N"));
            node.AppendChild(text);
            node = doc.DocumentElement.AppendChild(node);

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Sets the CommandXml for this ServiceCommand
        /// </summary>
        public void SetSignatureSessionCompletionCommandXml(Guid signatureSessionId)
        {
            // Writes only the session id, which the reader accepts as having no expected version.
            SetSignatureSessionCompletionCommandXml(
                signatureSessionId, null, null);
        }

        /// <summary>
        /// Binds the durable command to the exact reviewed document version.
        /// </summary>
        public void SetSignatureSessionCompletionCommandXml(
            Guid signatureSessionId, Guid? expectedDocumentVersionId,
            string expectedContentRevision)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlSignatureSessionCompletionCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            XmlNode node = doc.CreateElement(XmlParameter);
            XmlText text = doc.CreateTextNode(signatureSessionId.ToString("N"));
            node.AppendChild(text);
            node = doc.DocumentElement.AppendChild(node);

            // An expected version and revision must be given together. A version needs a non-empty
            // id and a revision accepted by SignatureSourceContent.IsValidRevision, and a revision
            // without a version is rejected. When neither is given, both extra elements are
            // omitted. SignatureSessionCompletionServiceCommand enforces the same pairing when
            // reading.
            if (expectedDocumentVersionId.HasValue)
            {
                bool hasValidRevision = expectedDocumentVersionId.Value != Guid.Empty
                    && SignatureSourceContent.IsValidRevision(expectedContentRevision);
                if (!hasValidRevision)
                {
                    throw new ArgumentException(
                        "A reviewed document version and content revision are required.");
                }
                XmlNode version = doc.CreateElement("ExpectedDocumentVersionId");
                version.InnerText = expectedDocumentVersionId.Value.ToString("N");
                doc.DocumentElement.AppendChild(version);
                XmlNode revision = doc.CreateElement("ExpectedContentRevision");
                revision.InnerText = expectedContentRevision;
                doc.DocumentElement.AppendChild(revision);
            }
            else if (expectedContentRevision != null)
            {
                throw new ArgumentException(
                    "A reviewed document version is required.");
            }

            // CommandXml is assigned only after every check passes, so a rejected call leaves the
            // previous payload in place.
            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Thumbnail payloads carry only the Action element, with no Parameters element.
        /// </summary>
        private void SetThumbnailCommandXml(ThumbnailServiceCommandAction action)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode nodeRoot = doc.CreateElement(XmlThumbnailServiceCommand);
            nodeRoot = doc.AppendChild(nodeRoot);

            XmlNode node = doc.CreateElement(XmlAction);
            node = doc.DocumentElement.AppendChild(node);
            XmlText text = doc.CreateTextNode(action.ToString());
            node.AppendChild(text);

            CommandXml = doc.OuterXml;
        }

        /// <summary>
        /// Returns the service this command if for. This is just a wrapper
        /// for the Service property to make code more reader friendly. It should
        /// always return a value in ServiceEnum.
        /// </summary>
        public ServiceEnum ServiceEnum
        {
            // Parsing ignores case. Enum.Parse throws ArgumentException when Service is empty, as
            // it is right after SetDefaults, or when Service names no ServiceEnum member. The
            // setter stores the member name, which is the text the Load...Top queries compare
            // against.
            get { return (ServiceEnum)Enum.Parse(typeof(ServiceEnum), Service,true); }
            set { Service = value.ToString(); }
        }

        /// <summary>
        /// Each typed-view property builds its view on first access and caches it. The view's
        /// constructor parses CommandXml at that moment, so a malformed payload throws from the
        /// getter.
        /// </summary>
        public ServiceCommand.CaptureServiceCommand CaptureCommand
        {
            get
            {
                if (this._captureCommand == null)
                {
                    this._captureCommand = new ServiceCommand.CaptureServiceCommand(this);
                }

                return this._captureCommand;
            }
        }

        public ServiceCommand.CatalogServiceCommand CatalogCommand
        {
            get
            {
                if (this._catalogCommand == null)
                {
                    this._catalogCommand = new ServiceCommand.CatalogServiceCommand(this);
                }

                return this._catalogCommand;
            }
        }

        public ServiceCommand.ThumbnailServiceCommand ThumbnailCommand
        {
            get
            {
                if (this._thumbnailCommand == null)
                {
                    this._thumbnailCommand = new ServiceCommand.ThumbnailServiceCommand(this);
                }

                return this._thumbnailCommand;
            }
        }

        public ServiceCommand.FolderServiceCommand FolderCommand
        {
            get
            {
                if (this._folderCommand == null)
                {
                    this._folderCommand = new ServiceCommand.FolderServiceCommand(this);
                }
                return this._folderCommand;
            }
        }

        public ServiceCommand.WorkflowServiceCommand WorkflowCommand
        {
            get
            {
                if (this._workflowCommand == null)
                {
                    this._workflowCommand = new ServiceCommand.WorkflowServiceCommand(this);
                }

                return this._workflowCommand;
            }
        }

        /// <summary>
        /// Returns a PacketCompletionUpdateCommand for the ServiceCommand's current values
        /// </summary>
        public ServiceCommand.PacketCompletionUpdateCommand PacketCompletionCommand
        {
            get
            {
                if (this._packetCompletionCommand == null)
                {
                    this._packetCompletionCommand = new ServiceCommand.PacketCompletionUpdateCommand(this);
                }

                return this._packetCompletionCommand;
            }
        }

        /// <summary>
        /// Returns a SignatureSessionCompletionCommand for the ServiceCommand's current values
        /// </summary>
        public ServiceCommand.SignatureSessionCompletionServiceCommand SignatureSessionCompletionCommand
        {
            get
            {
                if (this._signaturesCompletionCommand == null)
                {
                    this._signaturesCompletionCommand = new ServiceCommand.SignatureSessionCompletionServiceCommand(this);
                }

                return this._signaturesCompletionCommand;
            }
        }

        #region UpToCatalogByCatalogId - Many To One
        /// <summary>
        /// Many to One
        /// </summary>
        [XmlIgnore]
        public Catalog UpToCatalogByCatalogId
        {
            // Loads the related catalog on first access, using this entity's connection name, and
            // registers it with SetPreSave. ApplyPreSaveKeys then copies its Id back into
            // CatalogId before saving. With a null CatalogId, nothing is loaded and null is
            // returned, and the lookup is tried again on later reads.
            get
            {
                if (_UpToCatalogByCatalogId == null)
                {
                    if (this.CatalogId != null)
                    {
                        _UpToCatalogByCatalogId = new Catalog();
                        _UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
                        _UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
                        _UpToCatalogByCatalogId.Query.Load();
                    }
                }
                return _UpToCatalogByCatalogId;
            }
            set
            {
                // Assigning null clears CatalogId. Assigning a catalog copies its current Id and
                // registers it again, so an Id the catalog receives later is picked up at save.
                // PropertyChanged fires only when the reference actually differs.
                this.RemovePreSave("UpToCatalogByCatalogId");

                bool changed = _UpToCatalogByCatalogId != value;

                if (value == null)
                {
                    this.CatalogId = null;
                    this._UpToCatalogByCatalogId = null;
                }
                else
                {
                    this.CatalogId = value.Id;
                    this._UpToCatalogByCatalogId = value;
                    this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
                }
                if (changed)
                {
                    this.OnPropertyChanged("UpToCatalogByCatalogId");
                }
            }
        }
        #endregion

        #region UpToDocumentByDocumentId - Many To One
        /// <summary>
        /// Many to One
        /// </summary>
        [XmlIgnore]
        public Document UpToDocumentByDocumentId
        {
            // Same lazy load and pre-save registration as UpToCatalogByCatalogId, keyed by
            // DocumentId; the setter keeps DocumentId in step with the assigned document.
            get
            {
                if (_UpToDocumentByDocumentId == null)
                {
                    if (this.DocumentId != null)
                    {
                        _UpToDocumentByDocumentId = new Document();
                        _UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
                        _UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                        _UpToDocumentByDocumentId.Query.Load();
                    }
                }
                return _UpToDocumentByDocumentId;
            }
            set
            {
                this.RemovePreSave("UpToDocumentByDocumentId");

                bool changed = _UpToDocumentByDocumentId != value;

                if (value == null)
                {
                    this.DocumentId = null;
                    this._UpToDocumentByDocumentId = null;
                }
                else
                {
                    this.DocumentId = value.Id;
                    this._UpToDocumentByDocumentId = value;
                    this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
                }
                if (changed)
                {
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
                }
            }
        }
        #endregion

        #region UpToPostScanDocumentByPostScanDocumentId - Many To One
        /// <summary>
        /// Many to One
        /// </summary>
        [XmlIgnore]
        public PostScanDocument UpToPostScanDocumentByPostScanDocumentId
        {
            // Same lazy load and pre-save registration as the other many-to-one properties, keyed
            // by PostScanDocumentId.
            get
            {
                if (_UpToPostScanDocumentByPostScanDocumentId == null)
                {
                    if (this.PostScanDocumentId != null)
                    {
                        _UpToPostScanDocumentByPostScanDocumentId = new PostScanDocument();
                        _UpToPostScanDocumentByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", _UpToPostScanDocumentByPostScanDocumentId);
                        _UpToPostScanDocumentByPostScanDocumentId.Query.Where(_UpToPostScanDocumentByPostScanDocumentId.Query.Id == this.PostScanDocumentId);
                        _UpToPostScanDocumentByPostScanDocumentId.Query.Load();
                    }
                }
                return _UpToPostScanDocumentByPostScanDocumentId;
            }
            set
            {
                this.RemovePreSave("UpToPostScanDocumentByPostScanDocumentId");

                bool changed = _UpToPostScanDocumentByPostScanDocumentId != value;

                if (value == null)
                {
                    this.PostScanDocumentId = null;
                    this._UpToPostScanDocumentByPostScanDocumentId = null;
                }
                else
                {
                    this.PostScanDocumentId = value.Id;
                    this._UpToPostScanDocumentByPostScanDocumentId = value;
                    this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", _UpToPostScanDocumentByPostScanDocumentId);
                }
                if (changed)
                {
                    this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty list, so this entity exposes no child collections as hierarchical
        /// properties.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        protected override void ApplyPreSaveKeys()
        {
            // Runs before save. Each related entity that was loaded or assigned supplies its Id to
            // the matching foreign-key column, overriding any value set directly on that column.
            // Rows marked deleted are skipped.
            if (!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
            {
                this.CatalogId = this._UpToCatalogByCatalogId.Id;
            }
            if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
            {
                this.DocumentId = this._UpToDocumentByDocumentId.Id;
            }
            if (!this.es.IsDeleted && this._UpToPostScanDocumentByPostScanDocumentId != null)
            {
                this.PostScanDocumentId = this._UpToPostScanDocumentByPostScanDocumentId.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #region Nested ServiceCommands
        /// <summary>
        /// Typed read of a signature completion payload. The constructor parses at once, so a
        /// missing Parameter element or an invalid expected pair throws when the view is first
        /// requested.
        /// </summary>
        public class SignatureSessionCompletionServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private Guid signatureSessionId = Guid.Empty;

            public SignatureSessionCompletionServiceCommand(ServiceCommand ServiceCmd)
            {
                this.ServiceCmd = ServiceCmd;
                this.ReadXml();
            }

            public Guid SignatureSessionId
            {
                get
                {
                    return signatureSessionId;
                }
            }

            public Guid? ExpectedDocumentVersionId { get; private set; }

            public string ExpectedContentRevision { get; private set; }

            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    // Mirrors the other ...Command readers: an empty payload populates nothing.
                    return;
                }
                doc.LoadXml(ServiceCmd.CommandXml);

                XmlElement parameter = doc.DocumentElement[XmlParameter];
                this.signatureSessionId = new Guid(parameter.InnerText);
                // A version must be in N format and non-empty, and it needs a revision that passes
                // IsValidRevision. A revision without a version is rejected, matching the writer's
                // pairing rule. When both elements are absent, both properties stay null.
                XmlElement version = doc.DocumentElement["ExpectedDocumentVersionId"];
                if (version != null)
                {
                    Guid parsedVersion;
                    bool validVersion = Guid.TryParseExact(
                        version.InnerText, "N", out parsedVersion)
                        && parsedVersion != Guid.Empty;
                    if (!validVersion)
                    {
                        throw new FormatException(
                            "The reviewed document version in the signature completion command is invalid.");
                    }
                    this.ExpectedDocumentVersionId = parsedVersion;
                    this.ExpectedContentRevision =
                        doc.DocumentElement["ExpectedContentRevision"]?.InnerText;
                    bool validRevision =
                        SignatureSourceContent.IsValidRevision(ExpectedContentRevision);
                    if (!validRevision)
                    {
                        throw new FormatException(
                            "The reviewed content revision in the signature completion command is invalid.");
                    }
                }
                else if (doc.DocumentElement["ExpectedContentRevision"] != null)
                {
                    throw new FormatException(
                        "The reviewed document version in the signature completion command is missing.");
                }
            }
        }

        /// <summary>
        /// Strongly typed view of the immutable semantic queue payload.
        /// </summary>
        public sealed class SemanticServiceCommand
        {
            /// <summary>
            /// Parses and validates the whole payload at construction, so every property is settled
            /// or an exception is thrown; XmlResolver is null, as in the writer. Missing optional
            /// elements leave their properties null, CatalogIds empty, AttemptCount 0 and
            /// LastErrorCode empty.
            /// </summary>
            internal SemanticServiceCommand(string commandXml)
            {
                if (string.IsNullOrWhiteSpace(commandXml))
                {
                    throw new InvalidOperationException(
                        "Semantic service command payload is missing.");
                }
                XmlDocument document = new XmlDocument
                {
                    XmlResolver = null
                };
                document.LoadXml(commandXml);
                if (!string.Equals(document.DocumentElement?.Name,
                    SemanticCommandRoot, StringComparison.Ordinal))
                {
                    throw new InvalidOperationException(
                        "Semantic service command payload is invalid.");
                }

                // A missing Action element yields null text, which Enum.Parse rejects with
                // ArgumentNullException. Action names are matched without regard to case.
                string actionText = document.DocumentElement[SemanticActionElement]?.InnerText;
                Action = (SemanticServiceCommandAction)Enum.Parse(
                    typeof(SemanticServiceCommandAction), actionText, true);
                string versionText = document.DocumentElement[
                    SemanticDocumentVersionElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(versionText))
                {
                    DocumentVersionId = Guid.Parse(versionText);
                }
                // The flag is true only for the text True in any casing; any other text, or a
                // missing element, reads as false.
                IsBackfill = string.Equals(
                    document.DocumentElement[SemanticBackfillElement]?.InnerText,
                    bool.TrueString, StringComparison.OrdinalIgnoreCase);
                string afterText = document.DocumentElement[SemanticAfterVersionElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(afterText))
                {
                    AfterDocumentVersionId = Guid.Parse(afterText);
                }
                string reconciliationText = document.DocumentElement[
                    SemanticReconciliationElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(reconciliationText))
                {
                    ReconciliationId = Guid.Parse(reconciliationText);
                }
                // Only the root-level CatalogId element is read here. Inventory entries share the
                // name but sit under CatalogInventory, and this indexer sees only direct children.
                string catalogText = document.DocumentElement[SemanticCatalogElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(catalogText))
                {
                    CatalogId = Guid.Parse(catalogText);
                }
                string documentText = document.DocumentElement[SemanticDocumentElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(documentText))
                {
                    DocumentId = Guid.Parse(documentText);
                }
                string inventoryText = document.DocumentElement[
                    SemanticCatalogInventoryStartedElement]?.InnerText;
                if (!string.IsNullOrWhiteSpace(inventoryText))
                {
                    // RoundtripKind keeps the Kind implied by the text. A value written with the o
                    // format from a UTC time ends in Z and parses as Utc. A value with no suffix,
                    // or with an offset, gets another Kind and fails the check below.
                    InventoryStartedAtUtc = DateTime.Parse(
                        inventoryText,
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.RoundtripKind);
                    if (InventoryStartedAtUtc.Value.Kind != DateTimeKind.Utc)
                    {
                        throw new InvalidOperationException(
                            "Semantic catalog inventory timestamp is invalid.");
                    }
                }
                List<Guid> inventoryCatalogIds = new List<Guid>();
                XmlElement inventory = document.DocumentElement[
                    SemanticCatalogInventoryElement];
                if (inventory != null)
                {
                    // Every child must be an element named CatalogId that holds a non-empty guid.
                    // Duplicates are skipped, and the count is checked after each addition, so the
                    // 10001st distinct id throws. LoadXml drops whitespace-only text by default,
                    // so indented XML still passes.
                    foreach (XmlNode child in inventory.ChildNodes)
                    {
                        if (!(child is XmlElement element)
                            || !string.Equals(
                                element.Name, SemanticCatalogElement, StringComparison.Ordinal))
                        {
                            throw new InvalidOperationException(
                                "Semantic catalog inventory payload is invalid.");
                        }
                        Guid catalogId = Guid.Parse(element.InnerText);
                        if (catalogId == Guid.Empty)
                        {
                            throw new InvalidOperationException(
                                "Semantic catalog inventory identifier is invalid.");
                        }
                        if (!inventoryCatalogIds.Contains(catalogId))
                        {
                            inventoryCatalogIds.Add(catalogId);
                        }
                        if (inventoryCatalogIds.Count > SemanticCatalogInventoryMaximum)
                        {
                            throw new InvalidOperationException(
                                "Semantic catalog inventory exceeds the supported maximum.");
                        }
                    }
                }
                CatalogIds = inventoryCatalogIds.AsReadOnly();
                string attemptText = document.DocumentElement[SemanticAttemptCountElement]?.InnerText;
                // AttemptCount defaults to 0 when the element is absent. A non-numeric value
                // throws from int.Parse, and a negative value is rejected.
                AttemptCount = string.IsNullOrWhiteSpace(attemptText)
                    ? 0
                    : int.Parse(attemptText, System.Globalization.CultureInfo.InvariantCulture);
                if (AttemptCount < 0)
                {
                    throw new InvalidOperationException(
                        "Semantic command attempt count is invalid.");
                }
                LastErrorCode = document.DocumentElement[
                    SemanticLastErrorCodeElement]?.InnerText ?? string.Empty;
            }

            public SemanticServiceCommandAction Action { get; private set; }

            public Guid? DocumentVersionId { get; private set; }

            public Guid? AfterDocumentVersionId { get; private set; }

            public Guid? ReconciliationId { get; private set; }

            public Guid? CatalogId { get; private set; }

            public Guid? DocumentId { get; private set; }

            public DateTime? InventoryStartedAtUtc { get; private set; }

            public IReadOnlyList<Guid> CatalogIds { get; private set; }

            public int AttemptCount { get; private set; }

            public string LastErrorCode { get; private set; }

            public bool IsBackfill { get; private set; }

            /// <summary>
            /// Counts a catalog backfill start, or an index command flagged as backfill;
            /// DeferSemanticBackfill uses this test. The reconciliation actions are not included
            /// here, although HasSemanticBackfillWork counts them.
            /// </summary>
            public bool IsBackfillWork
            {
                get
                {
                    return Action == SemanticServiceCommandAction.BackfillCatalog
                        || (Action
                            == SemanticServiceCommandAction.IndexDocument && IsBackfill);
                }
            }
        }

        public class FolderServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private FolderServiceCommandAction _action;

            public FolderServiceCommand(ServiceCommand ServiceCmd)
            {
                this.ServiceCmd = ServiceCmd;
                this.ReadXml();
            }

            public FolderServiceCommandAction Action
            {
                get
                {
                    return _action;
                }
            }

            public DeferredFolderCleanupRequest CleanupRequest
            {
                get
                {
                    // Parses CommandXml again on every read, and only for
                    // RemoveEmptyFoldersAfterMove; for any other action it returns null.
                    return Action == FolderServiceCommandAction.RemoveEmptyFoldersAfterMove
                        ? DeferredFolderCleanupRequest.Parse(ServiceCmd.CommandXml) : null;
                }
            }

            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    return;
                }
                // Loads through a reader that prohibits DTDs, resolves nothing and caps the
                // document at 128 * 1024 = 131072 characters, so a larger payload throws during
                // load. The Action element is required afterwards.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null,
                    MaxCharactersInDocument = 128L * 1024L
                };
                using (XmlReader reader = XmlReader.Create(
                    new StringReader(ServiceCmd.CommandXml), settings))
                {
                    doc.Load(reader);
                }

                XmlElement action = doc.DocumentElement[XmlAction];
                _action = (FolderServiceCommandAction)Enum.Parse(
                    typeof(FolderServiceCommandAction), action.InnerText, true);
            }
        }

        public class ThumbnailServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private ThumbnailServiceCommandAction _action;

            public ThumbnailServiceCommand(ServiceCommand ServiceCmd)
            {
                this.ServiceCmd = ServiceCmd;
                this.ReadXml();
            }

            public ThumbnailServiceCommandAction Action
            {
                get
                {
                    return _action;
                }
            }

            /// <summary>
            /// Reads only the Action element. A null CommandXml leaves Action at the enum's default
            /// value.
            /// </summary>
            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    return;
                }
                doc.LoadXml(ServiceCmd.CommandXml);

                XmlElement action = doc.DocumentElement[XmlAction];
                _action = (ThumbnailServiceCommandAction)Enum.Parse(typeof(ThumbnailServiceCommandAction), action.InnerText, true);
            }
        }
        
        public class PacketCompletionUpdateCommand
        {
            private ServiceCommand ServiceCmd;
            private Guid packetTemplateId = Guid.Empty;

            public PacketCompletionUpdateCommand(ServiceCommand ServiceCmd)
            {
                this.ServiceCmd = ServiceCmd;
                this.ReadXml();
            }

            public Guid PacketTemplateId
            {
                get
                {
                    return packetTemplateId;
                }
            }

            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    // Mirrors the other ...Command readers: an empty payload populates nothing.
                    return;
                }
                doc.LoadXml(ServiceCmd.CommandXml);

                XmlElement parameter = doc.DocumentElement[XmlParameter];
                // The Guid string constructor accepts the N format used by the writer as well as
                // hyphenated forms. A missing Parameter element throws. A null CommandXml leaves
                // PacketTemplateId as Guid.Empty.
                this.packetTemplateId = new Guid(parameter.InnerText);
            }
        }

        public class CaptureServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private CaptureServiceCommandAction _action;
            private List<string> _parameters;

            public CaptureServiceCommand(ServiceCommand serviceCmd)
            {
                this.ServiceCmd = serviceCmd;
                this.ReadXml();
            }

            public CaptureServiceCommandAction Action
            {
                get
                {
                    return _action;
                }
            }

            public List<string> Parameters
            {
                get
                {
                    return _parameters;
                }
            }

            /// <summary>
            /// Parameters stays null, not empty, when CommandXml is null. Otherwise it holds the
            /// text of each child of the Parameters element in document order, and that element
            /// must exist.
            /// </summary>
            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    return;
                }
                doc.LoadXml(ServiceCmd.CommandXml);

                XmlElement action = doc.DocumentElement[XmlAction];
                this._action = (CaptureServiceCommandAction)Enum.Parse(
                                                typeof(CaptureServiceCommandAction),
                                                action.InnerText, true);

                this._parameters = new List<string>();
                action = doc.DocumentElement[XmlParameters];
                foreach (XmlNode mode in action.ChildNodes)
                {
                    this._parameters.Add(mode.InnerText);
                }
            }
        }

        public class CatalogServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private List<string> _parameters;
            /// <summary>
            /// Verify is the action reported when CommandXml is null, because ReadXml returns
            /// before parsing; Parameters is also null in that case.
            /// </summary>
            private CatalogServiceCommandAction _action = CatalogServiceCommandAction.Verify;

            public CatalogServiceCommand(ServiceCommand serviceCmd)
            {
                this.ServiceCmd = serviceCmd;
                this.ReadXml();
            }

            public CatalogServiceCommandAction Action
            {
                get
                {
                    return _action;
                }
            }

            /// <summary>
            /// True when the command explicitly requests fresh extraction instead
            /// of normal incremental unchanged detection.
            /// </summary>
            public bool ForceReindex
            {
                get;
                private set;
            }

            public List<string> Parameters
            {
                get
                {
                    return _parameters;
                }
            }

            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    return;
                }
                doc.LoadXml(ServiceCmd.CommandXml);

                XmlElement action = doc.DocumentElement[XmlAction];
                this._action = (CatalogServiceCommandAction)Enum.Parse(
                                                typeof(CatalogServiceCommandAction),
                                                action.InnerText, true);

                this._parameters = new List<string>();
                action = doc.DocumentElement[XmlParameters];
                foreach (XmlNode mode in action.ChildNodes)
                {
                    this._parameters.Add(mode.InnerText);
                }
                // ForceReindex is read only when the element exists, and its text must parse as a
                // boolean. When it is true, the payload must be AddAndUpdateListed with at least
                // one parameter, and every parameter must be a non-empty guid. This mirrors the
                // checks in SetCatalogCommandAddAndUpdateListedAtomic, so every stored payload is
                // held to the same rule.
                action = doc.DocumentElement[XmlForceReindex];
                if (action != null)
                {
                    bool parsedForceReindex;
                    bool valid = bool.TryParse(action.InnerText, out parsedForceReindex);
                    if (!valid)
                    {
                        throw new FormatException(
                            "The catalog reindex intent is invalid.");
                    }
                    this.ForceReindex = parsedForceReindex;
                }
                if (ForceReindex)
                {
                    bool validScope = Action == CatalogServiceCommandAction.AddAndUpdateListed
                        && _parameters.Count > 0;
                    if (!validScope)
                    {
                        throw new FormatException(
                            "A forced catalog reindex requires listed document versions.");
                    }
                    foreach (string parameter in _parameters)
                    {
                        Guid documentVersionId;
                        bool validId = Guid.TryParse(parameter, out documentVersionId)
                            && documentVersionId != Guid.Empty;
                        if (!validId)
                        {
                            throw new FormatException(
                                "A forced catalog reindex contains an invalid document version.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The fields start as empty strings and an empty dictionary, so with a null CommandXml the
        /// view reports empty values rather than nulls.
        /// </summary>
        public class WorkflowServiceCommand
        {
            private ServiceCommand ServiceCmd;
            private string triggerType = "";
            private string triggerSubType = "";
            private string objectToProcess = "";
            private Dictionary<string,string> parameters = new Dictionary<string,string>();

            public WorkflowServiceCommand(ServiceCommand ServiceCmd)
            {
                this.ServiceCmd = ServiceCmd;
                this.ReadXml();
            }

            public string TriggerType
            {
                get
                {
                    return triggerType;
                }
            }

            public string TriggerSubType
            {
                get
                {
                    return triggerSubType;
                }
            }

            public string ObjectToProcess
            {
                get
                {
                    return objectToProcess;
                }
            }

            public Dictionary<string,string> Parameters
            {
                get
                {
                    return parameters;
                }
            }

            private void ReadXml()
            {
                XmlDocument doc = new XmlDocument();
                if (ServiceCmd.CommandXml == null)
                {
                    return;
                }
                // All four elements are required, and each lookup throws when its element is
                // missing. Parameters are keyed by element name, so two children with the same
                // name make Dictionary.Add throw.
                doc.LoadXml(ServiceCmd.CommandXml);
                XmlElement triggerTypeElem = doc.DocumentElement[XmlTriggerType];
                this.triggerType = triggerTypeElem.InnerText;

                doc.LoadXml(ServiceCmd.CommandXml);
                XmlElement triggerSubTypeElem = doc.DocumentElement[XmlTriggerSubType];
                this.triggerSubType = triggerSubTypeElem.InnerText;

                doc.LoadXml(ServiceCmd.CommandXml);
                XmlElement objToProcElem = doc.DocumentElement[XmlObjectToProcess];
                this.objectToProcess = objToProcElem.InnerText;

                doc.LoadXml(ServiceCmd.CommandXml);
                XmlElement paramsElem = doc.DocumentElement[XmlParameters];
                foreach (XmlNode mode in paramsElem.ChildNodes)
                {
                    this.parameters.Add(mode.Name, mode.InnerText);
                }
            }
        }

        #endregion


        #region Query Support
        /// <summary>
        /// Shares the lazily created query field with the Query property, so the framework and
        /// callers build on the same query object.
        /// </summary>
        protected override esServiceCommandQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ServiceCommandQuery();
                this.InitQuery(this.query);
            }

            return this.query;
        }

        override protected EntitySpaces.Interfaces.IMetadata Meta
        {
            get 
            {
                return ServiceCommandMetadata.Meta();
            }
        }

        /// <summary>
        /// Query used by the LoadByPrimaryKeyDynamic() method.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ServiceCommandQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ServiceCommandQuery();
                    this.InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query, so the next Query access starts with no conditions. Call it
        /// before reusing an instance for another Load...Top call.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initialises it for this entity and loads
        /// through it. Later Query accesses return this same object.
        /// </summary>
        public bool Load(ServiceCommandQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        private ServiceCommandQuery query;
        #endregion
    }
}
