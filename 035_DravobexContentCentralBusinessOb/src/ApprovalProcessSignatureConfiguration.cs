/*
 * Guards changes to an approval process's signing setup, which may stamp signatures onto a
 * different, receiving document type through a packet template. Capture turns a process and its
 * members into a Snapshot whose SHA-256 Token fingerprints every field. ValidateAndAuthorizeChange
 * compares that earlier snapshot with the proposed edit to check permissions and detect concurrent
 * edits. It also decides whether the signing grant expands and sets or clears the authorizing
 * user. GetState and GetRuntimeValidationError report configuration health as messages, while the
 * edit, delete and audit helpers protect the signature definitions in use. All failures go through
 * Fail as ApprovalSignatureConfigurationException with a code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class ApprovalProcessSignatureConfiguration
    {
        public static IDisposable AcquireMutationLock()
        {
            // Enlist = false keeps this connection out of any ambient transaction, so the lock's
            // session is independent of the caller's transaction.
            var builder = new SqlConnectionStringBuilder(DB.EsDefaultConnectionString) { Enlist = false };
            // The caller owns the returned lock and must dispose it to release it; on any failure
            // here it is disposed before the exception leaves.
            var connection = new SqlSessionApplicationLock(builder.ConnectionString);
            try { connection.Acquire("ContentCentral:ApprovalSignature:Configuration", "Exclusive", "Another administrator is changing approval signing. Wait briefly and apply again."); return connection; }
            catch (TimeoutException) { connection.Dispose(); Fail("CONFIGURATION_CONFLICT", "Another administrator is changing approval signing. Wait briefly and apply again."); throw; }
            catch { connection.Dispose(); throw; }
        }

        /// <summary>
        /// Returns the result of LoadForApprovalSignatureUpdate for a fresh ApprovalProcess; the
        /// loaded instance itself is discarded.
        /// </summary>
        public static bool LockProcess(Guid processId)
        {
            var process = new ApprovalProcess();
            return process.LoadForApprovalSignatureUpdate(processId);
        }

        /// <summary>
        /// Point-in-time copy of a process's signing-relevant fields; Token is set only by Capture
        /// and is used both for conflict detection and for audit change detection.
        /// </summary>
        public sealed class Snapshot
        {
            public string Token { get; internal set; }
            public Guid? TemplateId { get; internal set; }
            public Guid? TargetTypeId { get; internal set; }
            public Guid? DefinitionId { get; internal set; }
            internal Guid? ProcessId, SourceTypeId, AuthorizedBy;
            internal bool Enabled;
            internal string Routing;
            internal List<MemberState> Members;
            /// <summary>
            /// A process counts as cross-document as soon as either a packet template or a
            /// receiving document type is set, even if the other is missing.
            /// </summary>
            internal bool Cross { get { return TemplateId.HasValue || TargetTypeId.HasValue; } }
        }

        internal sealed class MemberState
        {
            internal Guid? Id, UserId, GroupId, SignatureId;
            internal string Type, Routing;
            internal int? Position, ApprovalNumber, RejectionNumber, RejectTo;
            /// <summary>
            /// AuthorityKey includes Position, while SigningAuthorityKey leaves it out, so moving a
            /// member alone does not change its signing key; ExpandsGrant checks relative order
            /// separately.
            /// </summary>
            internal string AuthorityKey { get { return Join(Id, Type, UserId, GroupId, Routing, Position, ApprovalNumber, RejectionNumber, RejectTo, SignatureId); } }
            internal string SigningAuthorityKey { get { return Join(Id, Type, UserId, GroupId, Routing, ApprovalNumber, RejectionNumber, RejectTo, SignatureId); } }
        }

        public static Snapshot Capture(ApprovalProcess process, IEnumerable<ApprovalProcessMember> members)
        {
            if (process == null) throw new ArgumentNullException("process");
            // Non-group members get an empty Routing and a missing Position becomes 1. Members are
            // sorted by Id so the token does not depend on the order the caller supplies them in.
            var value = new Snapshot {
                ProcessId = process.Id,
                SourceTypeId = process.DocTypeId,
                TemplateId = process.ApprovalSignaturePacketTemplateId,
                TargetTypeId = process.ApprovalSignatureDocTypeId,
                DefinitionId = process.ApprovalSignatureDefinitionId,
                AuthorizedBy = process.ApprovalSignatureAuthorizedByUserId,
                Enabled = process.Enabled.GetValueOrDefault(),
                Routing = Join(process.StartPosition, process.ApprovalRequirement, process.RejectionRequirement, process.AllowFirstRejection, process.AllowCustomRejectToPositions),
                Members = (members ?? Enumerable.Empty<ApprovalProcessMember>()).Select(m => new MemberState {
                    Id = m.Id, Type = m.TypeEnum.ToString(), UserId = m.UserId, GroupId = m.GroupId,
                    Routing = m.TypeEnum == ApprovalProcessMember.MemberType.Group ? m.GroupMemberRoutingTypeEnum.ToString() : "",
                    Position = m.Position.GetValueOrDefault(1), ApprovalNumber = m.ApprovalRequirementNumber,
                    RejectionNumber = m.RejectionRequirementNumber, RejectTo = m.RejectToPosition,
                    SignatureId = m.ApprovalSignatureDefinitionSignatureId
                }).OrderBy(m => m.Id).ToList()
            };
            // Each field is length-prefixed by Join and each member key is wrapped once more, so
            // adjacent values cannot run together into the same material.
            var material = Join(value.ProcessId, value.SourceTypeId, value.TemplateId, value.TargetTypeId, value.DefinitionId, value.AuthorizedBy, value.Enabled, value.Routing) +
                string.Join("", value.Members.Select(m => Join(m.AuthorityKey)));
            // The token is the 64-character lowercase hex SHA-256 of the material, so any change
            // to a captured field produces a different token.
            using (var hash = SHA256.Create()) value.Token = BitConverter.ToString(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(material))).Replace("-", "").ToLowerInvariant();
            return value;
        }

        public static bool CanManageReceiver(User actor, Guid? receiverTypeId)
        {
            // False when there is no actor id or no receiving type, so an unset target can never
            // be managed.
            return actor != null && actor.Id.HasValue && receiverTypeId.HasValue && SignatureDefinition.UserHasPermissionToDefineSignatureLocations(actor, receiverTypeId.Value);
        }

        public static void RequireCurrentToken(Snapshot before, string expectedToken)
        {
            // Ordinal comparison; a null snapshot always conflicts, and a null expected token
            // conflicts unless the snapshot's token is also null.
            if (before == null || !string.Equals(before.Token, expectedToken, StringComparison.Ordinal))
                Fail("CONFIGURATION_CONFLICT", "This approval process changed while you were editing it. Reload it and apply your changes again.");
        }

        public static void ValidateAndAuthorizeChange(User actor, Snapshot before, ApprovalProcess proposed, IEnumerable<ApprovalProcessMember> proposedMembers, string expectedToken, bool explicitSigningApply = false, bool explicitlyDisabled = false)
        {
            // Fail always throws, so each check that follows can assume the values it just tested.
            if (actor == null || !actor.Id.HasValue || before == null || proposed == null || proposed.DocTypeId == null)
                Fail("FORBIDDEN", "You do not have permission to manage this approval process.");
            var permission = DocTypePermission.GetUnifiedPermissions(proposed.DocTypeId.Value, actor.Id.Value, null, null, null, null);
            var canManage = actor.IsAdministrator() || permission.AllowDocTypeAdmin == true || permission.AllowApprovalProcessAdmin == true;
            if (!canManage)
            {
                var type = new DocType();
                // Fallback: a catalog administrator of the source document type's catalog may also
                // manage it.
                canManage = type.LoadByPrimaryKey(proposed.DocTypeId.Value) && type.CatalogId.HasValue && actor.IsAdminOrCatalogAdminForCatalog(type.CatalogId.Value);
            }
            if (!canManage) Fail("FORBIDDEN", "You do not have permission to manage this approval process.");
            if (before.ProcessId != proposed.Id || before.SourceTypeId != proposed.DocTypeId)
                Fail("VALIDATION_ERROR", "The approval process identity cannot be changed.");
            // The token check is optional here, but cross-document signing changes later insist on
            // a token.
            if (expectedToken != null) RequireCurrentToken(before, expectedToken);
            var members = (proposedMembers ?? Enumerable.Empty<ApprovalProcessMember>()).ToList();
            var attempted = Capture(proposed, members);
            var scopeChanged = SigningScope(before) != SigningScope(attempted);
            // Enabling means only the transition from disabled to enabled, not saving an already
            // enabled process.
            var enabling = before.Enabled == false && attempted.Enabled;
            // The earlier authorizer is carried forward by default; later branches either keep it,
            // clear it or replace it with the actor.
            proposed.ApprovalSignatureAuthorizedByUserId = before.AuthorizedBy;
            if (!attempted.Cross)
            {
                proposed.ApprovalSignatureAuthorizedByUserId = null;
                // For same-document signing, slots are revalidated unless the process was already
                // same-document, with the same definition, and no member gained or changed its
                // signature slot; the call's return value is always null when cross is false.
                if (!(!before.Cross && before.DefinitionId == attempted.DefinitionId && !attempted.Members.Any(m =>
                    { var old = before.Members.FirstOrDefault(p => p.Id == m.Id); return m.SignatureId.HasValue && (old == null || old.SignatureId != m.SignatureId); })))
                ValidateDefinitionAndSlots(proposed, members, false);
                return;
            }
            // A cross-document process whose signing scope is unchanged keeps its earlier
            // authorization when nothing is being explicitly applied or enabled.
            if (!scopeChanged && !explicitSigningApply && !enabling) return;
            if (expectedToken == null) Fail("CONFIGURATION_CONFLICT", "Reload this approval process before changing its signing configuration.");
            ValidateTarget(proposed);
            // Example: two signing members at positions 1 and 2 swap positions.
            // SigningAuthorityKey is unchanged, but the retained order differs, so the grant
            // expands and a receiver administrator is required.
            var expands = ExpandsGrant(before, attempted);
            var receiverAuthorized = CanManageReceiver(actor, attempted.TargetTypeId);
            if ((expands || explicitSigningApply) && !receiverAuthorized)
                Fail("FORBIDDEN", "A document-type administrator for the receiving document must authorize these signing changes.");
            // A returned message means the setup is incomplete rather than invalid; hard errors
            // have already thrown inside the call.
            var slotError = ValidateDefinitionAndSlots(proposed, members, true);
            if (slotError != null)
            {
                // An incomplete cross-document setup may be saved only when the caller flags it as
                // explicitly disabled and the process is not enabled, and it is then stored
                // without an authorizer.
                if (!explicitlyDisabled || proposed.Enabled == true) Fail("VALIDATION_ERROR", slotError + " Save this incomplete signing setup with the approval process explicitly disabled.");
                proposed.ApprovalSignatureAuthorizedByUserId = null;
                return;
            }
            // The actor becomes the authorizer only after passing the receiver check at the step
            // above.
            if (expands || explicitSigningApply) proposed.ApprovalSignatureAuthorizedByUserId = actor.Id;
            // Enabling needs an authorizer, either the one carried forward from before or the
            // actor just recorded.
            if (enabling && !proposed.ApprovalSignatureAuthorizedByUserId.HasValue)
                Fail("FORBIDDEN", "The receiving document-type administrator must authorize this signing setup before it can be enabled.");
        }

        /// <summary>
        /// True when the new setup grants more signing power than before: a new or changed target,
        /// a change to a non-null definition, changed routing while any role signs, a new or
        /// altered signing role, or a reordered signing sequence. Clearing the definition or
        /// removing roles alone does not count.
        /// </summary>
        private static bool ExpandsGrant(Snapshot before, Snapshot after)
        {
            if (!after.Cross) return false;
            if (!before.Cross || before.TemplateId != after.TemplateId || before.TargetTypeId != after.TargetTypeId || (after.DefinitionId != null && before.DefinitionId != after.DefinitionId)) return true;
            if (after.Members.Any(m => m.SignatureId.HasValue) && before.Routing != after.Routing) return true;
            foreach (var member in after.Members.Where(m => m.SignatureId.HasValue))
            {
                var old = before.Members.FirstOrDefault(m => m.Id == member.Id);
                if (old == null || old.SigningAuthorityKey != member.SigningAuthorityKey) return true;
            }
            // Only roles that still sign afterwards are compared, so dropping a signing role does
            // not make the old and new order differ.
            var retained = new HashSet<Guid?>(after.Members.Where(m => m.SignatureId.HasValue).Select(m => m.Id));
            var oldOrder = before.Members.Where(m => m.SignatureId.HasValue && retained.Contains(m.Id)).OrderBy(m => m.Position).ThenBy(m => m.Id).Select(m => m.Id);
            var newOrder = after.Members.Where(m => m.SignatureId.HasValue && retained.Contains(m.Id)).OrderBy(m => m.Position).ThenBy(m => m.Id).Select(m => m.Id);
            return !oldOrder.SequenceEqual(newOrder);
        }

        private static string SigningScope(Snapshot value)
        {
            var configured = value.Members.Where(m => m.SignatureId.HasValue).ToList();
            // Process routing counts only when at least one role signs, and roles without a
            // signature slot are ignored entirely.
            return Join(value.TemplateId, value.TargetTypeId, value.DefinitionId, configured.Count == 0 ? null : value.Routing) +
                string.Join("", configured.OrderBy(m => m.Position).ThenBy(m => m.Id).Select(m => Join(m.SigningAuthorityKey)));
        }

        public static void ValidateTarget(ApprovalProcess process)
        {
            // The receiving type must differ from the source type; the same type is rejected
            // together with a missing template or target.
            if (process.DocTypeId == null || process.ApprovalSignaturePacketTemplateId == null || process.ApprovalSignatureDocTypeId == null || process.DocTypeId == process.ApprovalSignatureDocTypeId)
                Fail("VALIDATION_ERROR", "Choose both a packet template and a different receiving document type.");
            var template = new PacketTemplate();
            if (!template.LoadByPrimaryKey(process.ApprovalSignaturePacketTemplateId.Value) || template.Enabled != true || template.KeyDocTypeFieldId == null)
                Fail("VALIDATION_ERROR", "The selected packet template is missing, disabled, or has no key field.");
            var types = new PacketTemplateDocTypeCollection();
            types.Query.Where(types.Query.PacketTemplateId == process.ApprovalSignaturePacketTemplateId.Value);
            types.Query.Load();
            // Both the approved and the receiving document type must be members of the chosen
            // packet template.
            if (!types.Any(t => t.DocTypeId == process.DocTypeId) || !types.Any(t => t.DocTypeId == process.ApprovalSignatureDocTypeId))
                Fail("VALIDATION_ERROR", "The packet template must include both the approved and receiving document types.");
        }

        public static bool IsCrossDocumentSigningLocation(SignatureDefinitionSignature slot)
        {
            // Only slots without a DependsOnSignatureId and with SignatureType 0 or 1 qualify.
            return slot != null && !slot.DependsOnSignatureId.HasValue && (slot.SignatureType == 0 || slot.SignatureType == 1);
        }

        /// <summary>
        /// Hard errors throw; a returned string marks a setup that is valid so far but incomplete,
        /// and null means complete. Definitions are checked against the receiving type for
        /// cross-document setups and against the source type otherwise.
        /// </summary>
        private static string ValidateDefinitionAndSlots(ApprovalProcess process, IList<ApprovalProcessMember> members, bool cross)
        {
            var receiverType = cross ? process.ApprovalSignatureDocTypeId : process.DocTypeId;
            if (process.ApprovalSignatureDefinitionId == null)
            {
                if (members.Any(m => m.ApprovalSignatureDefinitionSignatureId.HasValue)) Fail("VALIDATION_ERROR", "Choose a signature definition before assigning signature locations.");
                // No definition and no slots is complete for same-document signing but incomplete
                // for cross-document signing.
                return cross ? "Choose a signature definition and assign at least one signing role." : null;
            }
            var definition = new SignatureDefinition();
            if (!definition.LoadByPrimaryKey(process.ApprovalSignatureDefinitionId.Value) || definition.DocTypeId != receiverType)
                Fail("VALIDATION_ERROR", "The signature definition must belong to the receiving document type.");
            var slots = new SignatureDefinitionSignatureCollection();
            slots.LoadBySignatureDefinitionId(process.ApprovalSignatureDefinitionId.Value);
            foreach (var member in members)
            {
                // Every proposed member must belong to this process, whether or not it has a slot.
                if (member.ApprovalProcessId != process.Id) Fail("VALIDATION_ERROR", "A signing role belongs to another approval process.");
                if (member.ApprovalSignatureDefinitionSignatureId.HasValue)
                {
                    var slot = slots.FirstOrDefault(s => s.Id == member.ApprovalSignatureDefinitionSignatureId);
                    if (slot == null || (cross && !IsCrossDocumentSigningLocation(slot))) Fail("VALIDATION_ERROR", "Choose a primary full-signature or initials location from the selected definition for each signing role.");
                }
            }
            // Cross-document setups need at least one signing role; same-document setups never
            // return a message here.
            return !cross || members.Any(m => m.ApprovalSignatureDefinitionSignatureId.HasValue) ? null : "Assign at least one signing role.";
        }

        /// <summary>
        /// Returns a message instead of throwing, and null when signing may proceed; it rechecks
        /// the saved configuration and one member against current data.
        /// </summary>
        public static string GetRuntimeValidationError(ApprovalProcess process, ApprovalProcessMember member)
        {
            if (process == null) return "The approval process is no longer available.";
            // Neither a template nor a receiving type means same-document signing, which needs no
            // checks here.
            if (process.ApprovalSignaturePacketTemplateId == null && process.ApprovalSignatureDocTypeId == null) return null;
            if (process.ApprovalSignatureAuthorizedByUserId == null) return "The receiving document-type administrator must authorize this approval signing setup.";
            try
            {
                ValidateTarget(process);
                if (process.ApprovalSignatureDefinitionId == null) return "The approval signing setup has no signature definition.";
                var definition = new SignatureDefinition();
                if (!definition.LoadByPrimaryKey(process.ApprovalSignatureDefinitionId.Value) || definition.DocTypeId != process.ApprovalSignatureDocTypeId)
                    return "The approval signature definition no longer matches the receiving document type.";
                // The check happens after the definition checks, so a broken definition is
                // reported before a missing member.
                if (member == null || member.ApprovalProcessId != process.Id) return "The signing role no longer belongs to this approval process.";
                // A member without a slot does not sign, so there is nothing further to check.
                if (member.ApprovalSignatureDefinitionSignatureId == null) return null;
                var slot = new SignatureDefinitionSignature();
                // The slot is loaded on its own and must still belong to the configured definition
                // as well as qualify as a primary location.
                return slot.LoadByPrimaryKey(member.ApprovalSignatureDefinitionSignatureId.Value) && slot.SignatureDefinitionId == process.ApprovalSignatureDefinitionId && IsCrossDocumentSigningLocation(slot)
                    ? null : "The signing role no longer has a primary full-signature or initials location in the configured definition.";
            }
            catch (ApprovalSignatureConfigurationException exception) { return exception.Message; }
        }

        /// <summary>
        /// Returns one of "current-document", "incomplete", "authorization-required" or "ready",
        /// with message explaining the last three where applicable. Completeness is checked before
        /// authorization, so an unauthorized but incomplete setup reports "incomplete".
        /// </summary>
        public static string GetState(ApprovalProcess process, IEnumerable<ApprovalProcessMember> members, out string message)
        {
            message = null;
            if (process.ApprovalSignaturePacketTemplateId == null && process.ApprovalSignatureDocTypeId == null) return "current-document";
            try
            {
                ValidateTarget(process);
                message = ValidateDefinitionAndSlots(process, (members ?? Enumerable.Empty<ApprovalProcessMember>()).ToList(), true);
                if (message != null) return "incomplete";
            }
            catch (ApprovalSignatureConfigurationException exception) { message = exception.Message; return "incomplete"; }
            if (process.ApprovalSignatureAuthorizedByUserId == null)
            {
                message = "The receiving document-type administrator must explicitly authorize this signing setup.";
                return "authorization-required";
            }
            return "ready";
        }

        public static void GuardDefinitionChange(User actor, SignatureDefinition definition)
        {
            // Definitions without an id or a document type are not guarded at all.
            if (definition == null || !definition.Id.HasValue || !definition.DocTypeId.HasValue) return;
            var processes = new ApprovalProcessCollection();
            // Only cross-document processes that are already authorized protect the definition;
            // unauthorized or same-document uses do not.
            processes.Query.Where(processes.Query.ApprovalSignatureDefinitionId == definition.Id.Value, processes.Query.ApprovalSignatureDocTypeId.IsNotNull(), processes.Query.ApprovalSignatureAuthorizedByUserId.IsNotNull());
            // The Load result is used as whether any matching process exists; the receiver check
            // runs only in that case.
            if (processes.Query.Load() && !CanManageReceiver(actor, definition.DocTypeId))
                Fail("FORBIDDEN", "A receiving document-type administrator must change signature definitions used by authorized approval signing.");
        }

        public static void EnsureDefinitionEditAuthority(User actor, Guid definitionId)
        {
            var definition = new SignatureDefinition();
            if (!definition.LoadByPrimaryKey(definitionId)) Fail("VALIDATION_ERROR", "The signature definition no longer exists.");
            GuardDefinitionChange(actor, definition);
        }

        /// <summary>
        /// Blocks deletion while any process names the definition directly or any member points at
        /// one of its slots; Top = 1 stops each query after the first match.
        /// </summary>
        public static void EnsureDefinitionCanBeDeleted(Guid definitionId)
        {
            var configuredProcess = new ApprovalProcessCollection();
            configuredProcess.Query.es.Top = 1;
            configuredProcess.Query.Where(configuredProcess.Query.ApprovalSignatureDefinitionId == definitionId);
            var inUse = configuredProcess.Query.Load();
            // The slot-join query runs only when no process references the definition directly.
            if (!inUse)
            {
                var configuredRole = new ApprovalProcessMemberCollection();
                var slot = new SignatureDefinitionSignatureQuery("definitionSlots");
                configuredRole.Query.es.Top = 1;
                configuredRole.Query.InnerJoin(slot).On(configuredRole.Query.ApprovalSignatureDefinitionSignatureId == slot.Id);
                configuredRole.Query.Where(slot.SignatureDefinitionId == definitionId);
                // The inner join links members to slots so a slot reference still counts after the
                // process's own definition has been changed.
                inUse = configuredRole.Query.Load();
            }
            if (inUse) Fail("SIGNATURE_DEFINITION_IN_USE", "This signature definition is used by an approval process. Remove or replace that process's signing definition and role locations before deleting it.");
        }

        public static void AppendAudit(Snapshot before, ApprovalProcess process, IEnumerable<ApprovalProcessMember> members, User actor)
        {
            var after = Capture(process, members);
            // Equal tokens mean no captured field changed, so no entry is written; before and
            // actor must not be null.
            if (before.Token == after.Token) return;
            var log = new LogEntry();
            log.AddNew();
            log.Action = LogEntry.ActionType.UserAdministration.ToString();
            log.UserId = actor.Id;
            log.DomainUserName = actor.DomainUserName;
            log.CreatedUtc = DateTime.UtcNow;
            // Process id, source type and actor are written separately here, which is why Describe
            // leaves out process and source ids.
            log.Details = "ApprovalProcessSignatureConfiguration: process=" + process.Id + "; sourceType=" + process.DocTypeId + "; actor=" + actor.Id +
                "; before=" + Describe(before) + "; after=" + Describe(after) + "; configured stamping uses the actual authorized approver, substitute, approval administrator or trusted workflow actor.";
            log.Save();
        }

        private static string Describe(Snapshot value)
        {
            // Only members with a signature slot are described, so audit entries show signing
            // roles rather than the full membership.
            return Join(value.TemplateId, value.TargetTypeId, value.DefinitionId, value.AuthorizedBy, value.Enabled, value.Routing) +
                string.Join("", value.Members.Where(m => m.SignatureId.HasValue).Select(m => Join(m.AuthorityKey)));
        }

        private static string Join(params object[] values)
        {
            // Each value becomes its length, a colon and its invariant-culture text; for example
            // ("ab", null, 5) gives "2:ab0:1:5". Null and empty both become "0:", and the
            // invariant culture keeps tokens the same across server locales.
            return string.Concat(values.Select(value => { var text = value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); return text.Length.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + text; }));
        }

        /// <summary>
        /// Always throws, which is what lets callers treat Fail as the end of a branch.
        /// </summary>
        private static void Fail(string code, string message) { throw new ApprovalSignatureConfigurationException(code, message); }
    }
}
