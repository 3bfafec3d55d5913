/*
 * Exception type derived from ApplicationException, with only the three standard constructors and
 * no members of its own.
 */
using System;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class DPAPIDecryptionException : ApplicationException
    {
        public DPAPIDecryptionException() : base()
        {
        }

        public DPAPIDecryptionException(String message) : base(message)
        {
        }

        public DPAPIDecryptionException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
