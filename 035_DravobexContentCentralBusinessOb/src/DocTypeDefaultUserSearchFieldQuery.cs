/*
 * Query type for the user search field table; the alias constructor lets joins such as LoadCustom
 * name the table.
 */
using System;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchFieldQuery : esDocTypeDefaultUserSearchFieldQuery
	{
		public DocTypeDefaultUserSearchFieldQuery()
		{
		}

		public DocTypeDefaultUserSearchFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
