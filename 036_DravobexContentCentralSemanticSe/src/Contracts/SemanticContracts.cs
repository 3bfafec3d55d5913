/*
 * Defines the request and response shapes exchanged with the semantic search service: health and
 * admin status, candidate retrieval with per-intent rankings, authorized passage lookup, document
 * indexing, catalog reconciliation, backfill scheduling, failed-job operations, capacity
 * benchmarking and component activation descriptors. Nearly every string and list is initialized
 * to an empty value, so an unset field reads as empty rather than null, and the nullable
 * exceptions are noted where they appear. Contracts that carry a ProtocolVersion default it to 1,
 * except the health response. The only computed logic is SemanticCandidate.CosineSimilarity and
 * SemanticLifecyclePolicy.Plan, which turns an immutable SemanticLifecycleSnapshot into an ordered
 * list of start or stop actions.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.SemanticSearch.Contracts
{
    /// <summary>
    /// Health snapshot of the service; unlike the request contracts, ProtocolVersion has no
    /// initializer here and stays 0 unless the sender sets it.
    /// </summary>
    public sealed class SemanticHealthResponse
    {
        public int ProtocolVersion { get; set; }
        public SemanticServiceState State { get; set; }
        public string StatusCode { get; set; } = string.Empty;
        public string ActiveGenerationId { get; set; } = string.Empty;
        public SemanticTier Tier { get; set; }
        public bool GpuActive { get; set; }
        /// <summary>
        /// Document counters are long values split by indexing state: indexed, pending and failed.
        /// </summary>
        public long IndexedDocuments { get; set; }
        public long PendingDocuments { get; set; }
        public long FailedDocuments { get; set; }
        public DateTimeOffset CheckedAtUtc { get; set; }
    }

    /// <summary>
    /// Query for semantic candidates, optionally narrowed by catalog, document type, document and
    /// folder prefix.
    /// </summary>
    public sealed class SemanticCandidateRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public string RequestId { get; set; } = string.Empty;
        public string Query { get; set; } = string.Empty;
        /// <summary>
        /// The three Guid filter lists default to empty arrays rather than null.
        /// </summary>
        public IReadOnlyList<Guid> CatalogIds { get; set; } = Array.Empty<Guid>();
        public IReadOnlyList<Guid> DocumentTypeIds { get; set; } = Array.Empty<Guid>();
        public IReadOnlyList<Guid> DocumentIds { get; set; } = Array.Empty<Guid>();
        /// <summary>
        /// FolderPathPrefix and GenerationId have no initializer, so they are null when unset,
        /// unlike the other strings in this class.
        /// </summary>
        public string FolderPathPrefix { get; set; }
        /// <summary>
        /// Defaults to 300 candidates when the caller does not set a count.
        /// </summary>
        public int CandidateCount { get; set; } = 300;
        public string GenerationId { get; set; }
    }

    /// <summary>
    /// One retrieved candidate: the document, the passage that matched, its semantic rank and
    /// cosine distance, and optional lexical ranking data.
    /// </summary>
    public sealed class SemanticCandidate
    {
        public Guid DocumentId { get; set; }
        public Guid PassageId { get; set; }
        public int SemanticRank { get; set; }
        /// <summary>
        /// Example: Distance 0.25 gives CosineSimilarity 0.75; since cosine distance spans 0 to 2,
        /// the similarity spans 1 down to -1.
        /// </summary>
        public float Distance { get; set; }
        /// <summary>
        /// Distance is a cosine distance, so the similarity is its complement.
        /// </summary>
        public double CosineSimilarity => 1d - Distance;
        /// <summary>
        /// LexicalRank and LexicalPassageId are nullable, so a candidate can carry a semantic rank
        /// with no lexical rank or lexical passage.
        /// </summary>
        public int? LexicalRank { get; set; }
        public Guid? LexicalPassageId { get; set; }
        public int CompleteMatchTermCount { get; set; }
        /// <summary>
        /// Defaults to an empty array, so readers can enumerate it without a null check unless a
        /// sender assigns null.
        /// </summary>
        public IReadOnlyList<Guid> SupportingPassageIds { get; set; } = Array.Empty<Guid>();
    }

    /// <summary>
    /// Candidate answer for one query, with the generation it came from, timing in milliseconds and
    /// whether the candidate limit was hit.
    /// </summary>
    public sealed class SemanticCandidateResponse
    {
        public int ProtocolVersion { get; set; } = 1;
        public string GenerationId { get; set; } = string.Empty;
        public IReadOnlyList<SemanticCandidate> Candidates { get; set; } = Array.Empty<SemanticCandidate>();
        public int QueryEmbeddingMilliseconds { get; set; }
        public int RetrievalMilliseconds { get; set; }
        public bool CandidateLimitReached { get; set; }
        /// <summary>
        /// IntentCount starts at 1 and IsMultiIntent at false, so a response built without intent
        /// data describes a single-intent query.
        /// </summary>
        public int IntentCount { get; set; } = 1;
        public bool IsMultiIntent { get; set; }
        /// <summary>
        /// No initializer: null unless a calibration is supplied, so readers must check it before
        /// using its thresholds.
        /// </summary>
        public SemanticRelevanceCalibration RelevanceCalibration { get; set; }
        /// <summary>
        /// Per-intent candidate lists, each tagged with index, text, role and ordinal; empty by
        /// default.
        /// </summary>
        public IReadOnlyList<SemanticIntentRanking> IntentRankings { get; set; } = Array.Empty<SemanticIntentRanking>();
    }

    /// <summary>
    /// Holds the same two similarity thresholds and best-result cap as
    /// ComponentActivationCalibration, plus the generation, profile, retrieval contract, component
    /// contract hash, embedding profile and vector contract identifiers.
    /// </summary>
    public sealed class SemanticRelevanceCalibration
    {
        public string GenerationId { get; set; } = string.Empty;
        public string ProfileId { get; set; } = string.Empty;
        public string RetrievalContractId { get; set; } = string.Empty;
        public string ComponentContractSha256 { get; set; } = string.Empty;
        public string EmbeddingProfileId { get; set; } = string.Empty;
        public string VectorContractId { get; set; } = string.Empty;
        public double BestMinimumSimilarity { get; set; }
        public double StrongMinimumSimilarity { get; set; }
        public int MaximumBestResults { get; set; }
    }

    public sealed class SemanticIntentRanking
    {
        public int IntentIndex { get; set; }
        public string IntentText { get; set; } = string.Empty;
        /// <summary>
        /// "primary" for the intent that ranks the whole query by meaning; other roles name the
        /// specialist intents. Ordinal orders intents of the same role.
        /// </summary>
        public string Role { get; set; } = string.Empty;
        public int Ordinal { get; set; }
        public IReadOnlyList<SemanticCandidate> Candidates { get; set; } = Array.Empty<SemanticCandidate>();
    }

    /// <summary>
    /// Asks for passage content by document and passage pair within one generation; the key list
    /// defaults to an empty array.
    /// </summary>
    public sealed class AuthorizedPassageRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public string GenerationId { get; set; } = string.Empty;
        public IReadOnlyList<AuthorizedPassageKey> Passages { get; set; } = Array.Empty<AuthorizedPassageKey>();
    }

    /// <summary>
    /// Document and passage pair naming one passage; the parameterless constructor leaves both
    /// Guids at Guid.Empty, while the two-argument one sets both at once.
    /// </summary>
    public sealed class AuthorizedPassageKey
    {
        public AuthorizedPassageKey()
        {
        }

        public AuthorizedPassageKey(Guid documentId, Guid passageId)
        {
            DocumentId = documentId;
            PassageId = passageId;
        }

        public Guid DocumentId { get; set; }
        public Guid PassageId { get; set; }
    }

    /// <summary>
    /// Passage returned for a key: its ordinal, text, and the optional page number and distance.
    /// </summary>
    public sealed class AuthorizedPassage
    {
        public Guid DocumentId { get; set; }
        public Guid PassageId { get; set; }
        public int Ordinal { get; set; }
        /// <summary>
        /// Nullable, so a passage can come back without a page number.
        /// </summary>
        public int? PageNumber { get; set; }
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Cosine distance of the passage to the query, when the service scored it.
        /// </summary>
        public double? Distance { get; set; }
    }

    public sealed class AuthorizedPassageResponse
    {
        public IReadOnlyList<AuthorizedPassage> Passages { get; set; } = Array.Empty<AuthorizedPassage>();
    }

    /// <summary>
    /// Document submitted for indexing: identity and version, catalog, type and folder placement,
    /// body text, descriptive name and value fields, source modification time, and a backfill flag
    /// that defaults to false.
    /// </summary>
    public sealed class SemanticIndexDocumentRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public Guid EventId { get; set; }
        public Guid DocumentId { get; set; }
        public Guid DocumentVersionId { get; set; }
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public string FolderPath { get; set; } = string.Empty;
        public string BodyText { get; set; } = string.Empty;
        public IReadOnlyList<SemanticFieldValue> DescriptiveFields { get; set; } = Array.Empty<SemanticFieldValue>();
        public DateTimeOffset SourceModifiedAtUtc { get; set; }
        public bool IsBackfill { get; set; }
    }

    public sealed class SemanticFieldValue
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// Acknowledgement of an index request: the job id, the content hash and whether the indexed
    /// content was already current.
    /// </summary>
    public sealed class SemanticIndexAcceptedResponse
    {
        public Guid JobId { get; set; }
        public string ContentHash { get; set; } = string.Empty;
        public bool AlreadyCurrent { get; set; }
    }

    /// <summary>
    /// One page of document ids for the catalog inventory run identified by RunId and CatalogId.
    /// </summary>
    public sealed class SemanticCatalogInventoryPageRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public Guid RunId { get; set; }
        public Guid CatalogId { get; set; }
        public IReadOnlyList<Guid> DocumentIds { get; set; } = Array.Empty<Guid>();
    }

    /// <summary>
    /// Carries the same RunId and CatalogId as the inventory pages; the matching response reports
    /// how many documents were deleted.
    /// </summary>
    public sealed class SemanticCatalogReconciliationRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public Guid RunId { get; set; }
        public Guid CatalogId { get; set; }
    }

    public sealed class SemanticCatalogReconciliationResponse
    {
        public int DeletedDocuments { get; set; }
    }

    /// <summary>
    /// Reconciles several catalogs at once; the response counts both deleted documents and
    /// cancelled jobs.
    /// </summary>
    public sealed class SemanticCatalogSetReconciliationRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public IReadOnlyList<Guid> CatalogIds { get; set; } = Array.Empty<Guid>();
        /// <summary>
        /// No initializer, so it holds the default DateTimeOffset value unless the sender sets it.
        /// </summary>
        public DateTimeOffset InventoryStartedAtUtc { get; set; }
    }

    public sealed class SemanticCatalogSetReconciliationResponse
    {
        public int DeletedDocuments { get; set; }
        public int CancelledJobs { get; set; }
    }

    /// <summary>
    /// Admin view: unprefixed counters describe the active generation, Candidate-prefixed fields
    /// mirror them for a candidate generation, and Rollback-prefixed fields describe a rollback
    /// generation.
    /// </summary>
    public sealed class SemanticAdminStatusResponse
    {
        public SemanticServiceState State { get; set; }
        public string RuntimeStatusCode { get; set; } = string.Empty;
        public string ActiveGenerationId { get; set; } = string.Empty;
        public string ConfiguredGenerationId { get; set; } = string.Empty;
        public string ActiveComponentId { get; set; } = string.Empty;
        public string ActiveComponentVersion { get; set; } = string.Empty;
        public SemanticTier Tier { get; set; }
        public bool GpuActive { get; set; }
        public bool IsPaused { get; set; }
        public long Pending { get; set; }
        public long Active { get; set; }
        public long Failed { get; set; }
        public long DeadLettered { get; set; }
        public long Completed { get; set; }
        public long IndexedDocuments { get; set; }
        public long IndexedPassages { get; set; }
        public double DocumentsPerHour { get; set; }
        public long ThroughputSampleDocuments { get; set; }
        public double ThroughputSampleSeconds { get; set; }
        /// <summary>
        /// Nullable, so the remaining-time estimate can be absent.
        /// </summary>
        public long? EstimatedSecondsRemaining { get; set; }
        public DateTimeOffset? OldestPendingAtUtc { get; set; }
        public long CatalogReconciliationsCollecting { get; set; }
        public long CatalogReconciliationsCompletedLast24Hours { get; set; }
        public DateTimeOffset? OldestCatalogReconciliationAtUtc { get; set; }
        public bool ConfiguredGenerationIsActive { get; set; }
        public string CandidateGenerationId { get; set; } = string.Empty;
        public string CandidateComponentId { get; set; } = string.Empty;
        public string CandidateComponentVersion { get; set; } = string.Empty;
        public string CandidatePredecessorGenerationId { get; set; } = string.Empty;
        public string CandidateStateCode { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, unlike Tier, so the candidate tier can be left unset; RollbackTier follows the
        /// same rule.
        /// </summary>
        public SemanticTier? CandidateTier { get; set; }
        public bool CandidateRuntimeReady { get; set; }
        public bool CandidateGpuActive { get; set; }
        public long CandidatePending { get; set; }
        public long CandidateActive { get; set; }
        public long CandidateFailed { get; set; }
        public long CandidateDeadLettered { get; set; }
        public long CandidateIndexedDocuments { get; set; }
        public long CandidateIndexedPassages { get; set; }
        public double CandidateDocumentsPerHour { get; set; }
        public long CandidateThroughputSampleDocuments { get; set; }
        public double CandidateThroughputSampleSeconds { get; set; }
        public long? CandidateEstimatedSecondsRemaining { get; set; }
        public DateTimeOffset? CandidateOldestPendingAtUtc { get; set; }
        public string RollbackGenerationId { get; set; } = string.Empty;
        public string RollbackComponentId { get; set; } = string.Empty;
        public string RollbackComponentVersion { get; set; } = string.Empty;
        public SemanticTier? RollbackTier { get; set; }
        public bool RollbackRuntimeReady { get; set; }
        public IReadOnlyList<SemanticProtectedComponentReference> ProtectedComponents { get; set; } = Array.Empty<SemanticProtectedComponentReference>();
        public int CpuThreads { get; set; }
        public int MaxCpuThreads { get; set; }
        /// <summary>
        /// No initializer, so it is null until a benchmark result is supplied, while
        /// QueryDiagnostics and BackfillSchedule start as new empty objects.
        /// </summary>
        public SemanticCapacityBenchmarkResponse CapacityBenchmark { get; set; }
        public string IndexConsistencyStatusCode { get; set; } = string.Empty;
        public DateTimeOffset? IndexConsistencyVerifiedAtUtc { get; set; }
        /// <summary>
        /// Six timings split the last interactive query embedding into gate, runtime,
        /// serialization, send, read and normalization phases, each in whole milliseconds.
        /// </summary>
        public int LastInteractiveEmbeddingGateMilliseconds { get; set; }
        public int LastInteractiveEmbeddingRuntimeMilliseconds { get; set; }
        public int LastInteractiveEmbeddingSerializationMilliseconds { get; set; }
        public int LastInteractiveEmbeddingSendMilliseconds { get; set; }
        public int LastInteractiveEmbeddingReadMilliseconds { get; set; }
        public int LastInteractiveEmbeddingNormalizationMilliseconds { get; set; }
        public bool QueryPipelineReady { get; set; }
        public SemanticQueryDiagnosticHistory QueryDiagnostics { get; set; } = new SemanticQueryDiagnosticHistory();
        public SemanticBackfillScheduleResponse BackfillSchedule { get; set; } = new SemanticBackfillScheduleResponse();
        public long BackfillPending { get; set; }
        public long BackfillActive { get; set; }
    }
    /// <summary>
    /// Schedule change: a mode, a days-of-week mask, and start and end minutes in local time; every
    /// field defaults to an empty string or 0.
    /// </summary>
    public sealed class SemanticBackfillScheduleRequest
    {
        public string Mode { get; set; } = string.Empty;
        public int DaysOfWeekMask { get; set; }
        public int StartMinuteLocal { get; set; }
        public int EndMinuteLocal { get; set; }
    }

    /// <summary>
    /// Mode defaults to "unconfigured" and IsConfigured to false, so a newly built response reads
    /// as having no schedule; the server time zone id and display name are reported alongside the
    /// local minutes.
    /// </summary>
    public sealed class SemanticBackfillScheduleResponse
    {
        public string Mode { get; set; } = "unconfigured";
        public int DaysOfWeekMask { get; set; }
        public int StartMinuteLocal { get; set; }
        public int EndMinuteLocal { get; set; }
        public bool IsConfigured { get; set; }
        public bool IsOpen { get; set; }
        /// <summary>
        /// NextOpenAtUtc and CurrentWindowClosesAtUtc are nullable, so either can be left unset.
        /// </summary>
        public DateTimeOffset? NextOpenAtUtc { get; set; }
        public DateTimeOffset? CurrentWindowClosesAtUtc { get; set; }
        public string ServerTimeZoneId { get; set; } = string.Empty;
        public string ServerTimeZoneDisplayName { get; set; } = string.Empty;
        public DateTimeOffset? UpdatedAtUtc { get; set; }
    }

    /// <summary>
    /// Backfill admission answer; NextAllowedAtUtc is nullable and can be left unset.
    /// </summary>
    public sealed class SemanticBackfillAdmissionResponse
    {
        public bool Allowed { get; set; }
        public DateTimeOffset? NextAllowedAtUtc { get; set; }
        public string StatusCode { get; set; } = string.Empty;
    }
    /// <summary>
    /// Query timing history grouped into buckets, with its retention in hours and a count of
    /// samples dropped since service start.
    /// </summary>
    public sealed class SemanticQueryDiagnosticHistory
    {
        public int RetentionHours { get; set; }
        public long DroppedSamplesSinceServiceStart { get; set; }
        public IReadOnlyList<SemanticQueryDiagnosticBucket> Buckets { get; set; } = Array.Empty<SemanticQueryDiagnosticBucket>();
    }

    /// <summary>
    /// Aggregates for one bucket: sample count, averages as doubles and maxima as whole
    /// milliseconds for embedding, retrieval and total time.
    /// </summary>
    public sealed class SemanticQueryDiagnosticBucket
    {
        public DateTimeOffset BucketStartedAtUtc { get; set; }
        public long SampleCount { get; set; }
        public double AverageEmbeddingMilliseconds { get; set; }
        public int MaximumEmbeddingMilliseconds { get; set; }
        public double AverageRetrievalMilliseconds { get; set; }
        public int MaximumRetrievalMilliseconds { get; set; }
        public double AverageTotalMilliseconds { get; set; }
        public int MaximumTotalMilliseconds { get; set; }
        public string FallbackReasonCode { get; set; } = string.Empty;
    }

    public sealed class SemanticProtectedComponentReference
    {
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
    }

    public sealed class SemanticFailedJobSummary
    {
        public Guid JobId { get; set; }
        public Guid DocumentId { get; set; }
        /// <summary>
        /// Defaults to "embedding" when the stage is not set.
        /// </summary>
        public string StageCode { get; set; } = "embedding";
        public string ErrorCode { get; set; } = string.Empty;
        public int AttemptCount { get; set; }
        public DateTimeOffset UpdatedAtUtc { get; set; }
    }

    public sealed class SemanticFailedJobsResponse
    {
        public IReadOnlyList<SemanticFailedJobSummary> Jobs { get; set; } = Array.Empty<SemanticFailedJobSummary>();
    }

    /// <summary>
    /// List of job ids to act on; the matching response reports how many changed.
    /// </summary>
    public sealed class SemanticJobOperationRequest
    {
        public IReadOnlyList<Guid> JobIds { get; set; } = Array.Empty<Guid>();
    }

    public sealed class SemanticJobOperationResponse
    {
        public int Changed { get; set; }
    }

    /// <summary>
    /// Component removal result, including bytes released and generations removed.
    /// </summary>
    public sealed class SemanticComponentRemovalResponse
    {
        public bool Removed { get; set; }
        public bool AlreadyAbsent { get; set; }
        public bool CleanupPending { get; set; }
        public long ReleasedBytes { get; set; }
        public int RemovedGenerations { get; set; }
    }

    public sealed class SemanticCapacityBenchmarkDocument
    {
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 1 page per sample document.
        /// </summary>
        public int Pages { get; set; } = 1;
    }

    /// <summary>
    /// Benchmark input: sample documents, a CPU thread count, totals for the whole corpus and a
    /// target run time that defaults to 300 seconds.
    /// </summary>
    public sealed class SemanticCapacityBenchmarkRequest
    {
        public int ProtocolVersion { get; set; } = 1;
        public int CpuThreads { get; set; }
        public IReadOnlyList<SemanticCapacityBenchmarkDocument> Documents { get; set; } = Array.Empty<SemanticCapacityBenchmarkDocument>();
        public long TotalDocuments { get; set; }
        public long TotalPages { get; set; }
        public int TargetSeconds { get; set; } = 300;
        public double SourcePreparationSeconds { get; set; }
    }

    /// <summary>
    /// Benchmark result: throughput per hour for documents, pages and passages, remaining work, and
    /// a low and high estimate in seconds with a confidence code.
    /// </summary>
    public sealed class SemanticCapacityBenchmarkResponse
    {
        public int CpuThreads { get; set; }
        public bool GpuActive { get; set; }
        public long TotalDocuments { get; set; }
        public long TotalPages { get; set; }
        public DateTimeOffset MeasuredAtUtc { get; set; }
        public long SampleDocuments { get; set; }
        public long SamplePages { get; set; }
        public long SamplePassages { get; set; }
        public double ElapsedSeconds { get; set; }
        public double DocumentsPerHour { get; set; }
        public double PagesPerHour { get; set; }
        public double PassagesPerHour { get; set; }
        public long RemainingDocuments { get; set; }
        public long RemainingPages { get; set; }
        public long LowEstimatedSeconds { get; set; }
        public long HighEstimatedSeconds { get; set; }
        public string ConfidenceCode { get; set; } = string.Empty;
        public bool AllocationApplied { get; set; }
    }


    public sealed class ActivateGenerationRequest
    {
        public string GenerationId { get; set; } = string.Empty;
        public string ExpectedActiveGenerationId { get; set; } = string.Empty;
    }

    public sealed class SemanticGenerationPreparationResponse
    {
        public string GenerationId { get; set; } = string.Empty;
        public string StateCode { get; set; } = string.Empty;
        public string PredecessorGenerationId { get; set; } = string.Empty;
        public SemanticTier Tier { get; set; }
    }

    /// <summary>
    /// Immutable: each flag is set once by the constructor and has only a getter, unlike the
    /// settable contracts above.
    /// </summary>
    public sealed class SemanticLifecycleSnapshot
    {
        public SemanticLifecycleSnapshot(
            bool componentInstalled,
            bool administratorEnabled,
            bool postgreSqlRunning,
            bool semanticServiceRunning,
            bool workerRunning)
        {
            ComponentInstalled = componentInstalled;
            AdministratorEnabled = administratorEnabled;
            PostgreSqlRunning = postgreSqlRunning;
            SemanticServiceRunning = semanticServiceRunning;
            WorkerRunning = workerRunning;
        }
        public bool ComponentInstalled { get; }
        public bool AdministratorEnabled { get; }
        public bool PostgreSqlRunning { get; }
        public bool SemanticServiceRunning { get; }
        public bool WorkerRunning { get; }
    }

    public static class SemanticLifecyclePolicy
    {
        /// <summary>
        /// Returns only the actions needed to reach the target state, so a snapshot already in that
        /// state yields an empty list; a null snapshot throws NullReferenceException on the first
        /// property read.
        /// </summary>
        public static IReadOnlyList<SemanticLifecycleAction> Plan(SemanticLifecycleSnapshot snapshot)
        {
            var actions = new List<SemanticLifecycleAction>();
            // Missing either the install or the administrator switch means everything must stop.
            // Example: installed but disabled with all three running yields StopWorker,
            // StopSemanticService, StopPostgreSqlService in that order.
            if (!snapshot.ComponentInstalled || !snapshot.AdministratorEnabled)
            {
                if (snapshot.WorkerRunning) actions.Add(SemanticLifecycleAction.StopWorker);
                if (snapshot.SemanticServiceRunning) actions.Add(SemanticLifecycleAction.StopSemanticService);
                if (snapshot.PostgreSqlRunning) actions.Add(SemanticLifecycleAction.StopPostgreSqlService);
                // Returning here keeps start actions out of a stop plan.
                return actions;
            }
            // Starts run in the reverse of the stop order: database, semantic service, then
            // worker. Example: installed and enabled with PostgreSQL down, the service up and the
            // worker down yields StartPostgreSqlService then StartWorker.
            if (!snapshot.PostgreSqlRunning) actions.Add(SemanticLifecycleAction.StartPostgreSqlService);
            if (!snapshot.SemanticServiceRunning) actions.Add(SemanticLifecycleAction.StartSemanticService);
            if (!snapshot.WorkerRunning) actions.Add(SemanticLifecycleAction.StartWorker);
            return actions;
        }
    }

    /// <summary>
    /// Activation descriptor: catalog sequence, channel and hash, signing key id, the chosen
    /// component and its dependencies; SelectedComponent starts as a new empty component rather
    /// than null.
    /// </summary>
    public sealed class ComponentActivationDescriptor
    {
        public int SchemaVersion { get; set; }
        public long CatalogSequence { get; set; }
        public string CatalogChannel { get; set; } = string.Empty;
        public string CatalogSha256 { get; set; } = string.Empty;
        public string SigningKeyId { get; set; } = string.Empty;
        public ComponentActivationComponent SelectedComponent { get; set; } = new ComponentActivationComponent();
        public IReadOnlyList<ComponentActivationComponent> Dependencies { get; set; } = Array.Empty<ComponentActivationComponent>();
    }

    /// <summary>
    /// Component record with hashes, contract ids, embedding settings, probe details and file list;
    /// EmbeddingDimensions and MaximumContextTokens are nullable, and RelevanceCalibration is null
    /// unless supplied.
    /// </summary>
    public sealed class ComponentActivationComponent
    {
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public int ProtocolVersion { get; set; }
        public string ArchiveSha256 { get; set; } = string.Empty;
        public string ReceiptSha256 { get; set; } = string.Empty;
        public string ComponentContractSha256 { get; set; } = string.Empty;
        public string ComponentType { get; set; } = string.Empty;
        public string CapabilityId { get; set; } = string.Empty;
        public string TierId { get; set; } = string.Empty;
        public string Architecture { get; set; } = string.Empty;
        public string RuntimeContractId { get; set; } = string.Empty;
        public string DataContractId { get; set; } = string.Empty;
        public string VectorContractId { get; set; } = string.Empty;
        public string EmbeddingProfileId { get; set; } = string.Empty;
        public int? EmbeddingDimensions { get; set; }
        public int? MaximumContextTokens { get; set; }
        public string ArtifactVariantId { get; set; } = string.Empty;
        public ComponentActivationCalibration RelevanceCalibration { get; set; }
        public string ProbeKind { get; set; } = string.Empty;
        public string ProbeContractId { get; set; } = string.Empty;
        public string ProbePath { get; set; } = string.Empty;
        public IReadOnlyList<ComponentActivationFile> Files { get; set; } = Array.Empty<ComponentActivationFile>();
    }

    /// <summary>
    /// Same three threshold and cap values that SemanticRelevanceCalibration exposes on a candidate
    /// response.
    /// </summary>
    public sealed class ComponentActivationCalibration
    {
        public string ProfileId { get; set; } = string.Empty;
        public string RetrievalContractId { get; set; } = string.Empty;
        public double BestMinimumSimilarity { get; set; }
        public double StrongMinimumSimilarity { get; set; }
        public int MaximumBestResults { get; set; }
    }

    /// <summary>
    /// One file of a component: its path, SHA-256 hash, size and executable flag.
    /// </summary>
    public sealed class ComponentActivationFile
    {
        public string Path { get; set; } = string.Empty;
        public string Sha256 { get; set; } = string.Empty;
        public long Size { get; set; }
        public bool Executable { get; set; }
    }
}
