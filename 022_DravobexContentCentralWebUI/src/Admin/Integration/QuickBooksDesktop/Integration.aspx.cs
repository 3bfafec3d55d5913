/*
 * Backs the admin page for one QuickBooks Desktop integration, and two page methods that refresh
 * that integration's cached lookup data in batches. On a normal load, OnLoad hands the query
 * string to an IntegrationPresenter, which works against this page through the properties below.
 * Ajax requests get a fresh view and presenter built from the posted form data instead.
 * SyncNowStart clears the integration's cache and reports how many items it holds.
 * SyncNowRefreshItems then refreshes one slice per call and reports the next start index and
 * whether all items are done, so a caller loops until Complete. Both page methods check the
 * signed-in user themselves and share GetFieldNameForCacheTask to label the item in progress.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System.Collections.Specialized;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    public class Integration : ViewBase, IntegrationView_I, IViewBase
    {
        /// <summary>
        /// Result of SyncNowStart; on failure only Success and ErrorMessage are set, and on success
        /// FirstItemName stays null when there are no items.
        /// </summary>
        public class StartSyncResponse
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public int TotalItems { get; set; }
            public string FirstItemName { get; set; }
        }

        /// <summary>
        /// Result of one SyncNowRefreshItems call: the success, failure and processed counts cover
        /// only that call's slice, while TotalItems, CurrentIndex and Complete describe the whole
        /// list, and CurrentItemName names the item the next call starts with.
        /// </summary>
        public class RefreshProgressResponse
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public int TotalItems { get; set; }
            public int CurrentIndex { get; set; }
            public int ItemsProcessed { get; set; }
            public int SuccessCount { get; set; }
            public int FailureCount { get; set; }
            public bool Complete { get; set; }
            public string CurrentItemName { get; set; }
        }

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
                
            // Forces the even-padding layout for this single-item page.
            this.ContentContainer_ForcedContentMode = ContentModeType.evenpadding;

            // The false passed here is the isAjax flag; Ajax_GetPresenter passes true instead.
            _presenter = new IntegrationPresenter(this, Request.QueryString, false);
        }

        #endregion


        #region Protected Members

        /// <summary>
        /// RequireAdmin and AdminPermission are set in the constructor so they are in place before
        /// OnLoad runs.
        /// </summary>
        protected Integration()
        {
            RequireAdmin = true;
            AdminPermission = BusinessObjects.AdminPermission.PermissionType.Integrations;
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Builds the presenter on a new Integration instance rather than this page, passing
            // the posted formData and true as the isAjax flag.
            IntegrationPresenter presenter = new IntegrationPresenter(new Integration(), formData, true);
            return presenter;
        }

        public string CompanyFileLocation
        {
            get
            {
                // Passes _formData together with the control and its field name, so the value can
                // be taken from posted data as well as from the control.
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_companyFileLocation, "textbox_companyFileLocation", false);
            }
            set
            {
                this.textbox_companyFileLocation.ValueAsString = value;
            }
        }

        /// <summary>
        /// Only a positive whole number counts as a timeout: "30" gives 30, while "0", "-5", "abc"
        /// or an empty box all give null.
        /// </summary>
        public int? ConnectionIdleTimeoutInSeconds
        {
            get
            {
                // The connection idle timeout form data can be null without error, since
                // it's optional and a previous value might have been saved as null
                string connectionIdleTimeoutText = ComponentHelper.GetTextBoxValue(_formData, this.textbox_connectionIdleTimeout, "textbox_connectionIdleTimeout", false);

                int connectionIdleTimeout;
                if (int.TryParse(connectionIdleTimeoutText, out connectionIdleTimeout) && connectionIdleTimeout > 0)
                {
                    return connectionIdleTimeout;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null is written as an empty box, which the getter reads back as null, so an
                // unset timeout survives a save and reload.
                this.textbox_connectionIdleTimeout.ValueAsString = value?.ToString() ?? "";
            }
        }

        public bool IsConnectionActive
        {
            get
            {
                // Kept in ViewState so it survives postbacks; before anything is stored the cast
                // gives null and the property reads false.
                return (bool?)ViewState["IsConnectionActive"] ?? false;
            }
            set
            {
                ViewState["IsConnectionActive"] = value;
            }
        }

        public bool ShowRemovePane
        {
            set
            {
                // Write-only; toggles the server-side visibility of the remove section.
                this.div_remove.Visible = value;
            }
        }

        protected HtmlGenericControl div_configurationRequired;
        protected HtmlGenericControl div_settings;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyFileLocation;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_connectionIdleTimeout;
        protected HtmlGenericControl div_connected;
        protected HtmlGenericControl div_remove;

        #endregion
        #region Web Methods

        /// <summary>
        /// Static page method, so it runs without this page's instance, OnLoad or RequireAdmin
        /// setting; it resolves the user from HttpContext.Current and refuses anyone who is not
        /// signed in, cannot be loaded or is not an administrator.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static StartSyncResponse SyncNowStart(System.Guid integrationApplicationId)
        {
            try
            {
                System.Nullable<System.Guid> currentUserId = Authentication.GetAuthenticatedUser_Id(HttpContext.Current);
                if (!currentUserId.HasValue)
                {
                    return new StartSyncResponse { Success = false, ErrorMessage = "Unauthorized. Please log in." };
                }

                User currentUser = new User();
                if (!currentUser.LoadByPrimaryKey(currentUserId.Value) || !currentUser.IsAdministrator())
                {
                    return new StartSyncResponse { Success = false, ErrorMessage = "Unauthorized. Administrator access required." };
                }

                IntegrationApplication integrationApp = new IntegrationApplication();
                // An unknown id returns an error before any cache is touched.
                if (!integrationApp.LoadByPrimaryKey(integrationApplicationId))
                {
                    return new StartSyncResponse { Success = false, ErrorMessage = "Integration not found" };
                }

                // Invalidate the cache
                DocTypeField.InvalidateAllCacheForIntegration(integrationApplicationId, IntegrationApplication.ApplicationType.QuickBooksDesktop);
                
                // Get the total count of items that will be refreshed
                var cacheItems = DocTypeField.EnumerateCacheItemsForIntegration(integrationApplicationId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                // Get the first item's field name for progress display (if any items exist)
                string firstItemName = null;
                // Invalidation runs before the items are listed, so TotalItems counts what the
                // refresh calls will work through by index.
                if (cacheItems.Count > 0)
                {
                    // Only the first item is named here; later names come back with each batch as
                    // CurrentItemName.
                    firstItemName = GetFieldNameForCacheTask(cacheItems[0]);
                }

                return new StartSyncResponse
                {
                    Success = true,
                    TotalItems = cacheItems.Count,
                    FirstItemName = firstItemName
                };
            }
            catch (Exception ex)
            {
                // The failure text carries the exception message and stack trace, plus the inner
                // exception's when there is one.
                string errorMessage = "Failed to invalidate cache: " + ex.Message + "\n\nStack Trace:\n" + ex.StackTrace;
                if (ex.InnerException != null)
                {
                    errorMessage += "\n\nInner Exception: " + ex.InnerException.Message + "\n" + ex.InnerException.StackTrace;
                }
                return new StartSyncResponse { Success = false, ErrorMessage = errorMessage };
            }
        }

        /// <summary>
        /// Refreshes one slice of the cache list per call, enumerating the list anew each time and
        /// slicing it with Skip(startIndex).Take(batchSize). Example with 25 items and batchSize
        /// 10: startIndex 0 processes items 0 to 9 and returns CurrentIndex 10 with Complete false;
        /// startIndex 20 processes 5 items and returns CurrentIndex 25 with Complete true. With no
        /// items, or a startIndex past the end, nothing is processed and Complete is true.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RefreshProgressResponse SyncNowRefreshItems(System.Guid integrationApplicationId, int startIndex, int batchSize)
        {
            RefreshProgressResponse response = new RefreshProgressResponse();

            try
            {
                // Same sign-in and administrator checks as SyncNowStart, repeated on every batch.
                System.Nullable<System.Guid> currentUserId = Authentication.GetAuthenticatedUser_Id(HttpContext.Current);
                if (!currentUserId.HasValue)
                {
                    return new RefreshProgressResponse { Success = false, ErrorMessage = "Unauthorized. Please log in." };
                }

                User currentUser = new User();
                if (!currentUser.LoadByPrimaryKey(currentUserId.Value) || !currentUser.IsAdministrator())
                {
                    return new RefreshProgressResponse { Success = false, ErrorMessage = "Unauthorized. Administrator access required." };
                }

                // Get all cache items
                var cacheItems = DocTypeField.EnumerateCacheItemsForIntegration(integrationApplicationId, IntegrationApplication.ApplicationType.QuickBooksDesktop);

                // Get the batch of items to process
                var itemsToProcess = cacheItems.Skip(startIndex).Take(batchSize).ToList();

                foreach (var task in itemsToProcess)
                {
                    // A false result counts as a failure and the loop moves on; an exception
                    // instead ends the batch, and the catch returns only the error message with
                    // all counts at zero.
                    bool success = DocTypeField.RefreshSingleCacheItem(task, integrationApplicationId, IntegrationApplication.ApplicationType.QuickBooksDesktop);
                    
                    if (success)
                    {
                        response.SuccessCount++;
                    }
                    else
                    {
                        response.FailureCount++;
                    }

                    response.ItemsProcessed++;
                }

                response.Success = true;
                response.TotalItems = cacheItems.Count;
                // Next start index for the caller: startIndex plus the items actually processed,
                // which is fewer than batchSize on the last slice.
                response.CurrentIndex = startIndex + response.ItemsProcessed;
                response.Complete = response.CurrentIndex >= response.TotalItems;

                // If not complete, get the next item's name
                if (!response.Complete && response.CurrentIndex < cacheItems.Count)
                {
                    // Reached only when items remain, so CurrentIndex is a valid index into
                    // cacheItems here.
                    var nextTask = cacheItems[response.CurrentIndex];
                    response.CurrentItemName = GetFieldNameForCacheTask(nextTask);
                }

                return response;
            }
            catch (Exception ex)
            {
                return new RefreshProgressResponse { Success = false, ErrorMessage = "Failed to refresh cache items: " + ex.Message };
            }
        }

        /// <summary>
        /// Builds a display label for a cache task. A SelectiveField task uses the name of its own
        /// field, or the task description when that name is null. Any other task lists every field
        /// whose IntegrationDataSource equals the task's CacheEntryId and joins the non-empty
        /// names, for example "Customer, Ship To". If a load fails, nothing matches, or any
        /// exception is thrown, the task description is returned.
        /// </summary>
        private static string GetFieldNameForCacheTask(BusinessObjects.DocTypeField.CacheRefreshTask task)
        {
            try
            {
                if (task.Type == BusinessObjects.DocTypeField.CacheRefreshTaskType.SelectiveField)
                {
                    // This is a specific field - get its name
                    DocTypeField field = new DocTypeField();
                    if (field.LoadByPrimaryKey(task.DocTypeFieldId))
                    {
                        return field.Name ?? task.Description;
                    }
                }
                else
                {
                    // For Integration_Lookup, find ALL fields that use this CacheEntryId
                    DocTypeFieldCollection matchingFields = new DocTypeFieldCollection();
                    // Matches on the lookup's cache entry, so one task can label several fields
                    // that share it.
                    matchingFields.Query.Where(matchingFields.Query.IntegrationDataSource == task.CacheEntryId);

                    if (matchingFields.Query.Load() && matchingFields.Count > 0)
                    {
                        var fieldNames = new System.Collections.Generic.List<string>();
                        foreach (DocTypeField field in matchingFields)
                        {
                            // Empty names are skipped; if every name is empty, the description is
                            // used.
                            if (!string.IsNullOrEmpty(field.Name))
                            {
                                fieldNames.Add(field.Name);
                            }
                        }

                        if (fieldNames.Count > 0)
                        {
                            // Join all field names with commas
                            return string.Join(", ", fieldNames);
                        }
                    }
                }
            }
            catch
            {
                // Ignore errors
            }

            // Default to task description
            return task.Description;
        }

        #endregion
    }
}
