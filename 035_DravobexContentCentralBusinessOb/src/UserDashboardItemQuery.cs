/*
 * Typed query for dashboard items; the string constructor sets the alias used when this query is
 * joined.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDashboardItemQuery : esUserDashboardItemQuery
	{
		public UserDashboardItemQuery()
		{
		}
		
		public UserDashboardItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
