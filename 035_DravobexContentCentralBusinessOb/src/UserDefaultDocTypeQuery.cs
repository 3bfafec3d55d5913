/*
 * Typed query for default document types; the alias constructor sets the join alias for joins.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDefaultDocTypeQuery : esUserDefaultDocTypeQuery
	{
		public UserDefaultDocTypeQuery()
		{

		}

		public UserDefaultDocTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
