/*
 * Admin Web API endpoints for two services. One is a semantic search service: its backfill
 * schedule, building, swapping or discarding index generations, and pausing. The other is a
 * component library service, which covers status, catalog refresh, installs and offline media.
 * Each handler first checks that a user is signed in and is an administrator, then loads client
 * configuration and opens a disposable client for that request only. Known client and
 * configuration exceptions become coded error or status responses. Private helpers build a bounded
 * sample of document text from every catalog and decide whether a stored capacity benchmark still
 * matches the current hardware and document inventory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;
using SemanticClient = Dravobex.ContentCentral.SemanticSearch.Client;
using SemanticContracts = Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
	{
		/// <summary>
		/// The checks run in a fixed order: no user gives 401, a non-administrator gives 403, and a
		/// missing body gives 400. The Enabled check comes before any client is created, so a
		/// service that is not installed is reported without a network call.
		/// </summary>
		[HttpPut, Route("smart-search/backfill/schedule")]
		public async Task<IHttpActionResult> SaveSmartSearchBackfillSchedule([FromBody] SemanticContracts.SemanticBackfillScheduleRequest request)
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");
			if (request == null)
				return Error("INVALID_REQUEST", "Choose a valid indexing schedule.", HttpStatusCode.BadRequest,
					null);

			try
			{
				var semanticConfiguration = SemanticClient.SemanticClientConfiguration.Load();
				if (!semanticConfiguration.Enabled)
					return Error("SMART_SEARCH_NOT_INSTALLED", "Search must be installed before its indexing schedule can be changed.",
						HttpStatusCode.BadRequest, null);
				using (var client = new SemanticClient.SemanticSearchClient(semanticConfiguration,
					requestTimeout: null,
					beforeRequestAsync: null))
				{
					SemanticContracts.SemanticBackfillScheduleResponse response = await client
						.SaveBackfillScheduleAsync(request, GetRequestCancellationToken())
						.ConfigureAwait(false);
					return Success(response);
				}
			}
			catch (SemanticClient.SemanticClientException exception) when
				(exception.Code.StartsWith("backfill_schedule_", StringComparison.Ordinal))
			{
				// This filter must stay above the general catch below. That catch also matches
				// SemanticClientException, so if the order were swapped, schedule validation codes
				// would surface as the generic "unavailable" error.
				return Error("SMART_SEARCH_SCHEDULE_INVALID",
					"Choose at least one day and two different start and stop times.",
					HttpStatusCode.BadRequest, null);
			}
			catch (Exception exception) when
				(exception is SemanticClient.SemanticClientException ||
				 exception is SemanticClient.SemanticClientConfigurationException)
			{
				return Error("SMART_SEARCH_UNAVAILABLE", "Search administration is temporarily unavailable.",
					HttpStatusCode.BadRequest, null);
			}
		}

		/// <summary>
		/// A benchmark counts as current only if its allocation was applied, it used the same CPU
		/// thread count, it saw exactly the same document and page totals, and it was measured no
		/// more than 24 hours ago and no more than 5 minutes in the future. For example, a
		/// benchmark taken 23 hours ago on an unchanged inventory is current, but after one new
		/// document is added, or once 25 hours have passed, it is not. A null benchmark is never
		/// current.
		/// </summary>
		private static bool IsCurrentSmartSearchCapacityBenchmark(
			SemanticContracts.SemanticCapacityBenchmarkResponse benchmark,
			int cpuThreads,
			SemanticDocumentInventory inventory)
		{
			if (benchmark == null)
				return false;
			DateTimeOffset now = DateTimeOffset.UtcNow;
			return benchmark.AllocationApplied &&
				benchmark.CpuThreads == cpuThreads &&
				benchmark.TotalDocuments == inventory.Documents &&
				benchmark.TotalPages == inventory.Pages &&
				benchmark.MeasuredAtUtc >= now.AddHours(-24d) &&
				benchmark.MeasuredAtUtc <= now.AddMinutes(5d);
		}

		/// <summary>
		/// Walks every catalog in round-robin passes, asking each for up to 4 current major
		/// versions after its last checkpoint. This keeps one large catalog from filling the
		/// sample. The walk stops at 24 usable documents, 64 scanned versions, 3,800,000 total
		/// characters, or once every catalog is exhausted. With no catalogs, the loop never runs
		/// and an empty list is returned.
		/// </summary>
		private static List<SemanticContracts.SemanticCapacityBenchmarkDocument>
			BuildSmartSearchCapacitySample(CancellationToken cancellationToken)
		{
			var catalogs = new CatalogCollection();
			catalogs.LoadAll();
			Guid[] catalogIds = catalogs.Cast<Catalog>().Where(catalog => catalog.Id.HasValue).Select(catalog => catalog.Id.Value).ToArray();
			// Holds the id of the last version seen in each catalog. A catalog with no entry
			// yields a null checkpoint, so its first page starts from the beginning.
			var checkpoints = new Dictionary<Guid, Guid?>();
			// Holds catalogs that have nothing more to give. The outer loop ends when this set
			// covers all catalog ids.
			var emptyCatalogs = new HashSet<Guid>();
			var documents = new List<SemanticContracts.SemanticCapacityBenchmarkDocument>();
			int scannedVersions = 0;
			int characters = 0;
			while (documents.Count < 24 && scannedVersions < 64 && emptyCatalogs.Count < catalogIds.Length)
			{
				foreach (Guid catalogId in catalogIds)
				{
					if (documents.Count >= 24 || scannedVersions >= 64)
						break;
					if (emptyCatalogs.Contains(catalogId))
						continue;
					Guid? checkpoint;
					checkpoints.TryGetValue(catalogId, out checkpoint);
					var versions = new DocumentVersionCollection();
					versions.LoadCurrentMajorsByCatalogAfter(catalogId, checkpoint, 4);
					if (versions.Count == 0)
					{
						emptyCatalogs.Add(catalogId);
						continue;
					}
					foreach (DocumentVersion version in versions.Cast<DocumentVersion>())
					{
						cancellationToken.ThrowIfCancellationRequested();
						scannedVersions++;
						// The checkpoint moves forward before the text is read, so versions that
						// are unreadable or empty are not fetched again on the next pass.
						if (version.Id.HasValue)
							checkpoints[catalogId] = version.Id.Value;
						string text = ReadSmartSearchCapacityText(version, catalogId);
						if (string.IsNullOrWhiteSpace(text) || !HasSmartSearchCapacityContent(text))
							continue;
						// Each document is capped at 350,000 characters, and then the running
						// total is capped at 3,800,000. For example, with 3,700,000 characters
						// already taken and a 350,000-character text, the text is cut to 100,000,
						// the total reaches the cap, and the loop breaks.
						if (text.Length > 350000)
							text = text.Substring(0, 350000);
						if (characters + text.Length > 3800000)
							text = text.Substring(0, Math.Max(0, 3800000 - characters));
						// The remaining budget can be zero, or the cut can leave only whitespace;
						// either way nothing more can be added from this batch.
						if (string.IsNullOrWhiteSpace(text))
							break;
						documents.Add(new SemanticContracts.SemanticCapacityBenchmarkDocument
						{
							Text = text,
							Pages = Math.Max(1, version.PagesCaptured.GetValueOrDefault(1))
						});
						characters += text.Length;
						if (documents.Count >= 24 || characters >= 3800000)
							break;
					}
					// A batch shorter than the requested 4 means the catalog has no more versions.
					// A full batch keeps the catalog in rotation even if this pass broke off
					// early.
					if (versions.Count < 4)
						emptyCatalogs.Add(catalogId);
				}
			}
			return documents;
		}

		/// <summary>
		/// Returns true at the first character that is not whitespace or a control character and
		/// whose Unicode category is not Control, Format or Surrogate. Text made only of format
		/// characters, such as zero-width spaces, or of unpaired surrogates therefore counts as
		/// empty.
		/// </summary>
		private static bool HasSmartSearchCapacityContent(string text)
		{
			for (int index = 0; index < text.Length; index++)
			{
				char value = text[index];
				if (char.IsWhiteSpace(value) || char.IsControl(value))
					continue;
				System.Globalization.UnicodeCategory category;
				// A valid surrogate pair is classified as one code point, and the extra index step
				// skips its low half. A lone surrogate falls through to the single-char category,
				// which is Surrogate, and is ignored.
				if (char.IsHighSurrogate(value) && index + 1 < text.Length && char.IsLowSurrogate(text[index + 1]))
				{
					category = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(text, index);
					index++;
				}
				else
					category = char.GetUnicodeCategory(value);
				if (category != System.Globalization.UnicodeCategory.Control &&
					category != System.Globalization.UnicodeCategory.Format &&
					category != System.Globalization.UnicodeCategory.Surrogate)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Prefers the full text already stored with the version file. Only when that is blank does
		/// it run the dtSearch file converter on the document on disk and strip server path details
		/// from the output. Any exception, or a missing path or file, yields an empty string, which
		/// the sampler treats as a version to skip.
		/// </summary>
		private static string ReadSmartSearchCapacityText(DocumentVersion version, Guid catalogId)
		{
			try
			{
				string cached = version.DocumentVersionFile.DocumentVersionFullText.FullText ?? string.Empty;
				if (!string.IsNullOrWhiteSpace(cached))
					return cached;
				string documentPath = version.GetDocPath();
				if (string.IsNullOrWhiteSpace(documentPath) || !File.Exists(documentPath))
					return string.Empty;
				var engine = new Engine();
				FileConverter converter = engine.GetFileConverter(documentPath, string.Empty);
				using (converter)
				{
					converter.Execute();
					return engine.RemoveServerPathInfoFromFileConverterOutput(catalogId, converter.OutputString ?? string.Empty,
						documentPath, true);
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// This handler uses SemanticGenerationActivationTimeout rather than the default client
		/// timeout. When there is no candidate generation it returns success with unavailable set
		/// instead of an error, so the caller can tell "nothing to activate" apart from a failure.
		/// </summary>
		[HttpPost, Route("smart-search/generations/activate")]
		public async Task<IHttpActionResult> ActivateSmartSearchGeneration()
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");

			try
			{
				var semanticConfiguration = SemanticClient.SemanticClientConfiguration.Load();
				using (var client = new SemanticClient.SemanticSearchClient(semanticConfiguration,
					requestTimeout: SemanticGenerationActivationTimeout,
					beforeRequestAsync: null))
				{
					SemanticContracts.SemanticAdminStatusResponse status = await client
						.GetAdminStatusAsync(GetRequestCancellationToken())
						.ConfigureAwait(false);
					if (string.IsNullOrWhiteSpace(status.CandidateGenerationId))
						return Success(new { changed = false, unavailable = true });
					// Activation is refused while any candidate work is pending or active, or when
					// the state code is not exactly "ready" (the comparison is ordinal and
					// case-sensitive).
					if (status.CandidatePending + status.CandidateActive > 0 ||
						!string.Equals(status.CandidateStateCode, "ready", StringComparison.Ordinal))
						return Error("SMART_SEARCH_INDEX_NOT_READY", "The rebuilt Search index is still processing.",
							HttpStatusCode.BadRequest, null);
					// The request pairs the candidate id with the active generation id read in the
					// same status call just above.
					await client.ActivateGenerationAsync(new SemanticContracts.ActivateGenerationRequest
					{
						GenerationId = status.CandidateGenerationId,
						ExpectedActiveGenerationId = status.ActiveGenerationId
					}, GetRequestCancellationToken()).ConfigureAwait(false);
					return Success(new { changed = true, unavailable = false });
				}
			}
			catch (Exception exception) when
				(exception is SemanticClient.SemanticClientException ||
				 exception is SemanticClient.SemanticClientConfigurationException)
			{
				return Error("SMART_SEARCH_UNAVAILABLE", "Search administration is temporarily unavailable.",
					HttpStatusCode.BadRequest, null);
			}
		}

		/// <summary>
		/// Unlike activation, discarding a candidate does not check readiness or pending work, and
		/// it uses the default request timeout. It reuses ActivateGenerationRequest as the payload
		/// shape.
		/// </summary>
		[HttpPost, Route("smart-search/generations/abandon")]
		public async Task<IHttpActionResult> AbandonSmartSearchGeneration()
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");

			try
			{
				var semanticConfiguration = SemanticClient.SemanticClientConfiguration.Load();
				using (var client = new SemanticClient.SemanticSearchClient(semanticConfiguration,
					requestTimeout: null,
					beforeRequestAsync: null))
				{
					SemanticContracts.SemanticAdminStatusResponse status = await client
						.GetAdminStatusAsync(GetRequestCancellationToken())
						.ConfigureAwait(false);
					if (string.IsNullOrWhiteSpace(status.CandidateGenerationId))
						return Success(new { changed = false, unavailable = true });
					await client.AbandonGenerationAsync(new SemanticContracts.ActivateGenerationRequest
					{
						GenerationId = status.CandidateGenerationId,
						ExpectedActiveGenerationId = status.ActiveGenerationId
					}, GetRequestCancellationToken()).ConfigureAwait(false);
					return Success(new { changed = true, unavailable = false });
				}
			}
			catch (Exception exception) when
				(exception is SemanticClient.SemanticClientException ||
				 exception is SemanticClient.SemanticClientConfigurationException)
			{
				return Error("SMART_SEARCH_UNAVAILABLE",
					"The replacement could not be discarded because Search changed or is temporarily unavailable.",
					HttpStatusCode.BadRequest, null);
			}
		}

		/// <summary>
		/// Restores the generation named by RollbackGenerationId. When the status reports none, it
		/// returns success with unavailable set and makes no change.
		/// </summary>
		[HttpPost, Route("smart-search/generations/rollback")]
		public async Task<IHttpActionResult> RollbackSmartSearchGeneration()
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");

			try
			{
				var semanticConfiguration = SemanticClient.SemanticClientConfiguration.Load();
				using (var client = new SemanticClient.SemanticSearchClient(semanticConfiguration,
					requestTimeout: SemanticGenerationActivationTimeout,
					beforeRequestAsync: null))
				{
					SemanticContracts.SemanticAdminStatusResponse status = await client
						.GetAdminStatusAsync(GetRequestCancellationToken())
						.ConfigureAwait(false);
					if (string.IsNullOrWhiteSpace(status.RollbackGenerationId))
						return Success(new { changed = false, unavailable = true });
					await client.RollbackGenerationAsync(new SemanticContracts.ActivateGenerationRequest
					{
						GenerationId = status.RollbackGenerationId,
						ExpectedActiveGenerationId = status.ActiveGenerationId
					}, GetRequestCancellationToken()).ConfigureAwait(false);
					return Success(new { changed = true, unavailable = false });
				}
			}
			catch (Exception exception) when
				(exception is SemanticClient.SemanticClientException ||
				 exception is SemanticClient.SemanticClientConfigurationException)
			{
				return Error("SMART_SEARCH_UNAVAILABLE",
					"The previous index could not be restored because Search changed or is temporarily unavailable.",
					HttpStatusCode.BadRequest, null);
			}
		}

		/// <summary>
		/// Shared body for the pause and resume endpoints; it has no route of its own. Unlike the
		/// schedule endpoint, it does not check Enabled first. The response echoes the requested
		/// value rather than a state read back from the service.
		/// </summary>
		private async Task<IHttpActionResult> SetSmartSearchPaused(bool paused)
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");
			try
			{
				var semanticConfiguration = SemanticClient.SemanticClientConfiguration.Load();
				using (var client = new SemanticClient.SemanticSearchClient(semanticConfiguration,
					requestTimeout: null,
					beforeRequestAsync: null))
				{
					await client.SetPausedAsync(paused, GetRequestCancellationToken()).ConfigureAwait(false);
				}
				return Success(new { paused });
			}
			catch (Exception exception) when
				(exception is SemanticClient.SemanticClientException ||
				 exception is SemanticClient.SemanticClientConfigurationException)
			{
				return Error("SMART_SEARCH_UNAVAILABLE", "Search administration is temporarily unavailable.",
					HttpStatusCode.BadRequest,
					null);
			}
		}

		/// <summary>
		/// Every outcome here is a 200 response carrying a state: not_installed when disabled,
		/// configuration_error, unavailable, or the live status. The client therefore always gets a
		/// displayable status rather than an HTTP error.
		/// </summary>
		[HttpGet, Route("component-library/status")]
		public async Task<IHttpActionResult> GetComponentLibraryStatus()
		{
			User currentUser = GetCurrentUser();
			if (currentUser == null)
				return UnauthorizedError("Unauthorized");
			if (!currentUser.IsAdministrator())
				return ForbiddenError("Access denied");
			try
			{
				var configuration = SemanticClient.ComponentClientConfiguration.Load();
				if (!configuration.Enabled)
					return Success(new { installed = false, state = "not_installed" });
				// The service is started if needed before a client is opened; a failure to start
				// falls into the unavailable catch below.
				SemanticClient.ComponentLibraryServiceController.EnsureRunning();
				using (var client = new SemanticClient.ComponentLibraryClient(configuration))
				{
					SemanticClient.ComponentServiceResponse response = await client
						.GetStatusAsync(GetRequestCancellationToken())
						.ConfigureAwait(false);
					return Success(new { installed = true, status = response });
				}
			}
			catch (SemanticClient.ComponentClientConfigurationException)
			{
				return Success(new { installed = false, state = "configuration_error" });
			}
			catch (Exception exception) when
				(exception is SemanticClient.ComponentLibraryClientException ||
				 exception is SemanticClient.ComponentLibraryServiceException)
			{
				return Success(new { installed = true, state = "unavailable" });
			}
		}

		/// <summary>
		/// The catalog and diagnostics actions take no input, so they go straight to
		/// RunComponentLibraryAction.
		/// </summary>
		[HttpPost, Route("component-library/catalog/refresh")]
		public Task<IHttpActionResult> RefreshComponentLibraryCatalog()
		{
			return RunComponentLibraryAction(client =>
				client.RefreshCatalogAsync(GetRequestCancellationToken()));
		}

		[HttpGet, Route("component-library/diagnostics")]
		public Task<IHttpActionResult> GetComponentLibraryDiagnostics()
		{
			return RunComponentLibraryAction(client =>
				client.GetDiagnosticsAsync(GetRequestCancellationToken()));
		}

		/// <summary>
		/// Both route values are validated before any client work. An invalid value returns a
		/// completed task with 400 and never calls RunComponentLibraryAction.
		/// </summary>
		[HttpPost, Route("component-library/components/{componentId}/{version}/install")]
		public Task<IHttpActionResult> InstallComponentLibraryComponent(string componentId, string version)
		{
			if (!IsComponentIdentity(componentId) || !IsComponentIdentity(version))
				return Task.FromResult<IHttpActionResult>(Error("INVALID_REQUEST",
					"The selected component is invalid.", HttpStatusCode.BadRequest, null));
			return RunComponentLibraryAction(client =>
				client.InstallAsync(componentId, version, GetRequestCancellationToken()));
		}

		[HttpPost, Route("component-library/offline-media/{mediaId}/import")]
		public Task<IHttpActionResult> ImportComponentLibraryOfflineMedia(string mediaId)
		{
			if (!IsOfflineMediaIdentity(mediaId))
				return Task.FromResult<IHttpActionResult>(Error("INVALID_REQUEST",
					"The selected offline media is invalid.", HttpStatusCode.BadRequest, null));
			return RunComponentLibraryAction(client =>
				client.ImportOfflineAsync(mediaId, GetRequestCancellationToken()));
		}

		/// <summary>
		/// All three identifiers must pass validation; any single failure rejects the whole export
		/// request.
		/// </summary>
		[HttpPost, Route("component-library/offline-media/{mediaId}/components/{componentId}/{version}/export")]
		public Task<IHttpActionResult> ExportComponentLibraryOfflineMedia(
			string mediaId, string componentId, string version)
		{
			if (!IsOfflineMediaIdentity(mediaId) ||
				!IsComponentIdentity(componentId) ||
				!IsComponentIdentity(version))
				return Task.FromResult<IHttpActionResult>(Error("INVALID_REQUEST",
					"The offline media request is invalid.", HttpStatusCode.BadRequest, null));
			return RunComponentLibraryAction(client =>
				client.ExportOfflineAsync(mediaId, componentId, version, GetRequestCancellationToken()));
		}

		/// <summary>
		/// The guid route constraint means a malformed operation id never reaches this action, so
		/// no explicit check is made here.
		/// </summary>
		[HttpPost, Route("component-library/offline-operations/{operationId:guid}/pause")]
		public Task<IHttpActionResult> PauseComponentLibraryOfflineOperation(Guid operationId)
		{
			return RunComponentLibraryAction(client =>
				client.PauseOfflineAsync(operationId, GetRequestCancellationToken()));
		}

		[HttpPost, Route("component-library/offline-operations/{operationId:guid}/resume")]
		public Task<IHttpActionResult> ResumeComponentLibraryOfflineOperation(Guid operationId)
		{
			return RunComponentLibraryAction(client =>
				client.ResumeOfflineAsync(operationId, GetRequestCancellationToken()));
		}

		[HttpPost, Route("component-library/offline-operations/{operationId:guid}/cancel")]
		public Task<IHttpActionResult> CancelComponentLibraryOfflineOperation(Guid operationId)
		{
			return RunComponentLibraryAction(client =>
				client.CancelOfflineAsync(operationId, GetRequestCancellationToken()));
		}
	}
}
