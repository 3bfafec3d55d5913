/*
 * Turns a caller's catalog provisioning proposal into a stored, fingerprinted plan, then later
 * applies that plan to create a new catalog or bind an existing one. CreatePlan validates and
 * normalizes the request, builds change rows, blockers and filing previews, and saves the request
 * and plan JSON under per-client quotas. Apply reloads the stored pair and checks the fingerprint
 * the caller reviewed. It then reserves an idempotent operation row for the caller's key and runs
 * ApplyPlan under a session application lock. Derived ids and binding rows let a failed apply
 * resume, and each resumed object is compared with the proposal before work continues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Keeps no state beyond the connection string. Each call opens its own SQL connections, so
    /// calls share state only through the plan, operation, binding and grant tables.
    /// </summary>
    public sealed class IntegrationProvisioningService
    {
        /// <summary>
        /// Upper bound on the summed length of the proposal's strings, as counted by
        /// ProposalTextCharacters. It is checked at the end of ValidateRequest, before any JSON is
        /// built.
        /// </summary>
        public const long MaximumProposalTextCharacters = 12000000L;

        /// <summary>
        /// Character limit for each serialized payload, request or plan, in SerializeBoundedJson.
        /// Longer output throws ArgumentException with the caller's message.
        /// </summary>
        internal const int MaximumPersistedJsonCharacters = 16000000;
        /// <summary>
        /// Limit on unexpired plans per client. EnsurePlanQuota refuses a new plan once the count
        /// reaches this: with 19 outstanding one more is allowed, with 20 none.
        /// </summary>
        public const int MaximumOutstandingPlansPerClient = 20;
        /// <summary>
        /// Limit on all stored plans for a client, expired or not, until CleanupExpiredPlans
        /// deletes them. ValidateRequest also uses this value as the cap on total fields in one
        /// proposal.
        /// </summary>
        public const int MaximumRetainedPlansPerClient = 5000;
        /// <summary>
        /// Byte budget per client for stored RequestJson plus PlanJson, 256 MiB. It is compared
        /// with DATALENGTH sums, which count two bytes per nvarchar character.
        /// </summary>
        public const long MaximumRetainedPlanBytesPerClient = 268435456L;
        /// <summary>
        /// Days an expired plan is kept before cleanup may delete it. A plan that expired at 10:00
        /// becomes deletable seven days later at 10:00.
        /// </summary>
        public const int ExpiredPlanRetentionDays = 7;
        /// <summary>
        /// Rows deleted per cleanup pass. Each SavePlan runs one pass, so a large backlog drains
        /// over several saves instead of in one long delete.
        /// </summary>
        internal const int ExpiredPlanCleanupBatchSize = 200;

        internal const string ExpiredPlanCleanupSql = @"
SET TRANSACTION ISOLATION LEVEL READ COMMITTED;
;WITH ExpiredPlan AS
(
    SELECT TOP (@batchSize) Id
      FROM dbo.IntegrationProvisioningPlan WITH
           (UPDLOCK, READPAST, ROWLOCK, INDEX(IX_IntegrationProvisioningPlan_Expiry))
     WHERE ExpiresUtc <= @retentionCutoff
     ORDER BY ExpiresUtc, Id
)
DELETE target
  FROM dbo.IntegrationProvisioningPlan AS target
  JOIN ExpiredPlan AS expired ON expired.Id = target.Id;";

        /// <summary>
        /// Every method opens and disposes its own connection with this string.
        /// </summary>
        private readonly string _connectionString;

        public IntegrationProvisioningService()
            : this(DB.EsDefaultConnectionString)
        {
        }

        /// <summary>
        /// No check is made here, so a bad connection string fails on the first Open.
        /// </summary>
        internal IntegrationProvisioningService(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Builds and stores a reviewable plan. Order matters: ValidateRequest trims names and
        /// fills null collections in place, so the request JSON, proposal fingerprint and previews
        /// all see the normalized request. Problems the caller can resolve, such as a name clash or
        /// schema drift, become blockers in the plan rather than exceptions, and Apply later
        /// refuses a plan with any blocker. Missing scopes or grants, bad input and oversized
        /// payloads throw.
        /// </summary>
        public IntegrationProvisioningPlan CreatePlan(
            IntegrationPrincipal principal,
            IntegrationProvisioningRequest request,
            DateTime utcNow)
        {
            ValidateRequest(request);
            EnsureAuthorized(principal, request);
            var requestJson = SerializeBoundedJson(
                request,
                "The provisioning proposal is too large.");
            // Fingerprint of the normalized request. It is stored in the plan and covered by the
            // plan fingerprint, tying the plan to exactly this proposal.
            var proposalFingerprint = IntegrationJsonFingerprint.Proposal(request);
            IntegrationCatalogDefinition existing = null;
            if (request.CatalogId.HasValue)
            {
                // Without read access the call reports not found rather than forbidden, so a
                // connection cannot learn whether a catalog it may not read exists.
                if (!principal.HasCatalogGrant(request.CatalogId.Value, "read"))
                    throw new KeyNotFoundException("The target catalog is not available to this connection.");
                // Passes whether the principal holds documents.create on this catalog.
                // BuildChanges later checks CanAddDocuments on the types returned here.
                existing = new IntegrationCatalogDefinitionReader().Read(
                    request.CatalogId.Value,
                    principal.HasCatalogGrant(request.CatalogId.Value, "documents.create"),
                    principal.ServiceUserId,
                    principal.ClientValueOwner);
                // A catalog the principal may read but the reader cannot return is also reported
                // as not found.
                if (existing == null) throw new KeyNotFoundException("The target catalog was not found.");
            }

            var blockers = new List<string>();
            var warnings = new List<string>();
            // Only create-new proposals check names. A catalog that loads under the same name
            // becomes a blocker, so the caller sees it in the plan instead of an error.
            if (request.Mode == "create-new")
            {
                var catalog = new Catalog();
                if (catalog.LoadCustom(request.CatalogName)) blockers.Add("A Content Central catalog already uses that name.");
            }
            // When binding, the caller must send the schema revision it reviewed. An ordinal
            // mismatch means the catalog has moved on since the proposal was drafted.
            if (existing != null &&
                !string.Equals(request.ExpectedSchemaRevision, existing.Catalog.SchemaRevision, StringComparison.Ordinal))
            {
                blockers.Add("The catalog schema changed. Refresh the proposal before applying it.");
            }

            // Passes the same blockers list, so BuildChanges appends mapping and compatibility
            // problems where the plan exposes them.
            var changes = BuildChanges(
                request,
                existing,
                blockers,
                principal.ClientValueOwner,
                principal.ConnectionLabel,
                ProvisionedCatalogAccessKinds(principal));

            // The plan expires 30 minutes after utcNow. TargetSchemaRevision is null for a new
            // catalog; otherwise it pins the revision Apply will require. Previews use the mapped
            // remote type when binding and the proposed rules otherwise.
            var plan = new IntegrationProvisioningPlan
            {
                PlanId = Guid.NewGuid(),
                ProposalFingerprint = proposalFingerprint,
                TargetSchemaRevision = existing == null ? null : existing.Catalog.SchemaRevision,
                ExpiresAtUtc = utcNow.AddMinutes(30),
                Changes = changes,
                Blockers = blockers,
                Warnings = warnings,
                Previews = request.DocumentTypes.Select(value =>
                    Preview(value,
                        request.Mode == "bind-existing" ? value.RemoteId : null,
                        principal.PreviewFilename)).ToList()
            };
            // Hashes every reviewed part of the plan except PlanId and the fingerprint itself.
            // Apply requires the caller to present this value, so any change to changes, blockers,
            // previews or expiry invalidates an earlier review.
            plan.PlanFingerprint = IntegrationJsonFingerprint.Value(new
            {
                plan.ProposalFingerprint,
                plan.TargetSchemaRevision,
                plan.ExpiresAtUtc,
                plan.Changes,
                plan.Blockers,
                plan.Warnings,
                plan.Previews
            });
            // The plan is serialized after its fingerprint is set, so the stored JSON carries the
            // value Apply compares against.
            var planJson = SerializeBoundedJson(plan, "The provisioning plan is too large.");
            // Saved under the principal's client id. GetPlan and LoadStoredPlan filter on that id,
            // so another client cannot read or apply this plan by its id.
            SavePlan(principal.ClientId, request, plan, requestJson, planJson, utcNow);
            return plan;
        }

        /// <summary>
        /// Returns the stored plan only when both plan id and client id match. An unknown id and
        /// another client's plan both give null.
        /// </summary>
        public IntegrationProvisioningPlan GetPlan(Guid clientId, Guid planId)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(
                "SELECT PlanJson FROM dbo.IntegrationProvisioningPlan WHERE Id = @id AND ClientId = @clientId;",
                connection))
            {
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = planId;
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                connection.Open();
                var raw = command.ExecuteScalar();
                return raw == null || raw == DBNull.Value
                    ? null
                    : JsonConvert.DeserializeObject<IntegrationProvisioningPlan>((string)raw);
            }
        }

        /// <summary>
        /// Applies a stored plan once per idempotency key. A key seen before with the same plan
        /// fingerprint returns or resumes its operation; with a different fingerprint it throws.
        /// Only a first attempt runs the expiry, blocker and schema checks, so a retry of an
        /// already reserved operation can continue after the plan's 30 minutes have passed.
        /// Failures during the apply are recorded and returned as a needs-attention operation
        /// instead of being thrown.
        /// </summary>
        public IntegrationProvisioningOperation Apply(IntegrationPrincipal principal,
            Guid planId,
            string planFingerprint,
            string idempotencyKey,
            DateTime utcNow)
        {
            // Keys shorter than 16 or longer than 200 characters are refused before any database
            // work. 200 is also the varchar size used for key lookups.
            if (string.IsNullOrWhiteSpace(idempotencyKey) ||
                idempotencyKey.Length < 16 ||
                idempotencyKey.Length > 200)
            {
                throw new ArgumentException("A 16 to 200 character Idempotency-Key is required.");
            }
            // Loaded with the caller's client id, so a plan id from another client reads as not
            // found.
            var storedPlan = LoadStoredPlan(principal.ClientId, planId);
            if (storedPlan == null) throw new KeyNotFoundException("The provisioning plan was not found.");
            // Authorization is checked again against the stored request, since scopes or catalog
            // grants may have changed after the plan was created.
            EnsureAuthorized(principal, storedPlan.Request);
            // Compared case-insensitively with the fingerprint the caller reviewed. Any difference
            // stops the apply before an operation is reserved.
            if (!string.Equals(planFingerprint, storedPlan.Plan.PlanFingerprint, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The provisioning plan changed after it was reviewed.");
            var reserved = FindOperationByKey(
                principal.ClientId,
                idempotencyKey,
                storedPlan.Plan.PlanFingerprint);
            // No operation exists for this key yet, so this is a first attempt: the plan must
            // still be current and free of blockers.
            if (reserved == null)
            {
                if (storedPlan.Plan.ExpiresAtUtc <= utcNow)
                    throw new InvalidOperationException("The provisioning plan expired.");
                if (storedPlan.Plan.Blockers.Count != 0)
                    throw new InvalidOperationException("The provisioning plan has blockers.");
                // A bound catalog must still be at the revision recorded in the plan. A null
                // definition counts as changed.
                if (storedPlan.Request.Mode == "bind-existing")
                {
                    var current = new IntegrationCatalogDefinitionReader().Read(
                        storedPlan.Request.CatalogId.Value,
                        true,
                        null,
                        principal.ClientValueOwner);
                    if (current == null ||
                        !string.Equals(current.Catalog.SchemaRevision,
                            storedPlan.Plan.TargetSchemaRevision,
                            StringComparison.Ordinal))
                    {
                        throw new InvalidOperationException("The catalog changed after the proposal was reviewed.");
                    }
                }
                // ReserveOperation repeats the key lookup under serializable locks. If a
                // concurrent request reserved the same key in the meantime, its row is returned
                // rather than a second row inserted.
                reserved = ReserveOperation(
                    principal.ClientId,
                    idempotencyKey,
                    storedPlan.Plan.PlanFingerprint,
                    utcNow);
            }
            // A finished operation returns its stored result without taking the lock or touching
            // the catalog again.
            if (reserved.State == "completed") return reserved;
            // Serializes applies for the same client, installation and job across sessions. The
            // lock is taken outside the try, so if acquiring it throws, the exception escapes and
            // no failure is recorded on the operation.
            using (AcquireOperationLock(
                principal.ClientId,
                storedPlan.Request.InstallationId,
                storedPlan.Request.JobId))
            {
                // Reread once the lock is held, because a concurrent caller may have completed
                // this operation while this one waited.
                var lockedExisting = GetOperation(principal.ClientId, reserved.OperationId);
                if (lockedExisting != null && lockedExisting.State == "completed") return lockedExisting;
                try
                {
                    // The revision check repeats inside the lock. The catalog may have changed
                    // since reservation, and a retried reserved operation skipped the first check.
                    if (storedPlan.Request.Mode == "bind-existing")
                    {
                        var current = new IntegrationCatalogDefinitionReader().Read(
                            storedPlan.Request.CatalogId.Value,
                            true,
                            null,
                            principal.ClientValueOwner);
                        if (current == null ||
                            !string.Equals(current.Catalog.SchemaRevision,
                                storedPlan.Plan.TargetSchemaRevision,
                                StringComparison.Ordinal))
                        {
                            throw new InvalidOperationException("The catalog changed after the proposal was reviewed.");
                        }
                    }
                    // On success the result is stored on the operation and the reread row is
                    // returned. Its state is completed, so later calls with the same key return
                    // early above.
                    var result = ApplyPlan(principal, storedPlan.Request, storedPlan.Plan);
                    return CompleteOperation(reserved.OperationId, result, DateTime.UtcNow);
                }
                catch (Exception exception)
                {
                    // Any exception, schema drift and binding conflicts included, is logged and
                    // stored as needs-attention, and the caller receives the updated row instead.
                    // A retry with the same key runs the apply again and resumes from the bindings
                    // written so far.
                    FailOperation(reserved.OperationId, exception, DateTime.UtcNow);
                    return GetOperationById(reserved.OperationId);
                }
            }
        }

        /// <summary>
        /// Finds an existing provisioning operation for this key within the client. A row whose
        /// stored fingerprint differs means the key was already used for other work, which is an
        /// error rather than a miss.
        /// </summary>
        private IntegrationProvisioningOperation FindOperationByKey(Guid clientId,
            string idempotencyKey,
            string fingerprint)
        {
            if (string.IsNullOrWhiteSpace(idempotencyKey) ||
                idempotencyKey.Length < 16 ||
                idempotencyKey.Length > 200)
            {
                throw new ArgumentException("A 16 to 200 character Idempotency-Key is required.");
            }
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
SELECT Id, Kind, State, OutcomeKnown, ResultJson, ErrorCode, ErrorMessage, CreatedUtc, UpdatedUtc, RequestFingerprint
 FROM dbo.IntegrationOperation WHERE ClientId=@clientId AND Kind='provisioning' AND ExternalIdempotencyKey=@key;", connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@key", SqlDbType.VarChar, 200).Value = idempotencyKey;
                connection.Open();
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (!reader.Read()) return null;
                    // Column 9 is RequestFingerprint, read only for this comparison; ReadOperation
                    // reads columns 0 to 8.
                    var storedFingerprint = reader.GetString(9);
                    if (!string.Equals(storedFingerprint, fingerprint, StringComparison.Ordinal))
                        throw new InvalidOperationException("The idempotency key was already used for different work.");
                    return ReadOperation(reader);
                }
            }
        }

        /// <summary>
        /// Returns the held lock for the caller's using block. If Acquire throws, the scope is
        /// disposed here, because the caller never receives it to dispose.
        /// </summary>
        private IDisposable AcquireOperationLock(Guid clientId, Guid installationId, Guid jobId)
        {
            var lockScope = new SqlSessionApplicationLock(_connectionString);
            try
            {
                // The resource name joins the three ids in N format (32 hex digits, no hyphens).
                // There is one name per client, installation and job, so two plans for the same
                // job contend for the same lock.
                lockScope.Acquire(
                    "CapturePoint:Provisioning:" + clientId.ToString("N") + ":" +
                    installationId.ToString("N") + ":" + jobId.ToString("N"),
                    "Exclusive",
                    "Content Central is already applying this proposal. Reconcile the operation before retrying.");
                return lockScope;
            }
            catch
            {
                lockScope.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Public read of an operation, limited to this client and to the provisioning kind.
        /// Another client's operation id returns null.
        /// </summary>
        public IntegrationProvisioningOperation GetOperation(Guid clientId, Guid operationId)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
SELECT Id, Kind, State, OutcomeKnown, ResultJson, ErrorCode, ErrorMessage, CreatedUtc, UpdatedUtc
  FROM dbo.IntegrationOperation WHERE Id = @id AND ClientId = @clientId AND Kind = 'provisioning';", connection))
            {
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = operationId;
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                connection.Open();
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    return reader.Read() ? ReadOperation(reader) : null;
            }
        }

        /// <summary>
        /// Performs the catalog work and fills bindings, which maps proposal external ids to object
        /// ids in the catalog for document types and fields alike. Each step first looks for an
        /// existing binding or an object already at its derived id. Running it again after a
        /// partial failure therefore picks up where the earlier run stopped.
        /// </summary>
        private IntegrationProvisioningResult ApplyPlan(
            IntegrationPrincipal principal,
            IntegrationProvisioningRequest request,
            IntegrationProvisioningPlan plan)
        {
            Guid catalogId;
            var bindings = new Dictionary<Guid, Guid>();
            if (request.Mode == "create-new")
            {
                // The catalog binding uses the job id as both owner and external id, so each job
                // provisions at most one catalog per client and installation.
                var existingCatalogId = ReadBinding(principal.ClientId, request.InstallationId,
                    request.JobId, "catalog", request.JobId);
                Catalog catalog;
                if (existingCatalogId.HasValue)
                {
                    catalog = new Catalog();
                    if (!catalog.LoadByPrimaryKey(existingCatalogId.Value))
                        throw new InvalidOperationException("The provisioned catalog binding no longer resolves.");
                }
                else
                {
                    // Both ids are derived from the same stable inputs on every run, so a rerun
                    // computes the same catalog id and the same first document type id.
                    var reservedCatalogId = ReservedObjectId(principal.ClientId, request.InstallationId,
                        request.JobId, "catalog", request.JobId);
                    var firstDocumentTypeId = ReservedObjectId(principal.ClientId, request.InstallationId,
                        request.JobId, "document-type", request.DocumentTypes[0].ExternalId);
                    catalog = new Catalog();
                    // Finding the derived id already in use means an earlier attempt created the
                    // catalog but stopped before writing its binding. That catalog is reused
                    // rather than created a second time.
                    if (!catalog.LoadByPrimaryKey(reservedCatalogId))
                    {
                        catalog = Catalog.CreateNewCatalogQuick(
                            request.CatalogName,
                            request.CatalogDescription ?? string.Empty,
                            null,
                            reservedCatalogId,
                            firstDocumentTypeId);
                    }
                    WriteBinding(principal.ClientId, request.InstallationId,
                        request.JobId, "catalog", request.JobId, catalog.Id.Value);
                }
                // A resumed or bound catalog must still carry the proposed name and description,
                // with null and empty treated alike. If it was edited between attempts, the apply
                // stops rather than build on a catalog the reviewed plan did not describe.
                if (!string.Equals(catalog.Name, request.CatalogName, StringComparison.Ordinal) ||
                    !string.Equals(catalog.Description ?? string.Empty,
                        request.CatalogDescription ?? string.Empty,
                        StringComparison.Ordinal))
                {
                    throw new InvalidOperationException(
                        "The provisioned catalog changed during recovery. Review a fresh proposal before continuing.");
                }
                catalogId = catalog.Id.Value;
                CreateOrResumeDocumentTypes(principal, request, catalog, bindings);
            }
            else
            {
                catalogId = request.CatalogId.Value;
                BindExisting(principal, request, bindings);
            }

            // The result reports revisions read from the catalog after all changes, not the ones
            // recorded in the plan.
            var result = new IntegrationCatalogDefinitionReader().Read(catalogId, true,
                principal.ServiceUserId, principal.ClientValueOwner);
            if (request.Mode == "create-new")
            {
                // Grant the service user access on every type of the new catalog,
                // including the default type created together with the catalog.
                EnsureCatalogGrants(principal, catalogId,
                    result.DocumentTypes.Select(value => value.Id));
                // Read again after the grants are written, so the returned revisions reflect the
                // catalog as it stands after them.
                result = new IntegrationCatalogDefinitionReader().Read(catalogId, true,
                    principal.ServiceUserId, principal.ClientValueOwner);
            }
            // Binding keys become hyphenated D-format strings in the result.
            return new IntegrationProvisioningResult
            {
                CatalogId = catalogId,
                SchemaRevision = result.Catalog.SchemaRevision,
                FilingRevision = result.Catalog.FilingRevision,
                Bindings = bindings.ToDictionary(value => value.Key.ToString("D"), value => value.Value)
            };
        }

        /// <summary>
        /// Walks the proposed types in order. The first type targets the catalog's default document
        /// type and the rest target derived ids. Each type is handled under a filing-configuration
        /// lock on its target id. Fields are created before filing rules because ApplyFiling looks
        /// up field ids in bindings.
        /// </summary>
        private void CreateOrResumeDocumentTypes(
            IntegrationPrincipal principal,
            IntegrationProvisioningRequest request,
            Catalog catalog,
            IDictionary<Guid, Guid> bindings)
        {
            for (var typeIndex = 0; typeIndex < request.DocumentTypes.Count; typeIndex++)
            {
                var proposed = request.DocumentTypes[typeIndex];
                // Index 0 always targets the catalog's default type, whether the catalog was just
                // created or loaded from its binding.
                var reservedId = typeIndex == 0
                    ? catalog.DefaultDocTypeId.Value
                    : ReservedObjectId(principal.ClientId, request.InstallationId, request.JobId,
                        "document-type", proposed.ExternalId);
                using (FilingConfigurationLock.Acquire(reservedId))
                {
                var existing = ReadBinding(principal.ClientId, request.InstallationId,
                    request.JobId, "document-type", proposed.ExternalId);
                DocType documentType = new DocType();
                // A binding written by an earlier run wins. If its object has since been deleted,
                // the apply stops instead of recreating it under a new id.
                if (existing.HasValue)
                {
                    if (!documentType.LoadByPrimaryKey(existing.Value))
                        throw new InvalidOperationException("A provisioned document-type binding no longer resolves.");
                }
                else if (typeIndex == 0)
                {
                    // An unbound first type reuses the default only in one of two states. Either
                    // it already has the proposed name, which is a rerun that saved the rename but
                    // not the binding. Or it is exactly as the catalog created it: default name
                    // and description, with folder and file building both off.
                    if (!documentType.LoadByPrimaryKey(catalog.DefaultDocTypeId.Value))
                        throw new InvalidOperationException("The catalog default document type is missing.");
                    var defaultCanResume =
                        string.Equals(documentType.Name, proposed.Name, StringComparison.Ordinal) ||
                        (string.Equals(documentType.Name, "Default", StringComparison.Ordinal) &&
                         string.Equals(documentType.Description,
                             Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Catalog_DefaultDocType,
                             StringComparison.Ordinal) &&
                         !(documentType.FolderBuildingEnabled ?? false) &&
                         !(documentType.FileBuildingEnabled ?? false));
                    if (!defaultCanResume)
                    {
                        throw new InvalidOperationException(
                            "The catalog default document type changed during recovery. Review a fresh proposal before continuing.");
                    }
                    // Renaming also clears the description, so the type no longer carries the
                    // default type's text.
                    if (!string.Equals(documentType.Name, proposed.Name, StringComparison.Ordinal))
                    {
                        documentType.Name = proposed.Name;
                        documentType.Description = string.Empty;
                        documentType.Save();
                    }
                    WriteBinding(principal.ClientId, request.InstallationId, request.JobId,
                        "document-type", proposed.ExternalId, documentType.Id.Value);
                }
                else
                {
                    // Loading the derived id finds a type saved by an earlier run that stopped
                    // before binding; otherwise a new type is created with that id.
                    var documentTypeId = reservedId;
                    if (!documentType.LoadByPrimaryKey(documentTypeId))
                    {
                        // New types start with building off, the default empty-field text and an
                        // underscore replacement. ApplyFiling treats exactly these values as the
                        // untouched state it may overwrite.
                        documentType.AddNew();
                        documentType.Id = documentTypeId;
                        documentType.CatalogId = catalog.Id.Value;
                        documentType.Name = proposed.Name;
                        documentType.Description = string.Empty;
                        documentType.EnableThumbnails = true;
                        documentType.FolderBuildingEnabled = false;
                        documentType.FileBuildingEnabled = false;
                        documentType.FolderEmptyFieldText =
                            Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_DocType_Empty;
                        documentType.FolderFileBuilderInvalidChar = "_";
                        documentType.Save();
                    }
                    WriteBinding(principal.ClientId, request.InstallationId, request.JobId,
                        "document-type", proposed.ExternalId, documentType.Id.Value);
                }

                // Applies to every branch, including a bound type whose name was edited after
                // binding.
                if (!string.Equals(documentType.Name, proposed.Name, StringComparison.Ordinal))
                {
                    throw new InvalidOperationException(
                        "A provisioned document type changed during recovery. Review a fresh proposal before continuing.");
                }
                // Document types and fields share this map. That is why ValidateRequest requires
                // external ids to be unique across the whole proposal.
                bindings[proposed.ExternalId] = documentType.Id.Value;
                // Both calls run for resumed types as well as new ones.
                DocTypeFieldCollection.AddSpecialSearchResultsFields(documentType.Id.Value);
                DocTypePermissionCollection.AddAllPermissionsToAdminGroup(documentType.Id.Value);

                CreateOrResumeFields(principal, request, proposed, documentType, bindings);
                ApplyFiling(proposed, documentType, bindings);
                } // FilingConfigurationLock scope
            }
        }

        /// <summary>
        /// For each proposed field, reuses a bound field or one already at its derived id, or
        /// creates it. The field must then match the proposal through FieldMatches before its id
        /// goes into the map.
        /// </summary>
        private void CreateOrResumeFields(
            IntegrationPrincipal principal,
            IntegrationProvisioningRequest request,
            IntegrationProposedDocumentType proposed,
            DocType documentType,
            IDictionary<Guid, Guid> bindings)
        {
            foreach (var proposedField in proposed.Fields)
            {
                var existing = ReadBinding(principal.ClientId, request.InstallationId,
                    request.JobId, "field", proposedField.ExternalId);
                var field = new DocTypeField();
                if (existing.HasValue)
                {
                    if (!field.LoadByPrimaryKey(existing.Value))
                        throw new InvalidOperationException("A provisioned field binding no longer resolves.");
                }
                else
                {
                    // As with types, finding the derived id without a binding means an earlier run
                    // saved the field but not its binding.
                    var fieldId = ReservedObjectId(principal.ClientId, request.InstallationId,
                        request.JobId, "field", proposedField.ExternalId);
                    if (!field.LoadByPrimaryKey(fieldId))
                    {
                        field.AddNew();
                        field.Id = fieldId;
                        field.DocTypeId = documentType.Id.Value;
                        field.Name = proposedField.Name;
                        field.DisplayName = proposedField.Name;
                        field.DataTypeEnum = MapFieldType(proposedField.ValueType);
                        // A field with no maximum length gets 200, the same default FieldMatches
                        // expects. MaximumLength null saves Length 200, which still matches on a
                        // rerun.
                        field.Length = proposedField.MaximumLength ?? 200;
                        field.RequiredEntry = proposedField.Required;
                        field.AllowMultiSelect = proposedField.Multiple;
                        field.IsLineItem = proposedField.LineItemGroupId != null;
                        // Ordering uses the line-item order when given, else the field's position
                        // in the proposal. For example, the third field with no line-item order
                        // gets 2.
                        field.TemplateFieldOrder = proposedField.LineItemOrder ?? proposed.Fields.IndexOf(proposedField);
                        field.HideFieldInUI = proposedField.Hidden;
                        // The choice list is used only when choices exist. New entries stay off,
                        // and FieldMatches refuses a field where either flag was later turned on.
                        field.UseEntryList = proposedField.Choices != null && proposedField.Choices.Count > 0;
                        field.AllowNewEntry = false;
                        field.AddNewEntry = false;
                        // Date fields get MM/dd/yyyy. Numeric fields get 0 decimals for integer
                        // and 2 for decimal, the same values FieldMatches derives.
                        if (field.DataTypeEnum == DocTypeFieldDataType.Date) field.Format = "MM/dd/yyyy";
                        if (field.DataTypeEnum == DocTypeFieldDataType.Numeric)
                            field.DecimalLength = proposedField.ValueType == "integer" ? 0 : 2;
                        if (proposedField.Choices != null && proposedField.Choices.Count > 0)
                            field.DocTypeFieldFieldChoices.FieldChoices =
                                field.GetFieldChoicesAsRaw(proposedField.Choices.ToList());
                        field.Save();
                    }
                    WriteBinding(principal.ClientId, request.InstallationId, request.JobId,
                        "field", proposedField.ExternalId, field.Id.Value);
                }
                // Checked for new, reused and bound fields alike, so a field edited between
                // attempts stops the apply.
                if (!FieldMatches(field, proposedField, proposed.Fields.IndexOf(proposedField)))
                {
                    throw new InvalidOperationException(
                        "A provisioned field changed during recovery. Review a fresh proposal before continuing.");
                }
                bindings[proposedField.ExternalId] = field.Id.Value;
            }
        }

        /// <summary>
        /// Compares a stored field with what CreateOrResumeFields would save for this proposal,
        /// using the same defaults. Null values fall back to false, 0 or empty text. Length instead
        /// falls back to int.MaxValue, so a missing length never equals the 200 default. Decimal
        /// places must be 0 for integer, 2 for decimal and 0 for anything else, so a text field
        /// must store 0 or null. Choices must match in order under ordinal comparison.
        /// </summary>
        private static bool FieldMatches(DocTypeField field,
            IntegrationProposedField proposed,
            int defaultOrder)
        {
            // A blank raw choice string counts as no choices, and so does a null parse result.
            var rawChoices = field.LocalOrSharedFieldChoices;
            var choices = string.IsNullOrWhiteSpace(rawChoices)
                ? new List<string>()
                : field.GetFieldChoicesAsList(rawChoices) ?? new List<string>();
            return string.Equals(field.Name, proposed.Name, StringComparison.Ordinal) &&
                string.Equals(field.DisplayName, proposed.Name, StringComparison.Ordinal) &&
                field.DataTypeEnum == MapFieldType(proposed.ValueType) &&
                (field.Length ?? int.MaxValue) == (proposed.MaximumLength ?? 200) &&
                (field.RequiredEntry ?? false) == proposed.Required &&
                (field.AllowMultiSelect ?? false) == proposed.Multiple &&
                (field.IsLineItem ?? false) == (proposed.LineItemGroupId != null) &&
                (field.TemplateFieldOrder ?? 0) ==
                    (proposed.LineItemOrder ?? defaultOrder) &&
                (field.HideFieldInUI ?? false) == proposed.Hidden &&
                string.Equals(field.Format ?? string.Empty,
                    proposed.ValueType == "date" ? "MM/dd/yyyy" : string.Empty,
                    StringComparison.Ordinal) &&
                (field.DecimalLength ?? 0) ==
                    (proposed.ValueType == "integer" ? 0 :
                        proposed.ValueType == "decimal" ? 2 : 0) &&
                (field.UseEntryList ?? false) ==
                    (proposed.Choices != null && proposed.Choices.Count > 0) &&
                !(field.AllowNewEntry ?? false) &&
                !(field.AddNewEntry ?? false) &&
                choices.SequenceEqual(proposed.Choices ?? new List<string>(),
                    StringComparer.Ordinal);
        }

        /// <summary>
        /// Brings a document type's folder and filename rules in line with the proposal. If the
        /// stored flags, texts and ordered rules already equal the proposal, it returns at once.
        /// Otherwise it requires the untouched state of a freshly created type and rewrites
        /// everything in one transaction. Any other state is treated as an outside edit and stops
        /// the apply.
        /// </summary>
        private static void ApplyFiling(
            IntegrationProposedDocumentType proposal,
            DocType documentType,
            IDictionary<Guid, Guid> bindings)
        {
            var currentFolderRules = new DocTypeFolderBuildItemCollection();
            currentFolderRules.LoadCustom(documentType.Id.Value);
            var currentFileRules = new DocTypeFileBuildItemCollection();
            currentFileRules.LoadCustom(documentType.Id.Value);
            var desiredFolderEnabled = proposal.Filing.FolderBuildingEnabled;
            var desiredFileEnabled = proposal.Filing.FileBuildingEnabled;
            // Stored rules are sorted by ItemOrder and paired with proposal items by position. The
            // count checks come first because Zip stops at the shorter list and would otherwise
            // accept a missing tail.
            var resumed =
                (documentType.FolderBuildingEnabled ?? false) == desiredFolderEnabled &&
                (documentType.FileBuildingEnabled ?? false) == desiredFileEnabled &&
                string.Equals(documentType.FolderEmptyFieldText,
                    proposal.Filing.EmptyFieldText,
                    StringComparison.Ordinal) &&
                string.Equals(documentType.FolderFileBuilderInvalidChar,
                    proposal.Filing.InvalidCharacterReplacement,
                    StringComparison.Ordinal) &&
                currentFolderRules.Count == proposal.Filing.FolderItems.Count &&
                currentFileRules.Count == proposal.Filing.FileItems.Count &&
                currentFolderRules.Cast<DocTypeFolderBuildItem>()
                    .OrderBy(item => item.ItemOrder ?? 0)
                    .Zip(proposal.Filing.FolderItems,
                        (current, proposed) => FolderRuleMatches(current, proposed, bindings))
                    .All(value => value) &&
                currentFileRules.Cast<DocTypeFileBuildItem>()
                    .OrderBy(item => item.ItemOrder ?? 0)
                    .Zip(proposal.Filing.FileItems,
                        (current, proposed) => FileRuleMatches(current, proposed, bindings))
                    .All(value => value);
            if (resumed)
                return;
            // Untouched means no rules, both building flags off, the default empty-field text and
            // an underscore replacement. These are the values CreateOrResumeDocumentTypes sets on
            // a type it creates.
            if (currentFolderRules.Count != 0 || currentFileRules.Count != 0 ||
                (documentType.FolderBuildingEnabled ?? false) ||
                (documentType.FileBuildingEnabled ?? false) ||
                !string.Equals(documentType.FolderEmptyFieldText,
                    Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_DocType_Empty,
                    StringComparison.Ordinal) ||
                !string.Equals(documentType.FolderFileBuilderInvalidChar,
                    "_",
                    StringComparison.Ordinal))
            {
                throw new InvalidOperationException(
                    "The provisioned document type filing rules changed during recovery. Review a fresh proposal before continuing.");
            }
            // Deleting old rules, inserting new ones and updating the type all run in one scope.
            // Complete is reached only after the type's last save.
            using (var filingScope = new DatabaseTransactionScope())
            {
                var existingFolderRules = new DocTypeFolderBuildItemCollection();
                existingFolderRules.LoadCustom(documentType.Id.Value);
                existingFolderRules.MarkAllAsDeleted();
                existingFolderRules.Save();
                var existingFileRules = new DocTypeFileBuildItemCollection();
                existingFileRules.LoadCustom(documentType.Id.Value);
                existingFileRules.MarkAllAsDeleted();
                existingFileRules.Save();
                // Order restarts at 0 for each list. Two folder items and one file item get folder
                // orders 0 and 1 and file order 0.
                int order = 0;
                foreach (var item in proposal.Filing.FolderItems)
                {
                    var rule = new DocTypeFolderBuildItem();
                    rule.AddNew();
                    rule.DocTypeId = documentType.Id.Value;
                    rule.ItemOrder = order++;
                    rule.ItemTypeEnum = MapFolderKind(item.Kind);
                    rule.ItemText = MarkerOrLiteral(item);
                    // Field references are translated from proposal ids to the field ids
                    // CreateOrResumeFields recorded in bindings.
                    if (item.FieldId.HasValue) rule.DocTypeFieldId = bindings[item.FieldId.Value];
                    rule.NumFieldSubfolderChars = item.MaximumCharacters;
                    rule.Save();
                }
                order = 0;
                foreach (var item in proposal.Filing.FileItems)
                {
                    var rule = new DocTypeFileBuildItem();
                    rule.AddNew();
                    rule.DocTypeId = documentType.Id.Value;
                    rule.ItemOrder = order++;
                    rule.ItemTypeEnum = MapFileKind(item.Kind);
                    rule.ItemText = MarkerOrLiteral(item);
                    if (item.FieldId.HasValue) rule.DocTypeFieldId = bindings[item.FieldId.Value];
                    rule.Save();
                }
                documentType.FolderBuildingEnabled = desiredFolderEnabled;
                documentType.FileBuildingEnabled = desiredFileEnabled;
                documentType.FolderEmptyFieldText = proposal.Filing.EmptyFieldText;
                documentType.FolderFileBuilderInvalidChar = proposal.Filing.InvalidCharacterReplacement;
                documentType.AllowUserToBypassFolderFileBuilding = false;
                documentType.Save();
                filingScope.Complete();
            }
        }

        /// <summary>
        /// Uses the same kind mapping, item text, character limit and field translation that
        /// ApplyFiling writes. A rule without a field reference must have a null field id.
        /// </summary>
        private static bool FolderRuleMatches(
            DocTypeFolderBuildItem current,
            IntegrationFilingItem proposed,
            IDictionary<Guid, Guid> bindings)
        {
            return current.ItemTypeEnum == MapFolderKind(proposed.Kind) &&
                current.ItemText == MarkerOrLiteral(proposed) &&
                current.NumFieldSubfolderChars == proposed.MaximumCharacters &&
                current.DocTypeFieldId ==
                    (proposed.FieldId.HasValue ? bindings[proposed.FieldId.Value] : (Guid?)null);
        }

        /// <summary>
        /// Filename rules carry no character limit, so only kind, text and field are compared.
        /// </summary>
        private static bool FileRuleMatches(
            DocTypeFileBuildItem current,
            IntegrationFilingItem proposed,
            IDictionary<Guid, Guid> bindings)
        {
            return current.ItemTypeEnum == MapFileKind(proposed.Kind) &&
                current.ItemText == MarkerOrLiteral(proposed) &&
                current.DocTypeFieldId ==
                    (proposed.FieldId.HasValue ? bindings[proposed.FieldId.Value] : (Guid?)null);
        }

        /// <summary>
        /// Derives a stable id from client, installation, owner, kind and external id joined by
        /// "|", so every rerun for the same proposal object yields the same id. A null kind hashes
        /// as empty text. Changing any input changes the id; for example, kind "field" and kind
        /// "document-type" with the same external id give different ids.
        /// </summary>
        internal static Guid ReservedObjectId(Guid clientId, Guid installationId, Guid ownerId,
            string kind, Guid externalId)
        {
            var seed = string.Join("|", new[]
            {
                clientId.ToString("D"),
                installationId.ToString("D"),
                ownerId.ToString("D"),
                kind ?? string.Empty,
                externalId.ToString("D")
            });
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                var hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(seed));
                var bytes = new byte[16];
                // Keeps the first 16 of the hash's 32 bytes. Byte 7 is the high byte of the third
                // group in Guid's byte layout, so its top nibble becomes the version digit.
                Buffer.BlockCopy(hash, 0, bytes, 0, bytes.Length);
                // UUID v5-style name-based identifier.
                bytes[7] = (byte)((bytes[7] & 0x0F) | 0x50);
                // The top two bits become 10, the RFC 4122 variant.
                bytes[8] = (byte)((bytes[8] & 0x3F) | 0x80);
                return new Guid(bytes);
            }
        }

        /// <summary>
        /// Maps each proposed type and field onto the remote ids chosen in the request and records
        /// bindings; nothing in the catalog is created or changed. A mapped type or field that is
        /// no longer present, or a type that no longer allows adding documents, throws and fails
        /// the operation.
        /// </summary>
        private void BindExisting(
            IntegrationPrincipal principal,
            IntegrationProvisioningRequest request,
            IDictionary<Guid, Guid> bindings)
        {
            var definition = new IntegrationCatalogDefinitionReader().Read(request.CatalogId.Value,
                principal.HasCatalogGrant(request.CatalogId.Value, "documents.create"),
                principal.ServiceUserId,
                principal.ClientValueOwner);
            foreach (var proposed in request.DocumentTypes)
            {
                var documentType = definition.DocumentTypes.FirstOrDefault(value => value.Id == proposed.RemoteId);
                if (documentType == null) throw new InvalidOperationException("A mapped document type is not in the target catalog.");
                if (!documentType.CanAddDocuments)
                    throw new UnauthorizedAccessException("The connection cannot add documents to a mapped document type.");
                WriteBinding(principal.ClientId, request.InstallationId, request.JobId,
                    "document-type", proposed.ExternalId, documentType.Id);
                bindings[proposed.ExternalId] = documentType.Id;
                foreach (var field in proposed.Fields)
                {
                    var remote = documentType.Fields.FirstOrDefault(value => value.Id == field.RemoteId);
                    if (remote == null) throw new InvalidOperationException("A mapped field is not in the target document type.");
                    WriteBinding(principal.ClientId, request.InstallationId, request.JobId,
                        "field", field.ExternalId, remote.Id);
                    bindings[field.ExternalId] = remote.Id;
                }
            }
        }

        /// <summary>
        /// Produces the reviewable change list: one catalog row, a permission row for a new
        /// catalog, and for each type a type row, one row per field and a filing row. When mapping
        /// to an existing catalog it also appends blockers. These cover unmapped types or fields,
        /// types that cannot take documents, fields owned elsewhere or of a different shape, and
        /// required remote fields the proposal leaves unmapped.
        /// </summary>
        internal static IList<IntegrationPlanChange> BuildChanges(
            IntegrationProvisioningRequest request,
            IntegrationCatalogDefinition existing,
            IList<string> blockers,
            string clientValueOwner = "capturepoint",
            string connectionLabel = "CapturePoint connection",
            IEnumerable<string> provisionedCatalogAccessKinds = null)
        {
            // Unknown owner tokens are rejected up front. The token decides which remote fields
            // this client may fill.
            if (!IntegrationClientProfiles.IsClientValueOwner(clientValueOwner))
                throw new ArgumentException("The API connection value-owner token is not supported.", nameof(clientValueOwner));
            // This flag changes only the wording of blocker messages.
            var capturePoint = string.Equals(clientValueOwner,
                "capturepoint",
                StringComparison.Ordinal);
            var clientLabel = capturePoint ? "CapturePoint" : "API connection";
            var clientArticle = capturePoint ? "a CapturePoint" : "an API connection";
            var changes = new List<IntegrationPlanChange>();
            changes.Add(new IntegrationPlanChange
            {
                ObjectKind = "catalog",
                Action = existing == null ? "create" : "reuse",
                ExternalId = request.JobId,
                RemoteId = existing == null ? (Guid?)null : existing.Catalog.Id,
                DisplayName = existing == null ? request.CatalogName : existing.Catalog.Name,
                Details = new Dictionary<string, object>()
            });
            if (existing == null)
            {
                // With no kinds supplied, the permission row lists the four base kinds. CreatePlan
                // passes the principal's full list, which may add search and download.
                var catalogKinds = (provisionedCatalogAccessKinds ??
                    new[] { "read", "documents.create", "schema.write", "filing.write" })
                    .ToArray();
                changes.Add(new IntegrationPlanChange
                {
                    ObjectKind = "permission",
                    Action = "create",
                    ExternalId = request.JobId,
                    RemoteId = null,
                    DisplayName = connectionLabel + " access",
                    Details = new Dictionary<string, object>
                    {
                        { "integrationClientCatalogAccess", catalogKinds },
                        { "serviceUserDocumentAdd", true },
                        { "documentTypeCount", request.DocumentTypes.Count }
                    }
                });
            }

            foreach (var documentType in request.DocumentTypes)
            {
                // Types are matched by RemoteId. For a new catalog nothing is matched, and every
                // row is a create.
                var mapped = existing == null ? null :
                    existing.DocumentTypes.FirstOrDefault(value => value.Id == documentType.RemoteId);
                if (existing != null && mapped == null)
                    blockers.Add("A proposed document type is not mapped to the selected catalog.");
                if (mapped != null && !mapped.CanAddDocuments)
                    blockers.Add("The connection cannot add documents to the mapped document type " + mapped.Name + ".");
                // The action is create for a new catalog, conflict when a bound type has no match,
                // and reuse otherwise.
                changes.Add(new IntegrationPlanChange
                {
                    ObjectKind = "document-type",
                    Action = existing == null ? "create" : mapped == null ? "conflict" : "reuse",
                    ExternalId = documentType.ExternalId,
                    RemoteId = mapped == null ? (Guid?)null : mapped.Id,
                    DisplayName = documentType.Name,
                    Details = new Dictionary<string, object>
                    {
                        { "fieldCount", documentType.Fields.Count },
                        { "folderRuleItemCount", documentType.Filing.FolderItems.Count },
                        { "fileRuleItemCount", documentType.Filing.FileItems.Count }
                    }
                });

                foreach (var field in documentType.Fields)
                {
                    var mappedField = mapped == null ? null :
                        mapped.Fields.FirstOrDefault(value => value.Id == field.RemoteId);
                    if (existing != null && mappedField == null)
                        blockers.Add("A proposed field is not mapped to its selected document type.");
                    if (mappedField != null)
                    {
                        // Blocks mapping onto a field that is not extractable or whose value owner
                        // differs from this client's token.
                        if (!mappedField.Extractable || mappedField.ValueOwner != clientValueOwner)
                        {
                            blockers.Add("The mapped field " + mappedField.Name + " is controlled by Content Central and cannot receive " + clientLabel + " values.");
                        }
                        // Compatibility requires the same value type, the same multi-select
                        // setting, and both or neither being line items. Length and choices are
                        // not compared.
                        if (!string.Equals(field.ValueType, mappedField.ValueType, StringComparison.Ordinal) ||
                            field.Multiple != mappedField.Multiple ||
                            (field.LineItemGroupId != null) != (mappedField.LineItemGroupId != null))
                        {
                            blockers.Add("The mapped field " + mappedField.Name + " is not compatible with the " + clientLabel + " field type.");
                        }
                    }
                    changes.Add(new IntegrationPlanChange
                    {
                        ObjectKind = "field",
                        Action = existing == null ? "create" : mappedField == null ? "conflict" : "reuse",
                        ExternalId = field.ExternalId,
                        RemoteId = mappedField == null ? (Guid?)null : mappedField.Id,
                        DisplayName = field.Name,
                        Details = new Dictionary<string, object>
                        {
                            { "valueType", field.ValueType },
                            { "required", field.Required },
                            { "multiple", field.Multiple },
                            { "lineItem", field.LineItemGroupId != null },
                            { "maximumLength", (object)field.MaximumLength ?? "default" },
                            { "choiceCount", field.Choices == null ? 0 : field.Choices.Count }
                        }
                    });
                }
                // Any required remote field owned by this client's token that no proposed field
                // maps to becomes a blocker.
                if (mapped != null)
                {
                    var mappedRemoteFieldIds = new HashSet<Guid>(documentType.Fields
                        .Where(field => field.RemoteId.HasValue)
                        .Select(field => field.RemoteId.Value));
                    foreach (var mappedField in mapped.Fields
                        .Where(field => field.Required &&
                            field.ValueOwner == clientValueOwner &&
                            !mappedRemoteFieldIds.Contains(field.Id)))
                    {
                        blockers.Add("Required Content Central field " + mappedField.Name + " is not mapped to " + clientArticle + " field.");
                    }
                }
                // Filing for an existing catalog is reported as unchanged; BindExisting writes no
                // filing rules.
                changes.Add(new IntegrationPlanChange
                {
                    ObjectKind = "filing-rule",
                    Action = existing == null ? "create" : "unchanged",
                    ExternalId = documentType.ExternalId,
                    RemoteId = mapped == null ? (Guid?)null : mapped.Id,
                    DisplayName = documentType.Name + " filing",
                    Details = new Dictionary<string, object>
                    {
                        { "authority", "content-central" },
                        { "folderRuleItemCount", documentType.Filing.FolderItems.Count },
                        { "fileRuleItemCount", documentType.Filing.FileItems.Count }
                    }
                });
            }
            return changes;
        }

        /// <summary>
        /// Shows where a document of this type would be filed, using an example value for each
        /// field. For a mapped existing type it runs the type's stored rules. Otherwise it runs the
        /// proposed rules through FilingRuleEvaluator with the type's name. Folder paths are split
        /// on both slash kinds into segments, and an empty path gives no folders.
        /// </summary>
        internal static IntegrationFilingPreview Preview(IntegrationProposedDocumentType value,
            Guid? existingDocumentTypeId,
            string previewFilename = "CapturePoint.pdf")
        {
            // Caller-supplied example values win; anything missing falls back to a
            // generated example so the preview still covers every marker they built.
            var supplied = value.ExampleValues ?? new Dictionary<Guid, string>();
            var examples = value.Fields.ToDictionary(
                field => field.ExternalId,
                field => supplied.ContainsKey(field.ExternalId)
                    ? supplied[field.ExternalId]
                    : ExampleValue(field));
            // Date examples that parse under the invariant culture are rewritten as MM/dd/yyyy,
            // the format date fields use. Unparseable ones stay as given.
            foreach (var field in value.Fields.Where(dateField => dateField.ValueType == "date"))
            {
                if (DateTime.TryParse(examples[field.ExternalId],
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AllowWhiteSpaces,
                    out var parsedDate))
                {
                    examples[field.ExternalId] = parsedDate.ToString("MM/dd/yyyy",
                        System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            if (existingDocumentTypeId.HasValue)
            {
                // Stored rules address fields by remote id, so examples are rekeyed from external
                // ids to remote ids.
                var remoteValues = value.Fields
                    .Where(field => field.RemoteId.HasValue)
                    .ToDictionary(field => field.RemoteId.Value, field => examples[field.ExternalId]);
                var documentType = new DocType();
                if (!documentType.LoadByPrimaryKey(existingDocumentTypeId.Value))
                    throw new InvalidOperationException("A mapped document type is no longer available for filing preview.");
                // The built path is made relative to the catalog's capture base path, so only the
                // folders below it appear in the preview.
                var basePath = documentType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                var path = DocTypeFolderBuildItemCollection.BuildFolderPath(
                    documentType.Id.Value, remoteValues, basePath, null, false, out _);
                var folderSegments = RelativeLogicalPath(basePath, path);
                return new IntegrationFilingPreview
                {
                    ExternalDocumentTypeId = value.ExternalId,
                    LogicalFolders = folderSegments.Length == 0
                        ? new List<string>()
                        : folderSegments.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                    Filename = DocTypeFileBuildItemCollection.BuildFileName(
                        documentType.Id.Value, remoteValues, previewFilename, null),
                    Diagnostics = new List<string>()
                };
            }

            var fields = value.Fields.ToDictionary(field => field.ExternalId);
            // Converts a proposed item into an evaluator part. Literals carry their text; other
            // kinds carry a date-part marker, or null when there is none. Items on date fields get
            // MM/dd/yyyy.
            Func<IntegrationFilingItem, FilingRuleEvaluator.Part> toPart = item => new FilingRuleEvaluator.Part
            {
                Kind = item.Kind,
                Text = item.Kind == "literal" ? item.Literal : DateMarker(item.DatePart),
                FieldId = item.FieldId,
                DateFormat = item.FieldId.HasValue && fields[item.FieldId.Value].ValueType == "date"
                    ? "MM/dd/yyyy" : null,
                MaximumCharacters = item.MaximumCharacters
            };
            var folderPath = FilingRuleEvaluator.BuildRelativeFolder(
                value.Name,
                value.Filing.FolderBuildingEnabled,
                value.Filing.EmptyFieldText,
                value.Filing.InvalidCharacterReplacement,
                value.Filing.FolderItems.Select(toPart),
                examples,
                null);
            var folders = folderPath.Length == 0 ? new List<string>() :
                folderPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var filename = FilingRuleEvaluator.BuildFileName(
                value.Name,
                value.Filing.FileBuildingEnabled,
                value.Filing.InvalidCharacterReplacement,
                value.Filing.FileItems.Select(toPart),
                examples,
                previewFilename);
            return new IntegrationFilingPreview
            {
                ExternalDocumentTypeId = value.ExternalId,
                LogicalFolders = folders,
                Filename = filename,
                Diagnostics = new List<string>()
            };
        }

        private static string RelativeLogicalPath(string root, string path)
        {
            return FilingRuleEvaluator.RelativeContainedPath(root, path);
        }

        /// <summary>
        /// Fixed samples per value type. A text field with choices uses its first choice. Other
        /// text fields use the name without spaces plus " Example", so "Invoice Number" becomes
        /// "InvoiceNumber Example".
        /// </summary>
        private static string ExampleValue(IntegrationProposedField field)
        {
            if (field.ValueType == "date") return "08/22/2026";
            if (field.ValueType == "decimal") return "1250.00";
            if (field.ValueType == "integer") return "1042";
            if (field.ValueType == "boolean") return "Yes";
            if (field.Choices != null && field.Choices.Count > 0) return field.Choices[0];
            return field.Name.Replace(" ", string.Empty) + " Example";
        }

        /// <summary>
        /// Same markers that MarkerOrLiteral writes into stored rules, but null instead of empty
        /// text when no date part applies.
        /// </summary>
        private static string DateMarker(string datePart)
        {
            if (datePart == "year") return "(1)";
            if (datePart == "month") return "(2)";
            if (datePart == "day") return "(3)";
            return null;
        }

        /// <summary>
        /// Stores request and plan JSON after enforcing per-client quotas. One cleanup batch runs
        /// first, outside the transaction, so plans past retention are removed before counting. The
        /// quota read and the insert then share one serializable transaction, so two concurrent
        /// saves for a client cannot both pass a check that only one of them fits.
        /// </summary>
        private void SavePlan(Guid clientId,
            IntegrationProvisioningRequest request,
            IntegrationProvisioningPlan plan,
            string requestJson,
            string planJson,
            DateTime utcNow)
        {
            // Estimates stored size at two bytes per character, matching DATALENGTH of nvarchar.
            // For example, 1,000 request and 3,000 plan characters give 8,000 bytes. checked turns
            // an overflow into an exception.
            long newPlanBytes = checked(((long)requestJson.Length + planJson.Length) * 2L);
            if (newPlanBytes > MaximumRetainedPlanBytesPerClient)
                throw new ArgumentException("The provisioning proposal is too large.");
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                // Runs on the same connection but before BeginTransaction, so its deletes commit
                // on their own.
                CleanupExpiredPlans(connection, utcNow);
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    long outstandingCount;
                    long retainedCount;
                    long retainedBytes;
                    // UPDLOCK with HOLDLOCK keeps the client's rows and key range locked until
                    // commit, so a concurrent save's quota read waits. SUM over no rows yields
                    // NULL, hence the IsDBNull check; COUNT_BIG and the COALESCE give 0.
                    using (var quota = new SqlCommand(@"
SELECT
    SUM(CASE WHEN ExpiresUtc > @now THEN CONVERT(bigint, 1) ELSE CONVERT(bigint, 0) END),
    COUNT_BIG(*),
    COALESCE(SUM(CONVERT(bigint, DATALENGTH(RequestJson)) +
                 CONVERT(bigint, DATALENGTH(PlanJson))), 0)
  FROM dbo.IntegrationProvisioningPlan WITH (UPDLOCK, HOLDLOCK)
 WHERE ClientId=@clientId;", connection, transaction))
                    {
                        quota.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                        quota.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                        using (var reader = quota.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (!reader.Read())
                                throw new InvalidOperationException("The provisioning-plan quota could not be evaluated.");
                            outstandingCount = reader.IsDBNull(0) ? 0 : reader.GetInt64(0);
                            retainedCount = reader.GetInt64(1);
                            retainedBytes = reader.GetInt64(2);
                        }
                    }
                    // Throws before the insert when any limit would be crossed; the transaction is
                    // then disposed without commit.
                    EnsurePlanQuota(outstandingCount, retainedCount, retainedBytes, newPlanBytes);
                    using (var command = new SqlCommand(@"
INSERT dbo.IntegrationProvisioningPlan
    (Id, ClientId, InstallationId, ExternalJobId, Mode, TargetCatalogId, TargetSchemaRevision,
     ProposalFingerprint, PlanFingerprint, RequestJson, PlanJson, CreatedUtc, ExpiresUtc)
VALUES
    (@id, @clientId, @installationId, @jobId, @mode, @catalogId, @revision,
     @proposal, @plan, @requestJson, @planJson, @now, @expires);", connection, transaction))
                    {
                        command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = plan.PlanId;
                        command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                        command.Parameters.Add("@installationId", SqlDbType.UniqueIdentifier).Value = request.InstallationId;
                        command.Parameters.Add("@jobId", SqlDbType.UniqueIdentifier).Value = request.JobId;
                        command.Parameters.Add("@mode", SqlDbType.VarChar, 32).Value = request.Mode;
                        command.Parameters.Add("@catalogId", SqlDbType.UniqueIdentifier).Value = (object)request.CatalogId ?? DBNull.Value;
                        command.Parameters.Add("@revision", SqlDbType.VarChar, 128).Value = (object)plan.TargetSchemaRevision ?? DBNull.Value;
                        command.Parameters.Add("@proposal", SqlDbType.Char, 64).Value = plan.ProposalFingerprint;
                        command.Parameters.Add("@plan", SqlDbType.Char, 64).Value = plan.PlanFingerprint;
                        command.Parameters.Add("@requestJson", SqlDbType.NVarChar, -1).Value = requestJson;
                        command.Parameters.Add("@planJson", SqlDbType.NVarChar, -1).Value = planJson;
                        command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                        command.Parameters.Add("@expires", SqlDbType.DateTime2).Value = plan.ExpiresAtUtc;
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Runs on the caller's open connection without a transaction. Retention counts from each
        /// plan's expiry: the cutoff is utcNow minus 7 days.
        /// </summary>
        private static void CleanupExpiredPlans(SqlConnection connection, DateTime utcNow)
        {
            using (var command = new SqlCommand(ExpiredPlanCleanupSql, connection))
            {
                command.Parameters.Add("@batchSize", SqlDbType.Int).Value =
                    ExpiredPlanCleanupBatchSize;
                command.Parameters.Add("@retentionCutoff", SqlDbType.DateTime2).Value =
                    utcNow.AddDays(-ExpiredPlanRetentionDays);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Serializes with default Json.NET settings and rejects output longer than 16,000,000
        /// characters. The caller's message lets request and plan report distinct errors.
        /// </summary>
        internal static string SerializeBoundedJson(object value, string message)
        {
            var json = JsonConvert.SerializeObject(value);
            if (json.Length > MaximumPersistedJsonCharacters)
                throw new ArgumentException(message);
            return json;
        }

        /// <summary>
        /// Negative inputs are rejected outright. Counts fail on reaching their limit, because the
        /// new plan would exceed it. The byte check is written as retained &gt; limit minus new, so
        /// no addition can overflow. With 268,430,000 bytes retained, an 8,000-byte plan fails
        /// because 268,430,000 exceeds 268,427,456.
        /// </summary>
        internal static void EnsurePlanQuota(long outstandingCount,
            long retainedCount,
            long retainedBytes,
            long newPlanBytes)
        {
            if (outstandingCount < 0 ||
                retainedCount < 0 ||
                retainedBytes < 0 ||
                newPlanBytes < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "Provisioning-plan quota values cannot be negative.");
            }
            if (outstandingCount >= MaximumOutstandingPlansPerClient ||
                retainedCount >= MaximumRetainedPlansPerClient ||
                newPlanBytes > MaximumRetainedPlanBytesPerClient ||
                retainedBytes > MaximumRetainedPlanBytesPerClient - newPlanBytes)
            {
                throw new IntegrationProvisioningQuotaExceededException(
                    "This API connection has too many retained provisioning plans. Wait for existing plans to expire or contact an administrator.");
            }
        }

        /// <summary>
        /// Reads both JSON columns for the client's plan, or returns null when absent. Apply needs
        /// the request to re-authorize and to get the mode, ids and catalog.
        /// </summary>
        private StoredPlan LoadStoredPlan(Guid clientId, Guid planId)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(
                "SELECT RequestJson, PlanJson FROM dbo.IntegrationProvisioningPlan WHERE Id = @id AND ClientId = @clientId;",
                connection))
            {
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = planId;
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                connection.Open();
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (!reader.Read()) return null;
                    return new StoredPlan
                    {
                        Request = JsonConvert.DeserializeObject<IntegrationProvisioningRequest>(reader.GetString(0)),
                        Plan = JsonConvert.DeserializeObject<IntegrationProvisioningPlan>(reader.GetString(1))
                    };
                }
            }
        }

        /// <summary>
        /// Inserts a running operation for the key, or returns the existing one, inside a
        /// serializable transaction. UPDLOCK with HOLDLOCK on the lookup makes a concurrent caller
        /// with the same key wait, then find the first caller's row instead of inserting a
        /// duplicate. A found row with another fingerprint throws.
        /// </summary>
        private IntegrationProvisioningOperation ReserveOperation(Guid clientId, string idempotencyKey, string fingerprint, DateTime utcNow)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (var select = new SqlCommand(@"
SELECT Id, Kind, State, OutcomeKnown, ResultJson, ErrorCode, ErrorMessage, CreatedUtc, UpdatedUtc, RequestFingerprint
  FROM dbo.IntegrationOperation WITH (UPDLOCK, HOLDLOCK)
 WHERE ClientId = @clientId AND Kind = 'provisioning' AND ExternalIdempotencyKey = @key;", connection, transaction))
                    {
                        select.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                        select.Parameters.Add("@key", SqlDbType.VarChar, 200).Value = idempotencyKey;
                        using (var reader = select.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (reader.Read())
                            {
                                if (!string.Equals(reader.GetString(9), fingerprint, StringComparison.Ordinal))
                                    throw new InvalidOperationException("The idempotency key was already used for different work.");
                                var operation = ReadOperation(reader);
                                // The reader must be closed before Commit, since the connection
                                // cannot run another command while a reader is open on it.
                                reader.Close();
                                transaction.Commit();
                                return operation;
                            }
                        }
                    }
                    var id = Guid.NewGuid();
                    using (var insert = new SqlCommand(@"
INSERT dbo.IntegrationOperation
    (Id, ClientId, Kind, ExternalIdempotencyKey, RequestFingerprint, State, OutcomeKnown, AttemptCount, CreatedUtc, UpdatedUtc)
VALUES (@id, @clientId, 'provisioning', @key, @fingerprint, 'running', 0, 1, @now, @now);", connection, transaction))
                    {
                        insert.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = id;
                        insert.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                        insert.Parameters.Add("@key", SqlDbType.VarChar, 200).Value = idempotencyKey;
                        insert.Parameters.Add("@fingerprint", SqlDbType.Char, 64).Value = fingerprint;
                        insert.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                        insert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    // Returns the new row's values directly without rereading; Result, ErrorCode
                    // and ErrorMessage stay null.
                    return new IntegrationProvisioningOperation
                    {
                        OperationId = id,
                        Kind = "provisioning",
                        State = "running",
                        OutcomeKnown = false,
                        CreatedAtUtc = utcNow,
                        UpdatedAtUtc = utcNow
                    };
                }
            }
        }

        /// <summary>
        /// Marks the operation completed with the serialized result and clears any error left by an
        /// earlier failed attempt. It then returns the row as stored.
        /// </summary>
        private IntegrationProvisioningOperation CompleteOperation(Guid id, IntegrationProvisioningResult result, DateTime utcNow)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
UPDATE dbo.IntegrationOperation SET State = 'completed', OutcomeKnown = 1,
       ResultJson = @result, ErrorCode = NULL, ErrorMessage = NULL,
       UpdatedUtc = @now, CompletedUtc = @now WHERE Id = @id;", connection))
            {
                command.Parameters.Add("@result", SqlDbType.NVarChar, -1).Value = JsonConvert.SerializeObject(result);
                command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = id;
                connection.Open();
                command.ExecuteNonQuery();
            }
            return GetOperationById(id);
        }

        /// <summary>
        /// Records a failed attempt: the state becomes needs-attention and the attempt count goes
        /// up. The stored message is fixed text; the exception's details go only to the log.
        /// </summary>
        private void FailOperation(Guid id, Exception exception, DateTime utcNow)
        {
            try
            {
                LogHelper.Log(exception);
            }
            catch
            {
                // Logging must not replace the durable state update.
            }

            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
UPDATE dbo.IntegrationOperation SET State = 'needs-attention', OutcomeKnown = 1,
       ErrorCode = 'provisioning_apply_failed', ErrorMessage = @message,
       AttemptCount = AttemptCount + 1, UpdatedUtc = @now WHERE Id = @id;", connection))
            {
                command.Parameters.Add("@message", SqlDbType.NVarChar, 500).Value = "Content Central could not finish catalog setup. Review current catalog changes and retry the same operation.";
                command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = id;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Not filtered by client; Apply passes only ids it reserved or found for the current
        /// client.
        /// </summary>
        private IntegrationProvisioningOperation GetOperationById(Guid id)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
SELECT Id, Kind, State, OutcomeKnown, ResultJson, ErrorCode, ErrorMessage, CreatedUtc, UpdatedUtc
 FROM dbo.IntegrationOperation WHERE Id = @id;", connection))
            {
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = id;
                connection.Open();
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    return reader.Read() ? ReadOperation(reader) : null;
            }
        }

        /// <summary>
        /// Maps columns 0 to 8 in the order every operation SELECT in this class uses. Null
        /// ResultJson, ErrorCode or ErrorMessage become null.
        /// </summary>
        private static IntegrationProvisioningOperation ReadOperation(SqlDataReader reader)
        {
            return new IntegrationProvisioningOperation
            {
                OperationId = reader.GetGuid(0),
                Kind = reader.GetString(1),
                State = reader.GetString(2),
                OutcomeKnown = reader.GetBoolean(3),
                Result = reader.IsDBNull(4) ? null : JsonConvert.DeserializeObject<IntegrationProvisioningResult>(reader.GetString(4)),
                ErrorCode = reader.IsDBNull(5) ? null : reader.GetString(5),
                ErrorMessage = reader.IsDBNull(6) ? null : reader.GetString(6),
                CreatedAtUtc = reader.GetDateTime(7),
                UpdatedAtUtc = reader.GetDateTime(8)
            };
        }

        /// <summary>
        /// Returns the object id bound to an external object, or null when no binding exists. The
        /// key is client, installation, owner, kind and external id; apply always passes the job id
        /// as owner.
        /// </summary>
        private Guid? ReadBinding(Guid clientId, Guid installationId, Guid ownerId, string kind, Guid externalId)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
SELECT ContentCentralObjectId FROM dbo.IntegrationObjectBinding
 WHERE ClientId=@clientId AND InstallationId=@installationId AND ExternalOwnerId=@ownerId
   AND ExternalObjectKind=@kind AND ExternalObjectId=@externalId;", connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@installationId", SqlDbType.UniqueIdentifier).Value = installationId;
                command.Parameters.Add("@ownerId", SqlDbType.UniqueIdentifier).Value = ownerId;
                command.Parameters.Add("@kind", SqlDbType.VarChar, 32).Value = kind;
                command.Parameters.Add("@externalId", SqlDbType.UniqueIdentifier).Value = externalId;
                connection.Open();
                var value = command.ExecuteScalar();
                return value == null || value == DBNull.Value ? (Guid?)null : (Guid)value;
            }
        }

        /// <summary>
        /// Inserts a binding if none exists; writing the same pair again does nothing. A binding to
        /// a different object raises SQL error 51340, which surfaces as a SqlException and fails
        /// the apply.
        /// </summary>
        private void WriteBinding(Guid clientId, Guid installationId, Guid ownerId, string kind, Guid externalId, Guid remoteId)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(@"
IF EXISTS (SELECT 1 FROM dbo.IntegrationObjectBinding WHERE ClientId=@clientId AND InstallationId=@installationId AND ExternalOwnerId=@ownerId AND ExternalObjectKind=@kind AND ExternalObjectId=@externalId AND ContentCentralObjectId<>@remoteId)
    THROW 51340, 'A CapturePoint object is already bound to a different Content Central object.', 1;
IF NOT EXISTS (SELECT 1 FROM dbo.IntegrationObjectBinding WHERE ClientId=@clientId AND InstallationId=@installationId AND ExternalOwnerId=@ownerId AND ExternalObjectKind=@kind AND ExternalObjectId=@externalId)
    INSERT dbo.IntegrationObjectBinding (Id,ClientId,InstallationId,ExternalOwnerId,ExternalObjectKind,ExternalObjectId,ContentCentralObjectId,CreatedUtc)
    VALUES (NEWID(),@clientId,@installationId,@ownerId,@kind,@externalId,@remoteId,SYSUTCDATETIME());", connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@installationId", SqlDbType.UniqueIdentifier).Value = installationId;
                command.Parameters.Add("@ownerId", SqlDbType.UniqueIdentifier).Value = ownerId;
                command.Parameters.Add("@kind", SqlDbType.VarChar, 32).Value = kind;
                command.Parameters.Add("@externalId", SqlDbType.UniqueIdentifier).Value = externalId;
                command.Parameters.Add("@remoteId", SqlDbType.UniqueIdentifier).Value = remoteId;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Four kinds are always included. documents.search and documents.download are added only
        /// when the principal has those scopes, so a principal with only the download scope gets
        /// five kinds.
        /// </summary>
        internal static IList<string> ProvisionedCatalogAccessKinds(IntegrationPrincipal principal)
        {
            if (principal == null) throw new ArgumentNullException(nameof(principal));
            var kinds = new List<string>
            {
                "read",
                "documents.create",
                "schema.write",
                "filing.write"
            };
            if (principal.HasScope("documents.search"))
                kinds.Add("documents.search");
            if (principal.HasScope("documents.download"))
                kinds.Add("documents.download");
            return kinds;
        }

        /// <summary>
        /// Adds any missing catalog grants for the client, then sets the service user's permission
        /// on each given type. Existing permissions are overwritten with one fixed profile. Adding
        /// is allowed; view is on when search or download is in scope; search and download follow
        /// their scopes. Browse, edit, metadata edit, delete, share and type admin are off.
        /// </summary>
        private void EnsureCatalogGrants(IntegrationPrincipal principal,
            Guid catalogId,
            IEnumerable<Guid> documentTypeIds)
        {
            if (principal == null) throw new ArgumentNullException(nameof(principal));
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                foreach (var kind in ProvisionedCatalogAccessKinds(principal))
                {
                    using (var command = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM dbo.IntegrationClientCatalogGrant WHERE ClientId=@clientId AND CatalogId=@catalogId AND AccessKind=@access)
 INSERT dbo.IntegrationClientCatalogGrant (ClientId,CatalogId,AccessKind,CreatedUtc) VALUES (@clientId,@catalogId,@access,SYSUTCDATETIME());", connection))
                    {
                        command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = principal.ClientId;
                        command.Parameters.Add("@catalogId", SqlDbType.UniqueIdentifier).Value = catalogId;
                        command.Parameters.Add("@access", SqlDbType.VarChar, 32).Value = kind;
                        command.ExecuteNonQuery();
                    }
                }
            }

            // Permission saves for the service user run inside this scope; the catalog grants
            // above are written before it is opened.
            using (IntegrationClientManager.BeginServicePermissionWrite())
            {
                foreach (var documentTypeId in documentTypeIds)
                {
                    var permission = new DocTypePermission();
                    if (!permission.LoadByDocTypeAndGuid(
                        documentTypeId,
                        principal.ServiceUserId,
                        GuidType.User))
                    {
                        permission.AddNew();
                        permission.DocTypeId = documentTypeId;
                        permission.UserId = principal.ServiceUserId;
                        permission.TypeEnum = GuidType.User;
                    }
                    var viewSearchContent =
                        principal.HasScope("documents.search");
                    var viewDownloadContent =
                        principal.HasScope("documents.download");
                    permission.AllowDocView = viewSearchContent || viewDownloadContent;
                    permission.AllowDocSearch = viewSearchContent;
                    permission.AllowDocBrowse = false;
                    permission.AllowDocDownload = viewDownloadContent;
                    permission.AllowDocAdd = true;
                    permission.AllowDocEdit = false;
                    permission.AllowDocMetaEdit = false;
                    permission.AllowDocDelete = false;
                    permission.AllowDocShare = false;
                    permission.AllowDocTypeAdmin = false;
                    permission.Save();
                }
            }
        }

        /// <summary>
        /// Validates the request and normalizes it in place. It trims catalog, type and field names
        /// and replaces null collections and filing definitions with empty ones. It also enforces
        /// counts, lengths and uniqueness. CreatePlan serializes the normalized request, and Apply
        /// uses that stored copy without validating again.
        /// </summary>
        internal static void ValidateRequest(IntegrationProvisioningRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (request.InstallationId == Guid.Empty || request.JobId == Guid.Empty)
                throw new ArgumentException("Installation and job identifiers are required.");
            if (request.Mode != "create-new" && request.Mode != "bind-existing")
                throw new ArgumentException("Provisioning mode is not supported.");
            if (request.Mode == "create-new" &&
                (request.CatalogId.HasValue || string.IsNullOrWhiteSpace(request.CatalogName)))
            {
                throw new ArgumentException("A new catalog requires a name and cannot include a catalog id.");
            }
            if (request.Mode == "bind-existing" && !request.CatalogId.HasValue)
                throw new ArgumentException("Binding requires a target catalog.");
            // The 50-character limit applies to the trimmed name; the description is measured as
            // given.
            if (request.CatalogName != null && request.CatalogName.Trim().Length > 50)
                throw new ArgumentException("Catalog name cannot exceed 50 characters.");
            if (request.CatalogDescription != null && request.CatalogDescription.Length > 128)
                throw new ArgumentException("Catalog description cannot exceed 128 characters.");
            request.CatalogName = request.CatalogName == null ? null : request.CatalogName.Trim();
            request.DocumentTypes = request.DocumentTypes ?? new List<IntegrationProposedDocumentType>();
            // Allows 1 to 500 document types. A null list was replaced just above, so an absent
            // list fails here.
            if (request.DocumentTypes.Count < 1 || request.DocumentTypes.Count > 500)
                throw new ArgumentException("A proposal must contain between 1 and " +
                    500.ToString(
                        System.Globalization.CultureInfo.InvariantCulture) +
                    " document types.");
            if (request.DocumentTypes.Any(value =>
                value == null ||
                value.ExternalId == Guid.Empty ||
                string.IsNullOrWhiteSpace(value.Name) ||
                value.Name.Trim().Length > 50))
            {
                throw new ArgumentException("Every document type needs a unique id and a name of 50 characters or less.");
            }
            foreach (var documentType in request.DocumentTypes)
            {
                documentType.Name = documentType.Name.Trim();
            }
            // Type names are compared after trimming and ignoring case, so "Invoices" and "
            // invoices" clash.
            if (request.DocumentTypes.GroupBy(value => value.ExternalId).Any(group => group.Count() > 1))
                throw new ArgumentException("Document type identifiers must be unique.");
            if (request.DocumentTypes.GroupBy(
                value => value.Name,
                StringComparer.OrdinalIgnoreCase).Any(group => group.Count() > 1))
            {
                throw new ArgumentException("Document type names must be unique.");
            }
            // When binding, every type needs a RemoteId, and no two may point at the same remote
            // type.
            if (request.Mode == "bind-existing" &&
                (request.DocumentTypes.Any(value => !value.RemoteId.HasValue) ||
                    request.DocumentTypes.Where(value => value.RemoteId.HasValue)
                        .GroupBy(value => value.RemoteId.Value).Any(group => group.Count() > 1)))
            {
                throw new ArgumentException("Every bound document type must map to one unique Content Central document type.");
            }
            var allExternalIds = new HashSet<Guid>(
                request.DocumentTypes.Select(value => value.ExternalId));
            foreach (var documentType in request.DocumentTypes)
            {
                documentType.Fields = documentType.Fields ?? new List<IntegrationProposedField>();
                // A missing filing definition gets empty folder and file item lists.
                documentType.Filing = documentType.Filing ?? new IntegrationFilingDefinition
                {
                    FolderItems = new List<IntegrationFilingItem>(),
                    FileItems = new List<IntegrationFilingItem>()
                };
                documentType.Filing.FolderItems = documentType.Filing.FolderItems ?? new List<IntegrationFilingItem>();
                documentType.Filing.FileItems = documentType.Filing.FileItems ?? new List<IntegrationFilingItem>();
                if (documentType.Filing.EmptyFieldText == null ||
                    documentType.Filing.EmptyFieldText.Length > 50)
                    throw new ArgumentException("Folder empty-field text must be present and no longer than 50 characters.");
                // Must be exactly one character not listed by Path.GetInvalidFileNameChars: "_"
                // passes, while "/" fails.
                if (string.IsNullOrEmpty(documentType.Filing.InvalidCharacterReplacement) ||
                    documentType.Filing.InvalidCharacterReplacement.Length != 1 ||
                    System.IO.Path.GetInvalidFileNameChars().Contains(
                        documentType.Filing.InvalidCharacterReplacement[0]))
                {
                    throw new ArgumentException("The invalid-character replacement must be one filename-safe character.");
                }
                documentType.ExampleValues = documentType.ExampleValues ?? new Dictionary<Guid, string>();
                if (documentType.Filing.FolderItems.Count > 100 ||
                    documentType.Filing.FileItems.Count > 100)
                    throw new ArgumentException("Folder and filename rules cannot contain more than 100 items each.");
                if (documentType.Fields.Count > 500)
                    throw new ArgumentException("A document type cannot contain more than 500 fields.");
                if (documentType.Fields.Any(field =>
                    field == null ||
                    field.ExternalId == Guid.Empty ||
                    string.IsNullOrWhiteSpace(field.Name) ||
                    field.Name.Trim().Length > 50))
                {
                    throw new ArgumentException("Every field needs a unique id and a name of 50 characters or less.");
                }
                foreach (var field in documentType.Fields)
                {
                    field.Name = field.Name.Trim();
                }
                if (documentType.Fields.GroupBy(field => field.ExternalId).Any(group => group.Count() > 1))
                    throw new ArgumentException("Field identifiers must be unique within a document type.");
                if (documentType.Fields.GroupBy(
                    field => field.Name,
                    StringComparer.OrdinalIgnoreCase).Any(group => group.Count() > 1))
                {
                    throw new ArgumentException("Field names must be unique within a document type.");
                }
                // One set spans the whole proposal and is already seeded with every type id. A
                // field id that repeats any type id or any earlier field id fails, which keeps the
                // shared bindings map free of collisions.
                if (documentType.Fields.Any(field => !allExternalIds.Add(field.ExternalId)))
                    throw new ArgumentException("Document-type and field identifiers must be globally unique across the proposal.");
                // At most 500 examples per type. Each must be keyed to one of the type's own
                // fields, non-null and at most 10,000 characters.
                if (documentType.ExampleValues.Count > 500 ||
                    documentType.ExampleValues.Any(value =>
                        !documentType.Fields.Any(field => field.ExternalId == value.Key) ||
                        value.Value == null ||
                        value.Value.Length > 10000))
                    throw new ArgumentException("Example values must reference proposal fields and remain within supported limits.");
                if (request.Mode == "bind-existing" &&
                    (documentType.Fields.Any(field => !field.RemoteId.HasValue) ||
                     documentType.Fields.Where(field => field.RemoteId.HasValue)
                         .GroupBy(field => field.RemoteId.Value)
                         .Any(group => group.Count() > 1)))
                {
                    throw new ArgumentException("Every bound field must map to one unique Content Central field in its document type.");
                }
                foreach (var field in documentType.Fields)
                {
                    field.Choices = field.Choices ?? new List<string>();
                    // Only text, date, decimal and integer are accepted; MapFieldType folds them
                    // into three stored data types.
                    if (!(new[] { "text", "date", "decimal", "integer" }).Contains(field.ValueType))
                        throw new ArgumentException("Content Central does not support the proposed field value type.");
                    if (field.Multiple && field.LineItemGroupId != null)
                        throw new ArgumentException("A line-item cell cannot also be multi-select.");
                    if (field.MaximumLength != null && (field.MaximumLength < 1 || field.MaximumLength > 100000))
                        throw new ArgumentException("Field maximum length must be between 1 and 100000 characters.");
                    // Choices are checked for uniqueness ignoring case, so "Paid" and "paid"
                    // together fail.
                    if (field.Choices.Count > 1000 ||
                        field.Choices.Any(choice => choice == null || choice.Length > 500) ||
                        field.Choices.Distinct(StringComparer.OrdinalIgnoreCase).Count() != field.Choices.Count)
                        throw new ArgumentException("Field choices must be unique, non-null, and within supported limits.");
                }
                var fieldIds = new HashSet<Guid>(documentType.Fields.Select(field => field.ExternalId));
                // Folder and file items are checked together, but new-folder is allowed only among
                // folder items.
                foreach (var item in documentType.Filing.FolderItems.Concat(documentType.Filing.FileItems))
                {
                    if (item == null || !(new[] { "document-type", "field", "literal", "new-folder" }).Contains(item.Kind))
                        throw new ArgumentException("A filing rule contains an unsupported item.");
                    if (documentType.Filing.FileItems.Contains(item) && item.Kind == "new-folder")
                        throw new ArgumentException("Filename rules cannot contain new-folder items.");
                    if (item.Kind == "field" && (!item.FieldId.HasValue || !fieldIds.Contains(item.FieldId.Value)))
                        throw new ArgumentException("A filing rule references a field outside its document type.");
                    if (item.Kind == "literal" && (item.Literal == null || item.Literal.Length > 200))
                        throw new ArgumentException("Filing-rule literal text must be present and no longer than 200 characters.");
                    if (item.MaximumCharacters != null && (item.MaximumCharacters < 1 || item.MaximumCharacters > 255))
                        throw new ArgumentException("A filing-rule character limit must be between 1 and 255.");
                    // The date part must be absent, none, year, month or day.
                    if (!(new[] { null, "none", "year", "month", "day" }).Contains(item.DatePart))
                        throw new ArgumentException("A filing rule contains an unsupported date part.");
                }
            }
            // Totals across the whole proposal: at most 20,000 choices and at most 5,000 fields.
            if (request.DocumentTypes.SelectMany(value => value.Fields)
                .Sum(field => (long)field.Choices.Count) > 20000L)
                throw new ArgumentException("The proposal contains too many total field choices.");
            if (request.DocumentTypes.Sum(value => (long)value.Fields.Count) >
                MaximumRetainedPlansPerClient)
                throw new ArgumentException("A proposal cannot contain more than " +
                    MaximumRetainedPlansPerClient.ToString(
                        System.Globalization.CultureInfo.InvariantCulture) +
                    " total fields.");
            // Runs last, once every collection is non-null.
            EnsureProposalTextWithinBounds(ProposalTextCharacters(request));
        }

        internal static void EnsureProposalTextWithinBounds(long textCharacters)
        {
            if (textCharacters < 0 || textCharacters > MaximumProposalTextCharacters)
                throw new ArgumentException("The provisioning proposal contains too much text.");
        }

        /// <summary>
        /// Sums the lengths of the proposal's free-text strings and skips null entries, so it works
        /// on an unvalidated request. For example, mode "create-new" and catalog name "Invoices"
        /// add 10 + 8 = 18 before any type is counted.
        /// </summary>
        internal static long ProposalTextCharacters(IntegrationProvisioningRequest request)
        {
            if (request == null) return 0;
            long total = StringLength(request.Mode) +
                StringLength(request.CatalogName) +
                StringLength(request.CatalogDescription) +
                StringLength(request.ExpectedSchemaRevision);
            foreach (var documentType in request.DocumentTypes ??
                Enumerable.Empty<IntegrationProposedDocumentType>())
            {
                if (documentType == null) continue;
                total += StringLength(documentType.Name);
                foreach (var field in documentType.Fields ??
                    Enumerable.Empty<IntegrationProposedField>())
                {
                    if (field == null) continue;
                    total += StringLength(field.Name) + StringLength(field.ValueType);
                    foreach (var choice in field.Choices ?? Enumerable.Empty<string>())
                        total += StringLength(choice);
                }
                foreach (var example in documentType.ExampleValues ??
                    new Dictionary<Guid, string>())
                {
                    total += StringLength(example.Value);
                }
                var filing = documentType.Filing;
                if (filing != null)
                {
                    total += StringLength(filing.EmptyFieldText) +
                        StringLength(filing.InvalidCharacterReplacement);
                    foreach (var item in (filing.FolderItems ??
                        Enumerable.Empty<IntegrationFilingItem>())
                        .Concat(filing.FileItems ?? Enumerable.Empty<IntegrationFilingItem>()))
                    {
                        if (item == null) continue;
                        total += StringLength(item.Kind) +
                            StringLength(item.Literal) +
                            StringLength(item.DatePart);
                    }
                }
            }
            return total;
        }

        private static int StringLength(string value)
        {
            return value == null ? 0 : value.Length;
        }

        /// <summary>
        /// Every mode needs the documents.create scope. Creating a catalog also needs the full
        /// provisioning scope bundle. Binding needs the catalogs.read scope plus read and
        /// documents.create grants on the target catalog. Called from both CreatePlan and Apply.
        /// </summary>
        private static void EnsureAuthorized(IntegrationPrincipal principal, IntegrationProvisioningRequest request)
        {
            if (principal == null) throw new ArgumentNullException(nameof(principal));
            if (!principal.HasScope("documents.create")) throw new UnauthorizedAccessException("This connection cannot add documents.");
            if (request.Mode == "create-new")
            {
                if (!IntegrationScopes.HasCompleteProvisioningBundle(principal.Scopes))
                    throw new UnauthorizedAccessException("This connection cannot provision complete catalogs.");
            }
            else if (!principal.HasScope("catalogs.read") ||
                     !principal.HasCatalogGrant(request.CatalogId.Value, "read") ||
                     !principal.HasCatalogGrant(request.CatalogId.Value, "documents.create"))
            {
                throw new UnauthorizedAccessException("This connection cannot bind and add documents to that catalog.");
            }
        }

        /// <summary>
        /// date maps to Date, decimal and integer to Numeric, and anything else to Text. Integer
        /// and decimal are told apart only by DecimalLength.
        /// </summary>
        private static DocTypeFieldDataType MapFieldType(string value)
        {
            return value == "date"
                ? DocTypeFieldDataType.Date
                : value == "decimal" || value == "integer"
                    ? DocTypeFieldDataType.Numeric
                    : DocTypeFieldDataType.Text;
        }

        /// <summary>
        /// Unknown kinds throw; ValidateRequest limits the kinds before this runs.
        /// </summary>
        private static DocTypeFolderBuildItemType MapFolderKind(string value)
        {
            if (value == "document-type") return DocTypeFolderBuildItemType.DocumentType;
            if (value == "field") return DocTypeFolderBuildItemType.Field;
            if (value == "literal") return DocTypeFolderBuildItemType.Text;
            if (value == "new-folder") return DocTypeFolderBuildItemType.NewFolder;
            throw new ArgumentException("Unsupported folder filing item.");
        }

        /// <summary>
        /// Has no new-folder mapping, in line with ValidateRequest refusing new-folder in filename
        /// rules.
        /// </summary>
        private static DocTypeFileBuildItemType MapFileKind(string value)
        {
            if (value == "document-type") return DocTypeFileBuildItemType.DocumentType;
            if (value == "field") return DocTypeFileBuildItemType.Field;
            if (value == "literal") return DocTypeFileBuildItemType.Text;
            throw new ArgumentException("Unsupported filename filing item.");
        }

        /// <summary>
        /// Literal items keep their text. Every other kind stores a date-part marker, or empty text
        /// when none applies; a field item with DatePart month stores (2).
        /// </summary>
        private static string MarkerOrLiteral(IntegrationFilingItem item)
        {
            if (item.Kind == "literal") return item.Literal ?? string.Empty;
            return item.DatePart == "year" ? "(1)" : item.DatePart == "month" ? "(2)" : item.DatePart == "day" ? "(3)" : string.Empty;
        }

        /// <summary>
        /// Pairs the deserialized request and plan read from one stored row.
        /// </summary>
        private sealed class StoredPlan
        {
            public IntegrationProvisioningRequest Request;
            public IntegrationProvisioningPlan Plan;
        }
    }
}
