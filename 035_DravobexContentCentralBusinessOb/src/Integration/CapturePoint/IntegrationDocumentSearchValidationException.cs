using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// A search request that is malformed or does not fit the document type's fields.
    /// </summary>
    public sealed class IntegrationDocumentSearchValidationException : ArgumentException
    {
        public IntegrationDocumentSearchValidationException(string message) : base(message) { }
    }
}
