// Stand-in for Sustainsys.Saml2's ILoggerAdapter: where the library's log lines go.
using System;

namespace Sustainsys.Saml2
{
    public interface ILoggerAdapter
    {
        void WriteError(string message, Exception ex);

        void WriteInformation(string message);

        void WriteVerbose(string message);
    }
}
