/*
 * Three-way coverage outcome; Unclassified is the zero default.
 */
namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    public enum IntentCoverageState
    {
        Unclassified,
        Supported,
        Unsupported,
    }
}
