/*
 * Typed dynamic query for the queue table; a join alias names it inside joined queries.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MakeSearchableQuery : esMakeSearchableQuery
	{
		public MakeSearchableQuery() : base()
		{
		}
		
		/// <summary>
		/// Sets the alias this query is known by when joined to another query.
		/// </summary>
		public MakeSearchableQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

	}
}
