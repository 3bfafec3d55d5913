using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Minimal anonymous liveness ping for load balancers.
    ///
    /// Performs no database, license, or file-system access. Inherits ApiController rather than
    /// ReactApiController so no authentication requirement is attached.
    /// </summary>
    [RoutePrefix("api/react/health")]
    public class HealthLiveController : ApiController
    {
        [HttpGet]
        [Route("live")]
        public IHttpActionResult GetLive()
        {
            // A constant body with no dependencies means a 200 here shows only that the request
            // pipeline answers.
            return Ok(new { status = "alive" });
        }
    }
}
