using System;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Compose Where and Aggregate clauses.
/// Value Properties contain: PropertyName, Conjuction(AND/OR), Operand(=, >, LIKE, IN)
/// </summary>
[Serializable]
public partial class ExportDownloadTokenQuery : esExportDownloadTokenQuery
{
    public ExportDownloadTokenQuery()
    {
    }

    /// <summary>
    /// Sets the alias used to name this query's columns inside a join.
    /// </summary>
    public ExportDownloadTokenQuery(string joinAlias)
    {
        this.es.JoinAlias = joinAlias;
    }

}
