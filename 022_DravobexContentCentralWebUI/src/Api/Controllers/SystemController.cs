/*
 * Reports whether the database schema version matches what the application expects. Every outcome
 * returns HTTP 200 with an ok flag, two version numbers and an error message, so callers must read
 * the result from the body. A schema mismatch reports the versions carried by the exception, while
 * any other failure is logged and reported with zero versions.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Resources;
using System;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/system")]
    public class SystemController : ApiController
    {
        [HttpGet]
        [Route("schema-status")]
        public IHttpActionResult GetSchemaStatus()
        {
            try
            {
                DB db = new DB();
                // A version mismatch surfaces as DB.SqlSchemaVersionException, which is handled by
                // the first catch below.
                db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
                return Ok(new
                {
                    ok = true,
                    schemaVersion = db.SchemaVersion,
                    expectedSchemaVersion = db.SchemaVersion,
                    error = (string)null
                });
            }
            catch (DB.SqlSchemaVersionException exSchema)
            {
                // The blank line separates the mismatch detail from the localized advice to
                // contact an administrator.
                string msg = exSchema.Message + Environment.NewLine + Environment.NewLine + LocalizedResources.SR_BasePage_ContactAdmin;
                return Ok(new
                {
                    ok = false,
                    schemaVersion = exSchema.AppVersion,
                    expectedSchemaVersion = exSchema.SqlVersion,
                    error = msg
                });
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure to write the event log is swallowed, so the JSON response is still
                    // returned.
                    System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", Utility.ExceptionToEventLogString(ex), System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                }
                // Zero versions mean that no schema version could be read at all.
                return Ok(new
                {
                    ok = false,
                    schemaVersion = 0,
                    expectedSchemaVersion = 0,
                    error = LocalizedResources.SR_BasePage_NotConnectSqlContactAdmin
                });
            }
        }
    }
}
