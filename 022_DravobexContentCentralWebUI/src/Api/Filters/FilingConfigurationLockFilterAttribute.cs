using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Runs the action while holding the filing configuration lock of the document type named by
    /// the route ("docTypeId", or "id"), so its fields and filing rules cannot change under a
    /// concurrent edit. A busy lock answers 409 with a retryable error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class FilingConfigurationLockFilterAttribute : FilterAttribute, IActionFilter
    {
        public async Task<HttpResponseMessage> ExecuteActionFilterAsync(
            HttpActionContext actionContext,
            CancellationToken cancellationToken,
            Func<Task<HttpResponseMessage>> continuation)
        {
            IDisposable filingLock;
            try
            {
                filingLock = AcquireLock(actionContext);
            }
            catch (TimeoutException ex)
            {
                return actionContext.Request.CreateResponse(
                    HttpStatusCode.Conflict,
                    new ApiErrorResponse("FILING_CONFIGURATION_BUSY", ex.Message, true));
            }

            using (filingLock)
            {
                return await continuation().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns null, so no lock is held, when the route carries no document type id.
        /// </summary>
        protected virtual IDisposable AcquireLock(HttpActionContext actionContext)
        {
            object value;
            Guid documentTypeId;
            if ((actionContext.ActionArguments.TryGetValue("docTypeId", out value)
                    || actionContext.ActionArguments.TryGetValue("id", out value))
                && value != null
                && Guid.TryParse(value.ToString(), out documentTypeId))
            {
                return FilingConfigurationLock.Acquire(documentTypeId);
            }
            return null;
        }
    }

    /// <summary>
    /// Holds the global-fields lock exclusively for the action, so no document type's filing
    /// configuration is edited while a global field changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class GlobalFilingConfigurationLockFilterAttribute : FilingConfigurationLockFilterAttribute
    {
        protected override IDisposable AcquireLock(HttpActionContext actionContext)
        {
            return FilingConfigurationLock.AcquireGlobalFieldsMutation();
        }
    }
}
