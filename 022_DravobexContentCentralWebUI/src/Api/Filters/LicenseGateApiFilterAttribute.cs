using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// The licence gate for the React API, which the page-level gate in Global lets through:
    /// while the licence may not run, every action answers 403 LICENSE_BLOCKED with the licence
    /// state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class LicenseGateApiFilterAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            if (LicenseGate.MayRunCached())
            {
                return;
            }

            actionContext.Response = actionContext.Request.CreateResponse(
                HttpStatusCode.Forbidden,
                ApiErrorResponse.LicenseBlocked(LicenseStateBuilder.Current()));
        }
    }
}
