/*
 * Runs an approval action that may have to publish a signed copy of a receiving document, treating
 * the action, file move and database changes as one commit. Execute uses Required to decide
 * whether any of this applies; if it does, Initialize validates the step, takes application locks
 * on the source and receiving documents, opens a DocumentMoveTransaction and reloads the rows
 * under update locks. The caller's action then uses PinReceiverForSigning, PrepareOutput,
 * PublishFile and AfterCommit on that same operation. Output and a recovery.json record sit in a
 * per-operation temporary directory whose access list is checked after creation. A failure is
 * classed as rolled back or outcome unknown; only in the first case is the output removed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Owns one indivisible required-approval signing publication. External
    /// side effects are held behind DocumentMoveTransaction, so rollback and
    /// failed commits do not delete another caller's successful output.
    /// </summary>
    internal sealed class ApprovalSignatureOperation
    {
        /// <summary>
        /// Random per instance; it names the private directory and appears in recovery evidence,
        /// logs and every error raised here.
        /// </summary>
        internal readonly Guid Id = Guid.NewGuid();
        /// <summary>
        /// Created in Initialize only after the locks are held; set back to null once committed or
        /// disposed, which makes AssertReceivingDocument refuse further publishing.
        /// </summary>
        private DocumentMoveTransaction transaction;
        /// <summary>
        /// Held from Initialize until Execute's finally block, so it stays held across commit,
        /// rollback and cleanup.
        /// </summary>
        private IDisposable signatureLock;
        /// <summary>
        /// Set just before Complete, so any exception from then on is reported as an unknown
        /// outcome rather than a rollback.
        /// </summary>
        private bool commitAttempted;
        private bool disposed;
        private string outputDirectory;
        private string outputFile;
        private string recoveryFile;
        /// <summary>
        /// Becomes true as soon as recovery.json has been created by this instance; it makes
        /// EnsureRecoveryEvidence write only once and limits cleanup to a file this operation made.
        /// </summary>
        private bool recoveryFileOwned;
        private Guid sourceDocumentId;
        private Guid sourceStepId;
        private Guid? publishedVersionId;
        private string publishedDestination;
        /// <summary>
        /// Length and lowercase hex SHA-256 of the prepared file, measured in PublishFile just
        /// before the move and written into the recovery evidence.
        /// </summary>
        private long? outputLength;
        private string outputSha256;

        internal Document ReceivingDocument { get; private set; }
        /// <summary>
        /// Left as Guid.Empty when no receiver was resolved; the evidence then writes it as null.
        /// </summary>
        internal Guid ExpectedReceivingMajorId { get; private set; }
        internal ApprovalProcess Process { get; private set; }
        internal ApprovalProcessMember Member { get; private set; }

        /// <summary>
        /// Returns true if the step's process has a packet template or document type, or if the
        /// step, as passed or as stored, already names a target; otherwise it answers from a fresh
        /// load of the process, and throws if that process is gone.
        /// </summary>
        internal static bool Required(ApprovalProcessStep step)
        {
            var process = step._UpToApprovalProcessByApprovalProcessId;
            if (process != null &&
                (process.ApprovalSignaturePacketTemplateId.HasValue ||
                process.ApprovalSignatureDocTypeId.HasValue))
                return true;

            // Preserve the predecessor contract when packet configuration is
            // withdrawn after an action step has been queued.
            if (step.ApprovalSignatureTargetDocumentId.HasValue)
                return true;
            // Reloads the stored step so a target saved by another caller still counts when the
            // passed instance is stale.
            var queued = new ApprovalProcessStep();
            if (step.Id.HasValue && queued.LoadByPrimaryKey(step.Id.Value) &&
                queued.ApprovalSignatureTargetDocumentId.HasValue)
                return true;

            // Reached when the attached process is missing or lacks signing settings; a fresh load
            // decides, so a stale navigation value cannot turn signing off by itself.
            var loaded = new ApprovalProcess();
            if (step.ApprovalProcessId is not Guid processId ||
                loaded.LoadByPrimaryKey(processId) is not true)
                throw new ApprovalSignatureOperationException(
                    "APPROVAL_SIGNATURE_CONFLICT",
                    "The approval process is no longer available. Refresh the queue.");
            return loaded.ApprovalSignaturePacketTemplateId.HasValue ||
                loaded.ApprovalSignatureDocTypeId.HasValue;
        }

        /// <summary>
        /// The action runs between Initialize and commit; its result is returned only after the
        /// transaction has completed and temporary output has been removed.
        /// </summary>
        internal static T Execute<T>(ApprovalProcessStep step, User actor,
            bool workflowAction, Func<ApprovalSignatureOperation, T> action)
        {
            // With no signing required the action gets null, so every action must accept a null
            // operation.
            if (!Required(step)) return action(null);

            var operation = new ApprovalSignatureOperation();
            try
            {
                operation.Initialize(step, actor, workflowAction);
                var result = action(operation);
                // Writes evidence before committing when PublishFile has not already done so, so
                // an unconfirmed commit still leaves a record behind.
                operation.EnsureRecoveryEvidence();
                operation.commitAttempted = true;
                // Complete and Dispose together form the commit; an exception from either one is
                // reported as an unknown outcome because commitAttempted is already true.
                operation.transaction.Complete();
                operation.transaction.Dispose();
                operation.transaction = null;
                operation.CleanupOutput();
                return result;
            }
            catch (Exception error)
            {
                // Before the commit attempt, a failure counts as a clean rollback unless disposing
                // the transaction itself fails below.
                var indoubt = operation.commitAttempted;
                if (operation.transaction != null)
                {
                    // A failure here means the held side effects may or may not have been undone,
                    // so the outcome is marked unknown.
                    try { operation.transaction.Dispose(); }
                    catch (Exception disposeError)
                    {
                        indoubt = true;
                        LogSafely(disposeError, System.Diagnostics.TraceEventType.Error);
                    }
                    operation.transaction = null;
                }
                // Temporary output is deleted only when nothing can have committed; in the unknown
                // case the output file and recovery.json are kept for support to inspect.
                if (!indoubt) operation.CleanupOutput();
                else
                {
                    // Evidence may not exist yet if the failure came before PublishFile; errors
                    // here are logged so the original exception is still the one thrown.
                    try { operation.EnsureRecoveryEvidence(); }
                    catch (Exception recoveryError) { LogSafely(recoveryError, System.Diagnostics.TraceEventType.Error); }
                    try
                    {
                        LogHelper.Log(
                            $"Approval signature outcome requires recovery: operation={operation.Id:N}; " +
                            $"source={operation.sourceDocumentId}; step={operation.sourceStepId}; " +
                            $"receiver={operation.ReceivingDocument?.Id}; publishedVersion={operation.publishedVersionId}",
                            System.Diagnostics.TraceEventType.Error);
                    }
                    catch { }
                }
                LogSafely(error, System.Diagnostics.TraceEventType.Error);
                // Codes raised through Error are kept, an unknown outcome overrides any code, and
                // any other exception becomes PUBLICATION_FAILED.
                var typed = error as ApprovalSignatureOperationException;
                if (indoubt)
                    typed = new ApprovalSignatureOperationException(
                        "APPROVAL_SIGNATURE_OUTCOME_UNKNOWN",
                        "The server could not confirm whether this approval completed. Refresh the queue and ask support to check operation " +
                        operation.Id.ToString("N") + " before attempting it again.");
                typed ??= new ApprovalSignatureOperationException(
                    "APPROVAL_SIGNATURE_PUBLICATION_FAILED",
                    "The required signature could not be published. The approval was not completed. Ask support to check operation " + operation.Id.ToString("N") + ".");
                // Set here as well because typed exceptions can also come from code in the action
                // that did not set it.
                typed.OperationId = operation.Id;
                typed.OutcomeUnknown = indoubt;
                throw typed;
            }
            finally
            {
                // Marks the operation closed, so any later call that reaches
                // AssertReceivingDocument, such as a callback holding this operation, throws.
                operation.disposed = true;
                if (operation.signatureLock != null)
                    operation.signatureLock.Dispose();
            }
        }

        private void Initialize(ApprovalProcessStep step, User actor,
            bool workflowAction)
        {
            // Any missing actor or step id is reported as a denial instead of a null dereference
            // further on.
            if (actor?.Id is not Guid actorId || step.Id is not Guid stepId ||
                step.DocumentId is not Guid sourceDocumentId ||
                step.ApprovalProcessId is not Guid processId ||
                step.ApprovalProcessMemberId is not Guid memberId)
                throw Error("APPROVAL_SIGNATURE_TARGET_DENIED",
                    "The approval is no longer available for this user.");
            // Stored first so that logs and evidence for a failure later in Initialize still
            // identify the source.
            this.sourceDocumentId = sourceDocumentId;
            this.sourceStepId = stepId;
            // Execute has to be the only commit point for its own transaction, so an ambient
            // EntitySpaces scope is refused.
            if (esTransactionScope.GetCurrentTransactionScopeOption() !=
                esTransactionScopeOption.None)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "This approval cannot be signed inside another pending transaction. Run the approval as a separate operation.");

            // This first pass runs without locks; it checks that the rows exist and resolves the
            // receiver only so the set of documents to lock is known.
            var source = new Document();
            Process = new ApprovalProcess();
            Member = new ApprovalProcessMember();
            if (source.LoadByPrimaryKey(sourceDocumentId) is not true ||
                Process.LoadByPrimaryKey(processId) is not true ||
                Member.LoadByPrimaryKey(memberId) is not true)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "The approval changed. Refresh the queue before trying again.");
            if (!Process.SignsDifferentPacketDocument)
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                    "The approval signing setup changed. Refresh and ask an administrator to review it.");
            if (!workflowAction && !ApprovalProcessStep.UserCanActOnStep(
                actor, step))
                throw Error("APPROVAL_SIGNATURE_TARGET_DENIED",
                    "You no longer have permission to act on this approval.");
            // A receiver is needed when the stage carries a signature or when the step was already
            // pinned to a target.
            var resolveTarget = Member.HasApprovalSignatureDefinitionSignature() ||
                step.ApprovalSignatureTargetDocumentId != null;
            var resolvedTarget = resolveTarget
                ? Process.ResolveSignatureTargetDocument(source,
                    step.ApprovalSignatureTargetDocumentId, step.PacketTemplateId,
                    step.PacketTemplateKeyFieldValue)
                : null;
            Guid[] ids = resolvedTarget != null
                ? new[] { source.Id.Value, resolvedTarget.Id.Value }
                : new[] { source.Id.Value };
            // Locks come before the transaction and the update loads, so every signer of these
            // documents waits here first.
            signatureLock = AcquireSignatureLocks(ids);
            transaction = new DocumentMoveTransaction();

            var loadedDocuments = new Dictionary<Guid, Document>();
            // Distinct stops a duplicate key in the dictionary when source and receiver are the
            // same document; ascending order matches AcquireSignatureLocks.
            foreach (var id in ids.Distinct().OrderBy(x => x))
            {
                var document = new Document();
                if (document.LoadForPropertyUpdate(id) is not true)
                    throw Error("APPROVAL_SIGNATURE_CONFLICT",
                        "An approval document is no longer available.");
                loadedDocuments.Add(id, document);
            }

            // With locks held, the step must still be the current step in its process and belong
            // to the same member, otherwise another caller has advanced it.
            var current = new ApprovalProcessStep();
            if (current.LoadCurrentStepInProcess(
                    step.ApprovalProcessId.Value, step.DocumentId.Value) is not true ||
                current.Id != step.Id ||
                current.ApprovalProcessMemberId != step.ApprovalProcessMemberId)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "This approval has already advanced. Refresh the queue.");
            // Reloads the caller's step in place so the checks and pinning below use its stored
            // values.
            if (!step.LoadByPrimaryKey(step.Id.Value))
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "This approval is no longer available.");
            // Process, member and signature definition rows are locked and reloaded, so
            // configuration cannot change between validation and commit.
            if (ApprovalProcessSignatureConfiguration.LockProcess(
                    step.ApprovalProcessId.Value) is not true ||
                Process.LoadByPrimaryKey(step.ApprovalProcessId.Value) is not true)
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                    "The approval process is no longer available.");
            if (!Process.SignsDifferentPacketDocument)
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                    "The approval signing setup changed. Refresh and ask an administrator to review it.");
            if (!Member.LoadForApprovalSignatureUpdate(
                    step.ApprovalProcessMemberId.Value))
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                    "The approval stage is no longer available.");
            if (Process.ApprovalSignatureDefinitionId is Guid definitionId)
            {
                var definition = new SignatureDefinition();
                if (definition.LoadForApprovalSignatureUpdate(definitionId) is not true)
                    throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                        "The approval signature definition is no longer available.");
                // The definition's signature rows are loaded through the same update load, so they
                // are locked with the definition.
                new SignatureDefinitionSignatureCollection()
                    .LoadForApprovalSignatureUpdate(definitionId);
            }
            // Validation runs on the locked rows; the earlier SignsDifferentPacketDocument check
            // used unlocked data.
            var configurationError =
                ApprovalProcessSignatureConfiguration.GetRuntimeValidationError(
                    Process, Member);
            if (configurationError != null)
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION", configurationError);
            // The locked instance replaces the unlocked one, and the permission check is repeated
            // against it.
            source = loadedDocuments[step.DocumentId.Value];
            if (!workflowAction && !ApprovalProcessStep.UserCanActOnStep(actor, step))
                throw Error("APPROVAL_SIGNATURE_TARGET_DENIED",
                    "You no longer have permission to act on this approval.");
            // The step's navigation values now point at the locked instances, so the action reads
            // what was validated.
            step.UpToDocumentByDocumentId = source;
            step.UpToApprovalProcessByApprovalProcessId = Process;
            step.UpToApprovalProcessMemberByApprovalProcessMemberId = Member;
            // No receiver is required here; ReceivingDocument stays null and publishing methods
            // will refuse to run.
            if (!Member.HasApprovalSignatureDefinitionSignature() &&
                step.ApprovalSignatureTargetDocumentId == null) return;

            // The receiver is resolved again under locks; it has to match the unlocked result and
            // be in the locked set, otherwise the locks did not cover it.
            var receiver = Process.ResolveSignatureTargetDocument(source,
                step.ApprovalSignatureTargetDocumentId, step.PacketTemplateId,
                step.PacketTemplateKeyFieldValue);
            if (resolvedTarget?.Id != receiver.Id ||
                !loadedDocuments.ContainsKey(receiver.Id.Value))
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "The receiving document changed. Refresh the approval before trying again.");
            ReceivingDocument = loadedDocuments[receiver.Id.Value];
            if (!CanViewReceiver(actor, ReceivingDocument))
                throw Error("APPROVAL_SIGNATURE_TARGET_DENIED",
                    "You do not have permission to view the receiving document for this approval.");
            // A checked-out receiver is refused rather than having a version published under the
            // checkout.
            if (ReceivingDocument.DocumentCheckedOutCollectionByDocumentId.Count != 0)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "The receiving document is checked out. Check it in before approving.");
            // The current major version is recorded for the recovery evidence; a receiver with no
            // current version cannot be signed.
            if (ReceivingDocument.CurrentVersionMajor.Id is not Guid currentMajorId)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "The receiving document has no current file version.");
            ExpectedReceivingMajorId = currentMajorId;
            // The file type check is made only when a signature is actually going to be drawn on
            // the receiver.
            if (Member.HasApprovalSignatureDefinitionSignature() &&
                !SignatureSession.IsDocumentSupportedForSignatures(
                    ReceivingDocument.CurrentVersionMajor.DocumentVersionFile.BaseName))
                throw Error("APPROVAL_SIGNATURE_CONFIGURATION",
                    "The receiving document's file type does not support the required signature.");
        }

        /// <summary>
        /// Saves the receiver on the step so that Required keeps returning true for it even if
        /// packet configuration is later removed; it does nothing when the stage has no signature.
        /// </summary>
        internal void PinReceiverForSigning(ApprovalProcessStep step)
        {
            if (!Member.HasApprovalSignatureDefinitionSignature()) return;
            AssertReceivingDocument(ReceivingDocument.Id.Value);
            // A step already pinned to another document means the target moved since Initialize,
            // which is a conflict.
            if (step.ApprovalSignatureTargetDocumentId is Guid existingTarget &&
                existingTarget != ReceivingDocument.Id)
                throw Error("APPROVAL_SIGNATURE_CONFLICT",
                    "The receiving document changed during this approval.");
            if (step.ApprovalSignatureTargetDocumentId == null)
            {
                step.ApprovalSignatureTargetDocumentId = ReceivingDocument.Id;
                step.Save();
            }
        }

        /// <summary>
        /// Takes one exclusive application lock per distinct document on a connection with Enlist
        /// off, so the locks are independent of the transaction and last until the returned object
        /// is disposed.
        /// </summary>
        internal static IDisposable AcquireSignatureLocks(
            IEnumerable<Guid> documentIds)
        {
            var builder = new SqlConnectionStringBuilder(
                DB.EsDefaultConnectionString) { Enlist = false };
            var connection = new SqlSessionApplicationLock(builder.ConnectionString);
            try
            {
                // Ascending order gives every caller the same locking sequence; each resource name
                // is a fixed prefix followed by the id as 32 hex digits.
                foreach (var id in documentIds.Distinct().OrderBy(x => x))
                    connection.Acquire(
                        "ContentCentral:Signature:Document:" + id.ToString("N"),
                        "Exclusive",
                        "The document is currently being signed. Wait for that operation to finish and refresh.");
                return connection;
            }
            catch { connection.Dispose(); throw; }
        }

        /// <summary>
        /// The document needs a type and must pass the limiting-field policy; then the content
        /// viewer setting decides whether download or view permission is required, and a null flag
        /// counts as denied.
        /// </summary>
        private static bool CanViewReceiver(User actor, Document document)
        {
            if (document.DocTypeId is not Guid docTypeId ||
                !DocumentLimitingFieldAccessPolicy.AllowsDocument(
                    actor, document.Id.Value, docTypeId)) return false;
            var p = DocTypePermission.GetUnifiedPermissions(docTypeId, actor.Id.Value,
                document.Id.Value, null, null, null);
            return new XmlKeyedSection.ContentViewerSettings().UseContentViewer
                ? p.AllowDocDownload == true
                : p.AllowDocView == true;
        }

        /// <summary>
        /// Publishing is allowed only while the operation is open, before the commit attempt, with
        /// a live transaction, and only for the resolved receiver; a null ReceivingDocument fails
        /// the id comparison.
        /// </summary>
        internal void AssertReceivingDocument(Guid documentId)
        {
            if (disposed || commitAttempted || transaction == null ||
                ReceivingDocument?.Id != documentId)
                throw new InvalidOperationException("The approval signature operation does not own this document publication.");
        }

        /// <summary>
        /// Runs once per operation; the renderer has to write to exactly the file
        /// &lt;directory&gt;/&lt;session id&gt;.pdf, compared by full path without regard to case.
        /// </summary>
        internal string PrepareOutput(SignatureSession session)
        {
            AssertReceivingDocument(session.DocumentId.Value);
            if (outputFile != null)
                throw new InvalidOperationException("The approval signature has already been prepared.");
            EnsurePrivateDirectory();
            outputFile = Path.Combine(outputDirectory, session.Id.Value + ".pdf");
            string generated = PdfGeneration.FlattenSignatureSessionToPdf(session,
                outputDirectory, ReceivingDocument.CurrentVersionMajor.GetDocPath(), null);
            if (!string.Equals(Path.GetFullPath(generated), Path.GetFullPath(outputFile),
                StringComparison.OrdinalIgnoreCase))
                throw new IOException("The signature renderer did not return its owned output.");
            return outputFile;
        }

        /// <summary>
        /// The file being published must be this operation's prepared output, and the directory is
        /// checked again for reparse points just before the move.
        /// </summary>
        internal void PublishFile(string source, string destination,
            Guid allocatedVersionId)
        {
            AssertReceivingDocument(ReceivingDocument.Id.Value);
            if (outputFile == null || !string.Equals(Path.GetFullPath(source),
                Path.GetFullPath(outputFile), StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The approval signature file is not owned by this operation.");
            RejectReparseAncestors(new DirectoryInfo(outputDirectory));
            if ((File.GetAttributes(source) & FileAttributes.ReparsePoint) != 0)
                throw new IOException("The prepared signature file is a reparse point.");
            // Destination and version are recorded before hashing, so the evidence written next
            // names where the file is going.
            publishedDestination = Path.GetFullPath(destination);
            publishedVersionId = allocatedVersionId;
            using (var stream = new FileStream(source, FileMode.Open,
                FileAccess.Read, FileShare.Read))
            using (var sha = SHA256.Create())
            {
                outputLength = stream.Length;
                outputSha256 = BitConverter.ToString(sha.ComputeHash(stream))
                    .Replace("-", "").ToLowerInvariant();
            }
            // Evidence with the hash is written before the move, so a later unknown outcome can be
            // compared against the moved file.
            EnsureRecoveryEvidence();
            transaction.MoveFile(source, destination);
        }

        /// <summary>
        /// Creates the directory on first use; on later calls it only checks again that no reparse
        /// point has appeared in the path.
        /// </summary>
        private void EnsurePrivateDirectory()
        {
            if (outputDirectory != null)
            {
                RejectReparseAncestors(new DirectoryInfo(outputDirectory));
                return;
            }
            outputDirectory = CreatePrivateSignatureDirectory(
                "ContentCentral-ApprovalSignature-" + Id.ToString("N"));
            recoveryFile = Path.Combine(outputDirectory, "recovery.json");
        }

        /// <summary>
        /// The name must be a bare file name, so "a\\b" is rejected; the directory is created under
        /// the temp path with a protected access list that inherits nothing.
        /// </summary>
        internal static string CreatePrivateSignatureDirectory(string directoryName)
        {
            if (Path.GetFileName(directoryName) != directoryName)
                throw new ArgumentException("A private directory name is required.");
            var path = Path.Combine(Path.GetTempPath(), directoryName);
            RejectReparseAncestors(new DirectoryInfo(Path.GetDirectoryName(path)));
            // Creating over an existing directory would not apply the new security, so any
            // existing entry is an error.
            if (Directory.Exists(path) || File.Exists(path))
                throw new IOException("The private signature directory already exists.");
            var owner = WindowsIdentity.GetCurrent().User;
            if (owner == null)
                throw new InvalidOperationException("The signing identity is unavailable.");
            // Distinct drops a duplicate when the current identity is itself LocalSystem.
            var principals = new[] { owner,
                new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null)
            }.Distinct().ToArray();
            var security = new DirectorySecurity();
            security.SetAccessRuleProtection(true, false);
            security.SetOwner(owner);
            foreach (var principal in principals)
                security.AddAccessRule(new FileSystemAccessRule(principal,
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit |
                    InheritanceFlags.ObjectInherit, PropagationFlags.None,
                    AccessControlType.Allow));
            Directory.CreateDirectory(path, security);
            RejectReparseAncestors(new DirectoryInfo(path));
            // The created access list is read back and has to match exactly: protected, owned by
            // the current identity, with only non-inherited allow rules for the three principals,
            // each of them with FullControl.
            var resultSecurity = Directory.GetAccessControl(path,
                AccessControlSections.Access | AccessControlSections.Owner);
            var rules = resultSecurity.GetAccessRules(true, true,
                typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();
            if (!resultSecurity.AreAccessRulesProtected ||
                !owner.Equals(resultSecurity.GetOwner(typeof(SecurityIdentifier))) ||
                rules.Any(rule => rule.IsInherited ||
                    rule.AccessControlType != AccessControlType.Allow ||
                    !principals.Contains((SecurityIdentifier)rule.IdentityReference)) ||
                principals.Any(principal => !rules.Any(rule =>
                    principal.Equals(rule.IdentityReference) &&
                    (rule.FileSystemRights & FileSystemRights.FullControl) ==
                        FileSystemRights.FullControl)))
                throw new IOException("The signature output directory is not private to the signing identity and administrators.");
            return path;
        }

        /// <summary>
        /// Writes at most once per operation; a later call leaves the first record, including its
        /// hash, unchanged.
        /// </summary>
        private void EnsureRecoveryEvidence()
        {
            if (recoveryFileOwned) return;
            EnsurePrivateDirectory();
            var evidence = JsonConvert.SerializeObject(new
            {
                OperationId = Id,
                SourceDocumentId = sourceDocumentId,
                SourceStepId = sourceStepId,
                ApprovalProcessId = Process?.Id,
                ReceivingDocumentId = ReceivingDocument?.Id,
                ExpectedReceivingMajorId = ExpectedReceivingMajorId == Guid.Empty
                    ? null : (Guid?)ExpectedReceivingMajorId,
                PublishedVersionId = publishedVersionId,
                DocumentDestination = publishedDestination,
                OutputFile = outputFile,
                OutputLength = outputLength,
                OutputSha256 = outputSha256,
                RecordedUtc = DateTime.UtcNow,
                Warning = "Recovery evidence only. Query current approval, audit and document version state before replay or cleanup. This file does not prove commit."
            });
            var bytes = new UTF8Encoding(false).GetBytes(evidence);
            // CreateNew fails if recovery.json already exists, so an existing file is never
            // overwritten or claimed.
            using var stream = new FileStream(recoveryFile, FileMode.CreateNew,
                FileAccess.Write, FileShare.None);
            // Ownership is set before writing, so cleanup can remove a file even if the write
            // below fails partway.
            recoveryFileOwned = true;
            stream.Write(bytes, 0, bytes.Length);
            // Flush(true) pushes the bytes to disk before the commit decision depends on them.
            stream.Flush(true);
        }

        /// <summary>
        /// Walks from the given directory up to the root and throws on the first reparse point it
        /// finds.
        /// </summary>
        private static void RejectReparseAncestors(DirectoryInfo directory)
        {
            for (var current = directory; current != null; current = current.Parent)
                if ((current.Attributes & FileAttributes.ReparsePoint) != 0)
                    throw new IOException("The private signature path contains a reparse point.");
        }

        /// <summary>
        /// Must be called while the transaction is live, that is from inside the action; a
        /// callback's exception is logged as a warning and cannot change the outcome of the commit.
        /// </summary>
        internal void AfterCommit(Action action)
        {
            transaction.AfterCommit(() =>
            {
                try { action(); } catch (Exception error) { LogSafely(error, System.Diagnostics.TraceEventType.Warning); }
            });
        }

        /// <summary>
        /// Deletes only the output file and a recovery file this operation created; the
        /// non-recursive delete fails, and is logged, if anything else is in the directory.
        /// </summary>
        private void CleanupOutput()
        {
            if (outputDirectory == null) return;
            try
            {
                RejectReparseAncestors(new DirectoryInfo(outputDirectory));
                if (outputFile != null && File.Exists(outputFile)) File.Delete(outputFile);
                if (recoveryFileOwned && File.Exists(recoveryFile)) File.Delete(recoveryFile);
                if (Directory.Exists(outputDirectory)) Directory.Delete(outputDirectory, false);
            }
            catch (Exception error) { LogSafely(error, System.Diagnostics.TraceEventType.Warning); }
        }

        private static void LogSafely(Exception error, System.Diagnostics.TraceEventType level)
        {
            try { LogHelper.Log(error, level); } catch { /* Logging cannot redefine transaction state. */ }
        }

        /// <summary>
        /// Every error raised during the operation carries the operation id, so support can match
        /// it to logs and evidence.
        /// </summary>
        private ApprovalSignatureOperationException Error(string code,
            string message)
        {
            return new ApprovalSignatureOperationException(code, message)
            {
                OperationId = Id
            };
        }
    }
}
