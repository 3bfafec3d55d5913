/*
 * Exception type derived from Exception, with only the three standard constructors for an optional
 * message and inner exception.
 */
using System;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class MinimumVersionNotMetException : Exception
    {
        public MinimumVersionNotMetException() : base()
        {
        }

        public MinimumVersionNotMetException(String message) : base(message)
        {
        }

        public MinimumVersionNotMetException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
