/*
 * Request body check results; the explicit values 0 to 3 fix the numbering.
 */
using System.Net.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    public enum IntegrationRequestBodyDisposition
    {
        Pass = 0,
        LengthRequired = 1,
        UnsupportedMediaType = 2,
        TooLarge = 3,
    }
}
