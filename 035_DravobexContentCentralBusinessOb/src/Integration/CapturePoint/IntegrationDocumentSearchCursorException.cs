using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// A cursor that is oversized, tampered with, or issued for another client or query.
    /// </summary>
    public sealed class IntegrationDocumentSearchCursorException : ArgumentException
    {
        public IntegrationDocumentSearchCursorException()
            : base("The document search cursor is not valid for this search.")
        {
        }
    }
}
