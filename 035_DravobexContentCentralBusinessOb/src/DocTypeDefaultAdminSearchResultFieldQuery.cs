/*
 * Query type for admin search result field rows; the alias constructor sets the join alias used by
 * LoadCustom's "[dtdasrf]" join.
 */
using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultAdminSearchResultFieldQuery : esDocTypeDefaultAdminSearchResultFieldQuery
	{
		public DocTypeDefaultAdminSearchResultFieldQuery()
		{

		}
		
		public DocTypeDefaultAdminSearchResultFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
