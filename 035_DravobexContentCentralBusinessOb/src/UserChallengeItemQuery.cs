/*
 * Typed query for challenge rows; the string constructor sets the alias used when this query is
 * joined.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserChallengeItemQuery : esUserChallengeItemQuery
	{
		public UserChallengeItemQuery()
		{
		}
		
		public UserChallengeItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
