// Stand-in for Google.Apis.Gmail.v1: common base of the Gmail requests (method, path and parameters on ClientServiceRequest).
using Google.Apis.Discovery;
using Google.Apis.Requests;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1
{
    /// <summary>
    /// Unlike the library, this registers no standard parameters like fields or alt.
    /// </summary>
    public abstract class GmailBaseServiceRequest<TResponse> : ClientServiceRequest<TResponse>
    {
        protected GmailBaseServiceRequest(IClientService service)
            : base(service)
        {
        }

        protected void AddPathParameter(string name)
        {
            RequestParameters.Add(name, new Parameter { Name = name, IsRequired = true, ParameterType = "path" });
        }

        protected void AddQueryParameter(string name)
        {
            RequestParameters.Add(name, new Parameter { Name = name, IsRequired = false, ParameterType = "query" });
        }
    }
}
