using System;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Compose Where and Aggregate clauses.
/// Value Properties contain: PropertyName, Conjuction(AND/OR), Operand(=, >, LIKE, IN)
/// </summary>
[Serializable]
public partial class ExportDataTemplateQuery : esExportDataTemplateQuery
{
    public ExportDataTemplateQuery()
    {
    }

    /// <summary>
    /// The alias names this query inside a join so its columns can be told apart from others.
    /// </summary>
    public ExportDataTemplateQuery(string joinAlias)
    {
        this.es.JoinAlias = joinAlias;
    }
}
