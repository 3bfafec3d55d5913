/*
 * Serves queue exports for the React UI and fills per-row queue extras. ExportQueueItems maps the
 * queue type and flags to a grid type with ResolveQueueGridType, builds the same query and scope
 * the grid uses, and gathers row IDs with CollectQueueExportIds. It then either saves an export
 * service task (500 or more documents) or writes CSV/XLSX in memory and returns it as an
 * attachment. EnrichQueueItem adds the legacy URL, packet flag and check-out user to a DTO, using
 * preloaded dictionaries and a DocumentMapperBatch when given and per-row database loads
 * otherwise. The two cache helpers memoize DocType and Catalog loads in a dictionary the caller
 * owns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Security;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.Security;
using Dravobex.ContentCentral.WebUI.Api.Controllers;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using EntitySpaces.Interfaces;
using SvcTask = Dravobex.ContentCentral.BusinessObjects.WorkflowServiceTask;
using GridType = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;
using Dravobex.ContentCentral.WebUI.Base.Utility;

#nullable disable

namespace Dravobex.ContentCentral.WebUI.Api.Controllers;

/// <summary>
/// API controller for work queues, approval queues, signature queues, and coding queues
/// </summary>
public partial class QueuesController : ReactApiController
{
  /// <summary>
  /// Loads a DocType at most once per id per cache. The caller must pass a non-null dictionary, and
  /// the cache lives only as long as the caller keeps it.
  /// </summary>
  private static DocType ResolveDocTypeCached(Guid docTypeId,
    Dictionary<Guid, DocType> cache)
  {
    if (!cache.TryGetValue(docTypeId, out DocType dt))
    {
      dt = new DocType();
      if (!dt.LoadByPrimaryKey(docTypeId))
        dt = null;
      // A failed load is stored as null, so asking again for a missing id returns null from the
      // cache without another database call.
      cache[docTypeId] = dt;
    }
    return dt;
  }

  /// <summary>
  /// Same memoizing pattern as ResolveDocTypeCached, including caching misses as null.
  /// </summary>
  private static Catalog ResolveCatalogCached(Guid catalogId,
    Dictionary<Guid, Catalog> cache)
  {
    if (!cache.TryGetValue(catalogId, out Catalog cat))
    {
      cat = new Catalog();
      if (!cat.LoadByPrimaryKey(catalogId))
        cat = null;
      cache[catalogId] = cat;
    }
    return cat;
  }

  /// <summary>
  /// Populates QueueItemDto enrichment fields (legacy URL, HasPacket, CheckedOut)
  /// from the grid row already retrieved from the database.
  /// </summary>
  private void EnrichQueueItem(QueueItemDto item, Guid documentId,
    Guid? docTypeId,
    GridType? legacyContentLocation = null, Guid? legacyContentItemId = null,
    IReadOnlyDictionary<Guid, DocType> docTypesById = null,
    DocumentMapperBatch batch = null)
  {
    // Legacy document detail URL
    if (legacyContentLocation.HasValue && legacyContentItemId.HasValue)
    {
      // Both the location and the content item id are required; if either is missing,
      // LegacyDocumentDetailUrl is left unset.
      item.LegacyDocumentDetailUrl = BuildLegacyDocumentDetailUrl(
        legacyContentLocation.Value, legacyContentItemId.Value, documentId);
    }

    // Packet availability
    if (docTypeId.HasValue)
    {
      try
      {
        DocType docType;
        bool found;
        // With a preloaded map, an id absent from it counts as not found and there is no fallback
        // to the database.
        if (docTypesById != null)
        {
          found = docTypesById.TryGetValue(docTypeId.Value, out docType);
        }
        else
        {
          docType = new DocType();
          found = docType.LoadByPrimaryKey(docTypeId.Value);
        }
        // HasPacket becomes true when the doc type has at least one packet template link; when the
        // doc type is not found the field keeps its default.
        if (found)
          item.HasPacket = (docType.PacketTemplateDocTypeCollectionByDocTypeId.Count > 0);
      }
      catch
      {
        // Non-fatal
      }
    }

    // Check-out status
    try
    {
      DocumentCheckedOut checkOut;
      bool isCheckedOut;
      // In batch mode, a document absent from CheckoutByDocId is treated as not checked out.
      if (batch != null)
        isCheckedOut = batch.CheckoutByDocId.TryGetValue(documentId, out checkOut);
      else
      {
        checkOut = new DocumentCheckedOut();
        isCheckedOut = checkOut.LoadCustom(documentId);
      }
      if (isCheckedOut)
      {
        item.IsCheckedOut = true;

        User user = null;
        if (batch != null)
        {
          // The user map is built lazily once per batch from every checkout's user id, so the
          // first checked-out row pays one bulk load and later rows reuse it.
          if (batch.CheckoutUsersById == null)
            batch.CheckoutUsersById = LoadUsersByIds(
              batch.CheckoutByDocId.Values
                .Where(c => c.UserId.HasValue)
                .Select(c => c.UserId.Value));
          // A checkout without a UserId leaves user null, so the row is marked checked out but
          // CheckedOutBy stays empty.
          if (checkOut.UserId.HasValue)
            batch.CheckoutUsersById.TryGetValue(checkOut.UserId.Value, out user);
        }
        else
        {
          user = checkOut.UpToUserByUserId;
        }

        if (user != null)
          item.CheckedOutBy = GetUserDisplayName(user);
      }
    }
    catch
    {
      // Non-fatal - check-out status unavailable
    }
  }

  /// <summary>
  /// Writes the exception to the Windows event log under the "AdmCCWebsite" source; any failure
  /// while writing is swallowed.
  /// </summary>
  private void LogException(Exception ex)
  {
    try
    {
      EventLog.WriteEntry("AdmCCWebsite",
          Utility.ExceptionToEventLogString(ex),
          EventLogEntryType.Error);
    }
    catch
    {
      // Logging failures must not stop the response from being sent to the user.
    }
  }

  /// <summary>
  /// Exports queue items to CSV or XLSX format
  /// </summary>
  [HttpPost]
  [Route("export")]
  public IHttpActionResult ExportQueueItems([FromBody] QueueExportRequest request)
  {
    try
    {
      // Get current user
      User currentUser = GetCurrentUser();
      if (currentUser == null)
      {
        return UnauthorizedError("Unauthorized");
      }

      // A missing body or failed model validation yields 400 before any queue work is done.
      if (request == null || !ModelState.IsValid)
      {
        return Error("INVALID_REQUEST", "Export request is required", HttpStatusCode.BadRequest);
      }

      // Normalize format
      string format = (request.Format ?? "csv").ToLowerInvariant();
      // An unsupported format falls back to CSV instead of failing; for example "PDF" lowercases
      // to "pdf" and becomes "csv".
      if (format != "csv" && format != "xlsx")
      {
        format = "csv"; // Default to CSV
      }

      // Determine grid type
      GridType gridType;
      // An unknown or null queue type fails the mapping and is reported as a 400 with the raw
      // value in the message.
      if (!ResolveQueueGridType(request.QueueType, request.IsAdmin, request.IsAwaiting, out gridType))
      {
        return Error("INVALID_QUEUE_TYPE", $"Unknown queue type: {request.QueueType}", HttpStatusCode.BadRequest);
      }

      // Resolve an optional linked approval document filter.
      Guid? approvalDocumentIdLocal;
      IHttpActionResult approvalDocErrLocal;
      // When the helper cannot resolve the linked document, it supplies the error result, which is
      // returned unchanged.
      if (!TryResolveLinkedApprovalDocument(request.DocumentId, gridType, out approvalDocumentIdLocal, out approvalDocErrLocal))
        return approvalDocErrLocal;

      // Signature queues and the approval admin view of a non-administrator
      // use the type-wide scope.
      bool isTypeWideViewLocal = gridType == GridType.SignatureQueue
        || gridType == GridType.SignatureQueueDocsAwaitingSignatures
        || (gridType == GridType.AdminApprovalQueue && !currentUser.IsAdministrator());

      QueueScopeDto queueScopeLocal;
      List<ResultFieldConfigDto> columnsLocal;
      IHttpActionResult errorResultLocal;
        // Retrieve query and filters
        QueueQuery query;
        // The type-wide flag and linked document are passed through so the export uses the same
        // query, scope and columns as the visible grid; on failure the helper's error result is
        // returned.
        if (!TryResolveQueueRequest(currentUser, gridType, request.DocTypeId, request.SortColumn,
          request.SortDescending, request.Filters, out query, out queueScopeLocal, out columnsLocal, out errorResultLocal,
          isTypeWideViewLocal, null, approvalDocumentIdLocal))
      {
        return errorResultLocal;
      }

      // Collect document IDs (and per-row content IDs) for the queue.
      QueueExportIds collected = CollectQueueExportIds(
        currentUser, request.QueueType, request.IsAdmin, request.IsAwaiting, query,
        linkedDocumentId: approvalDocumentIdLocal);
      List<Guid> documentIds = collected.DocumentIds;
      List<Guid> contentItemIds = collected.ContentItemIds;

      // For the type-wide view, an empty result may mean the scope is not available.
      if (isTypeWideViewLocal && queueScopeLocal != null)
      {
        // An empty type-wide result triggers the scope check, so a scope the user may not use
        // gives 403, while an allowed but empty scope falls through to the NO_RESULTS 400 below.
        if ((documentIds == null || documentIds.Count == 0)
          && !DeferredQueueScopeIsAvailable(currentUser, gridType, queueScopeLocal))
        {
          return ForbiddenError("That document type is not available in this queue");
        }
      }

      if (documentIds == null || documentIds.Count == 0)
      {
        return Error("NO_RESULTS", "No documents found to export", HttpStatusCode.BadRequest);
      }

      // Coding queues hold post-scan documents, which need a different generator and are flagged
      // so in the async request.
      bool isPostScanExport = gridType == GridType.CodingQueue
        || gridType == GridType.AdminCodingQueue;

      // Determine if async execution is required
      // If 500 or more documents, create async task and return
      bool shouldRunAsync = documentIds.Count >= 500;

      // The threshold is inclusive: 499 documents are exported in this request, 500 are queued as
      // a service task.
      if (shouldRunAsync)
      {
        // Create WorkflowServiceTask with export request
        // Exports ALL results: grid view used only to build document ID list
        ExportSearchResultsRequest exportRequest = new ExportSearchResultsRequest
        {
          DocumentIds = documentIds,
          UserId = CurrentUserId!.Value,
          GridType = gridType.ToString(),
          Format = format,
          IncludeLineItems = false,
          IsPostScanDocumentExport = isPostScanExport,
          ContentItemIds = contentItemIds
        };

        // The task is saved incomplete with the export request serialized as XML; this response
        // only reports the count, and no file is built here.
        SvcTask serviceTask = new SvcTask();
        serviceTask.Id = Guid.NewGuid();
        serviceTask.CreatedUtc = DateTime.UtcNow;
        serviceTask.TaskEnum = SvcTask.TaskType.ExportSearchResults;
        serviceTask.TaskComplete = false;
        serviceTask.TaskRequest = SvcTask.GetObjectAsXml(exportRequest);
        serviceTask.Save();

        // Return async response
        QueueExportResponseDto asyncResponse = new QueueExportResponseDto
        {
          IsAsync = true,
          Message = "Your export has been queued. You will receive an internal message (and email, if configured) with a download link when it's ready.",
          ResultCount = documentIds.Count
        };

        return Success(asyncResponse);
      }

      // Synchronous export: Generate DataSet from document IDs
      System.Data.DataSet exportData = isPostScanExport
        ? ExportDataSetGenerator.GenerateFromPostScanDocumentIds(
            documentIds, gridType, currentUser)
        : ExportDataSetGenerator.GenerateFromDocumentIds(
            documentIds, gridType, currentUser, includeLineItems: false,
            contentItemIds: contentItemIds);

      // Only the first table of the generated DataSet is written to the file.
      System.Data.DataTable dataTable = exportData.Tables[0];

      // Generate unique filename with timestamp
      string timestamp = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss");

      // Generate bytes
      byte[] fileBytes;
      string contentType;
      string fileExtension;

      // Each writer fills a MemoryStream, whose bytes are copied out before the stream is
      // disposed.
      if (format == "xlsx")
      {
        using (MemoryStream ms = new MemoryStream())
        {
          SimpleXlsxWriter.WriteDataTableToXlsx(dataTable, ms);
          fileBytes = ms.ToArray();
        }
        contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        fileExtension = "xlsx";
      }
      else // CSV
      {
        using (MemoryStream ms = new MemoryStream())
        {
          SimpleCsvWriter.WriteDataTableToCsv(dataTable, ms);
          fileBytes = ms.ToArray();
        }
        contentType = "text/csv";
        fileExtension = "csv";
      }

      // Build HttpResponseMessage
      string fileName = $"QueueExport_{timestamp}.{fileExtension}";
      // The response is built by hand so content type and attachment headers can be set;
      // ResponseMessage sends it as-is rather than through the Success/Error helpers.
      System.Net.Http.HttpResponseMessage response = new System.Net.Http.HttpResponseMessage(HttpStatusCode.OK)
      {
        Content = new System.Net.Http.ByteArrayContent(fileBytes)
      };

      response.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
      response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
      {
        FileName = fileName
      };

      return ResponseMessage(response);
    }
    catch (Exception ex)
    {
      LogException(ex);
      // Any exception, including those from query loading or file generation, is logged and
      // reported as a 400 EXPORT_ERROR.
      return Error("EXPORT_ERROR", "Failed to export queue items", HttpStatusCode.BadRequest);
    }
  }

  /// <summary>
  /// Resolves the React queue path to the existing TypeOfGrid used by grids and export.
  /// </summary>
  private bool ResolveQueueGridType(string queueType, bool isAdmin, bool isAwaiting, out GridType gridType)
  {
    // The out parameter must be assigned even when false is returned, so it starts at the enum
    // default.
    gridType = default(GridType);

    // Matching ignores case, and null is treated as an empty string that reaches the default case.
    // isAwaiting matters only for signature queues, and isAdmin is ignored there.
    switch ((queueType ?? "").ToLowerInvariant())
    {
      case "approval":
        gridType = isAdmin ? GridType.AdminApprovalQueue : GridType.ApprovalQueue;
        return true;
      case "work":
        gridType = (isAdmin) ? GridType.AdminWorkQueue : GridType.WorkQueue;
        return true;
      case "signature":
        gridType = (isAwaiting) ? GridType.SignatureQueueDocsAwaitingSignatures : GridType.SignatureQueue;
        return true;
      case "coding":
        gridType = isAdmin ? GridType.AdminCodingQueue : GridType.CodingQueue;
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Collects document IDs and per-row content IDs for a queue export. Mirrors the corresponding
  /// grid's result set, capped at 50,000 rows.
  /// Per-row <c>ContentItemIds</c> align by index with <c>DocumentIds</c>; not set for coding queues.
  /// </summary>
  private QueueExportIds CollectQueueExportIds(User user, string queueType, bool isAdmin, bool isAwaiting, QueueQuery query, Guid? linkedDocumentId = null)
  {
    // An unrecognized queue type falls to the default case and returns the result without adding
    // any IDs.
    QueueExportIds result = new QueueExportIds();
    string queueTypeLower = (queueType ?? "").ToLowerInvariant();

    switch (queueTypeLower)
    {
      case "approval":
        result.ContentItemIds = new List<Guid>();
        var approvalSteps = new ApprovalProcessStepCollection();
        if (isAdmin)
        {
          // A non-administrator in the admin approval view gets steps filtered by limiting-field
          // values, capped by Take. The break skips the shared loop below, which would find
          // approvalSteps empty anyway.
          if (!user.IsAdministrator())
          {
            foreach (ApprovalProcessStep a in LoadLimitingFieldAllowedAdminApprovalSteps(user, query, false).Take(50000))
            {
              if (a.DocumentId.HasValue && a.Id.HasValue)
              {
                result.DocumentIds.Add(a.DocumentId.Value);
                result.ContentItemIds.Add(a.Id.Value);
              }
            }
            break;
          }
          // Loading only page 1 with a page size of 50000 acts as the row cap for this path.
          approvalSteps.LoadByAdminPaged(
            user.Id!.Value,
            null,
            pageNumber: 1,
            pageSize: 50000,
            orderDataType: query.OrderDataType,
            orderTable: query.OrderTable,
            orderColumn: query.OrderColumn,
            orderCustom: query.OrderCustom,
            orderDescending: query.Descending,
            columnFilters: query.Filters,
            columnInfoItems: query.Columns);
        }
        else
        {
          BusinessObjects.XmlKeyedSection.DocPropsSettings docPropsSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();
          // The user's limiting field values are always passed, but the limiting field id is
          // passed only when the setting is enabled; otherwise it is null.
          string[] allowedValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
            .Select(fv => fv.FieldValue)
            .ToArray();

          // Only this non-admin approval path filters by the linked document; the admin load
          // passes null in that position.
          approvalSteps.LoadByUserPaged(
            user.Id!.Value,
            documentId: linkedDocumentId,
            pageNumber: 1,
            pageSize: 50000,
            orderDataType: query.OrderDataType,
            orderTable: query.OrderTable,
            orderColumn: query.OrderColumn,
            orderCustom: query.OrderCustom,
            orderDescending: query.Descending,
            globalFieldIdToLimitAccess: docPropsSettings.EnableFieldForLimitingPermissions
              ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions 
              : null,
            accessLimitingFieldValues: allowedValues,
            columnFilters: query.Filters,
            columnInfoItems: query.Columns);
        }

        foreach (ApprovalProcessStep step in approvalSteps)
        {
          // Rows lacking either id are skipped as a pair, which keeps DocumentIds and
          // ContentItemIds index-aligned.
          if (step.DocumentId.HasValue && step.Id.HasValue)
          {
            result.DocumentIds.Add(step.DocumentId.Value);
            result.ContentItemIds.Add(step.Id.Value);
          }
        }
        break;

      case "work":
        result.ContentItemIds = new List<Guid>();
        var workCollection = new WorkQueueDocumentCollection();
        if (isAdmin)
        {
          // Positional arguments mirror the grid's admin work-queue load, with page 1 of size
          // 50000 as the cap.
          workCollection.LoadByAdminPaged(user.Id!.Value, null, null, 1, 50000, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);
        }
        else
        {
          BusinessObjects.XmlKeyedSection.DocPropsSettings docPropsSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();
          string[] allowedValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
            .Select(fv => fv.FieldValue)
            .ToArray();

          // Same limiting-field rule as the approval user path: the field id is passed only when
          // the setting enables it.
          workCollection.LoadByUserPaged(
            user.Id!.Value,
            null, null, null, 1, 50000,
            query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending,
            docPropsSettings.EnableFieldForLimitingPermissions
              ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions 
              : null,
            accessLimitingFieldValues: allowedValues,
            columnFilters: query.Filters,
            columnInfoItems: query.Columns);
        }
        foreach (WorkQueueDocument doc in workCollection)
        {
          if (doc.DocumentId.HasValue && doc.Id.HasValue)
          {
            result.DocumentIds.Add(doc.DocumentId.Value);
            result.ContentItemIds.Add(doc.Id.Value);
          }
        }
        break;

      case "signature":
        result.ContentItemIds = new List<Guid>();
        // In the awaiting view, each row pairs a session's document with the session id.
        if (isAwaiting)
        {
          // Awaiting signatures: one row per session.
          foreach (SignatureSession session in LoadLimitingFieldAllowedAwaitingSignatureSessions(user, query, false).Take(50000))
          {
            if (session.DocumentId.HasValue && session.Id.HasValue)
            {
              result.DocumentIds.Add(session.DocumentId.Value);
              result.ContentItemIds.Add(session.Id.Value);
            }
          }
        }
        else
        {
          // Signature queue rows: one row per signatory.
          List<SignatureSessionSignatory> sessionSignatories = LoadLimitingFieldAllowedSignatureQueueRows(
            user,
            query)
            .Take(50000)
            .ToList();

          // Session ids can repeat here, since several signatories can share one session.
          List<Guid> sessionIds = new List<Guid>();
          foreach (SignatureSessionSignatory ssig in sessionSignatories)
          {
            if (ssig.SignatureSessionId.HasValue)
              sessionIds.Add(ssig.SignatureSessionId.Value);
          }

          // Batch-fetch DocumentId per session, then expand the session rows to
          // one export row per signatory.
          Dictionary<Guid, Guid> sessionToDocumentId = LoadSignatureSessionDocumentIdsByIds(sessionIds);
          // Signatories whose session has no document mapping are dropped. The content id recorded
          // is the session id, so two signatories on session S of document D yield two identical
          // (D, S) pairs.
          foreach (SignatureSessionSignatory ssig in sessionSignatories)
          {
            if (ssig.SignatureSessionId.HasValue
              && sessionToDocumentId.TryGetValue(ssig.SignatureSessionId.Value, out Guid docId))
            {
              result.DocumentIds.Add(docId);
              result.ContentItemIds.Add(ssig.SignatureSessionId.Value);
            }
          }
        }
        break;

      case "coding":
        PostScanDocumentCollection codingCollection = new PostScanDocumentCollection();
        if (isAdmin)
        {
          codingCollection.LoadByAdminPaged(
            user.Id!.Value,
            null, 1, 50000,
            query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending,
            query.Filters, query.Columns);
        }
        else
        {
          codingCollection.LoadByUserPaged(
            user.Id!.Value,
            null, 1, 50000,
            query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending,
            query.Filters, query.Columns);
        }
        foreach (PostScanDocument postScan in codingCollection)
        {
          if (postScan.Id.HasValue)
          {
            // For coding queues, the post-scan document's own Id is used as the document id, and
            // rows without an Id are skipped.
            result.DocumentIds.Add(postScan.Id.Value);
          }
        }
        break;

      default:
        break;
    }

    return result;
  }
}
