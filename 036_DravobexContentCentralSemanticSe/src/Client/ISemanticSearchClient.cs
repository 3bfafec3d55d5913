/*
 * Contract for a semantic search service client: health and candidate search, authorized passage
 * lookup, indexing and deletion, catalog inventory and reconciliation, admin status, backfill,
 * failed-job handling, capacity benchmarks, and the prepare, activate, abandon and rollback steps
 * for component generations. Like IComponentLibraryClient, it exposes Enabled and extends
 * IDisposable, so the creator is responsible for disposal.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public interface ISemanticSearchClient : IDisposable
    {
        bool Enabled { get; }
        Task<SemanticHealthResponse> GetHealthAsync(
            CancellationToken cancellationToken);
        Task<SemanticCandidateResponse> SearchCandidatesAsync(
            SemanticCandidateRequest request,
            CancellationToken cancellationToken);
        Task<AuthorizedPassageResponse> GetAuthorizedPassagesAsync(
            AuthorizedPassageRequest request,
            CancellationToken cancellationToken);
        Task<SemanticIndexAcceptedResponse> IndexDocumentAsync(
            SemanticIndexDocumentRequest request,
            CancellationToken cancellationToken);
        /// <summary>
        /// Takes only a document id and, like several calls here, returns a bare Task with no
        /// response type.
        /// </summary>
        Task DeleteDocumentAsync(Guid documentId, CancellationToken cancellationToken);
        /// <summary>
        /// Returns no result; reconciliation results come from CompleteCatalogReconciliationAsync
        /// and ReconcileCatalogSetAsync.
        /// </summary>
        Task RecordCatalogInventoryPageAsync(
            SemanticCatalogInventoryPageRequest request,
            CancellationToken cancellationToken);
        Task<SemanticCatalogReconciliationResponse> CompleteCatalogReconciliationAsync(
            SemanticCatalogReconciliationRequest request,
            CancellationToken cancellationToken);
        Task<SemanticCatalogSetReconciliationResponse> ReconcileCatalogSetAsync(
            SemanticCatalogSetReconciliationRequest request,
            CancellationToken cancellationToken);
        Task<SemanticAdminStatusResponse> GetAdminStatusAsync(
            CancellationToken cancellationToken);
        Task<SemanticBackfillAdmissionResponse> GetBackfillAdmissionAsync(
            CancellationToken cancellationToken);
        Task<SemanticBackfillScheduleResponse> SaveBackfillScheduleAsync(
            SemanticBackfillScheduleRequest request,
            CancellationToken cancellationToken);
        /// <summary>
        /// The only member here that takes a plain count instead of a request object.
        /// </summary>
        Task<SemanticFailedJobsResponse> GetFailedJobsAsync(
            int take,
            CancellationToken cancellationToken);
        /// <summary>
        /// Retry and cancel share SemanticJobOperationRequest and SemanticJobOperationResponse.
        /// </summary>
        Task<SemanticJobOperationResponse> RetryFailedJobsAsync(
            SemanticJobOperationRequest request,
            CancellationToken cancellationToken);
        Task<SemanticJobOperationResponse> CancelJobsAsync(
            SemanticJobOperationRequest request,
            CancellationToken cancellationToken);
        Task<SemanticCapacityBenchmarkResponse> RunCapacityBenchmarkAsync(
            SemanticCapacityBenchmarkRequest request,
            CancellationToken cancellationToken);
        /// <summary>
        /// Takes the ComponentActivationDescriptor type that
        /// IComponentLibraryClient.GetActivationDescriptorAsync returns, so a descriptor fetched
        /// from the component library can be passed here directly.
        /// </summary>
        Task<SemanticGenerationPreparationResponse> PrepareComponentGenerationAsync(
            ComponentActivationDescriptor descriptor,
            CancellationToken cancellationToken);
        /// <summary>
        /// Activate, abandon and rollback all take ActivateGenerationRequest and return no result.
        /// </summary>
        Task ActivateGenerationAsync(
            ActivateGenerationRequest request,
            CancellationToken cancellationToken);
        Task AbandonGenerationAsync(
            ActivateGenerationRequest request,
            CancellationToken cancellationToken);
        Task RollbackGenerationAsync(
            ActivateGenerationRequest request,
            CancellationToken cancellationToken);
        /// <summary>
        /// Identified by the same componentId and version pair the component library client uses.
        /// </summary>
        Task<SemanticComponentRemovalResponse> RemoveComponentAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken);
        /// <summary>
        /// A single call with a bool covers both pausing and unpausing.
        /// </summary>
        Task SetPausedAsync(bool paused, CancellationToken cancellationToken);
    }
}
