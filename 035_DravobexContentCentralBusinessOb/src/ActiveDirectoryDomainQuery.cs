/*
 * Typed query for domains; the alias constructor names the table when it is joined.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ActiveDirectoryDomainQuery : esActiveDirectoryDomainQuery
	{
		public ActiveDirectoryDomainQuery()
		{
		}
		
		public ActiveDirectoryDomainQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
