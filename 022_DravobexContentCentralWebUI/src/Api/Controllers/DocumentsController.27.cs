/*
 * Runs a bulk property edit over 2 to 100 documents that share one document type. It validates and
 * de-duplicates the submitted items, loads the documents and checks read access to each before
 * anything is written. It then commits each item one at a time through
 * CommitDocumentPropertiesCore, using the request-level approval, filing and doc-type settings for
 * every item. Each item's outcome becomes a success flag or an error code and message, so one
 * failing document does not stop the rest. BulkSaveRequestTiming records milestones on the current
 * HTTP context at entry, after preflight, after the loop and on exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// API controller for document management.
	/// </summary>
	public partial class DocumentsController : ReactApiController
	{
		/// <summary>
		/// Commits preflighted single-document property edits sequentially.
		/// </summary>
		/// <param name="request">The bulk commit request.</param>
		/// <returns>The per-document commit results.</returns>
		[Route("bulk/commit-properties")]
		[HttpPut]
		public async Task<IHttpActionResult> BulkCommitDocumentProperties(
			[FromBody] BulkCommitDocumentPropertiesRequest request)
		{
			BulkSaveRequestTiming.Mark(
				System.Web.HttpContext.Current,
				BulkSaveRequestTiming.Milestone.ControllerEntered);
			try
			{
				if (HttpContext.Current?.Server != null)
				{
					// ScriptTimeout is in seconds, so this allows up to an hour for the sequential
					// commits of up to 100 documents.
					HttpContext.Current.Server.ScriptTimeout = 3600;
				}
				var user = GetCurrentUser();
				if (user == null)
				{
					return UnauthorizedError("Unauthorized");
				}
				// A lone document is rejected here; the request must carry at least two items.
				if (request == null || request.Items == null || request.Items.Count < 2)
				{
					return Error(
						"INVALID_REQUEST",
						"Select at least two documents to use bulk Edit Properties",
						HttpStatusCode.BadRequest);
				}
				if (request.Items.Count > 100)
				{
					return Error(
						"BULK_LIMIT_EXCEEDED",
						"Bulk Edit Properties supports up to 100 documents at a time",
						HttpStatusCode.BadRequest);
				}

				// Success and failure counts are still unknown at this point, so they are recorded
				// as null and filled in after the loop.
				BulkSaveRequestTiming.SetCounts(
					System.Web.HttpContext.Current,
					request.Items.Count,
					null,
					null);

				// The whole request is checked before any commit, so one malformed item rejects
				// the batch with nothing written. Each item is kept paired with its parsed Guid so
				// the ID is parsed only once.
				var items = new List<Tuple<BulkCommitDocumentPropertiesItemRequest, Guid>>();
				var seenIds = new HashSet<Guid>();
				foreach (BulkCommitDocumentPropertiesItemRequest item in request.Items)
				{
					Guid documentId;
					if (item == null
						|| !Guid.TryParse(item.DocumentId, out documentId)
						|| string.IsNullOrEmpty(item.ExpectedVersion)
						|| item.Fields == null)
					{
						return Error(
							"INVALID_REQUEST",
							"Every selected document requires an ID, version, and field changes",
							HttpStatusCode.BadRequest);
					}
					// HashSet.Add returns false on a repeat, so the same ID sent twice rejects the
					// whole request.
					if (!seenIds.Add(documentId))
					{
						return Error(
							"INVALID_REQUEST",
							"A document may appear only once in a bulk edit",
							HttpStatusCode.BadRequest);
					}
					items.Add(Tuple.Create(item, documentId));
				}

				Dictionary<Guid, Document> documents = LoadDocumentsByIds(
					items.Select(item => item.Item2).ToList());
				// The IDs are distinct, so a count mismatch means at least one document did not
				// load. A missing document, a missing doc type and a failed read boundary all
				// return the same message.
				if (documents.Count != items.Count
					|| documents.Values.Any(document => !document.DocTypeId.HasValue)
					|| documents.Values.Any(document =>
						!PassesDocumentReadBoundary(user, document)))
				{
					return ForbiddenError("Unable to verify access to one or more selected documents");
				}

				foreach (Document document in documents.Values)
				{
					// Viewing is allowed either through the unified doc-type permission or through
					// approval access to that specific document.
					DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(
						document.DocTypeId.Value,
						user.Id.Value,
						document.Id,
						null);

					if (permission.AllowDocView != true
						&& !ApprovalViewAccess.HasApprovalForDocument(user, document.Id.Value))
					{
						return ForbiddenError("Unable to verify access to one or more selected documents");
					}
				}
				// Every DocTypeId was checked for a value above, so .Value cannot throw here.
				var distinctDocTypeIds = new HashSet<Guid>(
					documents.Values.Select(document => document.DocTypeId.Value));
				if (distinctDocTypeIds.Count != 1)
				{
					return Error(
						"MIXED_DOCUMENT_TYPES",
						"Bulk Edit Properties requires documents from the same document type",
						HttpStatusCode.BadRequest);
				}

				BulkSaveRequestTiming.Mark(
					System.Web.HttpContext.Current,
					BulkSaveRequestTiming.Milestone.PreflightCompleted);

				var results = new List<BulkCommitDocumentPropertiesItemResult>();
				// The batch timing scope covers the whole commit loop and is disposed even if the
				// loop exits by an exception.
				using (BulkSaveRequestTiming.BeginBatch(System.Web.HttpContext.Current))
				{
				foreach (Tuple<BulkCommitDocumentPropertiesItemRequest, Guid> entry in items)
				{
					BulkCommitDocumentPropertiesItemRequest item = entry.Item1;
					try
					{
						IHttpActionResult result;
						using (BulkPropertySaveTiming.Item itemTiming = BulkPropertySaveTiming.BeginItem())
						{
							// The parsed Guid's string form is passed rather than the raw ID text.
							// Duplicate bypass is forced off and bulk validation on, and no
							// document body is built for the response.
							result = CommitDocumentPropertiesCore(
								entry.Item2.ToString(),
								new CommitDocumentPropertiesRequest
								{
									Fields = item.Fields,
									FieldSelections = item.FieldSelections,
									ExpectedVersion = item.ExpectedVersion,
									ApprovalProcesses = request.ApprovalProcesses,
									ApprovalProcessUsers = request.ApprovalProcessUsers,
									UseFilingRules = request.UseFilingRules,
									NewDocTypeId = request.NewDocTypeId,
									QbDuplicateBypass = false,
									EnforceBulkValidation = true
								},
								includeDocumentResponse: false);
							// Timing counts an item as succeeded only when the core returns the OK
							// DocumentDto result.
							itemTiming.SetSucceeded(
								result is OkNegotiatedContentResult<ApiResponse<DocumentDto>>);
						}

						var okResult = result as OkNegotiatedContentResult<ApiResponse<DocumentDto>>;
						if (okResult != null)
						{
							results.Add(new BulkCommitDocumentPropertiesItemResult
							{
								DocumentId = item.DocumentId,
								Success = true
							});
						}
						else if (result is OkNegotiatedContentResult<ApiResponse<QbDuplicateWarningResponse>>)
						{
							// A duplicate-value warning arrives as an OK result, but with the
							// bypass off it cannot be confirmed in bulk, so it is reported as a
							// failure.
							results.Add(new BulkCommitDocumentPropertiesItemResult
							{
								DocumentId = item.DocumentId,
								Success = false,
								Code = "DUPLICATE_CONFIRMATION_REQUIRED",
								Message = "This document requires individual duplicate-value confirmation"
							});
						}
						else if (result is NegotiatedContentResult<ApiErrorResponse> errorResult)
						{
							// Error results missing a code or message fall back to the generic
							// COMMIT_PROPERTIES_ERROR text.
							results.Add(new BulkCommitDocumentPropertiesItemResult
							{
								DocumentId = item.DocumentId,
								Success = false,
								Code = errorResult.Content?.Error?.Code ?? "COMMIT_PROPERTIES_ERROR",
								Message = errorResult.Content?.Error?.Message ?? "Failed to update document properties"
							});
						}
						else
						{
							// Any other result type is executed into an HTTP response, and its
							// JSON body is read for error.code and error.message. An empty body
							// yields a null object and the defaults.
							HttpResponseMessage response = await result.ExecuteAsync(
								System.Threading.CancellationToken.None);
							using (response)
							{
								string responseBody = response.Content == null
									? string.Empty
									: await response.Content.ReadAsStringAsync();
								JObject json = string.IsNullOrWhiteSpace(responseBody)
									? null
									: JsonConvert.DeserializeObject<JObject>(responseBody);
								JToken resultPayload = json?["error"];
								results.Add(new BulkCommitDocumentPropertiesItemResult
								{
									DocumentId = item.DocumentId,
									Success = false,
									Code = resultPayload?["code"]?.ToObject<string>()
										?? "COMMIT_PROPERTIES_ERROR",
									Message = resultPayload?["message"]?.ToObject<string>()
										?? "Failed to update document properties"
								});
							}
						}
					}
					catch (Exception exception)
					{
						// An exception is logged and recorded against this item only, and the loop
						// continues with the next document.
						LogException(exception);
						results.Add(new BulkCommitDocumentPropertiesItemResult
						{
							DocumentId = item.DocumentId,
							Success = false,
							Code = "COMMIT_PROPERTIES_ERROR",
							Message = "Failed to update document properties"
						});
					}
				}
				}
				BulkSaveRequestTiming.Mark(
					System.Web.HttpContext.Current,
					BulkSaveRequestTiming.Milestone.LoopCompleted);
				// For example, 5 items with 3 successes and 2 failures are recorded as 5, 3 and 2.
				BulkSaveRequestTiming.SetCounts(
					System.Web.HttpContext.Current,
					request.Items.Count,
					results.Count(result => result.Success),
					results.Count(result => !result.Success));
				return Success(new BulkCommitDocumentPropertiesResponse
				{
					SuccessCount = results.Count(result => result.Success),
					FailedCount = results.Count(result => !result.Success),
					Results = results
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				// An exception outside the per-item catch discards any results gathered so far and
				// returns a single generic 400.
				return Error("BULK_COMMIT_PROPERTIES_ERROR", "Failed to update the selected documents", HttpStatusCode.BadRequest);
			}
			finally
			{
				// Because this runs in finally, the exit milestone is marked on every path,
				// including early validation returns.
				BulkSaveRequestTiming.Mark(
					System.Web.HttpContext.Current,
					BulkSaveRequestTiming.Milestone.ControllerExited);
			}
		}
	}
}
