/*
 * Query type for the user search result field table; the alias constructor names the table in
 * joins such as LoadByDocTypeAndUser.
 */
using System;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchResultFieldQuery : esDocTypeDefaultUserSearchResultFieldQuery
	{
		public DocTypeDefaultUserSearchResultFieldQuery()
		{
		}

		public DocTypeDefaultUserSearchResultFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
