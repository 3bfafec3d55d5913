using System;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Compose Where and Aggregate clauses.
/// Value Properties contain: PropertyName, Conjuction(AND/OR), Operand(=, >, LIKE, IN)
/// </summary>
[Serializable]
public partial class PdfHitsQuery : esPdfHitsQuery
{
    public PdfHitsQuery()
    {
    }

    /// <summary>
    /// Sets the alias for this query inside a join.
    /// </summary>
    public PdfHitsQuery(string joinAlias)
    {
        this.es.JoinAlias = joinAlias;
    }

}
