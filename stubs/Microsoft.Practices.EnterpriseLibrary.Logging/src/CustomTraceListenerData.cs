// Stand-in for Enterprise Library's CustomTraceListenerData: the configuration type named by custom listeners;
// here listeners are configured through <system.diagnostics>, so it carries no settings.
namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    public class CustomTraceListenerData
    {
    }
}
