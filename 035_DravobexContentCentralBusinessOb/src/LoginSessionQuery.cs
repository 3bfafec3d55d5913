/*
 * EntitySpaces query for LoginSession rows; the string constructor sets a join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class LoginSessionQuery : esLoginSessionQuery
	{
		public LoginSessionQuery()
		{

		}

		public LoginSessionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

	}
}
