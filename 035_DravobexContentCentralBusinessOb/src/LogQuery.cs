using System;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Compose Where and Aggregate clauses.
/// Value Properties contain: PropertyName, Conjuction(AND/OR), Operand(=, >, LIKE, IN)
/// </summary>
[Serializable]
public partial class LogQuery : esLogQuery
{
    public LogQuery()
    {
    }

    /// <summary>
    /// The alias names this query's columns in a join.
    /// </summary>
    public LogQuery(string joinAlias)
    {
        this.es.JoinAlias = joinAlias;
    }

}
