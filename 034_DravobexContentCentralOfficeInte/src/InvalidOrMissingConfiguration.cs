/*
 * Exception type for configuration problems, derived from Exception, with only a message and an
 * optional inner exception.
 */
using System;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class InvalidOrMissingConfiguration : Exception
    {
        public InvalidOrMissingConfiguration() : base()
        {
        }

        public InvalidOrMissingConfiguration(String message) : base(message)
        {
        }

        public InvalidOrMissingConfiguration(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
