/*
 * Forwards log messages from the Sustainsys SAML2 library to the application log under the
 * "Security" category, giving each message a prefix and trace level that match its severity.
 */
using System;
using System.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects;
using Sustainsys.Saml2;

namespace Dravobex.ContentCentral.WebUI.Security.SSO
{
    public class Saml2Logger : ILoggerAdapter
    {
        public void WriteError(string message, Exception ex)
        {
            LogHelper.Log("SAML Log - Error:   " + message, TraceEventType.Error, "Security");
        }

        public void WriteInformation(string message)
        {
            LogHelper.Log("SAML Log - Info:   " + message, TraceEventType.Information, "Security");
        }

        public void WriteVerbose(string message)
        {
            LogHelper.Log("SAML Log - Verbose:   " + message, TraceEventType.Verbose, "Security");
        }
    }
}
