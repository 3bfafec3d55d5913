/*
 * Exposes administrator HTTP endpoints for the semantic search service: status, a failure list,
 * pause and resume, retry and cancel of jobs, a machine capacity measurement, and the start of a
 * backfill over existing documents. Each endpoint with its own body first checks for a signed-in
 * administrator, then loads the client configuration and creates a disposable SemanticSearchClient
 * for that one request. Local source-stage failures from ServiceCommand are merged with the jobs
 * the service reports as failed. The capacity measurement and backfill depend on each other
 * through IsCurrentSmartSearchCapacityBenchmark: status hides a stale measurement, and backfill
 * refuses to start without a current one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Returns a 200 payload even when Search is disabled or misconfigured, so the admin page
        /// can show the state instead of an error. The enabled flag and serviceState tell the cases
        /// apart.
        /// </summary>
        [HttpGet]
        [Route("smart-search/status")]
        public async Task<IHttpActionResult> GetSmartSearchStatus()
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
            {
                return UnauthorizedError("Unauthorized");
            }

            if (!currentUser.IsAdministrator())
            {
                return ForbiddenError("Access denied");
            }

            try
            {
                // When Search is disabled the service is not contacted, so no client call can fail
                // on that path.
                var configuration = SemanticClientConfiguration.Load();
                if (!configuration.Enabled)
                {
                    return Success(new
                    {
                        enabled = false,
                        serviceState = SemanticServiceState.Disabled
                    });
                }

                using (var client = new SemanticSearchClient(configuration))
                {
                    var status = await client.GetAdminStatusAsync(GetRequestCancellationToken()).ConfigureAwait(false);
                    // A stored benchmark is kept only if it still matches the service's current
                    // CPU thread count and the current document inventory. Otherwise it is
                    // cleared, so the client shows no measurement, the same way backfill treats it
                    // as missing.
                    if (status.CapacityBenchmark != null)
                    {
                        var inventory = DocumentVersionCollection.GetSemanticDocumentInventory();
                        if (!IsCurrentSmartSearchCapacityBenchmark(
                            status.CapacityBenchmark,
                            status.CpuThreads,
                            inventory))
                        {
                            status.CapacityBenchmark = null;
                        }
                    }
                    // restoreWorkPending comes from the local command store, not from the service,
                    // so it can be true even if the service reports no queued work.
                    return Success(new
                    {
                        enabled = true,
                        restoreWorkPending = ServiceCommand.HasSemanticBackfillWork(),
                        status
                    });
                }
            }
            catch (SemanticClientConfigurationException)
            {
                // Configuration that cannot be loaded is reported as disabled, with no service
                // error code to pass along.
                return Success(new
                {
                    enabled = false,
                    serviceState = SemanticServiceState.InvalidConfiguration,
                    errorCode = "configuration_error"
                });
            }
            catch (SemanticClientException ex)
            {
                // Search is configured but the call failed, so enabled stays true and the client's
                // error code is passed through for display.
                return Success(new
                {
                    enabled = true,
                    serviceState = SemanticServiceState.InvalidConfiguration,
                    errorCode = ex.Code
                });
            }
        }

        /// <summary>
        /// Lists failures from two sources: local source-preparation commands and failed jobs on
        /// the search service. Both are limited by the same take value.
        /// </summary>
        [HttpGet]
        [Route("smart-search/failures")]
        public async Task<IHttpActionResult> GetSmartSearchFailures(int take = 50)
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
            {
                return UnauthorizedError("Unauthorized");
            }

            if (!currentUser.IsAdministrator())
            {
                return ForbiddenError("Access denied");
            }

            // Clamps take to 1..200. For example, take=0 or -5 gives 1, take=50 stays 50, and
            // take=500 gives 200.
            var requestedTake = Math.Max(1, Math.Min(200, take));
            // Source failures are loaded before the try block, so they are still returned when the
            // service is disabled or unreachable. They are tagged with StageCode "source" so they
            // can be told apart from service-stage jobs. SpecifyKind only relabels the stored
            // timestamp as UTC and does not convert it.
            var sourceFailures = ServiceCommand.LoadSemanticSourceFailures(requestedTake)
                .Select(failure => new SemanticFailedJobSummary
                {
                    JobId = failure.CommandId,
                    DocumentId = failure.DocumentId,
                    AttemptCount = failure.AttemptCount,
                    ErrorCode = failure.ErrorCode,
                    StageCode = "source",
                    UpdatedAtUtc = new DateTimeOffset(
                        DateTime.SpecifyKind(failure.UpdatedAtUtc, DateTimeKind.Utc))
                })
                .ToArray();

            try
            {
                var configuration = SemanticClientConfiguration.Load();
                if (!configuration.Enabled)
                {
                    // With Search disabled only local failures can exist, so those are returned
                    // unchanged.
                    return Success(new SemanticFailedJobsResponse
                    {
                        Jobs = sourceFailures
                    });
                }

                using (var client = new SemanticSearchClient(configuration))
                {
                    var response = await client
                        .GetFailedJobsAsync(requestedTake, GetRequestCancellationToken())
                        .ConfigureAwait(false);

                    // Each side can contribute up to requestedTake entries, and the merged list is
                    // cut back after sorting newest first. With take=50, 50 local plus 50 remote
                    // gives 100 rows, and only the 50 most recent are returned. A null Jobs list
                    // from the service counts as empty.
                    return Success(new SemanticFailedJobsResponse
                    {
                        Jobs = sourceFailures
                            .Concat(response.Jobs ?? Array.Empty<SemanticFailedJobSummary>())
                            .OrderByDescending(job => job.UpdatedAtUtc)
                            .Take(requestedTake)
                            .ToArray()
                    });
                }
            }
            catch (Exception ex) when (
                ex is SemanticClientException || ex is SemanticClientConfigurationException)
            {
                // A service or configuration failure falls back to the local failures instead of
                // failing the whole request.
                return Success(new SemanticFailedJobsResponse
                {
                    Jobs = sourceFailures
                });
            }
        }

        [HttpPost]
        [Route("smart-search/pause")]
        public Task<IHttpActionResult> PauseSmartSearch()
        {
            // Authorization and the service call happen in SetSmartSearchPaused, shared with
            // ResumeSmartSearch.
            return SetSmartSearchPaused(paused: true);
        }

        [HttpPost]
        [Route("smart-search/resume")]
        public Task<IHttpActionResult> ResumeSmartSearch()
        {
            return SetSmartSearchPaused(paused: false);
        }

        /// <summary>
        /// Retries the selected failed jobs. Each ID goes either to the local command store or to
        /// the search service, and the reported change count is the sum of both.
        /// </summary>
        [HttpPost]
        [Route("smart-search/failures/retry")]
        public async Task<IHttpActionResult> RetrySmartSearchFailures(
            [FromBody] SemanticJobOperationRequest request)
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
            {
                return UnauthorizedError("Unauthorized");
            }

            if (!currentUser.IsAdministrator())
            {
                return ForbiddenError("Access denied");
            }

            // The 1..200 limit counts the IDs as sent, before duplicates are removed, so 201
            // copies of one ID are still rejected.
            if (request == null || request.JobIds == null ||
                request.JobIds.Count == 0 || request.JobIds.Count > 200)
            {
                return Error(
                    "INVALID_REQUEST",
                    "Select between 1 and 200 failed jobs.",
                    HttpStatusCode.BadRequest);
            }

            try
            {
                // An ID counts as a source failure only if it appears among the at most 200 local
                // failures loaded here. Any other ID is sent to the search service.
                var sourceFailureIds = new HashSet<Guid>(
                    ServiceCommand.LoadSemanticSourceFailures(200).Select(failure => failure.CommandId));
                // Duplicates are dropped so a job is not retried twice. For example, [A, A, B]
                // where A is a local failure gives sourceIds [A] and semanticIds [B].
                var requestedIds = request.JobIds.Distinct().ToArray();
                var sourceIds = requestedIds.Where(sourceFailureIds.Contains).ToArray();
                var semanticIds = requestedIds.Where(id => !sourceFailureIds.Contains(id)).ToArray();
                var changed = 0;

                // The service is contacted only when service-side IDs remain, so a retry of local
                // failures alone works without Search. Configuration is loaded here without an
                // Enabled check, and a load failure is handled by the catch below.
                if (semanticIds.Length > 0)
                {
                    var configuration = SemanticClientConfiguration.Load();
                    using (var client = new SemanticSearchClient(configuration))
                    {
                        var response = await client.RetryFailedJobsAsync(new SemanticJobOperationRequest
                        {
                            JobIds = semanticIds
                        }, GetRequestCancellationToken()).ConfigureAwait(false);
                        changed += response.Changed;
                    }
                }

                // Local retries run after the service call. If that call throws, the catch returns
                // an error and no local retry is made.
                changed += ServiceCommand.RetrySemanticSourceFailures(sourceIds);
                return Success(new SemanticJobOperationResponse { Changed = changed });
            }
            catch (Exception ex) when (
                ex is SemanticClientException || ex is SemanticClientConfigurationException)
            {
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search administration is temporarily unavailable.",
                    HttpStatusCode.BadRequest);
            }
        }
        /// <summary>
        /// Cancels jobs on the search service only. The request is passed through as received,
        /// without removing duplicates and without matching against local source failures.
        /// </summary>
        [HttpPost]
        [Route("smart-search/jobs/cancel")]
        public async Task<IHttpActionResult> CancelSmartSearchJobs(
            [FromBody] SemanticJobOperationRequest request)
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
            {
                return UnauthorizedError("Unauthorized");
            }

            if (!currentUser.IsAdministrator())
            {
                return ForbiddenError("Access denied");
            }

            if (request == null || request.JobIds == null ||
                request.JobIds.Count == 0 || request.JobIds.Count > 200)
            {
                return Error(
                    "INVALID_REQUEST",
                    "Select between 1 and 200 jobs.",
                    HttpStatusCode.BadRequest);
            }

            try
            {
                var configuration = SemanticClientConfiguration.Load();
                using (var client = new SemanticSearchClient(configuration))
                {
                    var response = await client.CancelJobsAsync(
                        request,
                        GetRequestCancellationToken()).ConfigureAwait(false);
                    return Success(response);
                }
            }
            catch (Exception ex) when (
                ex is SemanticClientException || ex is SemanticClientConfigurationException)
            {
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search administration is temporarily unavailable.",
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Measures how fast this machine can process a sample of real documents at the requested
        /// CPU allocation, through the search service. The result is what
        /// IsCurrentSmartSearchCapacityBenchmark later checks for.
        /// </summary>
        [HttpPost]
        [Route("smart-search/capacity/benchmark")]
        public async Task<IHttpActionResult> RunSmartSearchCapacityBenchmark(
            [FromBody] SmartSearchCapacityBenchmarkRequest request)
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
                return UnauthorizedError("Unauthorized");
            if (!currentUser.IsAdministrator())
                return ForbiddenError("Access denied");

            // Only the lower bound of CpuThreads is checked here. Its upper bound depends on the
            // machine and is checked against the service's MaxCpuThreads once the status is
            // fetched. TargetSeconds must be between 1 and 300.
            if (request == null || request.CpuThreads < 1 ||
                request.TargetSeconds < 1 || request.TargetSeconds > 300)
            {
                return Error(
                    "INVALID_REQUEST",
                    "Choose a valid CPU allocation and measurement duration.",
                    HttpStatusCode.BadRequest);
            }

            try
            {
                // One request token is shared by the status call, the sample build and the
                // benchmark call, so a cancelled request stops whichever step is running.
                var cancellationToken = GetRequestCancellationToken();
                var configuration = SemanticClientConfiguration.Load();
                if (!configuration.Enabled)
                {
                    return Error(
                        "SMART_SEARCH_NOT_INSTALLED",
                        "Search must be installed before this machine can be measured. Run installer Repair because Search is included with Content Central.",
                        HttpStatusCode.BadRequest);
                }

                // A capacity run live-pauses semantic intake. Use a timeout
                // that covers that bounded wait plus the measurement itself.
                using (var client = new SemanticSearchClient(
                    configuration,
                    TimeSpan.FromMinutes(7)))
                {
                    // Status is fetched only to learn MaxCpuThreads. A request for 16 threads on a
                    // service reporting 8 is rejected before any sample is built.
                    var initialStatus = await client.GetAdminStatusAsync(cancellationToken)
                        .ConfigureAwait(false);
                    if (request.CpuThreads > initialStatus.MaxCpuThreads)
                    {
                        return Error(
                            "INVALID_CPU_ALLOCATION",
                            "The CPU allocation exceeds the processors available on this machine.",
                            HttpStatusCode.BadRequest);
                    }

                    var inventory = DocumentVersionCollection.GetSemanticDocumentInventory();
                    // The current inventory is sent as TotalDocuments and TotalPages. It is also
                    // what the stored result must later match to count as current.
                    if (inventory.Documents < 1)
                    {
                        return Error(
                            "SMART_SEARCH_NO_DOCUMENTS",
                            "There are no current documents to measure.",
                            HttpStatusCode.BadRequest);
                    }

                    // Building the sample is timed because that local preparation time is part of
                    // the measurement sent to the service.
                    var sampleWatch = Stopwatch.StartNew();
                    var sample = BuildSmartSearchCapacitySample(cancellationToken);
                    sampleWatch.Stop();
                    // Fewer than three sample documents with searchable text cannot give a
                    // measurement, so the run stops before the service is asked.
                    if (sample.Count < 3)
                    {
                        return Error(
                            "SMART_SEARCH_SAMPLE_UNAVAILABLE",
                            "At least three documents with searchable text are required to measure this machine.",
                            HttpStatusCode.BadRequest);
                    }

                    // The preparation time is capped at 600 seconds. Sampling that took 12.4 s is
                    // sent as 12.4, and sampling that took 900 s is sent as 600.
                    var result = await client.RunCapacityBenchmarkAsync(
                        new SemanticCapacityBenchmarkRequest
                        {
                            CpuThreads = request.CpuThreads,
                            TargetSeconds = request.TargetSeconds,
                            TotalDocuments = inventory.Documents,
                            TotalPages = inventory.Pages,
                            SourcePreparationSeconds = Math.Min(
                                600,
                                sampleWatch.Elapsed.TotalSeconds),
                            Documents = sample
                        },
                        cancellationToken).ConfigureAwait(false);

                    return Success(result);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation of the request token during any awaited step ends here and is
                // reported as a cancelled measurement.
                return Error(
                    "SMART_SEARCH_BENCHMARK_CANCELLED",
                    "The capacity measurement was cancelled.",
                    HttpStatusCode.BadRequest);
            }
            catch (SemanticClientException ex)
            {
                // Service error codes are translated into specific messages by
                // SmartSearchCapacityError.
                return SmartSearchCapacityError(ex);
            }
            catch (SemanticClientConfigurationException)
            {
                // A configuration load failure has no service code, so it gets a general
                // unavailable message.
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search capacity measurement is temporarily unavailable.",
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Maps a service error code from a capacity run to an API error code and message. Every
        /// result is BadRequest.
        /// </summary>
        private IHttpActionResult SmartSearchCapacityError(SemanticClientException exception)
        {
            // The first switch handles codes about credentials, concurrency, allocation, indexing
            // and sample validity. An unmatched code falls through to the break and on to the
            // second switch.
            switch (exception.Code)
            {
                case "admin_credentials_required":
                    return Error(
                        "SMART_SEARCH_ADMIN_CREDENTIALS_REQUIRED",
                        "Search administrator credentials need repair before this machine can be measured.",
                        HttpStatusCode.BadRequest);
                case "benchmark_already_running":
                    return Error(
                        "SMART_SEARCH_BENCHMARK_RUNNING",
                        "A Search capacity measurement is already running.",
                        HttpStatusCode.BadRequest);
                case "generation_allocation_change_requires_restart":
                    return Error(
                        "SMART_SEARCH_ALLOCATION_RESTART_REQUIRED",
                        "Restart Search after changing this downloaded model's CPU allocation, then measure it again.",
                        HttpStatusCode.BadRequest);
                case "indexing_did_not_quiesce":
                    return Error(
                        "SMART_SEARCH_INDEXING_BUSY",
                        "Search could not safely pause current indexing. Wait for the active document to finish, then measure again.",
                        HttpStatusCode.BadRequest);
                // Both the exact request-invalid code and the sample-invalid code give the same
                // sample message.
                case "invalid_capacity_benchmark_request":
                case "benchmark_sample_invalid":
                    return Error(
                        "SMART_SEARCH_SAMPLE_INVALID",
                        "Content Central could not prepare a valid representative document sample for this measurement.",
                        HttpStatusCode.BadRequest);
                default:
                    // Codes that extend the request-invalid code with any suffix are treated like
                    // the exact code, using an ordinal prefix match.
                    if (exception.Code.StartsWith(
                        "invalid_capacity_benchmark_request_",
                        StringComparison.Ordinal))
                    {
                        return Error(
                            "SMART_SEARCH_SAMPLE_INVALID",
                            "Content Central could not prepare a valid representative document sample for this measurement.",
                            HttpStatusCode.BadRequest);
                    }
                    break;
            }

            // The second switch handles transport-level codes such as timeout and unreachable. Any
            // other code reaches the default branch.
            switch (exception.Code)
            {
                case "request_replayed":
                    return Error(
                        "SMART_SEARCH_REQUEST_RETRY_REQUIRED",
                        "The measurement request could not be safely accepted. Try the measurement again.",
                        HttpStatusCode.BadRequest);
                case "timeout":
                    return Error(
                        "SMART_SEARCH_BENCHMARK_TIMEOUT",
                        "The capacity measurement exceeded its time limit. Reduce the measurement duration and try again.",
                        HttpStatusCode.BadRequest);
                case "unreachable":
                    return Error(
                        "SMART_SEARCH_UNAVAILABLE",
                        "Search is not responding. Confirm the Search service is running, then try again.",
                        HttpStatusCode.BadRequest);
                default:
                    // Only codes no branch recognises are logged, since the known codes already
                    // carry a specific message for the user.
                    LogException(exception);
                    return Error(
                        "SMART_SEARCH_BENCHMARK_FAILED",
                        "Search could not complete the capacity measurement. Review the server diagnostic log and try again.",
                        HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Starts the scan of existing documents. The checks run in a fixed order: Search enabled,
        /// an active generation, a configured schedule, and a current capacity measurement. Work is
        /// created only after the active generation is read a second time.
        /// </summary>
        [HttpPost]
        [Route("smart-search/backfill")]
        public async Task<IHttpActionResult> StartSmartSearchBackfill()
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null)
            {
                return UnauthorizedError("Unauthorized");
            }

            if (!currentUser.IsAdministrator())
            {
                return ForbiddenError("Access denied");
            }

            try
            {
                var configuration = SemanticClientConfiguration.Load();
                if (!configuration.Enabled)
                {
                    return Error(
                        "SMART_SEARCH_NOT_INSTALLED",
                        "Search must be installed before backfill can start. Run installer Repair because Search is included with Content Central.",
                        HttpStatusCode.BadRequest);
                }

                using (var client = new SemanticSearchClient(configuration))
                {
                    var status = await client.GetAdminStatusAsync(GetRequestCancellationToken())
                        .ConfigureAwait(false);
                    // The first active generation identity is kept so it can be passed to the
                    // start policy together with the one read later.
                    var initialActiveGenerationId = status.ActiveGenerationId;
                    if (!SemanticBackfillStartPolicy.HasActiveGeneration(initialActiveGenerationId))
                    {
                        return Error(
                            "SEARCH_ACTIVE_GENERATION_REQUIRED",
                            "Turn on the prepared Search level before starting the existing-document scan.",
                            HttpStatusCode.BadRequest);
                    }
                    // A missing schedule is treated the same as an unconfigured one, and no
                    // backfill is allowed.
                    if (status.BackfillSchedule == null || !status.BackfillSchedule.IsConfigured)
                    {
                        return Error(
                            "SMART_SEARCH_SCHEDULE_REQUIRED",
                            "Choose when the existing-document scan may run before starting it.",
                            HttpStatusCode.BadRequest);
                    }

                    var inventory = DocumentVersionCollection.GetSemanticDocumentInventory();
                    // This is the same currency check the status endpoint uses. A measurement made
                    // at a different CPU thread count, or against a different inventory, has to be
                    // repeated before backfill.
                    if (!IsCurrentSmartSearchCapacityBenchmark(
                        status.CapacityBenchmark,
                        status.CpuThreads,
                        inventory))
                    {
                        return Error(
                            "SMART_SEARCH_MEASUREMENT_REQUIRED",
                            "Measure the current CPU allocation before starting the existing-document scan.",
                            HttpStatusCode.BadRequest);
                    }

                    // A repair may have changed the prepared generation while
                    // the capacity query was in flight. Create semantic work
                    // under a clean point-in-time generation identity.
                    status = await client.GetAdminStatusAsync(GetRequestCancellationToken())
                        .ConfigureAwait(false);
                    // The identity from the fresh status is the one the new work is created under.
                    // It is checked again because the active generation may have been turned off
                    // in the meantime.
                    var startedUnderActiveGenerationId = status.ActiveGenerationId;
                    if (!SemanticBackfillStartPolicy.HasActiveGeneration(
                        startedUnderActiveGenerationId))
                    {
                        return Error(
                            "SEARCH_ACTIVE_GENERATION_REQUIRED",
                            "Turn on the prepared Search level before starting the existing-document scan.",
                            HttpStatusCode.BadRequest);
                    }

                    // Both generation identities and the command-creation method are handed to the
                    // start policy. The policy's return value is passed back to the caller as
                    // created.
                    var created = SemanticBackfillStartPolicy.ExecuteAfterActiveGenerationRevalidated(
                        initialActiveGenerationId,
                        startedUnderActiveGenerationId,
                        ServiceCommand.CreateSemanticBackfillCommands);

                    return Success(new { created });
                }
            }
            catch (Exception ex) when (
                ex is SemanticClientException || ex is SemanticClientConfigurationException)
            {
                // Service and configuration failures at any step before work is created become a
                // general unavailable error.
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search administration is temporarily unavailable.",
                    HttpStatusCode.BadRequest);
            }
        }
    }
}
