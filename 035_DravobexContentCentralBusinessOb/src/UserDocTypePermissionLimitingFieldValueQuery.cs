/*
 * Typed query over the limiting field value table; the joinAlias constructor sets the alias it
 * uses within a join.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDocTypePermissionLimitingFieldValueQuery : esUserDocTypePermissionLimitingFieldValueQuery
	{
		public UserDocTypePermissionLimitingFieldValueQuery()
		{
		}
		
		public UserDocTypePermissionLimitingFieldValueQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
