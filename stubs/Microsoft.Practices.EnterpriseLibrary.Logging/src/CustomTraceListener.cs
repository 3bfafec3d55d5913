// Stand-in for Enterprise Library's CustomTraceListener: the base of listeners written by the application.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public abstract class CustomTraceListener : TraceListener
    {
    }
}
