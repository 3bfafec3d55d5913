/*
 * Carries a component library client failure as a short code, the HTTP status it maps to and
 * whether retrying may succeed; the code also becomes the exception message.
 */
using System;
using System.Net;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public sealed class ComponentLibraryClientException : Exception
    {
        public ComponentLibraryClientException(
            string code,
            HttpStatusCode statusCode,
            bool retryable,
            Exception innerException = null)
            : base(code, innerException)
        {
            Code = code;
            StatusCode = statusCode;
            Retryable = retryable;
        }

        public string Code { get; }

        public HttpStatusCode StatusCode { get; }

        public bool Retryable { get; }
    }
}
