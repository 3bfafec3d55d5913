/*
 * Typed query over the external identifiers table; the joinAlias constructor names it for use in
 * joins.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserExternalIdentifiersQuery : esUserExternalIdentifiersQuery
	{
		public UserExternalIdentifiersQuery()
		{
		}
		
		public UserExternalIdentifiersQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
