/*
 * Three search routes; FieldOnly is the zero default.
 */
using System.Security.Cryptography;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    public enum SearchRoute
    {
        FieldOnly,
        LexicalOnly,
        Hybrid,
    }
}
