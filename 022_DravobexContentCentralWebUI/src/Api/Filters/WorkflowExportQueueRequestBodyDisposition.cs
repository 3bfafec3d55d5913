/*
 * Request body check results with fixed values; here TooLarge is 2, not 3.
 */
using System.Net.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    public enum WorkflowExportQueueRequestBodyDisposition
    {
        Pass = 0,
        LengthRequired = 1,
        TooLarge = 2,
    }
}
