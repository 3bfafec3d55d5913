/*
 * Results of checking a durable session: active, missing, terminated or unavailable. No explicit
 * values are given, so the members are numbered 0 to 3 in declaration order.
 */
using System.Net.Http;
using System.Reflection;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.Metadata;
using System.Runtime.Serialization.Json;

using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    public enum DurableSessionValidationResult
    {
        Active,
        Missing,
        Terminated,
        Unavailable
    }
}
