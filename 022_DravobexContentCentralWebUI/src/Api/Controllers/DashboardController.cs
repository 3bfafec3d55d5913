using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Each action route is appended to this prefix, so "items/{id}" is served at
    /// api/react/dashboard/items/{id}.
    /// </summary>
    [RoutePrefix("api/react/dashboard")]
    public class DashboardController : ReactApiController
    {
        /// <summary>
        /// Returns every dashboard row stored for the caller, in display order, each mapped to a
        /// DashboardItemDto.
        /// </summary>
        [HttpGet]
        [Route("items")]
        public IHttpActionResult GetItems()
        {
            try
            {
                // Every action starts this way: a null user stops the request before any database
                // work.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var items = new UserDashboardItemCollection();
                // The cast assumes the current user has an Id; a null Id throws and is caught
                // below as DASHBOARD_LOAD_ERROR.
                items.LoadByUser((Guid)currentUser.Id);

                // Rows without an Id or a recognised type are dropped. Ordering is by column, then
                // by order within the column, with nulls read as 0. For example, rows (column 1,
                // order 0), (column 0, order 2) and (column null, order 1) come out as (null→0,
                // 1), (0, 2), (1, 0).
                var response = items
                    .Cast<UserDashboardItem>()
                    .Where(i => i.Id != null && i.DashboardItemTypeEnum != null)
                    .OrderBy(i => i.Column ?? 0)
                    .ThenBy(i => i.ItemOrder ?? 0)
                    .Select(MapDashboardItem)
                    .ToList();

                return Success(new DashboardItemsResponse { Items = response });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DASHBOARD_LOAD_ERROR", "Failed to load dashboard items");
            }
        }

        /// <summary>
        /// Suggests up to ten distinct stored values of a widget's text global field that match the
        /// query. Values are taken only from documents the caller may see, within a time and size
        /// budget, and IsLimited tells the client when the list may be incomplete.
        /// </summary>
        [HttpPost]
        [Route("items/{id}/stored-values")]
        public IHttpActionResult GetStoredFieldValues(string id,
            [FromBody] StoredValuesRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // When the search settings force full-text search or whole-word field-only
                // matching, suggestions are switched off and an empty success is returned rather
                // than an error.
                var settings = new XmlKeyedSection.SearchSettings();
                if (settings.AlwaysUseDtSearch
                    || settings.UseWholeWordMatchWithFieldOnlySearch)
                {
                    return Success(new StoredValuesResponse());
                }

                if (!Guid.TryParse(id, out var itemId))
                    return Error("INVALID_ID", "Invalid dashboard item id");

                // A missing row, another user's row and a row of the wrong widget type all get the
                // same not-found response.
                var item = new UserDashboardItem();
                if (!item.LoadByPrimaryKey(itemId) ||
                    item.UserId != currentUser.Id ||
                    item.DashboardItemTypeEnum !=
                        UserDashboardItem.WidgetType.GlobalFieldSearch)
                {
                    return NotFoundError("Dashboard item not found");
                }

                var widget = item.Widget
                    as UserDashboardItem.GlobalFieldSearchWidget;
                var globalField = widget?.GlobalField;
                // Suggestions apply only to single-valued, visible, plain text fields. Entry-list,
                // multi-select, line-item or hidden fields, or a missing field, yield an empty
                // list instead of an error.
                if (globalField == null ||
                    globalField.DataTypeEnum !=
                        DocTypeFieldDataType.Text ||
                    globalField.UseEntryList == true ||
                    globalField.AllowMultiSelect == true ||
                    globalField.IsLineItem == true ||
                    globalField.HideFieldInUI == true)
                {
                    return Success(new StoredValuesResponse());
                }

                var query = request?.Query;

                // Only the 80-character upper bound is checked on the raw query. The 3-character
                // lower bound named in the message is checked next, on the normalized form.
                if (query == null || query.Length > 80)
                {
                    return Error("INVALID_REQUEST",
                        "Enter between 3 and 80 characters");
                }

                // A query that normalizes to fewer than 3 characters is not an error; it simply
                // returns no values.
                if (StoredFieldValueSuggestions.Normalize(query).Length < 3)
                    return Success(new StoredValuesResponse());

                // The stopwatch starts before catalogs and candidates are loaded, so that loading
                // time counts against the 3000 ms budget checked in the batch loop.
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();
                // These are the catalogs where the caller can search documents and the global
                // field exists. The same set is offered by GetGlobalFieldCatalogs.
                var accessibleCatalogs = new CatalogCollection();
                accessibleCatalogs.LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists(
                    currentUser.Id.Value, globalField.Id.Value);
                // These are the catalog ids saved on the widget. Entries with a null key are
                // skipped, and a null list counts as empty.
                var configured = new HashSet<Guid>(
                    (widget.CatalogIdsAndNames ??
                        new System.Collections.Generic.List<
                            UserDashboardItem.Entry_GuidNullable_String>())
                    .Where(c => c.Key != null).Select(c => c.Key.Value));
                // Intersects accessible catalogs with the configured ones, and an empty
                // configuration means all accessible catalogs. Example: accessible {A, B, C} with
                // configured {B, D} gives {B}; with nothing configured it gives {A, B, C}.
                var catalogIds = new HashSet<Guid>(
                    accessibleCatalogs.Cast<Catalog>()
                        .Where(c => c.Id != null &&
                            (configured.Count == 0 ||
                             configured.Contains(c.Id.Value)))
                        .Select(c => c.Id.Value));
                // Resolves which field ids the global field maps to within the chosen catalogs.
                // The candidates are then loaded for those ids and the raw query.
                var fieldIds = StoredFieldValueSuggestions.LoadScopedFieldIds(
                    widget.GlobalFieldId, catalogIds);
                var candidates = StoredFieldValueSuggestions.LoadCandidates(
                    fieldIds, query);
                // A candidate count of 1000 or more marks the result as possibly incomplete before
                // any filtering has happened.
                var response = new StoredValuesResponse
                {
                    IsLimited = candidates.Count >= 1000
                };
                // Deduplication is ordinal, so values differing only in case, such as "Abc" and
                // "abc", are both kept.
                var seen = new HashSet<string>(StringComparer.Ordinal);

                // Candidates are handled in blocks of 100. For example, 250 candidates are read at
                // offsets 0, 100 and 200, and the last block holds 50.
                for (var offset = 0; offset < candidates.Count; offset += 100)
                {
                    // The time budget is checked only between blocks, so a block that has started
                    // always finishes. Once 3 s have passed, the values found so far are returned
                    // with IsLimited set.
                    if (stopwatch.ElapsedMilliseconds >= 3000)
                    {
                        response.IsLimited = true;
                        break;
                    }

                    var batch = candidates.Skip(offset).Take(100).ToArray();
                    // Loads the documents behind this block, each distinct id once, so the
                    // permission filter can run on the whole block in one pass.
                    var documents = DocumentSCollection.LoadByDocumentIdsBatch(
                        batch.Select(c => c.DocumentId).Distinct().ToList());
                    // Only the ids of documents that SearchPermissionFilter lets through are kept.
                    // A candidate whose document is filtered out never reaches the response.
                    var permittedDocumentIds = new HashSet<Guid>(
                        SearchPermissionFilter.Filter(currentUser, documents)
                            .Select(d => d.DocumentId.Value));

                    foreach (var candidate in batch)
                    {
                        if (!permittedDocumentIds.Contains(candidate.DocumentId))
                            continue;

                        // Matches is checked before the value is recorded in the seen set, so a
                        // value is recorded only when it qualifies. A repeat of an already added
                        // value is skipped.
                        if (!StoredFieldValueSuggestions.Matches(
                                candidate.Value, query)
                            || !seen.Add(candidate.Value))
                        {
                            continue;
                        }

                        // The limit is tested before adding, so IsLimited is set only when an
                        // eleventh distinct match actually exists. With exactly ten matches the
                        // loop runs to the end and returns them without this flag.
                        if (response.Values.Count == 10)
                        {
                            response.IsLimited = true;
                            return Success(response);
                        }

                        response.Values.Add(candidate.Value);
                    }
                }

                return Success(response);
            }
            catch (System.Data.SqlClient.SqlException ex)
                when (ex.Number == -2 || ex.Number == 1222)
            {
                // A SQL Server client timeout (-2) or lock-request timeout (1222) becomes an
                // empty, limited result instead of an error, and it is not logged.
                return Success(new StoredValuesResponse { IsLimited = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("STORED_VALUES_ERROR",
                    "Unable to load stored values");
            }
        }


        /// <summary>
        /// Returns one page of entry-list choices for a global-field search widget, narrowed by the
        /// typed filter. When the field's choices depend on other fields, the values of those
        /// fields are taken from the request.
        /// </summary>
        [HttpPost]
        [Route("items/{id}/field-choices")]
        public IHttpActionResult GetGlobalFieldChoices(string id,
            [FromBody] GlobalFieldChoicesRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var itemId))
                    return Error("INVALID_ID", "Invalid dashboard item id");

                // The same load, owner and type check as in the stored-values action, with the
                // same not-found answer for all three failures.
                var item = new UserDashboardItem();
                if (!item.LoadByPrimaryKey(itemId) ||
                    item.UserId != currentUser.Id ||
                    item.DashboardItemTypeEnum !=
                        UserDashboardItem.WidgetType.GlobalFieldSearch)
                {
                    return NotFoundError("Dashboard item not found");
                }

                var widget = item.Widget
                    as UserDashboardItem.GlobalFieldSearchWidget;
                var globalField = widget?.GlobalField;
                // Only a global field (no DocTypeId) that uses an entry list is served here; any
                // other case is reported as not found.
                if (globalField == null || globalField.DocTypeId != null ||
                    globalField.UseEntryList != true)
                {
                    return NotFoundError("Entry-list field not found");
                }

                var accessibleCatalogs = new CatalogCollection();
                accessibleCatalogs.LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists(
                    currentUser.Id.Value, globalField.Id.Value);
                var configuredCatalogs = new HashSet<Guid>(
                    (widget.CatalogIdsAndNames ??
                        new System.Collections.Generic.List<
                            UserDashboardItem.Entry_GuidNullable_String>())
                    .Where(c => c.Key != null).Select(c => c.Key.Value));
                // Unlike the stored-values action, an empty catalog configuration matches nothing
                // here. For example, a widget with no saved catalogs makes Any return false and
                // the caller gets a forbidden response.
                if (!accessibleCatalogs.Cast<Catalog>().Any(c =>
                    c.Id != null && configuredCatalogs.Contains(c.Id.Value)))
                {
                    return ForbiddenError("You do not have permission to load "
                        + "choices for this widget");
                }

                // A missing body becomes defaults: page 0, no filter and no source values.
                request = request ?? new GlobalFieldChoicesRequest();
                // Rejects a page outside 0–10000, a filter longer than 512 characters or more than
                // 128 source values before any choices are loaded.
                if (request.Page < 0 || request.Page > 10000
                    || (request.Filter?.Length ?? 0) > 512
                    || (request.SourceFieldValues?.Count ?? 0) > 128)
                {
                    return Error("INVALID_REQUEST",
                        "Invalid field choices request");
                }

                // Source values are re-keyed by parsed Guid. One unparseable key or a value longer
                // than 4000 characters rejects the whole request. A null value is stored as "",
                // and two keys that parse to the same Guid leave the later value.
                var sourceValues =
                    new System.Collections.Generic.Dictionary<Guid, string>();
                foreach (var entry in request.SourceFieldValues
                    ?? new System.Collections.Generic.Dictionary<string,
                        string>())
                {
                    Guid sourceId;
                    if (!Guid.TryParse(entry.Key, out sourceId)
                        || entry.Value?.Length > 4000)
                    {
                        return Error("INVALID_REQUEST",
                            "Invalid source field value");
                    }
                    sourceValues[sourceId] = entry.Value ?? "";
                }

                string firstLevelChoices = null, firstLevelFilter = null;
                // When the field depends on another field, that field's value is the first-level
                // filter. If it is absent or empty, no choices can apply and an empty page is
                // returned at once.
                if (globalField.FieldChoicesDependOnDocTypeFieldId != null)
                {
                    sourceValues.TryGetValue(
                        (Guid) globalField.FieldChoicesDependOnDocTypeFieldId,
                        out firstLevelFilter);
                    if (string.IsNullOrEmpty(firstLevelFilter))
                    {
                        return Success(new {
                            choices = new string[0], hasMore = false });
                    }
                    // A second level of dependency: if the parent field itself depends on a
                    // further field, that further field's value is passed as the first-level
                    // choices.
                    var parent = new DocTypeField();
                    if (parent.LoadByPrimaryKey(
                            (Guid) globalField
                                .FieldChoicesDependOnDocTypeFieldId)
                        && parent.FieldChoicesDependOnDocTypeFieldId != null)
                    {
                        sourceValues.TryGetValue(
                            (Guid) parent.FieldChoicesDependOnDocTypeFieldId,
                            out firstLevelChoices);
                    }
                }

                var choices = globalField.GetLocalOrSharedFieldChoices(
                    firstLevelChoices, firstLevelFilter, request.Filter, false,
                    sourceValues);
                // Splits the raw choice text into entries, drops blank ones, trims the rest and
                // then removes duplicates. Trimming comes before Distinct, so " a" and "a"
                // collapse into one entry.
                var choiceList = globalField.GetFieldChoicesAsList(choices ?? "")
                    .Where(c => !string.IsNullOrWhiteSpace(c))
                    .Select(c => c.Trim()).Distinct().ToArray();
                var filteringDataSource =
                    new OnDemandComboBoxStringArrayDataSource(choiceList);
                // A DocProps setting selects contains-matching or starts-with matching of the
                // filter.
                var legacySettings = new XmlKeyedSection.DocPropsSettings();
                var filterStyle = legacySettings
                    .UseContainsFilterStyleInOnDemandComboBox
                    ? OnDemandComboBox._ODCB_FilterStyle.Contains
                    : OnDemandComboBox._ODCB_FilterStyle.StartsWith;
                var matches = filteringDataSource.GetFilteredStringArray(
                    choiceList, request.Filter ?? "", filterStyle);
                // The page size comes from settings, clamped to 1–200. A setting of 0 gives 1 and
                // a setting of 500 gives 200.
                var pageSize = Math.Max(1, Math.Min(
                    legacySettings.DropDownChoiceItemsPerPage, 200));
                // The filtered list is cut into pages. For example, with a page size of 50 and
                // Page 2, items 100–149 are returned, and hasMore is true only if more than 150
                // matches exist. The anonymous object serializes with lower-case names.
                return Success(new {
                    choices = matches.Skip(request.Page * pageSize).Take(pageSize)
                        .ToArray(),
                    hasMore = matches.Length > (request.Page + 1) * pageSize });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_CHOICES_LOAD_ERROR",
                    "Unable to load field suggestions");
            }
        }

        /// <summary>
        /// Creates and saves a new widget of the requested type for the caller and returns it in
        /// the same shape GetItems uses.
        /// </summary>
        [HttpPost]
        [Route("items")]
        public IHttpActionResult CreateItem([FromBody] CreateDashboardItemRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null || string.IsNullOrWhiteSpace(request.Type))
                {
                    return Error("INVALID_REQUEST", "Widget type is required");
                }

                // Enum.TryParse also accepts numeric strings, so a number that is not one of the
                // listed cases falls through to the default branch below.
                if (!Enum.TryParse(request.Type, out UserDashboardItem.WidgetType type))
                {
                    return Error("INVALID_WIDGET_TYPE", "Unknown widget type");
                }

                UserDashboardItem item = null;
                // Six widget types are created without settings. The other four read
                // request.Config through helpers that throw on missing or invalid settings, which
                // the catch turns into DASHBOARD_CREATE_ERROR.
                switch (type)
                {
                    case UserDashboardItem.WidgetType.ApprovalQueue:
                        item = UserDashboardItem.CreateAndSaveNewApprovalQueueWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.WorkQueue:
                        item = UserDashboardItem.CreateAndSaveNewWorkQueueWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.CodingQueue:
                        item = UserDashboardItem.CreateAndSaveNewCodingQueueWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.SignatureQueue:
                        item = UserDashboardItem.CreateAndSaveNewSignatureQueueWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.CheckedOut:
                        item = UserDashboardItem.CreateAndSaveNewCheckedOutWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.RecentFavorites:
                        item = UserDashboardItem.CreateAndSaveNewRecentFavoritesWidget((Guid)currentUser.Id);
                        break;
                    case UserDashboardItem.WidgetType.Search:
                        item = CreateSearchWidget((Guid)currentUser.Id, request.Config);
                        break;
                    case UserDashboardItem.WidgetType.Folder:
                        item = CreateFolderWidget((Guid)currentUser.Id, request.Config);
                        break;
                    case UserDashboardItem.WidgetType.GlobalFieldSearch:
                        item = CreateGlobalFieldSearchWidget((Guid)currentUser.Id, request.Config);
                        break;
                    case UserDashboardItem.WidgetType.ApprovalProcessStageTotals:
                        item = CreateApprovalProcessStageTotalsWidget((Guid)currentUser.Id, request.Config);
                        break;
                    default:
                        return Error("INVALID_WIDGET_TYPE", "Unsupported widget type");
                }

                // A helper that returns without a saved row, or a row without an Id, is reported
                // as a creation failure rather than being mapped.
                if (item == null || item.Id == null)
                {
                    return Error("WIDGET_CREATE_FAILED", "Failed to create widget");
                }

                return Success(MapDashboardItem(item));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DASHBOARD_CREATE_ERROR", "Failed to create dashboard item");
            }
        }

        /// <summary>
        /// Replaces the settings of one of the caller's configurable widgets and saves it. Widgets
        /// of other types are refused.
        /// </summary>
        [HttpPut]
        [Route("items/{id}")]
        public IHttpActionResult UpdateItem(string id, [FromBody] UpdateDashboardItemRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(id, out var itemId))
                {
                    return Error("INVALID_ID", "Invalid dashboard item id");
                }

                var item = new UserDashboardItem();
                if (!item.LoadByPrimaryKey(itemId) || item.UserId != currentUser.Id)
                {
                    return NotFoundError("Dashboard item not found");
                }

                if (item.DashboardItemTypeEnum == null)
                {
                    return Error("INVALID_WIDGET_TYPE", "Widget type is missing");
                }

                // The helpers only set properties on item.Widget and do not save; the Save call
                // after the switch writes the item. A helper that throws skips that Save.
                switch (item.DashboardItemTypeEnum.Value)
                {
                    case UserDashboardItem.WidgetType.Search:
                        UpdateSearchWidget(item, request?.Config);
                        break;
                    case UserDashboardItem.WidgetType.Folder:
                        UpdateFolderWidget(item, request?.Config);
                        break;
                    case UserDashboardItem.WidgetType.GlobalFieldSearch:
                        UpdateGlobalFieldSearchWidget(item, request?.Config);
                        break;
                    case UserDashboardItem.WidgetType.ApprovalProcessStageTotals:
                        UpdateApprovalProcessStageTotalsWidget(item, request?.Config);
                        break;
                    default:
                        return Error("INVALID_WIDGET_TYPE", "Widget type does not support updates");
                }

                item.Save();

                return Success(MapDashboardItem(item));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DASHBOARD_UPDATE_ERROR", "Failed to update dashboard item");
            }
        }

        [HttpPut]
        [Route("layout")]
        public IHttpActionResult UpdateLayout([FromBody] UpdateDashboardLayoutRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // An empty or missing list is an error, but individual entries that are invalid
                // are skipped below, not reported.
                if (request?.Items == null || request.Items.Count == 0)
                {
                    return Error("INVALID_REQUEST", "Layout updates are required");
                }

                // Each entry is loaded and saved on its own. A malformed id or another user's item
                // is skipped, and an exception part way through leaves the earlier saves in place.
                foreach (var update in request.Items)
                {
                    if (!Guid.TryParse(update.Id, out var itemId))
                    {
                        continue;
                    }

                    var item = new UserDashboardItem();
                    if (!item.LoadByPrimaryKey(itemId) || item.UserId != currentUser.Id)
                    {
                        continue;
                    }

                    // Column and order are stored as sent, with no range or collision check.
                    // GetItems later sorts by them.
                    item.Column = update.Column;
                    item.ItemOrder = update.Order;
                    item.Save();
                }

                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DASHBOARD_LAYOUT_ERROR", "Failed to update dashboard layout");
            }
        }

        [HttpDelete]
        [Route("items/{id}")]
        public IHttpActionResult DeleteItem(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(id, out var itemId))
                {
                    return Error("INVALID_ID", "Invalid dashboard item id");
                }

                var item = new UserDashboardItem();
                if (!item.LoadByPrimaryKey(itemId) || item.UserId != currentUser.Id)
                {
                    return NotFoundError("Dashboard item not found");
                }

                // The item is flagged for deletion and then saved; the same owner check as in
                // UpdateItem comes first.
                item.MarkAsDeleted();
                item.Save();

                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DASHBOARD_DELETE_ERROR", "Failed to delete dashboard item");
            }
        }

        /// <summary>
        /// Lists the approval processes the caller may pick for a stage-totals widget, with their
        /// catalog and document type names. Administrators get all of them; other users get those
        /// on document types where they hold the approval-process or doc-type admin permission.
        /// </summary>
        [HttpGet]
        [Route("approval-processes")]
        public IHttpActionResult GetApprovalProcesses()
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // The results are keyed by process id so that a process reached through several
                // document types appears once. The two caches are shared by all
                // AddApprovalProcesses calls in this request, so each document type and catalog is
                // loaded at most once.
                var results = new Dictionary<Guid, ApprovalProcessOptionDto>();
                var docTypeCache = new Dictionary<Guid, DocType>();
                var catalogCache = new Dictionary<Guid, Catalog>();

                if (currentUser.IsAdministrator() == true)
                {
                    var approvalProcesses = new ApprovalProcessCollection();
                    approvalProcesses.LoadAll();
                    AddApprovalProcesses(approvalProcesses, results, docTypeCache, catalogCache);
                }
                else
                {
                    var docTypeIds = new List<Guid>();
                    AddDocTypeIdsByPermission(docTypeIds, currentUser, "AllowApprovalProcessAdmin");
                    AddDocTypeIdsByPermission(docTypeIds, currentUser, "AllowDocTypeAdmin");

                    foreach (var docTypeId in docTypeIds.Distinct())
                    {
                        var approvalProcesses = new ApprovalProcessCollection();
                        approvalProcesses.LoadByDocType(docTypeId);
                        AddApprovalProcesses(approvalProcesses, results, docTypeCache, catalogCache);
                    }
                }

                // Sorting is by display name only.
                var response = results.Values.OrderBy(p => p.DisplayName).ToList();
                return Success(new ApprovalProcessesResponse { Processes = response });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_LOAD_ERROR", "Failed to load approval processes");
            }
        }

        /// <summary>
        /// Lists the global fields offered when configuring a global-field search widget, with each
        /// field's data type as its enum name.
        /// </summary>
        [HttpGet]
        [Route("global-fields")]
        public IHttpActionResult GetGlobalFields()
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var results = new List<GlobalFieldOptionDto>();
                var fields = new DocTypeFieldCollection();

                // If LoadGlobalFields returns false, the response carries an empty list rather
                // than an error.
                if (fields.LoadGlobalFields(DocTypeFieldLineItemType.LineItem))
                {
                    // DisplayName falls back to Name only when DisplayName is null; an empty
                    // DisplayName is kept.
                    results.AddRange(fields.Cast<DocTypeField>().Select(f => new GlobalFieldOptionDto {
                        Id = f.Id?.ToString(),
                        Name = f.DisplayName ?? f.Name,
                        DataType = f.DataTypeEnum.ToString()
                    }));
                }

                return Success(new GlobalFieldsResponse { Fields = results });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GLOBAL_FIELDS_LOAD_ERROR", "Failed to load global fields");
            }
        }

        /// <summary>
        /// Lists the catalogs where the caller can search documents and the given global field
        /// exists. The same query limits stored-value suggestions and entry-list choices.
        /// </summary>
        [HttpGet]
        [Route("global-fields/{id}/catalogs")]
        public IHttpActionResult GetGlobalFieldCatalogs(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(id, out var fieldId))
                {
                    return Error("INVALID_FIELD_ID", "Invalid global field id");
                }

                var catalogs = new CatalogCollection();
                catalogs.LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists((Guid)currentUser.Id, fieldId);

                var results = catalogs.Cast<Catalog>().Select(c => new CatalogOptionDto
                {
                    Id = c.Id?.ToString(),
                    Name = c.Name
                }).ToList();

                return Success(new CatalogOptionsResponse { Catalogs = results });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GLOBAL_FIELD_CATALOGS_ERROR", "Failed to load catalogs for global field");
            }
        }

        /// <summary>
        /// Returns per-stage totals for one approval process. Access is limited to administrators
        /// and to users with approval-process or doc-type admin permission on the process's
        /// document type.
        /// </summary>
        [HttpGet]
        [Route("approval-processes/{id}/stage-totals")]
        public IHttpActionResult GetApprovalProcessStageTotals(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(id, out var approvalProcessId))
                {
                    return Error("INVALID_ID", "Invalid approval process id");
                }

                var approvalProcess = new ApprovalProcess();
                if (!approvalProcess.LoadByPrimaryKey(approvalProcessId))
                {
                    return NotFoundError("Approval process not found");
                }

                var hasAccess = currentUser.IsAdministrator() == true;
                if (!hasAccess)
                {
                    // For a non-administrator, a process without a DocTypeId makes this cast
                    // throw, which the catch reports as APPROVAL_PROCESS_TOTALS_ERROR.
                    var permissions = DocTypePermission.GetUnifiedPermissions(
                        (Guid)approvalProcess.DocTypeId,
                        (Guid)currentUser.Id,
                        null,
                        null,
                        null,
                        null);

                    hasAccess = permissions.AllowApprovalProcessAdmin == true || permissions.AllowDocTypeAdmin == true;
                }

                if (!hasAccess)
                {
                    return ForbiddenError("You do not have permission to view this approval process");
                }

                var stageTotals = BuildApprovalStageTotals(approvalProcess, currentUser);
                return Success(new ApprovalProcessStageTotalsResponse
                {
                    ApprovalProcessId = approvalProcessId.ToString(),
                    ApprovalProcessName = approvalProcess.Name,
                    StageTotals = stageTotals
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_TOTALS_ERROR", "Failed to load approval process stage totals");
            }
        }

        /// <summary>
        /// Turns a chosen stage into a redirect URL for the approval queue filtered to that stage.
        /// The URL is built under the application's virtual path.
        /// </summary>
        [HttpPost]
        [Route("approval-queue/apply-filter")]
        public IHttpActionResult ApplyApprovalQueueFilter([FromBody] ApprovalQueueFilterRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Filter data is required");
                }

                // Process name and stage position are the only required fields; the catalog, doc
                // type and stage names may be null.
                if (string.IsNullOrWhiteSpace(request.ApprovalProcessName) || request.StagePosition == null)
                {
                    return Error("INVALID_REQUEST", "Approval process name and stage position are required");
                }

                Guid? docTypeId = null;
                // A DocTypeId that does not parse is treated as absent, not as an error.
                if (!string.IsNullOrWhiteSpace(request.DocTypeId) && Guid.TryParse(request.DocTypeId, out var parsedDocTypeId))
                {
                    docTypeId = parsedDocTypeId;
                }

                var redirectUrl = ApprovalStageQueueLink.Build(
                    System.Web.HttpRuntime.AppDomainAppVirtualPath,
                    docTypeId,
                    request.CatalogName,
                    request.DocTypeName,
                    request.ApprovalProcessName,
                    request.StagePosition.Value,
                    request.StageName);

                return Success(new ApprovalQueueFilterResponse { RedirectUrl = redirectUrl });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_QUEUE_FILTER_ERROR", "Failed to apply approval queue filter");
            }
        }

        /// <summary>
        /// Converts a stored item into its DTO. Column and order default to 0, and Config holds the
        /// typed settings DTO for the four configurable types; other types get a null Config.
        /// </summary>
        private DashboardItemDto MapDashboardItem(UserDashboardItem item)
        {
            var dto = new DashboardItemDto
            {
                Id = item.Id?.ToString(),
                Type = item.DashboardItemTypeEnum?.ToString(),
                Column = item.Column ?? 0,
                Order = item.ItemOrder ?? 0
            };

            // Any failure while building settings is logged and the DTO is returned without
            // Config. As a result one broken widget does not fail GetItems, CreateItem or
            // UpdateItem.
            try
            {
                switch (item.DashboardItemTypeEnum)
                {
                    case UserDashboardItem.WidgetType.Search:
                        dto.Config = BuildSearchConfig(item);
                        break;
                    case UserDashboardItem.WidgetType.Folder:
                        dto.Config = BuildFolderConfig(item);
                        break;
                    case UserDashboardItem.WidgetType.GlobalFieldSearch:
                        dto.Config = BuildGlobalFieldSearchConfig(item);
                        break;
                    case UserDashboardItem.WidgetType.ApprovalProcessStageTotals:
                        dto.Config = BuildApprovalProcessConfig(item);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return dto;
        }

        /// <summary>
        /// A widget that is not a SearchWidget still yields a DTO, with both values null.
        /// </summary>
        private SearchWidgetConfigDto BuildSearchConfig(UserDashboardItem item)
        {
            var widget = item.Widget as UserDashboardItem.SearchWidget;
            return new SearchWidgetConfigDto
            {
                CatalogId = widget?.CatalogId?.ToString(),
                CatalogName = widget?.CatalogName
            };
        }

        /// <summary>
        /// Builds the display data for a folder widget: catalog, folder name, a "Catalog &gt; Sub
        /// &gt; Leaf" path and the encoded folder identifiers. It returns null when the widget or
        /// its catalog cannot be loaded.
        /// </summary>
        private FolderWidgetConfigDto BuildFolderConfig(UserDashboardItem item)
        {
            var widget = item.Widget as UserDashboardItem.FolderWidget;
            if (widget == null)
            {
                return null;
            }

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(widget.CatalogId))
            {
                return null;
            }

            var documentFolder = new DocumentFolder();
            var catalogFolderToCatalog = new CatalogFolderToCatalog();
            string parentPath = null;

            // With more than one folder link, the root comes from the link stored on the widget.
            // With exactly one, that link's folder is used. With none, parentPath stays null and
            // only catalog-level values are returned.
            if (catalog.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
            {
                if (widget.CatalogFolderToCatalogId != null &&
                    catalogFolderToCatalog.LoadByPrimaryKey((Guid)widget.CatalogFolderToCatalogId))
                {
                    documentFolder.LoadByFolder(catalogFolderToCatalog.Folder);
                    parentPath = catalogFolderToCatalog.Folder;
                }
            }
            else if (catalog.CatalogFolderToCatalogCollectionByCatalogId.Count > 0)
            {
                documentFolder.LoadByFolder(
                    ((CatalogFolderToCatalog)catalog.CatalogFolderToCatalogCollectionByCatalogId[0]).Folder);
                parentPath = documentFolder.DocFolder;
            }

            // An explicit DocumentFolderId replaces the folder loaded from the link. parentPath
            // still comes from the link, so the relative path below is measured from the link
            // root.
            if (widget.DocumentFolderId != null)
            {
                var resolvedFolder = new DocumentFolder();
                if (resolvedFolder.LoadByPrimaryKey((Guid)widget.DocumentFolderId))
                {
                    documentFolder = resolvedFolder;
                }
            }

            // These defaults show the bare catalog when no folder can be resolved.
            string folderPath = catalog.Name;
            string folderName = catalog.Name;
            string legacyFolderInfo = null;
            string folderId = null;

            if (documentFolder != null && documentFolder.es.HasData && !string.IsNullOrEmpty(parentPath))
            {
                // The link root is cut from the front of the folder path and the rest is split
                // into segments. For example, root "Root\Cat" and folder "Root\Cat\Sub\Leaf" give
                // ["Sub", "Leaf"], so the name is "Leaf" and the path is the catalog name + " >
                // Sub > Leaf". A folder shorter than the root makes Substring throw, and
                // MapDashboardItem logs it.
                var relative = documentFolder.DocFolder.Substring(parentPath.Length)
                    .Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                if (relative.Length > 0)
                {
                    folderName = relative.Last();
                    folderPath = catalog.Name + " > " + string.Join(" > ", relative);
                }
                else if (widget.CatalogFolderToCatalogId != null && catalogFolderToCatalog != null && catalogFolderToCatalog.es.HasData)
                {
                    var segments = parentPath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                    folderName = segments.Last();
                    folderPath = catalog.Name + " > " + folderName;
                }

                // The third flag is true only when the folder is the root and the catalog has
                // exactly one link. The fourth is true whenever the folder is the root.
                var info = FolderInfo.CreateFromNotEncrypted(catalog.Name,
                    (Guid)catalog.Id,
                    parentPath == documentFolder.DocFolder && catalog.CatalogFolderToCatalogCollectionByCatalogId.Count == 1,
                    parentPath == documentFolder.DocFolder,
                    documentFolder.DocFolder,
                    (int)documentFolder.FolderDepth);

                legacyFolderInfo = info.FolderInfoEncrypted;
                // The folder id combines the catalog id with the folder path. The create and
                // update helpers split such ids back into a catalog id and a path with
                // DocumentMapper.ParseFolderId.
                folderId = DocumentMapper.CreateFolderIdFromPath((Guid)catalog.Id, documentFolder.DocFolder);
            }

            return new FolderWidgetConfigDto
            {
                CatalogId = catalog.Id?.ToString(),
                CatalogName = catalog.Name,
                FolderName = folderName,
                FolderPath = folderPath,
                LegacyFolderInfo = legacyFolderInfo,
                FolderId = folderId
            };
        }

        /// <summary>
        /// Builds the settings DTO for a global-field search widget. Catalog names come from the
        /// widget's saved pairs, not from a fresh lookup.
        /// </summary>
        private GlobalFieldSearchWidgetConfigDto BuildGlobalFieldSearchConfig(UserDashboardItem item)
        {
            var widget = item.Widget as UserDashboardItem.GlobalFieldSearchWidget;
            if (widget == null)
            {
                return null;
            }

            var globalField = widget.GlobalField;
            var catalogs = widget.CatalogIdsAndNames?
                .Where(c => c.Key != null)
                .Select(c => new CatalogOptionDto { Id = c.Key.Value.ToString(), Name = c.Value })
                .ToList() ?? new List<CatalogOptionDto>();

            return new GlobalFieldSearchWidgetConfigDto
            {
                GlobalFieldId = widget.GlobalFieldId.ToString(),
                ResultSort = StoredFieldValueSuggestions.NormalizeSort(
                    widget.ResultSort),
                GlobalFieldName = globalField?.DisplayName ?? globalField?.Name,
                DataType = globalField?.DataTypeEnum.ToString(),
                UseEntryList = globalField?.UseEntryList == true,
                AllowMultiSelect = globalField?.AllowMultiSelect == true
                    && new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings()
                        .AllowMultipleSelectionDropDownLists,
                Catalogs = catalogs
            };
        }

        /// <summary>
        /// Returns the saved approval process id and, if the process resolves, its name; a widget
        /// of any other type yields null.
        /// </summary>
        private ApprovalProcessStageTotalsConfigDto BuildApprovalProcessConfig(UserDashboardItem item)
        {
            var widget = item.Widget as UserDashboardItem.ApprovalProcessStageTotalsWidget;
            if (widget == null)
            {
                return null;
            }

            return new ApprovalProcessStageTotalsConfigDto
            {
                ApprovalProcessId = widget.ApprovalProcessId.ToString(),
                ApprovalProcessName = widget.ApprovalProcess?.Name
            };
        }

        /// <summary>
        /// A missing or unparseable catalog id creates a search widget with no catalog; the
        /// catalog's existence is not checked here.
        /// </summary>
        private UserDashboardItem CreateSearchWidget(Guid userId, DashboardItemConfigRequest config)
        {
            Guid? catalogId = null;
            if (config != null && Guid.TryParse(config.CatalogId, out var parsedCatalogId))
            {
                catalogId = parsedCatalogId;
            }

            return UserDashboardItem.CreateAndSaveNewSearchWidget(userId, catalogId);
        }

        /// <summary>
        /// Creates a folder widget from a folder id. It throws plain exceptions for missing,
        /// malformed or unknown input, which CreateItem reports as DASHBOARD_CREATE_ERROR.
        /// </summary>
        private UserDashboardItem CreateFolderWidget(Guid userId, DashboardItemConfigRequest config)
        {
            if (config == null || string.IsNullOrWhiteSpace(config.FolderId))
            {
                throw new Exception("Folder selection is required");
            }

            if (!DocumentMapper.ParseFolderId(config.FolderId, out var catalogId, out var path))
            {
                throw new Exception("Invalid folder id");
            }

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(catalogId))
            {
                throw new Exception("Catalog not found");
            }

            var documentFolder = new DocumentFolder();
            Guid? documentFolderId = null;
            // If no folder record exists for the path, the widget is still created, with a null
            // DocumentFolderId.
            if (documentFolder.LoadByFolder(path))
            {
                documentFolderId = documentFolder.Id;
            }

            Guid? catalogFolderToCatalogId = null;

            // A link is recorded only when the catalog has several. The first link whose folder is
            // a case-insensitive string prefix of the path wins, so link order decides between
            // nested roots such as "A\B" and "A\B\C" for the path "A\B\C\D".
            if (catalog.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
            {
                foreach (CatalogFolderToCatalog link in catalog.CatalogFolderToCatalogCollectionByCatalogId)
                {
                    if (!string.IsNullOrEmpty(link.Folder) && path.StartsWith(link.Folder, StringComparison.InvariantCultureIgnoreCase))
                    {
                        catalogFolderToCatalogId = link.Id;
                        break;
                    }
                }
            }

            return UserDashboardItem.CreateAndSaveNewFolderWidget(
                userId,
                catalogId,
                catalogFolderToCatalogId,
                documentFolderId);
        }

        /// <summary>
        /// Normalizes a requested result sort. A non-null sort is refused with ArgumentException
        /// when full-text search is always used, while a null sort always passes.
        /// </summary>
        private static string ValidateWidgetResultSort(string value)
        {
            var normalized = StoredFieldValueSuggestions.NormalizeSort(
                value);
            if (normalized != null && new XmlKeyedSection.SearchSettings()
                .AlwaysUseDtSearch)
            {
                throw new ArgumentException("Result sorting is unavailable "
                    + "for full-text field searches");
            }
            return normalized;
        }

        /// <summary>
        /// Creates a global-field search widget. Catalog ids that do not parse or do not load are
        /// dropped silently, and each kept id is stored with the catalog name it has now.
        /// </summary>
        private UserDashboardItem CreateGlobalFieldSearchWidget(Guid userId, DashboardItemConfigRequest config)
        {
            if (config == null || !Guid.TryParse(config.GlobalFieldId, out var globalFieldId))
            {
                throw new Exception("Global field is required");
            }

            var catalogIds = new List<UserDashboardItem.Entry_GuidNullable_String>();
            if (config.CatalogIds != null)
            {
                foreach (var raw in config.CatalogIds)
                {
                    if (!Guid.TryParse(raw, out var catalogId))
                    {
                        continue;
                    }

                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(catalogId))
                    {
                        catalogIds.Add(new UserDashboardItem.Entry_GuidNullable_String(catalogId, catalog.Name));
                    }
                }
            }

            // The sort is validated before the row is created, so a refused sort leaves no widget
            // behind.
            var resultSort = ValidateWidgetResultSort(config.ResultSort);
            // The creation call already saves the row. The sort is then set on the widget and a
            // second Save stores it.
            var item = UserDashboardItem.CreateAndSaveNewGlobalFieldSearchWidget(userId, globalFieldId, catalogIds);
            ((UserDashboardItem.GlobalFieldSearchWidget)item.Widget)
                .ResultSort = resultSort;
            item.Save();
            return item;
        }

        /// <summary>
        /// Requires a parseable approval process id. Whether the process exists is not checked
        /// before the widget is saved.
        /// </summary>
        private UserDashboardItem CreateApprovalProcessStageTotalsWidget(Guid userId, DashboardItemConfigRequest config)
        {
            if (config == null || !Guid.TryParse(config.ApprovalProcessId, out var approvalProcessId))
            {
                throw new Exception("Approval process is required");
            }

            return UserDashboardItem.CreateAndSaveNewApprovalProcessStageTotalsWidget(userId, approvalProcessId);
        }

        private void UpdateSearchWidget(UserDashboardItem item, DashboardItemConfigRequest config)
        {
            var widget = item.Widget as UserDashboardItem.SearchWidget;
            if (widget == null)
            {
                return;
            }

            // A missing or unparseable catalog id clears the catalog rather than keeping the old
            // one.
            if (config != null && Guid.TryParse(config.CatalogId, out var catalogId))
            {
                widget.CatalogId = catalogId;
            }
            else
            {
                widget.CatalogId = null;
            }
        }

        /// <summary>
        /// Takes the same validation and link selection steps as CreateFolderWidget, then
        /// overwrites all three folder settings at once.
        /// </summary>
        private void UpdateFolderWidget(UserDashboardItem item, DashboardItemConfigRequest config)
        {
            if (config == null || string.IsNullOrWhiteSpace(config.FolderId))
            {
                throw new Exception("Folder selection is required");
            }

            if (!DocumentMapper.ParseFolderId(config.FolderId, out var catalogId, out var path))
            {
                throw new Exception("Invalid folder id");
            }

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(catalogId))
            {
                throw new Exception("Catalog not found");
            }

            var documentFolder = new DocumentFolder();
            Guid? documentFolderId = null;
            if (documentFolder.LoadByFolder(path))
            {
                documentFolderId = documentFolder.Id;
            }

            Guid? catalogFolderToCatalogId = null;
            if (catalog.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
            {
                foreach (CatalogFolderToCatalog link in catalog.CatalogFolderToCatalogCollectionByCatalogId)
                {
                    if (!string.IsNullOrEmpty(link.Folder) && path.StartsWith(link.Folder, StringComparison.InvariantCultureIgnoreCase))
                    {
                        catalogFolderToCatalogId = link.Id;
                        break;
                    }
                }
            }

            // If the stored widget is not a FolderWidget, nothing changes, yet UpdateItem still
            // saves and reports success.
            var widget = item.Widget as UserDashboardItem.FolderWidget;
            if (widget == null)
            {
                return;
            }

            widget.CatalogId = catalogId;
            widget.CatalogFolderToCatalogId = catalogFolderToCatalogId;
            widget.DocumentFolderId = documentFolderId;
        }

        /// <summary>
        /// Replaces the whole catalog list. An empty or all-invalid list clears the saved catalogs.
        /// </summary>
        private void UpdateGlobalFieldSearchWidget(UserDashboardItem item, DashboardItemConfigRequest config)
        {
            if (config == null || !Guid.TryParse(config.GlobalFieldId, out var globalFieldId))
            {
                throw new Exception("Global field is required");
            }

            var catalogIds = new List<UserDashboardItem.Entry_GuidNullable_String>();
            if (config.CatalogIds != null)
            {
                foreach (var raw in config.CatalogIds)
                {
                    if (!Guid.TryParse(raw, out var catalogId))
                    {
                        continue;
                    }

                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(catalogId))
                    {
                        catalogIds.Add(new UserDashboardItem.Entry_GuidNullable_String(catalogId, catalog.Name));
                    }
                }
            }

            var widget = item.Widget as UserDashboardItem.GlobalFieldSearchWidget;
            if (widget == null)
            {
                return;
            }

            // The sort is validated before the field and catalogs are assigned. A refused sort
            // therefore throws with the widget untouched, and UpdateItem does not save.
            widget.ResultSort = ValidateWidgetResultSort(config.ResultSort);
            widget.GlobalFieldId = globalFieldId;
            widget.CatalogIdsAndNames = catalogIds;
        }

        /// <summary>
        /// Requires a parseable approval process id, then stores it on the widget without loading
        /// the process.
        /// </summary>
        private void UpdateApprovalProcessStageTotalsWidget(UserDashboardItem item, DashboardItemConfigRequest config)
        {
            if (config == null || !Guid.TryParse(config.ApprovalProcessId, out var approvalProcessId))
            {
                throw new Exception("Approval process is required");
            }

            var widget = item.Widget as UserDashboardItem.ApprovalProcessStageTotalsWidget;
            if (widget == null)
            {
                return;
            }

            widget.ApprovalProcessId = approvalProcessId;
        }

        /// <summary>
        /// Builds one total row for each stage member with a positive count. For group members
        /// routed to several users, it adds subheading rows with each current user's own count.
        /// </summary>
        private List<ApprovalStageTotalDto> BuildApprovalStageTotals(ApprovalProcess approvalProcess, User currentUser)
        {
            var results = new List<ApprovalStageTotalDto>();
            var approvalProcessMembers = new ApprovalProcessMemberCollection();
            approvalProcessMembers.LoadByApprovalProcess((Guid)approvalProcess.Id);

            foreach (ApprovalProcessMember apm in approvalProcessMembers)
            {
                var approvalProcessMemberId = (Guid)apm.Id;
                var totalCount = ApprovalProcessStepCollection.GetCountByApprovalProcessMember(approvalProcessMemberId, true);

                if (totalCount > 0)
                {
                    // The catalog and doc type names are the same for every member; they are
                    // looked up for each member with a positive count.
                    var catalogName = approvalProcess.UpToDocTypeByDocTypeId?.UpToCatalogByCatalogId?.Name ?? string.Empty;
                    var docTypeName = approvalProcess.UpToDocTypeByDocTypeId?.Name ?? string.Empty;
                    results.Add(BuildApprovalStageTotalDto(approvalProcess, catalogName, docTypeName, apm, totalCount, false, null));

                    if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                        apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi)
                    {
                        var subheadingCounts = ApprovalProcessStepCollection.GetCurrentStepUserCountsByApprovalProcessMember(
                            approvalProcessMemberId,
                            true);

                        // Users for all subheadings of this member are loaded in one batched pass
                        // instead of one lookup per user.
                        var subheadingUsersById = LoadUsersByIdsBatched(subheadingCounts.Select(kvp => kvp.Key));

                        foreach (var subheadingCount in subheadingCounts)
                        {
                            // A transient step carrying only the user id is the context passed to
                            // the DTO builder; it is never saved.
                            var userStep = new ApprovalProcessStep();
                            userStep.UserId = subheadingCount.Key;
                            // If the user is not among the loaded users, resolvedUser stays null
                            // and the builder falls back to the step's own user lookup.
                            subheadingUsersById.TryGetValue(subheadingCount.Key, out var resolvedUser);
                            results.Add(BuildApprovalStageTotalDto(
                                approvalProcess,
                                catalogName,
                                docTypeName,
                                apm,
                                subheadingCount.Value,
                                true,
                                userStep,
                                resolvedUser));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Loads users by id in blocks of 1000 and indexes them by id. For example, 2500 distinct
        /// ids take three calls of 1000, 1000 and 500. A null input gives an empty map, and users
        /// without an Id are left out.
        /// </summary>
        private static Dictionary<Guid, User> LoadUsersByIdsBatched(IEnumerable<Guid> userIds)
        {
            var result = new Dictionary<Guid, User>();
            if (userIds == null)
            {
                return result;
            }

            var idList = userIds.Distinct().ToList();
            const int batchSize = 1000;
            for (var offset = 0; offset < idList.Count; offset += batchSize)
            {
                var batch = idList.Skip(offset).Take(batchSize).ToList();
                var users = UserCollection.LoadByIdsBatch(batch);
                foreach (User u in users)
                {
                    if (u.Id.HasValue)
                    {
                        result[u.Id.Value] = u;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For a subheading, the stage name is the user's domain user name (empty if none), and
        /// group or other non-user members also get a filter expression. Otherwise the name is the
        /// member override when non-empty, else MemberName, and StageNameForFiltering stays null.
        /// </summary>
        private DashboardController.ApprovalStageTotalDto BuildApprovalStageTotalDto(
            ApprovalProcess approvalProcess,
            string catalogName,
            string docTypeName,
            ApprovalProcessMember apm,
            int total,
            bool isSubheading,
            ApprovalProcessStep aps,
            User resolvedUser = null)
        {
            string stageName;
            string stageNameForFiltering = null;

            if (isSubheading)
            {
                stageName = (resolvedUser != null
                    ? resolvedUser.DomainUserName
                    : aps?.UpToUserByUserId?.DomainUserName)
                    ?? string.Empty;

                if (apm.TypeEnum != ApprovalProcessMember.MemberType.User)
                {
                    bool stageResultMemberType;
                    stageNameForFiltering = ContentCardCollectionAdminApprovalQueueDataSource.GetApprovalProcessCurrentMemberExpression(
                        apm,
                        aps,
                        null,
                        approvalProcess,
                        out stageResultMemberType,
                        resolvedUser);
                }
            }
            else
            {
                stageName = !string.IsNullOrEmpty(apm.MemberNameOverride) ? apm.MemberNameOverride : apm.MemberName;
            }

            return new ApprovalStageTotalDto
            {
                CatalogName = catalogName,
                DocTypeName = docTypeName,
                ApprovalProcessName = approvalProcess.Name,
                StageName = stageName,
                StageNameForFiltering = stageNameForFiltering,
                StagePosition = apm.Position ?? 0,
                DocTypeId = approvalProcess.DocTypeId?.ToString(),
                Total = total,
                IsSubheading = isSubheading
            };
        }

        /// <summary>
        /// Adds to the list the ids of document types, within catalogs the user belongs to, where
        /// the user holds the named permission. Ids already present are not added again.
        /// </summary>
        private void AddDocTypeIdsByPermission(List<Guid> docTypeIds, User currentUser, string permissionColumn)
        {
            var catalogs = new CatalogCollection();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, permissionColumn, false);

            foreach (Catalog catalog in catalogs)
            {
                var docTypes = new DocTypeCollection();
                if (docTypes.LoadByCatalogAndSpecifiedPermission((Guid)catalog.Id, currentUser, permissionColumn, false))
                {
                    foreach (DocType dt in docTypes)
                    {
                        if (!docTypeIds.Contains((Guid)dt.Id))
                        {
                            docTypeIds.Add((Guid)dt.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one option per approval process id not yet in results; processes without an id are
        /// skipped. If the doc type cannot be loaded, both names stay null; if only the catalog is
        /// missing, just the catalog name is null.
        /// </summary>
        private void AddApprovalProcesses(ApprovalProcessCollection apc, IDictionary<Guid, ApprovalProcessOptionDto> results,
            IDictionary<Guid, DocType> docTypeCache, IDictionary<Guid, Catalog> catalogCache)
        {
            if (apc == null)
            {
                return;
            }

            foreach (ApprovalProcess ap in apc)
            {
                if (ap.Id == null)
                {
                    continue;
                }

                if (results.ContainsKey((Guid)ap.Id))
                {
                    continue;
                }

                string docTypeName = null;
                string catalogName = null;

                if (ap.DocTypeId != null)
                {
                    var docType = ResolveDocTypeCached((Guid)ap.DocTypeId, docTypeCache);
                    if (docType != null)
                    {
                        docTypeName = docType.Name;
                        if (docType.CatalogId != null)
                        {
                            var catalog = ResolveCatalogCached((Guid)docType.CatalogId, catalogCache);
                            if (catalog != null)
                            {
                                catalogName = catalog.Name;
                            }
                        }
                    }
                }

                results[(Guid)ap.Id] = new ApprovalProcessOptionDto
                {
                    Id = ((Guid)ap.Id).ToString(),
                    DisplayName = ap.Name,
                    CatalogName = catalogName,
                    DocTypeName = docTypeName
                };
            }
        }

        /// <summary>
        /// Misses are cached as null, so an id that does not load is queried only once per request.
        /// </summary>
        private static DocType ResolveDocTypeCached(Guid docTypeId, IDictionary<Guid, DocType> cache)
        {
            if (!cache.TryGetValue(docTypeId, out var dt))
            {
                dt = new DocType();
                if (!dt.LoadByPrimaryKey(docTypeId))
                {
                    dt = null;
                }

                cache[docTypeId] = dt;
            }

            return dt;
        }

        /// <summary>
        /// This works like ResolveDocTypeCached, so a catalog id that fails to load is stored as
        /// null and not queried again.
        /// </summary>
        private static Catalog ResolveCatalogCached(Guid catalogId, IDictionary<Guid, Catalog> cache)
        {
            if (!cache.TryGetValue(catalogId, out var catalog))
            {
                catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId))
                {
                    catalog = null;
                }

                cache[catalogId] = catalog;
            }

            return catalog;
        }

        /// <summary>
        /// Body of the stored-values request; the query is capped at 80 characters and must
        /// normalize to at least 3.
        /// </summary>
        public class StoredValuesRequest
        {
            public string Query { get; set; }
        }

        public class StoredValuesResponse
        {
            /// <summary>
            /// True when the time, candidate or ten-value limit was hit, or a SQL timeout occurred.
            /// </summary>
            public bool IsLimited { get; set; }
            /// <summary>
            /// Starts as an empty list so values can be added directly and an empty answer
            /// serializes as [] rather than null.
            /// </summary>
            public List<string> Values { get; set; } = new List<string>();
        }

        public class DashboardItemsResponse
        {
            public List<DashboardItemDto> Items { get; set; }
        }

        public class DashboardItemDto
        {
            public string Id { get; set; }
            public string Type { get; set; }
            public int Column { get; set; }
            public int Order { get; set; }
            /// <summary>
            /// Holds one of the four settings DTOs depending on Type, or null for types without
            /// settings or when building them failed.
            /// </summary>
            public object Config { get; set; }
        }

        public class SearchWidgetConfigDto
        {
            public string CatalogId { get; set; }
            public string CatalogName { get; set; }
        }

        public class FolderWidgetConfigDto
        {
            public string CatalogId { get; set; }
            public string CatalogName { get; set; }
            public string FolderName { get; set; }
            public string FolderPath { get; set; }
            public string FolderId { get; set; }
            public string LegacyFolderInfo { get; set; }
        }

        public class GlobalFieldSearchWidgetConfigDto
        {
            public string GlobalFieldId { get; set; }
            public string ResultSort { get; set; }
            public string GlobalFieldName { get; set; }
            public string DataType { get; set; }
            public bool UseEntryList { get; set; }
            public bool AllowMultiSelect { get; set; }
            public List<CatalogOptionDto> Catalogs { get; set; }
        }

        /// <summary>
        /// Page is zero-based and limited to 0–10000. SourceFieldValues keys must be Guid strings
        /// naming the fields the choices depend on.
        /// </summary>
        public class GlobalFieldChoicesRequest
        {
            public string Filter { get; set; }
            public int Page { get; set; }
            public Dictionary<string, string> SourceFieldValues { get; set; }
        }

        public class ApprovalProcessStageTotalsConfigDto
        {
            public string ApprovalProcessId { get; set; }
            public string ApprovalProcessName { get; set; }
        }

        public class CreateDashboardItemRequest
        {
            public string Type { get; set; }
            public DashboardItemConfigRequest Config { get; set; }
        }

        public class UpdateDashboardItemRequest
        {
            public DashboardItemConfigRequest Config { get; set; }
        }

        /// <summary>
        /// Shared settings payload for every widget type; each create or update helper reads only
        /// the members it needs and ignores the rest.
        /// </summary>
        public class DashboardItemConfigRequest
        {
            public string CatalogId { get; set; }
            public string FolderId { get; set; }
            public string GlobalFieldId { get; set; }
            public string ResultSort { get; set; }
            public string[] CatalogIds { get; set; }
            public string ApprovalProcessId { get; set; }
        }

        public class UpdateDashboardLayoutRequest
        {
            public List<DashboardLayoutItemDto> Items { get; set; }
        }

        /// <summary>
        /// One layout entry: Id must parse as a Guid, otherwise UpdateLayout skips the entry.
        /// </summary>
        public class DashboardLayoutItemDto
        {
            public string Id { get; set; }
            public int Column { get; set; }
            public int Order { get; set; }
        }

        public class ApprovalProcessesResponse
        {
            public List<ApprovalProcessOptionDto> Processes { get; set; }
        }

        public class ApprovalProcessOptionDto
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
            public string CatalogName { get; set; }
            public string DocTypeName { get; set; }
        }

        public class GlobalFieldsResponse
        {
            public List<GlobalFieldOptionDto> Fields { get; set; }
        }

        public class GlobalFieldOptionDto
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string DataType { get; set; }
        }

        public class CatalogOptionsResponse
        {
            public List<CatalogOptionDto> Catalogs { get; set; }
        }

        public class CatalogOptionDto
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        public class ApprovalProcessStageTotalsResponse
        {
            public string ApprovalProcessId { get; set; }
            public string ApprovalProcessName { get; set; }
            public List<ApprovalStageTotalDto> StageTotals { get; set; }
        }

        /// <summary>
        /// One row of stage totals. IsSubheading marks the per-user rows that follow a group
        /// stage's main row, and StageNameForFiltering is set only on some of those.
        /// </summary>
        public class ApprovalStageTotalDto
        {
            public string CatalogName { get; set; }
            public string DocTypeName { get; set; }
            public string ApprovalProcessName { get; set; }
            public string StageName { get; set; }
            public string StageNameForFiltering { get; set; }
            public int StagePosition { get; set; }
            public string DocTypeId { get; set; }
            public int Total { get; set; }
            public bool IsSubheading { get; set; }
        }

        public class ApprovalQueueFilterRequest
        {
            public string CatalogName { get; set; }
            public string DocTypeName { get; set; }
            public string ApprovalProcessName { get; set; }
            public string StageName { get; set; }
            /// <summary>
            /// Nullable so that a missing position can be told apart from position 0 and refused.
            /// </summary>
            public int? StagePosition { get; set; }
            public string DocTypeId { get; set; }
        }

        public class ApprovalQueueFilterResponse
        {
            public string RedirectUrl { get; set; }
        }
    }
}
