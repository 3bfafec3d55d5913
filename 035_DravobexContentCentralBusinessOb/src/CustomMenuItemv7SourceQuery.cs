/*
 * A typed query for CustomMenuItemv7Source; the second constructor sets the alias used when the
 * query is joined.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemv7SourceQuery : esCustomMenuItemv7SourceQuery
	{
		public CustomMenuItemv7SourceQuery()
		{
		
		}
		
		public CustomMenuItemv7SourceQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
