/*
 * Checks that the default connection string reaches a database whose schema version DB accepts. On
 * any failure it swaps the response for the shared error page.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Resources;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    public class SqlTester
    {
        /// <summary>
        /// A schema mismatch adds the contact-admin hint; any other exception adds the
        /// could-not-connect hint. The redirect happens in finally, only when a failure was
        /// recorded.
        /// </summary>
        public static void TestSQL()
        {
            string error = "";
            bool isError = false;
            try
            {
                DB db = new DB();
                db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
            }
            catch (DB.SqlSchemaVersionException sqlVersionEx)
            {
                isError = true;
                error = sqlVersionEx.Message + "\n\n" + LocalizedResources.SR_BasePage_ContactAdmin;
            }
            catch (Exception ex)
            {
                isError = true;
                error = ex.Message;
                error += "\n\n" + LocalizedResources.SR_BasePage_NotConnectSqlContactAdmin;
            }
            finally
            {
                // if there are any problems with SQL, transfer the user to an error page
                if (isError)
                {
                    // Clears buffered output so nothing already written precedes the error page.
                    System.Web.HttpContext.Current.Response.Clear();
                    ErrorInfo info = new ErrorInfo();
                    info.Title = LocalizedResources.SR_BasePage_SqlError;
                    info.Error = error;
                    info.Details = "";
                    // HttpContext.Items lasts for the whole request, so the ErrorInfo is still
                    // there after Server.Transfer.
                    System.Web.HttpContext.Current.Items["loaErrorInfo"] = info;
                    System.Web.HttpContext.Current.Server.Transfer("~/Errors.aspx");
                    // Where no page runs (Application_Start on Mono) Transfer returns instead of throwing: fail alike.
                    throw new System.Web.HttpException(error);
                }
            }
        }
    }
}
