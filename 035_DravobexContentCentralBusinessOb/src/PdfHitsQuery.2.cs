/*
 * Typed dynamic query for PdfHits. The string constructor sets the join alias used when this query
 * is joined into another.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.DynamicQuery.Sql;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PdfHitsQuery : esPdfHitsQuery
	{
		public PdfHitsQuery()
		{

		}
		
		public PdfHitsQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
