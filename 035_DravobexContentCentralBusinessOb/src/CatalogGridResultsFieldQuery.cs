/*
 * Typed query over the grid column settings; the joinAlias constructor sets the alias this query
 * uses when joined into another query.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogGridResultsFieldQuery : esCatalogGridResultsFieldQuery
	{
		public CatalogGridResultsFieldQuery()
			: base()
		{
		}
		public CatalogGridResultsFieldQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
