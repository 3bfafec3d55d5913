using Dravobex.ContentCentral.WebUI.AppCode;
using System;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Read-only health/readiness endpoint.
    ///
    /// Administrator-only because the detail payload is operator information, not a
    /// load-balancer probe target. The /health/live counterpart stays anonymous.
    /// </summary>
    [RoutePrefix("api/react/health")]
    public class HealthController : ReactApiController
    {
        [HttpGet]
        [Route("")]
        public IHttpActionResult GetHealth()
        {
            try
            {
                // The null check comes first so anonymous callers get 401 and never see the
                // administrator-only 403 message.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator())
                    return ForbiddenError("Administrator access is required to view health details");

                // The same argument of 60 is used for the health snapshot inside the diagnostics
                // bundle, so both reports are built alike.
                return Success(HealthReportBuilder.Build(60));
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("HEALTH_ERROR", ex);
            }
        }
    }
}
