/*
 * Updates a document's managed metadata (scalar fields, approval assignments, line items and
 * structured selections) inside one transaction, guarded by an optimistic revision string. Execute
 * loads the document and hands a context to the caller's authorizeAndPrepare callback. It checks
 * the returned plan with ValidatePlan, compares the revision, and writes only when HasChanges
 * finds a difference. A write advances ModifiedUtc through NextModifiedUtc and adds a minor
 * properties version. It then either moves or renames the file under the type's filing rules or
 * queues a catalog update, and records workflow and audit entries. FormatRevision produces the
 * token that callers send back as expectedRevision.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
   // The metadata contract only validates supported same-type updates
   // and saves only the changed managed fields and approval assignments.
   public static class DocumentMetadataUpdate
   {
      /// <summary>
      /// Callbacks run in this order inside the transaction: lockOperation, authorizeAndPrepare,
      /// the plan's ApplyLineItems, ApplyStructuredSelections, EnrichVersionFields and
      /// UpdateFieldChoices, then persistSuccess with the result. A throw anywhere before Complete
      /// leaves the transaction uncompleted. A non-null files journal is passed to the move
      /// transaction and lets filing moves proceed even when the plan demands a journal.
      /// </summary>
      public static DocumentMetadataUpdateResult Execute(
         User actor,
         Guid documentId,
         string expectedRevision,
         Func<DocumentMetadataUpdateContext, DocumentMetadataUpdatePlan> authorizeAndPrepare,
         Action<DocumentMetadataUpdateResult> persistSuccess = null,
         Action lockOperation = null,
         DocumentTransferFileJournal files = null)
      {
         // The actor's Id is later written to the audit entry and passed to the move, so an empty
         // or missing Id is rejected up front.
         if(actor == null || actor.Id == null || actor.Id == Guid.Empty)
         {
            throw new ArgumentException(
               "An explicit current actor is required.",
               nameof(actor));
         }
         if(documentId == Guid.Empty)
            throw new ArgumentException("A document ID is required.", nameof(documentId));
         if(string.IsNullOrEmpty(expectedRevision))
         {
            throw new ArgumentException(
               "The expected document revision is required.",
               nameof(expectedRevision));
         }
         if(authorizeAndPrepare == null)
            throw new ArgumentNullException(nameof(authorizeAndPrepare));
         // Refuses to run inside a caller's EntitySpaces transaction scope, so the
         // DocumentMoveTransaction opened below is not nested and its Complete is the one that
         // matters.
         if(esTransactionScope.GetCurrentTransactionScopeOption() !=
            esTransactionScopeOption.None)
         {
            throw new InvalidOperationException(
               "The metadata executor must own its root transaction.");
         }

         // These two flags decide in the catch block whether a failure is rethrown as is or
         // wrapped as an unknown outcome.
         bool saveStarted = false;
         bool filingMoveStarted = false;
         try
         {
            using(DocumentMoveTransaction transactionScope =
               new DocumentMoveTransaction(files))
            {
               // The lock runs inside the transaction and before the document is loaded, so the
               // load and the revision check see the state after the lock is taken.
               if(lockOperation != null)
                  lockOperation();

               Document document = new Document();
               if(!document.LoadForPropertyUpdate(documentId))
               {
                  throw new DocumentMetadataUpdateException(
                     "DOCUMENT_NOT_AVAILABLE",
                     "The document is not available.");
               }
               // A document without a type is reported with the same code as a missing one, so
               // callers cannot tell the two apart.
               if(document.DocTypeId == null ||
                  document.UpToDocTypeByDocTypeId == null)
               {
                  throw new DocumentMetadataUpdateException(
                     "DOCUMENT_NOT_AVAILABLE",
                     "The document is not available.");
               }

               DocType type = document.UpToDocTypeByDocTypeId;
               // Capture the document's domain before any caller authorization,
               // server validation, or field write callback can touch the
               // document object. Metadata updates never reclassify it.
               Guid originalTypeId = document.DocTypeId.Value;
               // The stored timestamp is captured before the callback so both later revision bumps
               // advance from the same base value.
               DateTime? originalModifiedUtc = document.ModifiedUtc;
               DocumentMetadataUpdateContext context =
                  new DocumentMetadataUpdateContext(actor, document);
               DocumentMetadataUpdatePlan plan = authorizeAndPrepare(context);
               ValidatePlan(plan);

               // The revision is compared only after authorization, against the document as loaded
               // here. A document whose ModifiedUtc is null formats as an empty string, and
               // because an empty expectedRevision was rejected above, such a document always ends
               // in FIELD_EDIT_CONFLICT.
               if(!string.Equals(
                  expectedRevision,
                  FormatRevision(document.ModifiedUtc),
                  StringComparison.Ordinal))
               {
                  throw new DocumentMetadataUpdateException(
                     "FIELD_EDIT_CONFLICT",
                     "The document changed. Reload its metadata before updating it.");
               }
               if(document.DocTypeId != originalTypeId)
               {
                  throw new InvalidOperationException(
                     "A same-type metadata plan cannot reclassify a document.");
               }

               bool changed = HasChanges(context, plan);
               Guid? propertiesVersionId = null;
               bool filingMoved = false;

               if(changed)
               {
                  // Both guards run only when something changed, so a no-change call on a PDF with
                  // writeback still returns a result.
                  EnsureNoConfiguredFileWriteback(document);
                  if(plan.RequireJournalForFiling && files == null)
                     EnsureNoUnjournaledFilingMove(document, context.OriginalFields, plan);

                  // Structured fields are skipped by this loop even though their projections are
                  // in ValidatedScalarValues. A null value is stored as an empty string.
                  foreach(KeyValuePair<Guid, string> scalar in plan.ValidatedScalarValues)
                  {
                     if(!plan.StructuredFieldIds.Contains(scalar.Key))
                        document.SetFieldData(scalar.Key, scalar.Value ?? string.Empty);
                  }

                  // Clearing a process (Guid.Empty) also clears its user by passing Guid.Empty.
                  // Otherwise the user is the plan's entry, or null when the plan gives none.
                  foreach(KeyValuePair<Guid, Guid> process in plan.ApprovalProcesses)
                  {
                     Guid approvalUserId;
                     Guid? approvalUser = plan.ApprovalUsers.TryGetValue(
                        process.Key, out approvalUserId) ? approvalUserId : (Guid?)null;
                     document.SetApprovalProcess(
                        process.Key,
                        process.Value,
                        process.Value == Guid.Empty ? Guid.Empty : approvalUser);
                  }

                  if(plan.HasLineItemChanges)
                     plan.ApplyLineItems(document);

                  if(plan.HasStructuredChanges)
                     plan.ApplyStructuredSelections(document);

                  // The first revision bump and save happen before the version snapshot, so the
                  // new field values read back below include everything written above.
                  document.ModifiedUtc = NextModifiedUtc(originalModifiedUtc, DateTime.UtcNow);
                  document.Save();

                  Dictionary<Guid, string> newFieldValues =
                     document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                  DocumentVersion newVersion = document.AddVersionMinor(
                     actor.DomainUserName, DocumentVersion.ActionEnum.Properties, false);
                  Dictionary<string, string> fieldNames =
                     Document.ConvertFieldsByIdToName(newFieldValues);
                  // "Document Type" is added only when no field already uses that name, and
                  // EnrichVersionFields can still change the dictionary before it becomes the
                  // version XML.
                  if(!fieldNames.ContainsKey("Document Type"))
                     fieldNames.Add("Document Type", type.Name);
                  if(plan.EnrichVersionFields != null)
                     plan.EnrichVersionFields(fieldNames);
                  newVersion.XmlKeyValuePairs = FieldSelectionXml.AddByName(
                     Document.FieldsByNameToXml(fieldNames),
                     document.GetFieldSelectionValuesByName());
                  newVersion.Save();
                  propertiesVersionId = newVersion.Id.Value;

                  string originalFolder = FilePath.GetDirectory(
                     document.CurrentVersionMajor.GetDocPath());
                  string originalFilename =
                     document.CurrentVersionMajor.DocumentVersionFile.BaseName;
                  string desiredFolder = originalFolder;
                  string desiredFilename = originalFilename;
                  DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker tracker = null;

                  // The last argument is true unless a journal is required and missing. In that
                  // case EnsureNoUnjournaledFilingMove has already rejected any candidate move.
                  if(UseFilingRules(type, plan.UseFilingRules))
                  {
                     desiredFolder =
                        DocTypeFolderBuildItemCollection.BuildFolderPath(
                           originalTypeId, newFieldValues, desiredFolder,
                           null, !plan.RequireJournalForFiling || files != null, out tracker);
                     desiredFilename =
                        DocTypeFileBuildItemCollection.BuildFileName(
                           originalTypeId, newFieldValues, desiredFilename, null);
                  }

                  // The comparison ignores case, so "Invoices" with "A.pdf" against "invoices"
                  // with "a.pdf" does not count as a move.
                  filingMoved =
                     string.Compare(originalFolder, desiredFolder,
                        StringComparison.CurrentCultureIgnoreCase) != 0 ||
                     string.Compare(originalFilename, desiredFilename,
                        StringComparison.CurrentCultureIgnoreCase) != 0;

                  if(filingMoved)
                  {
                     // This repeats the journal rule with the values actually saved, in case they
                     // produce a different target than the pre-check's candidate values.
                     if(plan.RequireJournalForFiling && files == null)
                        throw FilingJournalRequired();

                     // Set before Move, so any failure from here on is reported as an unknown
                     // outcome rather than a plain failure.
                     filingMoveStarted = true;
                     document.Move(
                        originalTypeId, originalTypeId, desiredFolder, desiredFilename, actor.Id,
                        newFieldValues, actor.DomainUserName, tracker, true, true, true, false,
                        plan.DeferEmptyFolderCleanup, transactionScope);
                     // The base is still originalModifiedUtc. If the clock has not passed that
                     // value, this returns the same bumped value as the first save rather than a
                     // further step.
                     document.ModifiedUtc = NextModifiedUtc(originalModifiedUtc, DateTime.UtcNow);
                     document.Save();
                  }
                  else
                  {
                     // With no move, the current major version is queued for an add-and-update on
                     // the type's catalog.
                     ServiceCommand catalogCommand = new ServiceCommand();
                     catalogCommand.SetCatalogCommandAddAndUpdateListedAtomic(
                        type.CatalogId.Value, new List<Guid>{document.CurrentVersionMajor.Id.Value});
                     catalogCommand.Save();
                  }

                  // The approval dictionaries are passed as copies, so the workflow step cannot
                  // alter the plan's collections.
                  Document.AddContentFieldAndApprovalProcessQueryWorkflowAction(
                     document, actor, context.OriginalFields, newFieldValues,
                     context.OriginalApprovalProcesses,
                     new Dictionary<Guid, Guid>(plan.ApprovalProcesses),
                     new Dictionary<Guid, Guid>(plan.ApprovalUsers),
                     context.OriginalSelections, true);

                  if(plan.UpdateFieldChoices != null)
                     plan.UpdateFieldChoices();

                  // Only changed updates are audited. A no-change call writes no log entry.
                  Audit(actor, documentId, plan.AuditAddress);
               }

               // The result is read from a fresh load. Even a no-change call reports the stored
               // revision and current major version from the database.
               Document updated = new Document();
               if(!updated.LoadByPrimaryKey(documentId))
               {
                  throw new InvalidOperationException(
                     "The updated document could not be read.");
               }

               DocumentMetadataUpdateResult result =
                  new DocumentMetadataUpdateResult
                  {
                     DocumentId = documentId,
                     DocumentTypeId = updated.DocTypeId.Value,
                     CatalogId = updated.UpToDocTypeByDocTypeId.CatalogId.Value,
                     ExpectedRevision = expectedRevision,
                     FieldsRevision = FormatRevision(updated.ModifiedUtc),
                     NoChange = !changed,
                     PropertiesVersionId = propertiesVersionId,
                     CurrentMajorVersionId = updated.CurrentVersionMajor.Id.Value,
                     Filename = updated.CurrentVersionMajor.DocumentVersionFile.BaseName,
                     FilingChanged = filingMoved,
                  };

               // persistSuccess runs inside the transaction before Complete, so an exception from
               // it aborts the whole update.
               if(persistSuccess != null)
                  persistSuccess(result);

               // saveStarted is raised only here, so only a failure from Complete or from
               // disposing the scope, besides a started filing move, becomes an unknown outcome.
               saveStarted = true;
               transactionScope.Complete();
               return result;
            }
         }
         catch(Exception e)
         {
            // Once the commit or a file move may have taken effect, the caller cannot assume
            // nothing was saved, so the original exception is wrapped. Any other failure is
            // rethrown unchanged.
            if(saveStarted || filingMoveStarted)
               throw new DocumentMetadataUpdateOutcomeUnknownException(e);

            throw;
         }
      }

      /// <summary>
      /// The token is the raw tick count in invariant culture, so it has no separators and compares
      /// ordinally. A null timestamp gives an empty string.
      /// </summary>
      public static string FormatRevision(DateTime? modifiedUtc)
      {
         return !modifiedUtc.HasValue ? string.Empty :
            modifiedUtc.Value.Ticks.ToString(CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Both values are first rounded through SqlDateTime to SQL Server datetime precision of
      /// 1/300 second, so they compare at stored precision. For example, an original stored at
      /// 10.000 s with the clock rounding to 9.997 s returns 10.004 s rounded, which is 10.003 s,
      /// one unit later.
      /// </summary>
      internal static DateTime NextModifiedUtc(DateTime? originalModifiedUtc, DateTime nowUtc)
      {
         // The SQL Server datetime value is the document revision that
         // concurrent field editors compare. When the current time does
         // not advance past the stored value, advance the stored value by
         // the smallest SQL Server datetime unit instead.
         DateTime now = new SqlDateTime(nowUtc).Value;
         if(!originalModifiedUtc.HasValue)
            return now;

         DateTime original = new SqlDateTime(originalModifiedUtc.Value).Value;
         if(now > original)
            return now;

         // The maximum value cannot be advanced, and constructing a SqlDateTime past it would
         // fail, so the overflow is reported with a specific message.
         if(original == SqlDateTime.MaxValue.Value)
         {
            throw new InvalidOperationException(
               "The document revision cannot advance beyond the supported SQL timestamp.");
         }
         return new SqlDateTime(original.AddMilliseconds(4)).Value;
      }

      /// <summary>
      /// Enforces the plan's shape before anything is written. The collections must be present, and
      /// structured ids need both a write callback and a validated projection. A structured change
      /// flag needs at least one id, and a line item change flag needs its callback. Each approval
      /// user needs a non-empty process for the same key.
      /// </summary>
      private static void ValidatePlan(DocumentMetadataUpdatePlan plan)
      {
         if(plan == null || plan.ValidatedScalarValues == null ||
            plan.StructuredFieldIds == null || plan.ApprovalProcesses == null ||
            plan.ApprovalUsers == null)
         {
            throw new InvalidOperationException(
               "A fully authorized and validated metadata plan is required.");
         }
         if(plan.StructuredFieldIds.Count > 0 &&
            plan.ApplyStructuredSelections == null)
         {
            throw new InvalidOperationException(
               "Structured fields require their lossless write callback.");
         }
         if(plan.StructuredFieldIds.Any(
            id => !plan.ValidatedScalarValues.ContainsKey(id)))
         {
            throw new InvalidOperationException(
               "Structured fields require their validated final projections.");
         }
         if(plan.HasStructuredChanges && plan.StructuredFieldIds.Count == 0)
            throw new InvalidOperationException("Changed structured fields must be identified.");
         if(plan.HasLineItemChanges && plan.ApplyLineItems == null)
            throw new InvalidOperationException("Changed line items require their validated write callback.");
         if(plan.ApprovalUsers.Any(pair =>
            !plan.ApprovalProcesses.ContainsKey(pair.Key) ||
            plan.ApprovalProcesses[pair.Key] == Guid.Empty || pair.Value == Guid.Empty))
         {
            throw new InvalidOperationException(
               "An approval user requires a validated process selection.");
         }
      }

      /// <summary>
      /// Structured or line item flags count as changes on trust. Scalars and approvals are
      /// compared against the context's original values, and the method returns at the first
      /// difference found.
      /// </summary>
      private static bool HasChanges(
         DocumentMetadataUpdateContext context,
         DocumentMetadataUpdatePlan plan)
      {
         if(plan.HasStructuredChanges || plan.HasLineItemChanges)
            return true;

         foreach(KeyValuePair<Guid, string> scalar in plan.ValidatedScalarValues)
         {
            if(!plan.StructuredFieldIds.Contains(scalar.Key))
            {
               string original;
               // A field missing from the originals reads as null and then as an empty string, so
               // setting an absent field to empty is not a change.
               context.OriginalFields.TryGetValue(scalar.Key, out original);
               if(!string.Equals(original ?? string.Empty,
                  scalar.Value ?? string.Empty, StringComparison.Ordinal))
               {
                  return true;
               }
            }
         }
         foreach(KeyValuePair<Guid, Guid> process in plan.ApprovalProcesses)
         {
            Guid original;
            // A missing original process reads as Guid.Empty, so clearing a process that was never
            // set is not a change.
            context.OriginalApprovalProcesses.TryGetValue(process.Key, out original);
            if(original != process.Value)
               return true;

            Guid approvalUserId;
            // The user is compared only when the process is non-empty and the plan names a user.
            // Omitting the user never counts as a change.
            if(process.Value != Guid.Empty &&
               plan.ApprovalUsers.TryGetValue(process.Key, out approvalUserId))
            {
               context.OriginalApprovalUsers.TryGetValue(
                  process.Key, out Guid originalApprovalUser);
               if(originalApprovalUser != approvalUserId)
                  return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Returns false only when the type has folder or file building enabled, allows users to
      /// bypass it, and the request is explicitly false. Every other combination, including a null
      /// request, returns true.
      /// </summary>
      private static bool UseFilingRules(DocType type, bool? requested)
      {
         return
            (type.FolderBuildingEnabled == true ||
             type.FileBuildingEnabled == true) &&
            type.AllowUserToBypassFolderFileBuilding == true
            ? requested != false
            : true;
      }

      private static void EnsureNoConfiguredFileWriteback(Document document)
      {
         if(RequiresDurableFileWriteback(document))
         {
            throw new DocumentMetadataUpdateException(
               "METADATA_FILE_WRITEBACK_UNSUPPORTED",
               "This document has configured PDF or template writeback. Its metadata cannot be updated through this operation until durable file writeback is supported.");
         }
      }

      /// <summary>
      /// Returns true when the current major version is a PDF and either its form accepts field
      /// updates from documents, or the document came from a non-legacy capture template whose
      /// regeneration still applies. Non-PDF files always return false.
      /// </summary>
      public static bool RequiresDurableFileWriteback(Document document)
      {
         if(document == null)
            throw new ArgumentNullException(nameof(document));

         DocumentVersion version = document.CurrentVersionMajor;
         bool isPdf = string.Equals(
            System.IO.Path.GetExtension(version.DocumentVersionFile.BaseName),
            ".pdf", StringComparison.OrdinalIgnoreCase);
         if(!isPdf)
            return false;

         DocumentVersionForm form = version.DocumentVersionForm;
         // A form counts only when it is tied to a version and explicitly allows field updates. A
         // null flag is treated as not allowed.
         bool hasCapturedFieldUpdate =
            form.DocumentVersionId != null &&
            form.AllowFieldUpdatesFromDocuments == true;
         if(hasCapturedFieldUpdate)
            return true;

         bool hasTemplateRegeneration = false;
         // Without a template id there is nothing to regenerate. A template that fails to load or
         // is marked legacy is also treated as having no regeneration.
         if(!document.CreatedFromCaptureFormTemplateId.HasValue)
            return false;

         DocTypeCaptureForm template = new DocTypeCaptureForm();
         if(!template.LoadByPrimaryKey(
               document.CreatedFromCaptureFormTemplateId.Value) ||
            template.IsLegacy == true)
            return false;

         DocTypeCaptureForm.RegenerateFromTemplateModeType mode =
            template.RegenerateFromTemplateModeEnum;
         // Never means no regeneration. UntilSigned applies only while the document has no
         // signature version. Any other mode always applies.
         hasTemplateRegeneration =
            mode != DocTypeCaptureForm.RegenerateFromTemplateModeType.Never &&
            (mode !=
               DocTypeCaptureForm.RegenerateFromTemplateModeType.UntilSigned ||
             !document.HasSignatureVersion());
         return hasTemplateRegeneration;
      }

      private static void EnsureNoUnjournaledFilingMove(
         Document document,
         IDictionary<Guid, string> original,
         DocumentMetadataUpdatePlan plan)
      {
         DocType type = document.UpToDocTypeByDocTypeId;
         if(!UseFilingRules(type, plan.UseFilingRules))
            return;

         // Candidate values merge all validated scalars, including structured projections, over
         // the originals, so the predicted target reflects the same values the save will produce.
         Dictionary<Guid, string> candidate =
            new Dictionary<Guid, string>(original);
         foreach(KeyValuePair<Guid, string> scalar in plan.ValidatedScalarValues)
            candidate[scalar.Key] = scalar.Value ?? string.Empty;

         string originalFolder = FilePath.GetDirectory(
            document.CurrentVersionMajor.GetDocPath());
         string originalFilename =
            document.CurrentVersionMajor.DocumentVersionFile.BaseName;
         string folder = DocTypeFolderBuildItemCollection.BuildFolderPath(
            type.Id.Value, candidate, originalFolder,
            null, false, out _);
         string filename = DocTypeFileBuildItemCollection.BuildFileName(
            type.Id.Value, candidate, originalFilename, null);
         if(string.Compare(originalFolder, folder,
               StringComparison.CurrentCultureIgnoreCase) != 0 ||
            string.Compare(originalFilename, filename,
               StringComparison.CurrentCultureIgnoreCase) != 0)
         {
            throw FilingJournalRequired();
         }
      }

      private static DocumentMetadataUpdateException FilingJournalRequired()
      {
         return new DocumentMetadataUpdateException(
            "METADATA_FILING_JOURNAL_REQUIRED",
            "These field values would move or rename the document. A durable filing journal is required before this operation can update it.");
      }

      /// <summary>
      /// Writes one "Edit" log entry naming the document. A null address is recorded as "Unknown".
      /// </summary>
      private static void Audit(User actor, Guid documentId, string address)
      {
         LogEntry entry = new LogEntry();
         entry.AddNew();
         entry.UserId = actor.Id.Value;
         entry.DomainUserName = actor.DomainUserName;
         entry.IPAddress = address ?? "Unknown";
         entry.Action = "Edit";
         entry.Details = "Commit properties: " + documentId.ToString("D");
         entry.Save();
      }
   }
}
