/*
 * Contract for the component library client: a flag telling whether calls may run, plus async
 * calls for status, diagnostics, catalog refresh, installs, offline media transfers, activation
 * descriptors and control of running operations. It extends IDisposable, so whoever creates an
 * implementation is responsible for disposing it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public interface IComponentLibraryClient : IDisposable
    {
        /// <summary>
        /// In ComponentLibraryClient, false makes every other member fail with not_installed.
        /// </summary>
        bool Enabled { get; }
        Task<ComponentServiceResponse> GetStatusAsync(
            CancellationToken cancellationToken);
        Task<ComponentDiagnosticsResponse> GetDiagnosticsAsync(
            CancellationToken cancellationToken);
        Task<ComponentServiceResponse> RefreshCatalogAsync(
            CancellationToken cancellationToken);
        Task<ComponentOperationResponse> InstallAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken);
        Task<OfflineTransferOperationResponse> ImportOfflineAsync(
            string mediaId,
            CancellationToken cancellationToken);
        Task<OfflineTransferOperationResponse> ExportOfflineAsync(
            string mediaId,
            string componentId,
            string version,
            CancellationToken cancellationToken);
        /// <summary>
        /// Separate from PauseAsync, ResumeAsync and CancelAsync further down: these return
        /// OfflineTransferOperationResponse, like the offline import and export calls, while those
        /// return ComponentOperationResponse, like InstallAsync.
        /// </summary>
        Task<OfflineTransferOperationResponse> PauseOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken);
        Task<OfflineTransferOperationResponse> ResumeOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken);
        Task<OfflineTransferOperationResponse> CancelOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken);
        /// <summary>
        /// The result type is the one ISemanticSearchClient.PrepareComponentGenerationAsync takes.
        /// </summary>
        Task<ComponentActivationDescriptor> GetActivationDescriptorAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken);
        Task<ComponentOperationResponse> PauseAsync(
            Guid operationId,
            CancellationToken cancellationToken);
        Task<ComponentOperationResponse> ResumeAsync(
            Guid operationId,
            CancellationToken cancellationToken);
        Task<ComponentOperationResponse> CancelAsync(
            Guid operationId,
            CancellationToken cancellationToken);
    }
}
