/*
 * Relevance enums for search results: calibration state and band, each with Unclassified as its
 * zero default.
 */
using Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    public enum SearchRelevanceState
    {
        Unclassified,
        Calibrated,
        NoCloseMatch,
    }

    public enum SearchRelevanceBand
    {
        Unclassified,
        Exact,
        Best,
        Strong,
        Additional,
    }
}
