/*
 * Query type for users, with an optional alias stored in es.JoinAlias for joins.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserQuery : esUserQuery
	{
		public UserQuery()
		{
		}

		public UserQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
