/*
 * Admin Web API endpoints to create, update, delete and connection-test integration instances,
 * plus flows specific to QuickBooksOnline and QuickBooksDesktop instances. Every public action
 * runs the same gate first: a signed-in user, then administrator rights or the Integrations admin
 * permission, then (for the generic endpoints) a licence edition other than Workgroup. After the
 * gate comes the route type, parsed by TryGetIntegrationApplicationType, and the instance, loaded
 * by Guid and checked against that type. The QuickBooksDesktop cache refresh is a two-call
 * protocol: sync-start invalidates and counts the cache items, then sync-refresh is called
 * repeatedly with a moving start index until it reports completion. Exceptions are logged and
 * turned into a coded error carrying only a generic message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    // ========================================
    // Admin Endpoints
    // ========================================
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Creates a new instance of the route's integration type and returns its Id as a string.
        /// Settings in the body are applied only when at least one key is present, so an empty or
        /// missing body yields an instance with whatever defaults CreateIntegrationApplication
        /// gives it.
        /// </summary>
        [HttpPost, Route("integrations/{type}")]
        public System.Web.Http.IHttpActionResult CreateIntegration(string type, ConfigureIntegrationRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                // The null-user check above must come first, because this test dereferences
                // currentUser.Id.Value. Administrators skip the permission lookup through
                // short-circuit evaluation.
                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                // The licence is built anew on each request, so an edition change takes effect on
                // the next call without any cached state in the controller.
                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Integrations are not available in Workgroup edition");
                }

                IntegrationApplication.ApplicationType appType;
                if (!TryGetIntegrationApplicationType(type, out appType))
                {
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type");
                }

                // Both a null instance and an instance without an Id count as failure, because the
                // response below needs Id.Value.
                var application = CreateIntegrationApplication(appType);
                if (application == null || application.Id == null)
                {
                    return Error("INTEGRATION_CREATE_ERROR", "Unable to create integration");
                }

                // A null request or null Settings becomes an empty dictionary, so the Count test
                // never sees null.
                var requestSettings = request?.Settings ?? new Dictionary<string, object>();
                if (requestSettings.Count > 0)
                {
                    ApplyIntegrationSettings(appType, application, requestSettings);
                }

                return Success(new
                {
                    id = application.Id.Value.ToString(),
                    message = "Integration created successfully"
                });
            }
            catch (Exception ex)
            {
                // The exception is only logged. The client gets the generic text for the error
                // code, so exception details stay out of the response.
                LogException(ex);
                return Error("INTEGRATION_CREATE_ERROR", ErrorCodes.GenericMessageFor("INTEGRATION_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Saves settings onto an existing instance, identified by type and Guid. The route type is
        /// checked against the instance's stored type before anything is written.
        /// </summary>
        [HttpPut, Route("integrations/{type}/{id}")]
        public System.Web.Http.IHttpActionResult UpdateIntegration(string type, string id, ConfigureIntegrationRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Integrations are not available in Workgroup edition");
                }

                IntegrationApplication.ApplicationType appType;
                if (!TryGetIntegrationApplicationType(type, out appType))
                {
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type");
                }

                if (!Guid.TryParse(id, out var instanceId))
                {
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");
                }

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                {
                    return NotFoundError("Integration instance not found");
                }

                // Application holds the type as a string, compared here with the enum's own name.
                // The route type is parsed case-insensitively, so "quickbooksonline" in the URL
                // still matches a stored "QuickBooksOnline". A stored value that differs in case
                // from the enum name would fail this test.
                if (application.Application != appType.ToString())
                {
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance does not match the specified integration type");
                }

                // Unlike CreateIntegration, settings are applied even when the dictionary is
                // empty. ApplyIntegrationSettings therefore runs on every successful update.
                var requestSettings = request?.Settings ?? new Dictionary<string, object>();
                ApplyIntegrationSettings(appType, application, requestSettings);

                return Success(new
                {
                    id = application.Id.Value.ToString(),
                    message = "Integration saved successfully"
                });

            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("INTEGRATION_SAVE_ERROR", ErrorCodes.GenericMessageFor("INTEGRATION_SAVE_ERROR"));
            }
        }

        /// <summary>
        /// Deletes an instance only when nothing still refers to it. Workflow actions are checked
        /// for every type, and Workday instances also get field-list and field-lookup checks.
        /// </summary>
        [HttpDelete, Route("integrations/{type}/{id}")]
        public System.Web.Http.IHttpActionResult DeleteIntegration(string type, string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Integrations are not available in Workgroup edition");
                }

                IntegrationApplication.ApplicationType appType;
                if (!TryGetIntegrationApplicationType(type, out appType))
                {
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type");
                }

                if (!Guid.TryParse(id, out var instanceId))
                {
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");
                }

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                {
                    return NotFoundError("Integration instance not found");
                }

                if (application.Application != appType.ToString())
                {
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance does not match the specified integration type");
                }

                // This reference test runs before any type-specific test, so an instance used by
                // workflow actions is refused with that message even when other references also
                // exist.
                if (application.WorkflowActionCollectionByIntegrationApplicationId.Count > 0)
                {
                    return Error("INTEGRATION_IN_USE", "Integration is used by workflow actions and cannot be deleted");
                }

                // Only the Workday type has these two extra reference sources, so other types skip
                // straight to deletion.
                if (appType == IntegrationApplication.ApplicationType.Workday)
                {
                    if (application.DocTypeFieldListWorkdayCollectionByIntegrationApplicationId.Count > 0)
                    {
                        return Error("INTEGRATION_IN_USE", "Integration is used by field lists and cannot be deleted");
                    }

                    if (DocTypeFieldExternalLookup.DoAnyReferenceWorkdayIntegrationApplicationId(application.Id.Value))
                    {
                        return Error("INTEGRATION_IN_USE", "Integration is used by field lookups and cannot be deleted");
                    }
                }

                // MarkAsDeleted only flags the object. The row is removed when Save runs, and an
                // exception from Save lands in the catch below.
                application.MarkAsDeleted();
                application.Save();

                return Success(new
                {
                    message = "Integration deleted successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("INTEGRATION_DELETE_ERROR", ErrorCodes.GenericMessageFor("INTEGRATION_DELETE_ERROR"));
            }
        }

        /// <summary>
        /// Runs the type-specific connection test and returns its outcome as a success flag plus a
        /// plain-text message. A failed test still yields a Success response, with success = false
        /// in the body.
        /// </summary>
        [HttpPost, Route("integrations/{type}/{id}/test")]
        public System.Web.Http.IHttpActionResult TestIntegration(string type, string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Integrations are not available in Workgroup edition");
                }

                IntegrationApplication.ApplicationType appType;
                if (!TryGetIntegrationApplicationType(type, out appType))
                {
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type");
                }

                if (!Guid.TryParse(id, out var instanceId))
                {
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");
                }

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                {
                    return NotFoundError("Integration instance not found");
                }

                if (application.Application != appType.ToString())
                {
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance does not match the specified integration type");
                }

                // The result must not be null, since Message and Success are read from it with no
                // null check.
                var result = RunIntegrationTest(appType, application);
                var message = result.Message;
                if (!string.IsNullOrWhiteSpace(message))
                {
                    // Convert HTML line breaks and tags to plain text for the React UI.
                    message = message
                        .Replace("<br>", "\n")
                        .Replace("<br/>", "\n")
                        .Replace("<br />", "\n");
                    // The break tags are swapped before this regex on purpose, since it would
                    // otherwise drop them with no newline. For example, "Failed<br/>Check
                    // <b>token</b>" becomes "Failed\nCheck token" after the trim.
                    message = System.Text.RegularExpressions.Regex.Replace(message, "<[^>]+>", string.Empty).Trim();
                }

                if (string.IsNullOrWhiteSpace(message))
                {
                    // This also covers a message that was made only of tags. For example,
                    // "<p></p>" strips to an empty string and is then replaced by the default text
                    // for the test outcome.
                    message = result.Success ? "Connection test succeeded." : "Connection test failed.";
                }

                return Success(new
                {
                    success = result.Success,
                    message = message
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("INTEGRATION_TEST_ERROR", ErrorCodes.GenericMessageFor("INTEGRATION_TEST_ERROR"));
            }
        }

        /// <summary>
        /// Returns the Intuit OAuth authorization URL for an existing QuickBooks Online integration instance.
        /// </summary>
        [HttpGet, Route("integrations/QuickBooksOnline/{id}/connect-url")]
        public System.Web.Http.IHttpActionResult GetQboConnectUrl(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError();
                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var instanceId))
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                    return NotFoundError("Integration instance not found");
                // This endpoint is bound to one type by its route, so it compares against the
                // fixed enum name rather than parsing a route type, and it skips the edition check
                // that the generic endpoints make.
                if (application.Application != IntegrationApplication.ApplicationType.QuickBooksOnline.ToString())
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance is not a QuickBooks Online integration");

                var qbo = new QuickBooksOnline(instanceId);
                // Use a virtual app-root-relative path so the returnUrl works regardless of the
                // application's virtual directory name.
                var returnUrl = System.Web.VirtualPathUtility.ToAbsolute("~/Admin/AdminIntegrations.aspx");
                // The current request's HttpContext is passed along with the app-root-relative
                // return path to build the authorization URL, which is returned to the caller
                // unchanged.
                var url = qbo.GetConnectToQuickBooksUrl(HttpContext.Current, returnUrl);
                return Success(new { url });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QBO_CONNECT_URL_ERROR", ErrorCodes.GenericMessageFor("QBO_CONNECT_URL_ERROR"));
            }
        }

        /// <summary>
        /// Disconnects the QBO instance and clears stored credentials.
        /// </summary>
        [HttpPost, Route("integrations/QuickBooksOnline/{id}/disconnect")]
        public System.Web.Http.IHttpActionResult DisconnectQbo(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError();
                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var instanceId))
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                    return NotFoundError("Integration instance not found");
                if (application.Application != IntegrationApplication.ApplicationType.QuickBooksOnline.ToString())
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance is not a QuickBooks Online integration");

                var qbo = new QuickBooksOnline(instanceId);
                // Disconnect is called on a QuickBooksOnline object built from the same instance
                // Id. The stored credentials are cleared afterwards, so an exception thrown here
                // leaves the tokens in place.
                qbo.Disconnect();
                // The access token, its expiration and the refresh token are each overwritten with
                // an empty string, and each is updated through its own call.
                application.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken, string.Empty);
                application.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessTokenExpiration, string.Empty);
                application.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken, string.Empty);
                return Success(new { message = "Disconnected successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QBO_DISCONNECT_ERROR", ErrorCodes.GenericMessageFor("QBO_DISCONNECT_ERROR"));
            }
        }

        // ----------------------------------------------------------------
        // QuickBooks Desktop Cache Refresh
        // ----------------------------------------------------------------

        /// <summary>
        /// Phase 1: Identifies all cache items for a QBD instance, invalidates its caches,
        /// and returns the total count so the UI can report progress.
        /// </summary>
        [HttpPost, Route("integrations/QuickBooksDesktop/{id}/sync-start")]
        public System.Web.Http.IHttpActionResult QbdSyncStart(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError();
                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var instanceId))
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                    return NotFoundError("Integration instance not found");
                if (application.Application != IntegrationApplication.ApplicationType.QuickBooksDesktop.ToString())
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance is not a QuickBooks Desktop integration");

                // Invalidate all cache entries for this integration
                DocTypeField.InvalidateAllCacheForIntegration(instanceId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                // Enumeration runs after invalidation, so the count describes the entries that now
                // need rebuilding. sync-refresh repeats this same enumeration, so indices are only
                // meaningful while the list keeps the same order between calls.
                var cacheTasks = DocTypeField.EnumerateCacheItemsForIntegration(
                    instanceId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                // Get the name of the first cache item for UI status reporting
                string firstItemName = null;
                // An instance with no cache items returns totalCount 0 and a null firstItemName,
                // which tells the client there is nothing to refresh.
                if (cacheTasks.Count > 0)
                {
                    firstItemName = GetQbdCacheItemName(cacheTasks[0]);
                }

                return Success(new
                {
                    success = true,
                    totalCount = cacheTasks.Count,
                    firstItemName = firstItemName
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Failures come back as a Success response with success = false and zero counts,
                // so the client reads the flag rather than the HTTP status. Auth and validation
                // failures above still return real error results.
                return Success(new
                {
                    success = false,
                    error = "Failed to invalidate cache. The details have been logged.",
                    totalCount = 0,
                    firstItemName = (string)null
                });
            }
        }

        /// <summary>
        /// Phase 2: Processes a single batch of cache items and returns progress.
        /// </summary>
        [HttpPost, Route("integrations/QuickBooksDesktop/{id}/sync-refresh")]
        public System.Web.Http.IHttpActionResult QbdSyncRefresh(string id, QbdSyncRefreshRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError();
                if (!currentUser.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var instanceId))
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID");

                var application = LoadIntegrationApplication(instanceId);
                if (application == null)
                    return NotFoundError("Integration instance not found");
                if (application.Application != IntegrationApplication.ApplicationType.QuickBooksDesktop.ToString())
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance is not a QuickBooks Desktop integration");

                // A missing request or missing values default to starting at item 0 with one item
                // per batch.
                var startIndex = request?.StartIndex ?? 0;
                var batchSize = request?.BatchSize ?? 1;

                // Re-enumerate to get the full list
                var allTasks = DocTypeField.EnumerateCacheItemsForIntegration(
                    instanceId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                // Slice the batch
                var batch = allTasks.Skip(startIndex).Take(batchSize).ToList();

                // Every item in the batch counts toward processedCount whether it refreshed or
                // failed, so a failing item never stalls progress.
                int refreshedCount = 0;
                int failedCount = 0;
                int processedCount = 0;

                foreach (var task in batch)
                {
                    // Each cache item is refreshed on its own and reports a boolean, so one
                    // failure does not stop the rest of the batch.
                    bool success = DocTypeField.RefreshSingleCacheItem(
                        task, instanceId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                    if (success)
                    {
                        refreshedCount++;
                    }
                    else
                    {
                        failedCount++;
                    }
                    processedCount++;
                }

                // This is the start index for the next call and is returned as processed. For
                // example, with 5 items, StartIndex 3 and BatchSize 4, Skip/Take yields 2 items,
                // nextIndex is 5, isComplete is true and nextItemName stays null. With BatchSize 0
                // nothing is processed, and nextIndex equals StartIndex.
                var nextIndex = startIndex + processedCount;
                bool isComplete = nextIndex >= allTasks.Count;

                // Determine next item name for the status display
                string nextItemName = null;
                // Only an index still inside the list is looked up, so the allTasks indexer cannot
                // run past the end.
                if (!isComplete && nextIndex < allTasks.Count)
                {
                    nextItemName = GetQbdCacheItemName(allTasks[nextIndex]);
                }

                return Success(new
                {
                    success = true,
                    total = allTasks.Count,
                    processed = nextIndex,
                    batchProcessed = processedCount,
                    batchRefreshed = refreshedCount,
                    batchFailed = failedCount,
                    isComplete = isComplete,
                    nextItemName = nextItemName
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Same error shape as sync-start. isComplete is false here, so the client gets no
                // signal that the run finished.
                return Success(new
                {
                    success = false,
                    error = "Failed to refresh cache items. The details have been logged.",
                    total = 0,
                    processed = 0,
                    batchProcessed = 0,
                    batchRefreshed = 0,
                    batchFailed = 0,
                    isComplete = false,
                    nextItemName = (string)null
                });
            }
        }

        /// <summary>
        /// Returns a display name for a cache item based on the task type.
        /// For metadata tasks, returns the field name. For data-source tasks,
        /// returns the DocType field name(s) that reference the cache entry.
        /// </summary>
        private static string GetQbdCacheItemName(DocTypeField.CacheRefreshTask task)
        {
            try
            {
                // For a standard field the label is the field's own name. If the load fails or the
                // name is null, control falls through to Description at the end.
                if (task.Type == DocTypeField.CacheRefreshTaskType.StandardField)
                {
                    var field = new DocTypeField();
                    if (field.LoadByPrimaryKey(task.DocTypeFieldId))
                        return field.Name ?? task.Description;
                }
                else
                {
                    // For data source tasks, find the DocType field(s) that use this cache entry
                    var fields = new DocTypeFieldCollection();
                    // Data-source entries can be shared, so every field whose
                    // IntegrationDataSource equals the cache entry Id is loaded. Their non-empty
                    // names are joined, for example "Vendor, Customer".
                    if (fields.Query.Where(fields.Query.IntegrationDataSource == task.CacheEntryId).Load() && fields.Count > 0)
                    {
                        var names = new List<string>();
                        foreach (var field in fields)
                        {
                            if (!string.IsNullOrEmpty(field.Name))
                                names.Add(field.Name);
                        }
                        if (names.Count > 0)
                            return string.Join(", ", names);
                    }
                }
            }
            catch { }
            // Reached when no name was found or any exception was swallowed above, so callers
            // always get at least the task's Description.
            return task.Description;
        }

        /// <summary>
        /// Succeeds only for a non-blank name that parses case-insensitively and has an entry in
        /// IntegrationTypeMetadataMap. A parseable enum value with no metadata entry is rejected.
        /// </summary>
        private bool TryGetIntegrationApplicationType(string type, out IntegrationApplication.ApplicationType appType)
        {
            // The out parameter must be assigned before the early return for blank input. On any
            // false result callers must ignore this value.
            appType = IntegrationApplication.ApplicationType.QuickBooksOnline;
            if (string.IsNullOrWhiteSpace(type))
            {
                return false;
            }

            // Enum.TryParse also accepts numeric strings and comma-separated names, so the map
            // lookup below is what limits the result to supported types.
            if (!Enum.TryParse(type, true, out appType))
            {
                return false;
            }

            return IntegrationTypeMetadataMap.ContainsKey(appType);
        }

        /// <summary>
        /// Returns the first instance of the type in the order LoadByApplicationType supplies it,
        /// or null when there are none.
        /// </summary>
        private IntegrationApplication GetIntegrationApplicationByType(IntegrationApplication.ApplicationType appType)
        {
            var apps = GetIntegrationApplicationsByType(appType);
            return apps.Count > 0 ? apps[0] : null;
        }

        /// <summary>
        /// Copies the loaded collection into a new List so callers get an indexable list. An empty
        /// list means no instance of the type exists.
        /// </summary>
        private List<IntegrationApplication> GetIntegrationApplicationsByType(IntegrationApplication.ApplicationType appType)
        {
            var apps = new List<IntegrationApplication>();
            var collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(appType);
            foreach (IntegrationApplication app in collection)
            {
                apps.Add(app);
            }

            return apps;
        }
    }
}
