/*
 * Holds a search route and its reason code, both set once by the constructor and read-only outside
 * the class.
 */
namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    public sealed class QueryRoutingDecision
    {
        public QueryRoutingDecision(SearchRoute route, string reasonCode)
        {
            Route = route;
            ReasonCode = reasonCode;
        }

        public SearchRoute Route { get; private set; }
        public string ReasonCode { get; private set; }
    }
}
